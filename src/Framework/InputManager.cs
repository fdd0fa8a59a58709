using System;
using UnityEngine;

/// <summary>
/// Polls the mouse and the back key once a frame and raises the matching event with the mouse
/// position. Nothing is raised while the scene manager is locked.
/// </summary>
public class InputManager : MonoBehaviour {
	public static Action<Vector3> onMouseDown;
	public static Action<Vector3> onMouseDrag;
	public static Action<Vector3> onMouseUp;
	public static Action onEscape;

	static InputManager poller;

	/// <summary>
	/// Makes the polling object if there is none (the scene manager calls it on every load).
	/// </summary>
	internal static void Listen() {
		if (poller == null)
			poller = new GameObject("InputManager").AddComponent<InputManager>();
	}

	void Update() {
		if (Scene.IsLocked)
			return;
		Vector3 position = Input.mousePosition;
		if (Input.GetMouseButtonDown(0)) {
			if (onMouseDown != null)
				onMouseDown(position);
		}
		else if (Input.GetMouseButton(0)) {
			if (onMouseDrag != null)
				onMouseDrag(position);
		}
		if (Input.GetMouseButtonUp(0) && onMouseUp != null)
			onMouseUp(position);
		if (Input.GetKeyDown(KeyCode.Escape) && onEscape != null)
			onEscape();
	}
}
