// Stand-in for the HOTween v1 tween engine (Holoville.HOTween): tweens run on the engine clock from a
// hidden runner object and set their target's property by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween {

/// <summary>
/// Only six ease types exist here, while HOTween's own enum has many more, such as the sine, cubic
/// and bounce curves.
/// </summary>
public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseOutBack, EaseOutElastic }

public enum LoopType { Restart, Yoyo }

public static class TweenDelegate {
	public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
}

/// <summary>
/// Carries only the callback's parms; HOTween's TweenEvent also gives the tween that raised it.
/// </summary>
public class TweenEvent {
	public object[] parms { get; private set; }
	internal TweenEvent(object[] p_parms) { parms = p_parms; }
}

public static class HOTween {
	static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
	static HOTweenRunner runner;

	public static Tweener To(object p_target, float p_duration, TweenParms p_parms) {
		return Add(new Tweener(p_target, p_duration, p_parms, false));
	}

	public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal) {
		return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
	}

	public static Tweener From(object p_target, float p_duration, TweenParms p_parms) {
		return Add(new Tweener(p_target, p_duration, p_parms, true));
	}

	public static int Complete(object p_target) {
		return Each(c => c.IsLinkedTo(p_target), c => c.Complete());
	}

	public static int Complete(string p_id) {
		return Each(c => c.id == p_id, c => c.Complete());
	}

	public static int Kill(object p_target) {
		return Each(c => c.IsLinkedTo(p_target), c => c.killed = true);
	}

	public static int Kill(string p_id) {
		return Each(c => c.id == p_id, c => c.killed = true);
	}

	static int Each(Predicate<ABSTweenComponent> match, Action<ABSTweenComponent> action) {
		List<ABSTweenComponent> found = running.FindAll(match);
		foreach (ABSTweenComponent c in found) action(c);
		running.RemoveAll(c => c.killed || c.isComplete);
		return found.Count;
	}

	internal static T Add<T>(T c) where T : ABSTweenComponent {
		if (runner == null) {
			// The engine destroyed the runner (or it never existed): what it ran went with it.
			running.Clear();
			GameObject go = new GameObject("HOTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<HOTweenRunner>();
		}
		if (!running.Contains(c)) running.Add(c);
		return c;
	}

	internal static void Remove(ABSTweenComponent c) {
		running.Remove(c);
	}

	internal static void Update(float dt) {
		foreach (ABSTweenComponent c in running.ToArray()) {
			// A tween whose target was destroyed is dropped.
			if (c.IsDead) c.killed = true;
			else c.GoTo(c.elapsed + dt);
		}
		running.RemoveAll(c => c.killed || c.isComplete);
	}
}

class HOTweenRunner : MonoBehaviour {
	void Update() {
		HOTween.Update(Time.deltaTime);
	}
}

/// <summary>
/// Keeps only the ease, delay, id, loops and the start and complete callbacks; HOTween's TweenParms
/// also offers others, such as OnUpdate and AutoKill.
/// </summary>
public class TweenParms {
	internal readonly List<PropTween> props = new List<PropTween>();
	internal EaseType ease = EaseType.EaseOutQuad;
	internal float amplitude, period, delay;
	internal string id;
	internal int loops = 1;
	internal LoopType loopType;
	internal TweenDelegate.TweenCallbackWParms onStart, onComplete;
	internal object[] onStartParms, onCompleteParms;

	public TweenParms Prop(string p_propName, object p_endValOrPlugin) {
		PlugQuaternion plug = p_endValOrPlugin as PlugQuaternion;
		return plug == null ? Prop(p_propName, p_endValOrPlugin, false) : Prop(p_propName, plug, plug.isRelative);
	}

	public TweenParms Prop(string p_propName, object p_endValOrPlugin, bool p_isRelative) {
		props.Add(new PropTween(p_propName, p_endValOrPlugin, p_isRelative));
		return this;
	}

	public TweenParms Ease(EaseType p_easeType) { return Ease(p_easeType, 0, 0); }

	public TweenParms Ease(EaseType p_easeType, float p_amplitude, float p_period) {
		ease = p_easeType; amplitude = p_amplitude; period = p_period;
		return this;
	}

	public TweenParms Delay(float p_delay) { delay = p_delay; return this; }

	public TweenParms Id(string p_id) { id = p_id; return this; }

	public TweenParms Loops(int p_loops) { return Loops(p_loops, loopType); }

	public TweenParms Loops(int p_loops, LoopType p_loopType) {
		loops = p_loops; loopType = p_loopType;
		return this;
	}

	public TweenParms OnStart(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) {
		onStart = p_function; onStartParms = p_funcParms;
		return this;
	}

	public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) {
		onComplete = p_function; onCompleteParms = p_funcParms;
		return this;
	}
}

/// <summary>
/// Holds only an id, while HOTween's SequenceParms also takes loops and callbacks, so a sequence
/// here always plays one round.
/// </summary>
public class SequenceParms {
	internal string id;

	public SequenceParms Id(string p_id) { id = p_id; return this; }
}

// Tweener and Sequence: time runs from the start of the delay; loops < 0 loop forever.
public abstract class ABSTweenComponent {
	internal string id;
	internal int loops = 1;
	internal LoopType loopType;
	internal float delay, duration, elapsed;
	internal TweenDelegate.TweenCallbackWParms onStart, onComplete;
	internal object[] onStartParms, onCompleteParms;
	internal bool started, isComplete, killed;

	// Runs the component until it ends (To and From run their tween at once).
	public void Play() {
		// Play is the only public control here; HOTween's tweens and sequences also offer Pause,
		// Rewind, Restart and Kill.
		if (!isComplete && !killed) HOTween.Add(this);
	}

	internal float FullDuration {
		get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
	}

	internal virtual bool IsDead { get { return false; } }

	internal abstract bool IsLinkedTo(object target);

	protected virtual void Startup() { }

	protected abstract void Apply(float timeInLoop);

	internal void GoTo(float time) {
		elapsed = time;
		if (time < delay || isComplete || killed) return;
		if (!started) {
			started = true;
			Startup();
			if (onStart != null) onStart(new TweenEvent(onStartParms));
		}
		float t = time - delay;
		bool done = duration <= 0 || (loops >= 0 && t >= duration * loops);
		int loop = done ? Math.Max(loops, 1) - 1 : (int)(t / duration);
		float pos = done ? duration : t - loop * duration;
		Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - pos : pos);
		if (done) {
			isComplete = true;
			if (onComplete != null) onComplete(new TweenEvent(onCompleteParms));
		}
	}

	// Goes to the end; an endless loop ends with its current round.
	internal void Complete() {
		if (loops < 0) loops = duration <= 0 ? 1 : (int)(Math.Max(elapsed - delay, 0) / duration) + 1;
		GoTo(FullDuration);
	}
}

public class Tweener : ABSTweenComponent {
	readonly object target;
	readonly List<PropTween> props;
	readonly EaseType ease;
	readonly float amplitude, period;

	internal Tweener(object p_target, float p_duration, TweenParms p, bool isFrom) {
		target = p_target; duration = p_duration; props = p.props;
		ease = p.ease; amplitude = p.amplitude; period = p.period;
		id = p.id; delay = p.delay; loops = p.loops == 0 ? 1 : p.loops; loopType = p.loopType;
		onStart = p.onStart; onStartParms = p.onStartParms;
		onComplete = p.onComplete; onCompleteParms = p.onCompleteParms;
		foreach (PropTween prop in props) {
			prop.Bind(target);
			// A From tween jumps to the given value at once and runs back to the current one.
			if (isFrom && prop.Startup(target, true)) prop.Set(target, 0, EaseType.Linear, 0, 0);
		}
	}

	internal override bool IsDead {
		get { UnityEngine.Object o = target as UnityEngine.Object; return (object)o != null && o == null; }
	}

	internal override bool IsLinkedTo(object p_target) {
		return ReferenceEquals(target, p_target);
	}

	protected override void Startup() {
		foreach (PropTween prop in props) if (!prop.ready) prop.Startup(target, false);
	}

	protected override void Apply(float timeInLoop) {
		if (IsDead) return;
		float t = duration > 0 ? timeInLoop / duration : 1;
		foreach (PropTween prop in props) if (prop.ready) prop.Set(target, t, ease, amplitude, period);
	}
}

public class Sequence : ABSTweenComponent {
	readonly List<KeyValuePair<float, ABSTweenComponent>> members = new List<KeyValuePair<float, ABSTweenComponent>>();

	public Sequence(SequenceParms p_parms) {
		id = p_parms.id;
	}

	public float Append(ABSTweenComponent p_twMember) {
		Insert(duration, p_twMember);
		return duration;
	}

	public float AppendInterval(float p_duration) {
		duration += p_duration;
		return duration;
	}

	public void Insert(float p_time, ABSTweenComponent p_twMember) {
		// The sequence owns its members: they no longer run on their own.
		HOTween.Remove(p_twMember);
		members.Add(new KeyValuePair<float, ABSTweenComponent>(p_time, p_twMember));
		duration = Math.Max(duration, p_time + p_twMember.FullDuration);
	}

	internal override bool IsLinkedTo(object target) {
		return members.Exists(m => m.Value.IsLinkedTo(target));
	}

	protected override void Apply(float timeInLoop) {
		foreach (KeyValuePair<float, ABSTweenComponent> m in members) {
			if (timeInLoop >= m.Key) m.Value.GoTo(timeInLoop - m.Key);
		}
	}
}

// One tweened property: its values as float arrays (Vector3 x,y,z; Color r,g,b,a; Quaternion as
// Euler angles; a float).
class PropTween {
	readonly string name;
	readonly object endVal;
	readonly bool relative;
	PropertyInfo property;
	FieldInfo fieldInfo;
	float[] start, change;
	internal bool ready;

	internal PropTween(string p_name, object p_endVal, bool p_relative) {
		name = p_name; endVal = p_endVal; relative = p_relative;
	}

	Type ValueType { get { return property != null ? property.PropertyType : fieldInfo != null ? fieldInfo.FieldType : null; } }

	internal void Bind(object target) {
		property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (property == null) fieldInfo = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
		if (ValueType == null) Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property " + name);
	}

	// Reads the current value; a From tween starts from the given value and ends at the current.
	internal bool Startup(object target, bool isFrom) {
		if (ValueType == null) return false;
		PlugQuaternion plug = endVal as PlugQuaternion;
		float[] cur = ToFloats(property != null ? property.GetValue(target, null) : fieldInfo.GetValue(target));
		float[] val = ToFloats(plug != null ? plug.endVal : endVal);
		float[] other = new float[cur.Length];
		for (int i = 0; i < cur.Length; i++) other[i] = relative ? cur[i] + val[i] : val[i];
		start = isFrom ? other : cur;
		change = new float[cur.Length];
		for (int i = 0; i < cur.Length; i++) {
			change[i] = (isFrom ? cur[i] : other[i]) - start[i];
			// Angles take the short way round unless the plug-in goes beyond 360.
			if (ValueType == typeof(Quaternion) && (plug == null || !plug.beyond360)) {
				change[i] = ((change[i] % 360) + 540) % 360 - 180;
			}
		}
		ready = true;
		return true;
	}

	internal void Set(object target, float t, EaseType ease, float amplitude, float period) {
		PlugQuaternion plug = endVal as PlugQuaternion;
		float e = Ease.Eval(plug != null ? plug.easeType : ease, t, amplitude, period);
		float[] v = new float[start.Length];
		for (int i = 0; i < v.Length; i++) v[i] = start[i] + change[i] * e;
		object value = FromFloats(ValueType, v);
		if (property != null) property.SetValue(target, value, null);
		else fieldInfo.SetValue(target, value);
	}

	static float[] ToFloats(object v) {
		if (v is Vector3) { Vector3 a = (Vector3)v; return new float[] { a.x, a.y, a.z }; }
		if (v is Quaternion) return ToFloats(((Quaternion)v).eulerAngles);
		if (v is Color) { Color c = (Color)v; return new float[] { c.r, c.g, c.b, c.a }; }
		return new float[] { Convert.ToSingle(v) };
	}

	/// <summary>
	/// Any type other than Vector3, Quaternion and Color is set as a float, and ToFloats reads
	/// other structs through Convert.ToSingle. So int, Vector2 or Rect properties cannot be tweened
	/// here, where HOTween tweens them with its own plug-ins.
	/// </summary>
	static object FromFloats(Type type, float[] v) {
		if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
		if (type == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
		if (type == typeof(Color)) return new Color(v[0], v[1], v[2], v[3]);
		return v[0];
	}
}

static class Ease {
	// t runs 0..1; amplitude and period 0 take the curve's default.
	internal static float Eval(EaseType type, float t, float amplitude, float period) {
		switch (type) {
		case EaseType.EaseInQuad: return t * t;
		case EaseType.EaseOutQuad: return t * (2 - t);
		case EaseType.EaseInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		case EaseType.EaseOutBack: {
			float s = amplitude > 0 ? amplitude : 1.70158f, u = t - 1;
			return u * u * ((s + 1) * u + s) + 1;
		}
		case EaseType.EaseOutElastic: {
			if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
			float p = period > 0 ? period : 0.3f, a = Math.Max(amplitude, 1);
			float s = p / (2 * Mathf.PI) * (float)Math.Asin(1 / a);
			return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * (2 * Math.PI) / p) + 1;
		}
		default: return t;
		}
	}
}

}

namespace Holoville.HOTween.Plugins {

public class PlugQuaternion {
	internal readonly Vector3 endVal;
	internal readonly EaseType easeType;
	internal readonly bool isRelative;
	internal bool beyond360;

	public PlugQuaternion(Vector3 p_endVal, EaseType p_easeType, bool p_isRelative) {
		endVal = p_endVal; easeType = p_easeType; isRelative = p_isRelative;
	}

	// Keeps turns of 360 degrees and more instead of taking the short way round.
	public PlugQuaternion Beyond360() {
		beyond360 = true;
		return this;
	}
}

}
