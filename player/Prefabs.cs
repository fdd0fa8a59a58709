// The prefab templates the game loads (Resources.Load through Engine.prefabLoader, and the recyclers'
// prefabs), and the generic filler that gives a script its serialized fields the way the engine fills
// them from a scene. Missing art is a blank placeholder: a sprite or text component with nothing to draw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Prefabs
{
	static readonly Assembly game = typeof(Director).Assembly;
	const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// Objects named otherwise than their field: the names the code looks up or taps ("." = the object itself).
	static readonly Dictionary<string, string> names = new Dictionary<string, string> {
		{ "PackageWidgetHandler.imgLock", "@imgLock" }, { "PackageWidgetHandler.formimgLock", "@imgLock" },
		{ "PackageWidgetHandler.imgArrow", "@imgArrow" }, { "PackageWidgetHandler.formimgArrow", "@imgArrow" },
		{ "StageWidgetHandler.locked", "@locked" }, { "StageWidgetHandler.formlockedObj", "@locked" },
		{ "StageWidgetHandler.icon", "@icon" }, { "StageWidgetHandler.formiconObj", "@icon" },
		{ "stTopMenu.back", "Form_TopMenu_back" }, { "stTopMenu.store", "Form_TopMenu_store" },
		{ "TimeAttackSceneHandler.timeAttackRecordCtrls", "TimeAttack" }, { "TimeAttackRecordCtrl.btn", "." },
	};

	// Arrays and lists: as many elements as the code indexes.
	static readonly Dictionary<string, int> counts = new Dictionary<string, int> {
		{ "Cell.pathSprites", 4 }, { "Cell.bendSprites", 4 }, { "WindMill.listSprite", 4 },
		{ "ClearPopupHandler.stars", Data.Const.MAX_STAR_COUNT }, { "StageWidgetHandler.stars", Data.Const.MAX_STAR_COUNT },
		{ "TimeAttackSceneHandler.timeAttackRecordCtrls", 3 },
	};

	// Buttons that the handler reaches as a tk2dUIItem.
	static readonly HashSet<string> uiItems = new HashSet<string> { "PuzzlePlaySceneHandler.btnNextLevel", "PuzzlePlaySceneHandler.btnPrevLevel" };

	static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

	/// <summary>Engine.prefabLoader: the template of that name, or its component of the asked type.</summary>
	public static UnityEngine.Object Load(string name, Type type)
	{
		var t = Template(name);
		if (t != null && type != null && typeof(Component).IsAssignableFrom(type)) return t.GetComponent(type);
		return t;
	}

	/// <summary>A template (not in the scene) made once: a recycler's prefab by its field name, a widget by its script's name, or a named resource.</summary>
	public static GameObject Template(string name)
	{
		GameObject t;
		if (!made.TryGetValue(name, out t) || t == null) made[name] = t = Engine.Asset(() => Make(name));
		return t;
	}

	static GameObject Make(string name)
	{
		switch (name) {
		case "recycleCellNormal": return MakeCell(Cell.eType.NORMAL);
		case "recycleCellBridge": return MakeCell(Cell.eType.BRIDGE);
		case "recycleCellBlock": return MakeCell(Cell.eType.BLOCK);
		case "recycleCellBend": return MakeCell(Cell.eType.BEND);
		case "recycleCellCross": return MakeCell(Cell.eType.CROSS);
		case "recycleHole": return Script(typeof(FlowHole), "Hole");
		case "recycleHoleDummy": return Script(typeof(FlowHole), "HoleDummy");
		case "recycleWindMill": return Script(typeof(WindMill), "WindMill");
		case "recycleEdgeLine": return With<PlaneMeshObject>("EdgeLine");
		case "recycleBar": return With<tk2dSprite>("Bar");
		case "platformConfig/platformGameAtlas": return With<UIAtlas>("platformGameAtlas");
		case "gridList": return GridList();
		case "PlatformUI": return PlatformUIPanel();
		}
		var type = game.GetType(name);
		return type != null && typeof(MonoBehaviour).IsAssignableFrom(type) ? Script(type, name) : null;
	}

	static GameObject With<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.AddComponent<T>();
		return go;
	}

	static GameObject MakeCell(Cell.eType type)
	{
		var go = Script(typeof(Cell), "Cell");
		var cell = go.GetComponent<Cell>();
		cell.type = type;
		// The not-filled mark shows only while the fill alert blinks it.
		cell.notFilledBg.gameObject.SetActive(false);
		return go;
	}

	/// <summary>An object with the script, its fields filled, its buttons and the extras it needs.</summary>
	public static GameObject Script(Type type, string name)
	{
		var go = new GameObject(name);
		Setup(go.AddComponent(type), go, null);
		return go;
	}

	public static void Setup(Component script, GameObject root, Camera cam)
	{
		Fill(script, root, cam);
		Buttons(script, root);
		Scenes.Extras(script, root);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		if (name == ".") return parent;
		var t = parent.transform.Find(name);
		if (t != null) return t.gameObject;
		var go = new GameObject(name);
		go.layer = parent.layer;
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T)); }

	static Component Add(GameObject go, Type type)
	{
		var c = go.GetComponent(type);
		return c != null ? c : go.AddComponent(type);
	}

	/// <summary>
	/// Fills the serialized fields of a script or [Serializable] object: a GameObject or component gets a
	/// child named after its field (a `self` field is the object itself), a Camera the screen's camera, a
	/// recycler its template, a [Serializable] class a nested child, an array as many elements as the code
	/// reads; the game's own scripts so made are filled the same way.
	/// </summary>
	public static void Fill(object obj, GameObject host, Camera cam)
	{
		for (Type t = obj.GetType(); t != null && t.Assembly == game; t = t.BaseType)
			foreach (var f in t.GetFields(members)) {
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
				string key = t.Name + "." + f.Name, name;
				if (!names.TryGetValue(key, out name)) name = f.Name == "self" ? "." : f.Name;
				object value = f.GetValue(obj);
				Type ft = f.FieldType;
				if (ft == typeof(ObjectRecycler)) {
					var r = (ObjectRecycler)value ?? new ObjectRecycler();
					r.prefab = Template(f.Name);
					f.SetValue(obj, r);
				} else if (value is UnityEngine.Object && (UnityEngine.Object)value != null) {
					// already made (an object several fields name)
				} else if (ft.Name.Contains("Camera")) {
					if (cam != null) f.SetValue(obj, Add(cam.gameObject, ft));
				} else if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) {
					int n;
					if (!counts.TryGetValue(key, out n)) continue;
					Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					var group = Child(host, name);
					var items = Array.CreateInstance(et, n);
					for (int i = 0; i < n; i++) {
						var item = Make(Child(group, name + "_" + (i + 1)), et, cam);
						if (et == typeof(GameObject)) Add<tk2dSprite>((GameObject)item);
						items.SetValue(item, i);
					}
					f.SetValue(obj, ft.IsArray ? items : Activator.CreateInstance(ft, items));
				} else if (typeof(UnityEngine.Object).IsAssignableFrom(ft)) {
					var v = Make(Child(host, name), ft, cam);
					if (v != null) f.SetValue(obj, v);
				} else if (ft.IsClass && ft.Assembly == game && ft.IsDefined(typeof(SerializableAttribute), false)) {
					if (value == null) f.SetValue(obj, value = Activator.CreateInstance(ft, true));
					var nested = Child(host, name);
					Fill(value, nested, cam);
					if (nested != host && nested.transform.childCount == 0 && nested.GetComponents<Component>().Length == 1) UnityEngine.Object.DestroyImmediate(nested);
				}
			}
	}

	// The value for a field of that type on that object: the object, or a component on it (set up when
	// it is one of the game's scripts).
	static UnityEngine.Object Make(GameObject go, Type type, Camera cam)
	{
		if (type == typeof(GameObject)) return go;
		if (type == typeof(Transform)) return go.transform;
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
		var c = go.GetComponent(type);
		if (c != null) return c;
		c = go.AddComponent(type);
		if (type.Assembly == game) Setup(c, go, cam);
		return c;
	}

	/// <summary>For each OnClick_X method of the script (taking nothing or the button), a tk2dButton (or tk2dUIItem) on the object named X (made if none) sending it to the script; OnClick_Self goes on the script's own object.</summary>
	public static void Buttons(Component script, GameObject root)
	{
		for (Type t = script.GetType(); t != null && t.Assembly == game; t = t.BaseType)
			foreach (var m in t.GetMethods(members)) {
				var ps = m.GetParameters();
				if (!m.Name.StartsWith("OnClick_") || ps.Length > 1 || ps.Length == 1 && ps[0].ParameterType != typeof(GameObject)) continue;
				string x = m.Name.Substring(8);
				var found = x == "Self" ? script.transform : Scene.FindInChildren(root, x);
				Button(found != null ? found.gameObject : Child(root, x), script.gameObject, m.Name, uiItems.Contains(t.Name + "." + x));
			}
	}

	public static void Button(GameObject go, GameObject target, string message, bool uiItem = false)
	{
		if (uiItem) {
			var item = Add<tk2dUIItem>(go);
			item.sendMessageTarget = target;
			item.SendMessageOnClickMethodName = message;
		} else {
			var button = Add<tk2dButton>(go);
			button.targetObject = target;
			button.messageName = message;
		}
	}

	// The platform's list: "grid" (a vertical UIGrid) framed by "inner" and "outer".
	static GameObject GridList()
	{
		var go = new GameObject("gridList");
		Add<UIGrid>(Child(go, "grid")).arrangement = UIGrid.Arrangement.Vertical;
		Add<UISlicedSprite>(Child(go, "inner"));
		Add<UISlicedSprite>(Child(go, "outer"));
		return go;
	}

	// The leaderboard and achievement panel on layer 31 with its own camera (the only one that draws
	// that layer): its fields, then the tree its code walks (Common, the tabs, the time-scope buttons
	// named after TimeScope, the scroll panel around scrollRoot, MessageBlock/msg) and its NGUI buttons.
	static GameObject PlatformUIPanel()
	{
		var go = new GameObject("PlatformUI");
		go.layer = 31;
		var cam = Add<Camera>(Child(go, "Camera"));
		cam.cullingMask = int.MinValue;
		cam.orthographicSize = Screen.height / 2f;
		cam.depth = 100;
		Add<UICamera>(cam.gameObject);
		var ui = go.AddComponent<PlatformUI>();
		Fill(ui, go, cam);
		var common = Child(go, "Common");
		foreach (var c in new Component[] { ui.title, ui.titleIcon, ui.gameName, ui.gameNameSub, ui.gameIcon, ui.playerName, ui.playerNameEdit, ui.achLeaderRoot.transform })
			c.transform.SetParent(common.transform, false);
		NguiButton(Child(common, "btnClose"), go, "OnClose");
		Tab(go, ui.achLeaderRoot, "tabLeaderboard", "OnOpenLeaderboard", ui.btnLeaderboard, ui.btnLeaderboardBack);
		Tab(go, ui.achLeaderRoot, "tabAchievement", "OnOpenAchievement", ui.btnAchieve, ui.btnAchieveBack);
		foreach (var range in new[] { "Today", "Week", "AllTime" })
			NguiButton(Child(ui.lb_topMenu.gameObject, range), go, "OnLeaderboardRange").gameObject.AddComponent<UISlicedSprite>();
		foreach (var label in new Component[] { ui.lb_today, ui.lb_thisWeek, ui.lb_allTime })
			label.transform.SetParent(ui.lb_topMenu, false);
		NguiButton(Child(ui.lb_topMenu.gameObject, "btnNextPage"), go, "OnLoadNextPage");
		NguiButton(ui.btnBack.gameObject, go, "OnLeaderboardBack");
		Add<UIDraggablePanel>(ui.scrollPanel.gameObject);
		ui.scrollRoot.transform.SetParent(ui.scrollPanel.transform, false);
		Add<UILabel>(Child(ui.MessageBlock, "msg"));
		return go;
	}

	static void Tab(GameObject root, GameObject parent, string name, string message, Component label, Component back)
	{
		var tab = Child(parent, name);
		NguiButton(tab, root, message);
		label.transform.SetParent(tab.transform, false);
		back.transform.SetParent(tab.transform, false);
	}

	static UIButtonMessage NguiButton(GameObject go, GameObject target, string function)
	{
		var b = Add<UIButtonMessage>(go);
		b.target = target;
		b.functionName = function;
		return b;
	}
}
