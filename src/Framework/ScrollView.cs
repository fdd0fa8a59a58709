using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertical list dragged with the mouse. items are its stops: at stop i the item i stands where
/// item 0 stands at rest. A release snaps to the nearest stop. OnMsgScrollBegin (on the press) and
/// OnMsgScrollEnd (when a snap ends) go to the scene root with this object; marginLock is true
/// while the list rests.
/// </summary>
public class ScrollView : MonoBehaviour {
	const float snapTime = 0.2f;
	const float dragThreshold = 0.1f;

	public List<GameObject> items = new List<GameObject>();
	public GameObject itemRoot;
	public bool marginLock = true;

	Vector3 origin;
	bool pressed;
	bool dragging;
	float grabY;
	float grabRootY;
	bool snapping;
	float snapFrom;
	float snapTo;
	float snapDuration;
	float snapElapsed;

	void Awake() {
		origin = itemRoot.transform.localPosition;
	}

	void OnEnable() {
		InputManager.onMouseDown += OnMouseDown;
		InputManager.onMouseDrag += OnMouseDrag;
		InputManager.onMouseUp += OnMouseUp;
	}

	void OnDisable() {
		InputManager.onMouseDown -= OnMouseDown;
		InputManager.onMouseDrag -= OnMouseDrag;
		InputManager.onMouseUp -= OnMouseUp;
		pressed = false;
	}

	public void SetScrollIndex(int index, float time) {
		float y = origin.y + Offset(index);
		if (time <= 0) {
			snapping = false;
			SetRootY(y);
			marginLock = true;
			return;
		}
		snapFrom = itemRoot.transform.localPosition.y;
		snapTo = y;
		snapDuration = time;
		snapElapsed = 0;
		snapping = true;
		marginLock = false;
	}

	/// <summary>
	/// The stop nearest to where the list is.
	/// </summary>
	public int GetScrollIndex() {
		float y = itemRoot.transform.localPosition.y;
		int best = 0;
		for (int i = 1; i < items.Count; i++) {
			if (Mathf.Abs(origin.y + Offset(i) - y) < Mathf.Abs(origin.y + Offset(best) - y))
				best = i;
		}
		return best;
	}

	void Update() {
		if (!snapping)
			return;
		snapElapsed += Time.deltaTime;
		float t = Mathf.Min(1f, snapElapsed / snapDuration);
		SetRootY(Mathf.Lerp(snapFrom, snapTo, 1f - (1f - t) * (1f - t)));
		if (t < 1f)
			return;
		snapping = false;
		marginLock = true;
		Scene.FindSceneRoot(gameObject).SendMessage("OnMsgScrollEnd", gameObject);
	}

	void OnMouseDown(Vector3 mousePosition) {
		Camera cam = Scene.FindCameraForObject(gameObject);
		if (cam == null || !cam.enabled)
			return;
		pressed = true;
		dragging = false;
		snapping = false;
		grabY = cam.ScreenToWorldPoint(mousePosition).y;
		grabRootY = itemRoot.transform.localPosition.y;
		Scene.FindSceneRoot(gameObject).SendMessage("OnMsgScrollBegin", gameObject);
	}

	void OnMouseDrag(Vector3 mousePosition) {
		if (!pressed)
			return;
		float dy = Scene.FindCameraForObject(gameObject).ScreenToWorldPoint(mousePosition).y - grabY;
		if (!dragging && Mathf.Abs(dy) < dragThreshold)
			return;
		dragging = true;
		marginLock = false;
		SetRootY(grabRootY + dy);
	}

	void OnMouseUp(Vector3 mousePosition) {
		if (!pressed)
			return;
		pressed = false;
		// A tap leaves the list where it rests.
		if (!dragging)
			return;
		SetScrollIndex(GetScrollIndex(), snapTime);
	}

	float Offset(int index) {
		if (items.Count == 0)
			return 0;
		index = Mathf.Clamp(index, 0, items.Count - 1);
		return items[0].transform.localPosition.y - items[index].transform.localPosition.y;
	}

	void SetRootY(float y) {
		Vector3 position = itemRoot.transform.localPosition;
		position.y = y;
		itemRoot.transform.localPosition = position;
	}
}
