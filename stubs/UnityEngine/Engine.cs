// Stand-in for the Unity engine (UnityEngine): the part that plays the engine's role for the host.
// The host (player/ or a test) tells it how scenes and prefabs are made and runs its frames; it keeps
// the object tree, calls the scripts' messages, runs coroutines, invokes and destroys, and writes
// what the game logs and shows to `output`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Builds the objects of the named scene (Application.LoadLevelAdditive).</summary>
		public static Action<string> sceneLoader;
		/// <summary>Returns a prefab template or asset for Resources.Load when no text file has that name.</summary>
		public static Func<string, Type, Object> prefabLoader;
		/// <summary>Where log lines and shown text go.</summary>
		public static Action<string> output = Console.WriteLine;
		/// <summary>Exceptions thrown by the game's callbacks (also written to output).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool quit;

		internal static int buildingAsset;
		static int loading;
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		#region host
		/// <summary>Builds a template that is not in the scene: no Awake, no Update, found by nothing.</summary>
		public static GameObject Asset(Func<GameObject> build)
		{
			buildingAsset++;
			try { return build(); }
			finally { buildingAsset--; }
		}

		/// <summary>Builds scene objects; their Awake and OnEnable run once the whole build is done, as in a scene load.</summary>
		public static void Load(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading > 0) return;
			var pending = new List<Component>(pendingAwake);
			pendingAwake.Clear();
			foreach (var c in pending)
				if (!c.destroyed && c.owner.activeInHierarchy) Awaken(c as MonoBehaviour);
		}

		public static void Run(float seconds)
		{
			// Time advances in whole fixed frames, not real time. At the default 30 frames a
			// second, Run(1) gives 30 frames and Run(0.01) still gives 1.
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !quit; i++) Frame();
		}

		static float FrameTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }

		/// <summary>One frame: Start, Update, invokes, coroutines, OnGUI, then the destroys that are due.</summary>
		public static void Frame()
		{
			// deltaTime is always FrameTime, so Time.time after n frames is n divided by the frame
			// rate; Unity measures each real frame.
			Time.deltaTime = FrameTime;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			Input.NextFrame();

			foreach (var mb in behaviours.ToArray())
				if (!mb.started && Runs(mb)) {
					mb.started = true;
					var routine = Call(mb, "Start") as IEnumerator;
					if (routine != null) StartCoroutine(mb, routine);
				}
			foreach (var mb in behaviours.ToArray())
				if (mb.started && Runs(mb)) Call(mb, "Update");

			foreach (var inv in invokes.ToArray()) {
				if (!invokes.Contains(inv) || inv.due > Time.time + 1e-4f) continue;
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				// A repeat shorter than one frame is stretched to one frame, so an invoke runs at
				// most once per frame. For example, a repeat of 0 at 30 fps makes it due again
				// 1/30 s later.
				if (inv.repeat >= 0) inv.due += Math.Max(inv.repeat, FrameTime); else invokes.Remove(inv);
				Call(inv.owner, inv.method);
			}

			foreach (var co in coroutines.ToArray()) {
				if (co.done || co.steppedFrame == Time.frameCount) continue;
				if (co.owner.destroyed || !co.owner.owner.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);

			foreach (var mb in behaviours.ToArray())
				if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
			foreach (var mb in behaviours.ToArray())
				if (mb.started && Runs(mb)) Call(mb, "OnGUI");

			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time + 1e-4f) { destroyQueue.Remove(d); DestroyNow(d.Key); }
		}

		/// <summary>Destroys every object and clears the clock, input and saved-preferences cache.</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingAwake.Clear();
			loading = 0;
			buildingAsset = 0;
			quit = false;
			exceptions.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
			Input.Reset();
			PlayerPrefs.Drop();
			Application.targetFrameRate = -1;
			AudioListener.volume = 1f;
			Screen.orientation = ScreenOrientation.Portrait;
			Random.seed = 20140101;
			Social.Active = null;
		}

		/// <summary>Writes a text the game shows, as one line "[object] text", rich-text tags removed.</summary>
		public static void Show(Component c, string text)
		{
			string shown = Regex.Replace(text ?? string.Empty, "</?(color|size|b|i)(=[^>]*)?>", string.Empty);
			output("[" + c.name + "] " + shown.Replace("\r", string.Empty).Replace("\n", " / "));
		}
		#endregion

		#region object tree
		internal static void Register(GameObject go)
		{
			if (!go.isAsset) objects.Add(go);
		}

		internal static List<GameObject> SceneObjects()
		{
			return objects.FindAll(go => !go.destroyed);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.owner.isAsset) return;
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			if (loading > 0) pendingAwake.Add(mb);
			else if (c.owner.activeInHierarchy) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (mb == null || mb.destroyed) return;
			if (!mb.awoken) {
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.owner.activeInHierarchy) {
				mb.onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled) return;
			mb.onEnableCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (go.isAsset) return;
			var list = new List<MonoBehaviour>();
			Subtree(go, t => { foreach (var c in t.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c); });
			foreach (var mb in list) {
				if (active) {
					if (loading > 0 && pendingAwake.Contains(mb)) continue;
					if (mb.owner.activeInHierarchy) Awaken(mb);
				} else {
					Disable(mb);
					StopCoroutines(mb, co => true);
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.owner == null || mb.owner.isAsset || !mb.owner.activeInHierarchy || !mb.awoken) return;
			if (mb.enabled) Awaken(mb); else Disable(mb);
		}

		static void Subtree(GameObject go, Action<GameObject> action)
		{
			action(go);
			foreach (var child in go.transform.children.ToArray()) Subtree(child.gameObject, action);
		}

		static bool Runs(MonoBehaviour mb)
		{
			return mb.awoken && !mb.destroyed && mb.enabled && mb.owner.activeInHierarchy;
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			var go = obj as GameObject;
			var comp = obj as Component;
			if (comp is Transform) return;
			var doomed = new List<Component>();
			var doomedObjects = new List<GameObject>();
			if (go != null) Subtree(go, t => { doomedObjects.Add(t); doomed.AddRange(t.components); });
			else doomed.Add(comp);
			foreach (var c in doomed) if (c is MonoBehaviour && !c.owner.isAsset) Disable((MonoBehaviour)c);
			foreach (var c in doomed) {
				var mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !c.owner.isAsset) Call(mb, "OnDestroy");
			}
			foreach (var c in doomed) {
				c.destroyed = true;
				var mb = c as MonoBehaviour;
				if (mb != null) {
					behaviours.Remove(mb);
					StopCoroutines(mb, co => true);
					invokes.RemoveAll(i => i.owner == mb);
				}
			}
			if (go != null) {
				foreach (var d in doomedObjects) { d.destroyed = true; objects.Remove(d); }
				var parent = go.transform.parent;
				if (parent != null) parent.children.Remove(go.transform);
			} else {
				comp.owner.components.Remove(comp);
			}
		}
		#endregion

		#region messages
		/// <summary>The parameterless (or, with paramCount 1, one-parameter) method of that name, any visibility, in the class or its bases.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.FullName + ":" + name + ":" + paramCount;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) { found = m; break; }
			methodCache[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Invoke(m, mb, null);
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (ArgumentException e) { Report(e); }
			return null;
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		/// <summary>Calls the method on every script of the object: a one-parameter method gets the value, a parameterless one ignores it.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool found = false;
			foreach (var c in go.components.ToArray()) {
				var mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				var m = FindMethod(mb.GetType(), name, 1);
				if (m != null) {
					var p = m.GetParameters()[0].ParameterType;
					if (value == null || p.IsInstanceOfType(value)) {
						Invoke(m, mb, new[] { value == null && p.IsValueType ? Activator.CreateInstance(p) : value });
						found = true;
						continue;
					}
				}
				m = FindMethod(mb.GetType(), name, 0);
				if (m != null) { Invoke(m, mb, null); found = true; }
			}
			return found;
		}
		#endregion

		#region coroutines and invokes
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			var co = new Coroutine { owner = owner };
			var name = routine.GetType().Name;
			int lt = name.IndexOf('<'), gt = name.IndexOf('>');
			co.method = lt >= 0 && gt > lt ? name.Substring(lt + 1, gt - lt - 1) : name;
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.steppedFrame = Time.frameCount;
			while (!co.done) {
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (!moved) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				var y = top.Current;
				var nested = y as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				co.wait = y;
				var w = y as WaitForSeconds;
				if (w != null) co.waitUntil = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			// Any yielded value other than WaitForSeconds, WWW or Coroutine, null included,
			// resumes at the next frame's coroutine step. Unity resumes some yield types, such as
			// WaitForEndOfFrame, later in the same frame.
			if (co.wait is WaitForSeconds) return Time.time + 1e-4f >= co.waitUntil;
			var www = co.wait as WWW;
			if (www != null) { www.Wait(); return true; }
			var other = co.wait as Coroutine;
			if (other != null) return other.done;
			return true;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (var co in coroutines)
				if (co.owner == owner && which(co)) co.done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && i.method == method);
		}
		#endregion

		#region instantiate
		/// <summary>Clones a hierarchy with its components, copying their serialized fields and remapping references inside the clone.</summary>
		internal static Object Clone(Object original, Transform parent)
		{
			var srcRoot = original is Component ? ((Component)original).owner : original as GameObject;
			if (srcRoot == null) return original;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			int saved = buildingAsset;
			// The counter is cleared while cloning, so an Instantiate inside Asset still makes
			// scene objects that get Awake and Update. The finally block puts the count back
			// afterwards.
			buildingAsset = 0;
			GameObject root;
			try { root = CloneTree(srcRoot, parent, map, pairs); }
			finally { buildingAsset = saved; }
			root.name = srcRoot.name + "(Clone)";
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (var p in pairs) ComponentAdded(p.Value);
			Object result;
			return map.TryGetValue(original, out result) ? result : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name);
			go.layer = src.layer;
			go.tag = src.tag;
			go.selfActive = src.selfActive;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components) {
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (var child in src.transform.children.ToArray())
				CloneTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object value;
					if (TryCopy(f.GetValue(src), f.FieldType, map, out value)) f.SetValue(dst, value);
				}
		}

		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (typeof(Delegate).IsAssignableFrom(type)) return false;
			if (value == null) return !type.IsValueType;
			var uo = value as Object;
			if (uo != null) {
				Object mapped;
				if (map.TryGetValue(uo, out mapped)) result = mapped;
				return true;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
			if (type.IsArray) {
				var src = (Array)value;
				var elem = type.GetElementType();
				var arr = Array.CreateInstance(elem, src.Length);
				for (int i = 0; i < src.Length; i++) {
					object v;
					if (TryCopy(src.GetValue(i), elem, map, out v)) arr.SetValue(v, i);
				}
				result = arr;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var elem = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) {
					object v;
					if (TryCopy(item, elem, map, out v)) list.Add(v);
				}
				result = list;
				return true;
			}
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false)) {
				var copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				result = copy;
				return true;
			}
			return false;
		}
		#endregion
	}
}
