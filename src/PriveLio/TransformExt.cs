using UnityEngine;
using Holoville.HOTween;

namespace PriveLio {
public static class TransformExt {
	public static void SetLocalPositionXY(this Transform t, float x, float y) {
		t.localPosition = new Vector3(x, y, t.localPosition.z);
	}

	public static void SetLocalPositionZ(this Transform t, float z) {
		Vector3 position = t.localPosition;
		position.z = z;
		t.localPosition = position;
	}

	public static void AddLocalPositionY(this Transform t, float dy) {
		t.localPosition += new Vector3(0, dy, 0);
	}

	/// <summary>
	/// The T on the direct child of that name, or null.
	/// </summary>
	public static T GetChildComponentNamed<T>(this Transform t, string name) where T : Component {
		Transform child = t.Find(name);
		return child != null ? child.GetComponent<T>() : null;
	}

	/// <summary>
	/// Moves the object by (x, y) in local space with an elastic ease, after completing its
	/// previous tween.
	/// </summary>
	public static void SlideXYElastic(this GameObject go, float x, float y, float duration, float amplitude, float period) {
		HOTween.Complete(go.transform);
		HOTween.To(go.transform, duration, new TweenParms().Prop("localPosition", new Vector3(x, y, 0), true)
			.Ease(EaseType.EaseOutElastic, amplitude, period));
	}
}
}
