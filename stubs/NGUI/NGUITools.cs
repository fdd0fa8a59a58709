// Stand-in for NGUI (NGUITools): children, widgets, colliders and cameras found on the object tree.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools {
	public static GameObject AddChild(GameObject parent) {
		return Attach(parent, new GameObject("GameObject"));
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		return Attach(parent, Object.Instantiate(prefab) as GameObject);
	}

	static GameObject Attach(GameObject parent, GameObject go) {
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	// A child named after T, drawn over every widget already under go.
	public static T AddWidget<T>(GameObject go) where T : UIWidget {
		int depth = -1;
		foreach (UIWidget w in Widgets(go.transform)) {
			if (w.depth > depth) depth = w.depth;
		}
		GameObject child = AddChild(go);
		child.name = typeof(T).Name;
		T widget = child.AddComponent<T>();
		widget.depth = depth + 1;
		return widget;
	}

	// A BoxCollider on go spanning its widgets (in go's space, rotation ignored), at least 1x1.
	public static void AddWidgetCollider(GameObject go) {
		Vector3 min = Vector3.zero, max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in Widgets(go.transform)) {
			Vector3 pos = Vector3.zero, scale = Vector3.one;
			for (Transform t = w.transform; t != go.transform; t = t.parent) {
				pos = new Vector3(pos.x * t.localScale.x, pos.y * t.localScale.y, 0f) + t.localPosition;
				scale = new Vector3(scale.x * t.localScale.x, scale.y * t.localScale.y, 1f);
			}
			float hw = Mathf.Abs(w.width * scale.x) / 2f, hh = Mathf.Abs(w.height * scale.y) / 2f;
			// Only Left and Center pivots exist here, and only Left shifts the box; NGUI has nine
			// pivots, each offsetting the bounds.
			if (w.pivot == UIWidget.Pivot.Left) pos.x += hw;
			Vector3 lo = new Vector3(pos.x - hw, pos.y - hh, 0f), hi = new Vector3(pos.x + hw, pos.y + hh, 0f);
			if (!any) {
				min = lo;
				max = hi;
				any = true;
			}
			min = new Vector3(Mathf.Min(min.x, lo.x), Mathf.Min(min.y, lo.y), 0f);
			max = new Vector3(Mathf.Max(max.x, hi.x), Mathf.Max(max.y, hi.y), 0f);
		}
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		box.center = (min + max) * 0.5f;
		box.size = new Vector3(Mathf.Max(max.x - min.x, 1f), Mathf.Max(max.y - min.y, 1f), 0f);
	}

	static List<UIWidget> Widgets(Transform t) {
		List<UIWidget> list = new List<UIWidget>(t.GetComponents<UIWidget>());
		for (int i = 0; i < t.childCount; i++) list.AddRange(Widgets(t.GetChild(i)));
		return list;
	}

	public static T[] FindActive<T>() where T : Component {
		List<T> list = new List<T>();
		foreach (T c in Object.FindObjectsOfType<T>()) {
			Behaviour b = c as Behaviour;
			if (c.gameObject.activeInHierarchy && (b == null || b.enabled)) list.Add(c);
		}
		return list.ToArray();
	}

	// The camera that draws the layer, an enabled one first.
	public static Camera FindCameraForLayer(int layer) {
		Camera found = null;
		foreach (Camera cam in Object.FindObjectsOfType<Camera>()) {
			if ((cam.cullingMask & (1 << layer)) == 0) continue;
			if (cam.enabled && cam.gameObject.activeInHierarchy) return cam;
			if (found == null) found = cam;
		}
		return found;
	}

	public static T FindInParents<T>(GameObject go) where T : Component {
		for (Transform t = go.transform; t != null; t = t.parent) {
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}
}
