using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene manager. Each scene, popup and overlay is a root object named as itself, loaded once
/// through Application.LoadLevelAdditive and then only activated and deactivated. One scene is
/// current, with a back history; popups stack over it; overlays are open by name. Input reaches
/// only the top screen: the cameras of the screens under it are disabled.
/// </summary>
public static class Scene {
	class State {
		public Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
		public Entry current;
		public Entry shown;
		public List<Entry> history = new List<Entry>();
		public List<Entry> popups = new List<Entry>();
		public List<Entry> waiting = new List<Entry>();
		public Dictionary<string, GameObject> overlays = new Dictionary<string, GameObject>();
		public List<GameObject> overPopups = new List<GameObject>();
		public List<Camera> blocked = new List<Camera>();
		public int locks;
		public bool busy;
		public float time;
		public ITransition transition = new SceneTransition();
	}

	class Entry {
		public string name;
		public object param;
		public Action<object> onClose;
		public GameObject root;

		public Entry(string name, object param, Action<object> onClose) {
			this.name = name;
			this.param = param;
			this.onClose = onClose;
		}
	}

	const float defaultTime = 0.4f;

	static State state;

	static State S {
		get {
			if (state == null)
				state = new State();
			return state;
		}
	}

	/// <summary>
	/// When false, a popup asked for while another is open waits until that one closes.
	/// </summary>
	public static bool allowOverLap = true;

	#region Scenes

	public static void ChangeTo(string sceneName) {
		ChangeTo(sceneName, null);
	}

	public static void ChangeTo(string sceneName, object param) {
		if (S.locks > 0)
			return;
		if (S.current != null)
			S.history.Add(S.current);
		Go(new Entry(sceneName, param, null), defaultTime);
	}

	/// <summary>
	/// A root change: the history is cleared, so Back at the scene entered answers false.
	/// </summary>
	public static void ChangeTo(string sceneName, float time) {
		if (S.locks > 0)
			return;
		S.history.Clear();
		Go(new Entry(sceneName, null, null), time);
	}

	public static bool Back() {
		return Back(defaultTime);
	}

	public static bool Back(float time) {
		if (S.locks > 0 || S.history.Count == 0)
			return false;
		Entry entry = S.history[S.history.Count - 1];
		S.history.RemoveAt(S.history.Count - 1);
		Go(entry, time);
		return true;
	}

	public static GameObject CurrentScene() {
		return S.shown != null ? S.shown.root : null;
	}

	public static string CurrentSceneName() {
		return S.shown != null ? S.shown.name : null;
	}

	public static Camera SceneCamera {
		get { return CameraOf(CurrentScene()); }
	}

	/// <summary>
	/// The change is decided at once; a transition already running picks up the latest one.
	/// </summary>
	static void Go(Entry entry, float time) {
		S.current = entry;
		S.time = time;
		if (!S.busy)
			Run();
	}

	static void Run() {
		S.busy = true;
		Refresh();
		IEnumerator effect = S.transition.ShowTransitionEffect(S.time, OnDidLeaveScene, OnDidEnterScene);
		if (S.time > 0)
			TaskManager.StartCoroutine(effect);
		else
			while (effect.MoveNext()) {
			}
	}

	static void OnDidLeaveScene() {
		Entry old = S.shown;
		if (old != null && old.root != null) {
			Handler<IGameScene>(old.root).OnLeaveScene();
			old.root.SetActive(false);
		}
		Entry entry = S.current;
		entry.root = Load(entry.name);
		S.shown = entry;
		Handler<IGameScene>(entry.root).DoDataExchange();
	}

	static void OnDidEnterScene() {
		Entry entry = S.shown;
		try {
			Handler<IGameScene>(entry.root).OnEnterScene(entry.param);
		}
		finally {
			S.busy = false;
			if (S.current != entry)
				Run();
			else
				Refresh();
		}
	}

	#endregion

	#region Popups

	public static void ShowPopup(string popupName) {
		ShowPopup(popupName, null, null);
	}

	public static void ShowPopup(string popupName, object param, Action<object> onClose) {
		if (S.locks > 0)
			return;
		Entry popup = new Entry(popupName, param, onClose);
		if (!allowOverLap && S.popups.Count > 0)
			S.waiting.Add(popup);
		else
			Open(popup);
	}

	/// <summary>
	/// Closes the top popup: its OnLeavePopup, then its close callback (with null), then the next
	/// waiting popup if any.
	/// </summary>
	public static void ClosePopup() {
		if (S.popups.Count == 0)
			return;
		Entry popup = S.popups[S.popups.Count - 1];
		S.popups.RemoveAt(S.popups.Count - 1);
		Handler<IPopupWnd>(popup.root).OnLeavePopup();
		popup.root.SetActive(false);
		if (S.popups.Count == 0)
			S.overPopups.Clear();
		Refresh();
		if (popup.onClose != null)
			popup.onClose(null);
		if (S.waiting.Count > 0 && (allowOverLap || S.popups.Count == 0)) {
			Entry next = S.waiting[0];
			S.waiting.RemoveAt(0);
			Open(next);
		}
	}

	public static bool IsPopupOpen() {
		return S.popups.Count > 0;
	}

	public static Camera PopupCamera {
		get { return S.popups.Count > 0 ? CameraOf(S.popups[S.popups.Count - 1].root) : null; }
	}

	static void Open(Entry popup) {
		popup.root = Load(popup.name);
		S.popups.Add(popup);
		Refresh();
		IPopupWnd handler = Handler<IPopupWnd>(popup.root);
		handler.DoDataExchange();
		handler.OnEnterPopup(popup.param);
	}

	#endregion

	#region Overlays

	public static void ShowOverlay(string overlayName, object param) {
		GameObject root = Load(overlayName);
		S.overlays[overlayName] = root;
		if (S.popups.Count > 0)
			S.overPopups.Add(root);
		Refresh();
		IUIOverlay handler = Handler<IUIOverlay>(root);
		handler.DoDataExchange();
		handler.OnEnterUIOverlay(param);
	}

	public static void CloseOverlay(string overlayName) {
		GameObject root;
		if (!S.overlays.TryGetValue(overlayName, out root))
			return;
		S.overlays.Remove(overlayName);
		S.overPopups.Remove(root);
		if (root == null)
			return;
		Handler<IUIOverlay>(root).OnLeaveUIOverlay();
		root.SetActive(false);
		Refresh();
	}

	#endregion

	#region Block and lock

	/// <summary>
	/// True while a camera is blocked or a scene change runs.
	/// </summary>
	public static bool IsBlocked {
		get { return S.blocked.Count > 0 || S.busy; }
	}

	public static void Block(Camera cam) {
		S.blocked.Add(cam);
		Refresh();
	}

	public static void UnBlock(Camera cam) {
		S.blocked.Remove(cam);
		Refresh();
	}

	public static void BlockWithMsg(string msg) {
		BlockWithMsg(msg, SceneCamera);
	}

	public static void BlockWithMsg(string msg, Camera cam) {
		Block(cam);
		Debug.Log(Locale.GetString(msg));
	}

	/// <summary>
	/// While locked, the scene and popups stay as they are and InputManager raises nothing.
	/// </summary>
	public static void Lock() {
		S.locks++;
	}

	public static void Unlock() {
		if (S.locks > 0)
			S.locks--;
	}

	internal static bool IsLocked {
		get { return S.locks > 0; }
	}

	#endregion

	#region Lookup

	public static GameObject FindSceneRoot(GameObject obj) {
		Transform t = obj.transform;
		while (t.parent != null)
			t = t.parent;
		return t.gameObject;
	}

	public static Transform FindInChildren(GameObject obj, string name) {
		foreach (Transform child in obj.transform) {
			if (child.name == name)
				return child;
			Transform found = FindInChildren(child.gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public static Camera FindCameraForObject(GameObject obj) {
		return CameraOf(FindSceneRoot(obj));
	}

	/// <summary>
	/// Sends the message (private methods too) to the open screen that carries a T.
	/// </summary>
	public static void SendMessage<T>(string methodName, object value) where T : Component {
		foreach (GameObject root in S.roots.Values) {
			if (root == null || !root.activeSelf)
				continue;
			T target = root.GetComponent<T>();
			if (target != null) {
				target.gameObject.SendMessage(methodName, value);
				return;
			}
		}
	}

	internal static ICollection<GameObject> LoadedRoots {
		get { return S.roots.Values; }
	}

	#endregion

	static GameObject Load(string name) {
		InputManager.Listen();
		GameObject root;
		if (!S.roots.TryGetValue(name, out root) || root == null) {
			Application.LoadLevelAdditive(name);
			root = GameObject.Find(name);
			S.roots[name] = root;
		}
		root.SetActive(true);
		return root;
	}

	static T Handler<T>(GameObject root) where T : class {
		foreach (MonoBehaviour behaviour in root.GetComponents<MonoBehaviour>()) {
			if (behaviour is T)
				return behaviour as T;
		}
		return null;
	}

	static Camera CameraOf(GameObject root) {
		return root != null ? root.GetComponentInChildren<Camera>() : null;
	}

	/// <summary>
	/// With a popup open only the top popup's camera is on (or that of the last overlay opened over
	/// the popups, until it or the last popup closes), else the scene's and the overlays'; none
	/// during a scene change, and never a blocked one.
	/// </summary>
	static void Refresh() {
		GameObject top = S.overPopups.Count > 0 ? S.overPopups[S.overPopups.Count - 1]
			: S.popups.Count > 0 ? S.popups[S.popups.Count - 1].root : null;
		foreach (GameObject root in S.roots.Values) {
			if (root == null || !root.activeSelf)
				continue;
			Camera cam = CameraOf(root);
			if (cam == null)
				continue;
			bool on = top != null ? root == top : (S.shown != null && root == S.shown.root) || S.overlays.ContainsValue(root);
			cam.enabled = on && !S.busy && !S.blocked.Contains(cam);
		}
	}
}
