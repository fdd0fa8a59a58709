// Stand-in for NGUI (UITweener, TweenColor, EventDelegate): tweens a widget's colour on the engine
// clock, then runs its onFinished delegates once.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate {
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback call) {
		callback = call;
	}

	public void Execute() {
		if (callback != null) callback();
	}
}

public class UITweener : MonoBehaviour {
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>
	/// Clears every delegate before running them; NGUI keeps them for the next finish unless they
	/// were added as one-shot.
	/// </summary>
	protected void Finish() {
		List<EventDelegate> list = new List<EventDelegate>(onFinished);
		onFinished.Clear();
		foreach (EventDelegate d in list) d.Execute();
	}
}

public class TweenColor : UITweener {
	Color from, to;
	float duration, elapsed;

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor tc = go.GetComponent<TweenColor>();
		if (tc == null) tc = go.AddComponent<TweenColor>();
		UIWidget w = go.GetComponent<UIWidget>();
		tc.from = w != null ? w.color : tc.to;
		tc.to = color;
		tc.duration = duration;
		tc.elapsed = 0f;
		tc.enabled = true;
		return tc;
	}

	void Update() {
		elapsed += Time.deltaTime;
		float f = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, f);
		if (f < 1f) return;
		enabled = false;
		Finish();
	}
}
