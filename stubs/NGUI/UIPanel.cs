// Stand-in for NGUI (UICamera, UIPanel, UIDraggablePanel, UIDragPanelContents): no touch dispatch and
// no clipping; a draggable panel only keeps its settings and goes back to its first position.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public static GameObject fallThrough;
}

public class UIPanel : MonoBehaviour {
}

public class UIDraggablePanel : MonoBehaviour {
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
	public Vector2 relativePositionOnReset;
	// The axes the panel may be dragged along.
	public Vector3 scale = new Vector3(0f, 1f, 0f);

	Vector3 startPosition;

	public bool shouldMoveHorizontally { get { return scale.x != 0f; } }

	void Awake() {
		startPosition = transform.localPosition;
	}

	public void ResetPosition() {
		transform.localPosition = startPosition;
	}
}

public class UIDragPanelContents : MonoBehaviour {
}
