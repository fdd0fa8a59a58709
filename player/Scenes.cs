// The screens the game loads by name (Application.LoadLevelAdditive → Engine.sceneLoader): a root
// named as the scene with its handler, a child "Camera" that draws the root's own layer, the handler's
// fields and buttons (Prefabs.Setup), plus the few objects a handler reaches otherwise (Extras).
// The boot scene holds the Director with the sounds and the main camera with the moving background.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

	/// <summary>Engine.sceneLoader: builds the scene, popup or overlay of that name.</summary>
	public static void Build(string name)
	{
		var type = name == "TutorialPackagePopup" ? typeof(TutorialTimePopupHandler) : typeof(Director).Assembly.GetType(name + "Handler");
		if (type == null) {
			Debug.LogError("No scene named " + name);
			return;
		}
		int layer;
		if (!layers.TryGetValue(name, out layer)) layers[name] = layer = 8 + layers.Count;
		var root = new GameObject(name);
		root.layer = layer;
		var cam = Prefabs.Add<Camera>(Prefabs.Child(root, "Camera"));
		cam.orthographicSize = 10f;
		cam.transform.localPosition = new Vector3(0f, 0f, -10f);
		cam.cullingMask = 1 << layer;
		cam.depth = typeof(IPopupWnd).IsAssignableFrom(type) ? 2 : typeof(IUIOverlay).IsAssignableFrom(type) ? 1 : 0;
		Prefabs.Setup(root.AddComponent(type), root, cam);
	}

	/// <summary>The first scene: the main camera with the background bars, the Director and its sounds.</summary>
	public static void Boot()
	{
		var main = new GameObject("Main Camera");
		main.tag = "MainCamera";
		var cam = main.AddComponent<Camera>();
		cam.orthographicSize = 10f;
		cam.cullingMask = 1;
		cam.depth = -1;
		main.transform.position = new Vector3(0f, 0f, -10f);
		Prefabs.Setup(main.AddComponent<BGHandler>(), main, cam);
		var director = new GameObject("Director");
		director.AddComponent<Director>();
		// No clips: SoundManager makes the blank placeholders the game asks for.
		director.AddComponent<SoundManager>();
	}

	/// <summary>What a script reaches besides its fields and OnClick_ buttons.</summary>
	public static void Extras(Component script, GameObject root)
	{
		var t = root.transform;
		if (script is PuzzlePlaySceneHandler) {
			var hint = t.Find("F/bottomMenu/btnHint").gameObject.AddComponent<HintCtrl>();
			hint.textHints = t.Find("F/bottomMenu/btnHint/badge/textHints").GetComponent<tk2dTextMesh>();
			hint.puzzleCtrl = t.Find("_puzzleCtrl").GetComponent<PuzzleCtrl>();
		} else if (script is TimeAttackPlaySceneHandler) {
			Prefabs.Button(Prefabs.Child(root, "btnPrev"), root, "OnBtnPrev");
			Prefabs.Button(Prefabs.Child(root, "btnNextLevel"), root, "OnBtnNextLevel");
		} else if (script is ClearPopupHandler) {
			t.Find("F/ui").gameObject.AddComponent<PlaneMeshObject>();
			foreach (Transform star in t.Find("stars")) Prefabs.Add<ParticleSystem>(Prefabs.Child(star.gameObject, "particle"));
		} else if (script is BoardSizePopupHandler) {
			var boards = new List<GameObject>();
			foreach (var size in new[] { "5x5", "6x6", "7x7", "8x8", "9x9" }) {
				var board = t.Find("Form_ui_btnSizeItem_" + size).gameObject;
				Prefabs.Add<tk2dSprite>(Prefabs.Child(board, "icon"));
				boards.Add(board);
			}
			((BoardSizePopupHandler)script).btnBoards = boards.ToArray();
		} else if (script is StorePopupHandler) {
			var ui = t.Find("ui").gameObject;
			foreach (var id in new[] { "tier1", "tier5" }) {
				var buy = Prefabs.Child(ui, "Purchase_" + id);
				buy.AddComponent<IAPInfo>().shopId = id;
				Prefabs.Button(buy, root, "OnBtnPurchase");
			}
			Prefabs.Setup(Prefabs.Child(ui, "coin").AddComponent<CoinCtrl>(), Prefabs.Child(ui, "coin"), null);
		} else if (script is SettingSceneHandler) {
			foreach (var name in new[] { "Form_btn_Sound_btnSound", "Form_btn_Labels_btnLabel" })
				foreach (var state in new[] { "on", "off" }) Prefabs.Add<tk2dSprite>(Prefabs.Child(t.Find(name).gameObject, state));
		} else if (script is PackageSceneHandler) {
			Banner(t.Find("scroll_items_TextBannerPackage").gameObject, "package");
		} else if (script is MorePackageSceneHandler) {
			Banner(t.Find("scroll_items_TextBannerStore").gameObject, "store");
		} else if (script is PageCommentWidgetHandler) {
			Prefabs.Add<tk2dTextMesh>(root);
		}
	}

	static void Banner(GameObject text, string type)
	{
		var banner = text.AddComponent<TextBannerHandler>();
		banner.BannerType = type;
		Prefabs.Setup(banner, text, null);
	}
}
