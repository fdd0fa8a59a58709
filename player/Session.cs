// The player's session: registers the scene and prefab makers, builds the boot scene, and runs one
// command at a time (see Do). What the game logs and shows goes through Engine.output; the session adds
// lines only for `ls` and for errors.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class Session
{
	const float settle = 0.6f;

	public void Start()
	{
		Engine.sceneLoader = Scenes.Build;
		Engine.prefabLoader = Prefabs.Load;
		Screen.width = 640;
		Screen.height = 1136;
		Engine.Load(Scenes.Boot);
		Engine.Run(1f);
	}

	/// <summary>
	/// Runs one command: ls, click NAME, down/drag/up NAME, back, yes, no, wait SECONDS, quit; then lets
	/// ~0.6 s of game time pass so transitions and tweens settle.
	/// </summary>
	public void Do(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
		float seconds;
		switch (cmd) {
		case "ls": List(); return;
		case "click": if (!Click(arg)) return; break;
		case "down": case "drag": case "up": if (!Touch(arg, cmd != "up")) return; break;
		case "back":
			Input.SetKey(KeyCode.Escape, true);
			Engine.Frame();
			Input.SetKey(KeyCode.Escape, false);
			break;
		case "yes": case "no":
			if (!NativeDialog.IsOpen) { Say("No dialog is open."); return; }
			NativeDialog.Answer(cmd == "yes");
			break;
		case "wait":
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { Say("wait SECONDS"); return; }
			Engine.Run(seconds);
			return;
		case "quit": Engine.quit = true; return;
		default: Say("Unknown command " + cmd + ": ls, click NAME, down NAME, drag NAME, up NAME, back, yes, no, wait SECONDS, quit"); return;
		}
		Engine.Run(settle);
	}

	static void Say(string text) { Engine.output(text); }

	#region screens and buttons
	/// <summary>
	/// The roots whose camera is enabled, top screen first (by camera depth; popups over overlays over the
	/// scene); a camera that the leaderboard panel covers with its touch-swallowing collider is left out.
	/// </summary>
	static List<GameObject> Screens()
	{
		var cams = UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled && !(c.collider != null && c.collider.enabled));
		return cams.OrderByDescending(c => c.depth).ThenBy(c => Kind(Root(c)))
			.Select(c => Root(c)).Distinct().ToList();
	}

	static GameObject Root(Camera c) { return c.transform.parent != null ? c.transform.parent.gameObject : c.gameObject; }

	static int Kind(GameObject root)
	{
		if (root.GetComponent<IPopupWnd>() != null) return 1;
		if (root.GetComponent<IUIOverlay>() != null) return 2;
		return root.GetComponent<IGameScene>() != null ? 3 : 0;
	}

	class Button
	{
		public string name, text;
		public Behaviour behaviour;
		public GameObject screen;
	}

	/// <summary>The active, enabled buttons of each screen, top screen first, named as `ls` shows them (a repeated name gets #2, #3...).</summary>
	static List<Button> Buttons()
	{
		var list = new List<Button>();
		var seen = new Dictionary<string, int>();
		foreach (var root in Screens())
			foreach (var b in root.GetComponentsInChildren<Behaviour>()) {
				if (!b.enabled || !(b is tk2dButton || b is tk2dUIItem || b is UIButtonMessage)) continue;
				string name = b.name.Replace("(Clone)", string.Empty);
				int n;
				seen[name] = n = seen.TryGetValue(name, out n) ? n + 1 : 1;
				list.Add(new Button { name = n > 1 ? name + "#" + n : name, text = Describe(b.gameObject), behaviour = b, screen = root });
			}
		return list;
	}

	/// <summary>What a button shows: a level's number, lock and stars, a pack's name, else its first visible text, else its sprite.</summary>
	static string Describe(GameObject go)
	{
		var stage = go.GetComponent<StageWidgetHandler>();
		if (stage != null && stage.data != null) {
			if (stage.data.record.locked && stage.data.num != 0) return "locked";
			var stars = go.transform.Find("stars");
			int filled = stars == null || !stars.gameObject.activeSelf ? 0 : stars.GetComponentsInChildren<tk2dSprite>().Count(s => s.spriteName == "icon_star_filled");
			return (stage.data.num + 1) + new string('*', filled);
		}
		var named = go.transform.Find("packageName");
		foreach (var c in (named != null ? named.gameObject : go).GetComponentsInChildren<Component>()) {
			string text = c is tk2dTextMesh ? ((tk2dTextMesh)c).text : c is TextMesh ? ((TextMesh)c).text : c is UILabel ? ((UILabel)c).text : null;
			var r = c.GetComponent<Renderer>();
			if (!string.IsNullOrEmpty(text) && (r == null || r.enabled)) return text;
		}
		var sprite = go.GetComponent<tk2dBaseSprite>();
		return sprite != null && !string.IsNullOrEmpty(sprite.spriteName) ? sprite.spriteName : null;
	}

	/// <summary>The button of that name as `ls` shows it, or else the one showing that text.</summary>
	static Button FindButton(string name)
	{
		var buttons = Buttons();
		return buttons.FirstOrDefault(b => b.name == name) ?? buttons.FirstOrDefault(b => b.text == name);
	}

	/// <summary>Taps the button of that name, or else the one showing that text.</summary>
	bool Click(string name)
	{
		var found = FindButton(name);
		if (found == null) { Say("No button " + name + " on the screen (ls lists them)."); return false; }
		var button = found.behaviour;
		var tk = button as tk2dButton;
		if (tk != null) tk.StartCoroutine(tk.coHandleButtonPress(-1));
		else if (button is tk2dUIItem) ((tk2dUIItem)button).SimulateClick();
		else button.SendMessage("OnClick");
		return true;
	}

	/// <summary>
	/// Touches the screen for one frame at the place of the object NAME (a button as `ls` names it, else
	/// any object of that name), as its screen's camera sees it.
	/// </summary>
	bool Touch(string name, bool pressed)
	{
		var button = FindButton(name);
		var screen = button != null ? button.screen : null;
		var t = button != null ? button.behaviour.transform : null;
		foreach (var root in Screens()) {
			if (t != null) break;
			t = root.GetComponentsInChildren<Transform>().FirstOrDefault(c => c.name.Replace("(Clone)", string.Empty) == name);
			screen = root;
		}
		if (t == null) { Say("No object " + name + " on the screen."); return false; }
		Input.SetMouse(screen.GetComponentInChildren<Camera>().WorldToScreenPoint(t.position), pressed);
		Engine.Frame();
		return true;
	}
	#endregion

	#region ls
	void List()
	{
		var sb = new StringBuilder();
		sb.Append("scene: ").Append(Scene.CurrentSceneName());
		var roots = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.transform.parent == null).ToList();
		var popups = roots.Where(m => m is IPopupWnd).Select(m => m.name).ToArray();
		var overlays = roots.Where(m => m is IUIOverlay).Select(m => m.name).ToArray();
		if (popups.Length > 0) sb.Append("\npopups: ").Append(string.Join(" ", popups));
		if (overlays.Length > 0) sb.Append("\noverlays: ").Append(string.Join(" ", overlays));
		if (NativeDialog.IsOpen) sb.Append("\ndialog: ").Append(NativeDialog.title).Append(": ").Append(NativeDialog.message).Append(" (yes/no)");
		var buttons = Buttons();
		foreach (var screen in buttons.Select(b => b.screen).Distinct())
			sb.Append("\nbuttons on ").Append(screen.name.Replace("(Clone)", string.Empty)).Append(": ")
				.Append(string.Join(", ", buttons.Where(b => b.screen == screen).Select(b => b.text == null ? b.name : b.name + " [" + b.text + "]")));
		// The board of the top screen that has one, or else the one a popup covers.
		var puzzle = Screens().Select(root => root.GetComponentInChildren<PuzzleCtrl>()).FirstOrDefault(p => p != null && p.map != null)
			?? UnityEngine.Object.FindObjectsOfType<PuzzleCtrl>().FirstOrDefault(p => p.map != null);
		if (puzzle != null) Board(sb, puzzle);
		Say(sb.ToString());
	}

	/// <summary>
	/// The board, top row first: a dot shows its flow's number in parentheses, a covered cell the numbers
	/// of the flows drawn through it, an empty cell "." ("!" when the fill alert marks it; B bridge, L bend,
	/// X cross), a block "#"; then the
	/// moves and the covered cells.
	/// </summary>
	static void Board(StringBuilder sb, PuzzleCtrl puzzle)
	{
		int w = puzzle.width, h = puzzle.height, covered = 0, cells = 0, dummy = Data.Const.FlowColors.Length - 1;
		sb.Append("\nboard ").Append(w).Append('x').Append(h).Append(" (cells Cell_x_y, y up; (n) dot of flow n, n covered by flow n, . empty, ! empty and marked, B bridge, L bend, X cross, # block):");
		for (int y = h - 1; y >= 0; y--) {
			sb.Append('\n').Append(y.ToString().PadLeft(3)).Append(' ');
			for (int x = 0; x < w; x++) {
				var cell = puzzle.map[x, y];
				var dots = cell.listFlowHole.Where(f => f.flowIndex < dummy).Select(f => f.flowIndex + 1).ToArray();
				// The flows whose paths run through the cell, as the game keeps them; a line from a shared
				// dot that joins no pair yet belongs to its dot's flows.
				var flows = cell.listStartHole.SelectMany(f => f.flowIndex < dummy ? new[] { f } : f.cell.listFlowHole.Where(d => d.flowIndex < dummy))
					.Select(f => f.flowIndex + 1).Distinct().OrderBy(n => n).ToArray();
				string token = cell.type == Cell.eType.BLOCK ? "#" : dots.Length > 0 ? "(" + string.Join(",", dots) + ")"
					: flows.Length > 0 ? string.Join("/", flows)
					: cell.notFilledBg.gameObject.activeSelf ? "!" : ".B#LX".Substring((int)cell.type, 1);
				if (cell.type != Cell.eType.BLOCK) {
					cells++;
					if (!cell.IsNotFilledCell()) covered++;
				}
				sb.Append(" ").Append(token.PadLeft(4));
			}
		}
		sb.Append("\n    ");
		for (int x = 0; x < w; x++) sb.Append(("x" + x).PadLeft(5));
		sb.Append("\nmoves: ").Append(puzzle.moveCount).Append(", covered: ").Append(covered).Append('/').Append(cells);
	}
	#endregion
}
