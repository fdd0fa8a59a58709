// Stand-in for 2D Toolkit (tk2dButton): a click raises ButtonDownEvent and ButtonUpEvent (once a
// touch that is down is released) and sends messageName to targetObject with the button's GameObject.
// No physics: HitTest checks the buttons' boxes (the BoxCollider, else the object's lossyScale as a
// 1x1 box).
using System.Collections;
using UnityEngine;

public class tk2dButton : MonoBehaviour {
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public Camera viewCamera;
	public GameObject targetObject;
	public string messageName = "";

	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;

	public IEnumerator coHandleButtonPress(int fingerId) {
		if (!enabled || !gameObject.activeInHierarchy) yield break;
		if (ButtonDownEvent != null) ButtonDownEvent(this);
		// A press that a touch started lasts until the touch is released.
		while (Input.GetMouseButton(0)) yield return null;
		if (ButtonUpEvent != null) ButtonUpEvent(this);
		if (targetObject != null && !string.IsNullOrEmpty(messageName)) {
			targetObject.SendMessage(messageName, gameObject);
		}
	}

	// The nearest active, enabled button that the ray meets, or null.
	public static tk2dButton HitTest(Ray ray) {
		tk2dButton hit = null;
		float nearest = float.MaxValue;
		foreach (tk2dButton b in FindObjectsOfType<tk2dButton>()) {
			if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
			Transform t = b.transform;
			Vector3 s = t.lossyScale;
			Vector3 center = t.position, half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0f) * 0.5f;
			BoxCollider box = b.GetComponent<BoxCollider>();
			if (box != null) {
				center = t.TransformPoint(box.center);
				half = new Vector3(Mathf.Abs(box.size.x * s.x), Mathf.Abs(box.size.y * s.y), Mathf.Abs(box.size.z * s.z)) * 0.5f;
			}
			float near = 0f, far = float.MaxValue;
			if (Slab(ray.origin.x, ray.direction.x, center.x, half.x, ref near, ref far)
				&& Slab(ray.origin.y, ray.direction.y, center.y, half.y, ref near, ref far)
				&& Slab(ray.origin.z, ray.direction.z, center.z, half.z, ref near, ref far)
				&& near < nearest) {
				nearest = near;
				hit = b;
			}
		}
		return hit;
	}

	// Narrows [near, far] to where the ray is within center +- half on one axis.
	static bool Slab(float origin, float dir, float center, float half, ref float near, ref float far) {
		if (dir == 0f) return Mathf.Abs(origin - center) <= half;
		float a = (center - half - origin) / dir, b = (center + half - origin) / dir;
		near = Mathf.Max(near, Mathf.Min(a, b));
		far = Mathf.Min(far, Mathf.Max(a, b));
		return near <= far;
	}
}
