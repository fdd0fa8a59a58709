/*
 * Holds one end-to-end test per game feature. Each test calls Start, which resets the game through
 * TestGame.Fresh, or Restart, which reloads it through TestGame.Restart. Either one then takes a
 * fresh capture of the console output and opens a new Session. The session's Do feeds the test's
 * text commands (click, down, drag, up, wait, back, yes, no, ls) to the game. Assertions read the
 * captured lines through Shown, along with scene names, active GameObjects and the saved data
 * reached through DataContainer<Root>.Data. Dispose runs after every test, and it fails any test
 * that left an exception in Engine.exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Data;
using PriveLio;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test for each of the game's features: each starts where the player starts it (the Director,
/// or a scene of the player's) and drives the game with the player's own commands.
/// </summary>
public class FeatureTests : IDisposable
{
	/// <summary>
	/// Output captured by TestGame.Capture since the last Open. Shown searches it, and some tests
	/// clear it so that only later output counts.
	/// </summary>
	List<string> lines;
	/// <summary>
	/// Replaced at every Open, so commands always reach the session of the current game.
	/// </summary>
	Session session;

	/// <summary>No test may end with an exception thrown in the game's callbacks.</summary>
	public void Dispose()
	{
		// xUnit makes one instance per test and disposes it afterwards, so this check runs once
		// for each test.
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// Fresh comes first so that the capture and the session belong to the new game rather than to
	/// the previous one.
	/// </summary>
	void Start()
	{
		TestGame.Fresh();
		Open();
	}

	/// <summary>
	/// Used where a test must see what the game kept across a reload, for example the saved sound
	/// flag and the AdFree item.
	/// </summary>
	void Restart()
	{
		TestGame.Restart();
		Open();
	}

	void Open()
	{
		// The capture is taken before the session starts, so output from the start itself can land
		// in lines.
		lines = TestGame.Capture();
		session = new Session();
		session.Start();
	}

	void Do(params string[] commands)
	{
		// Commands run one at a time, in the order given.
		foreach (var command in commands) session.Do(command);
	}

	/// <summary>A root change to the scene, as Director makes the first one.</summary>
	void Go(string scene)
	{
		// The change is given a delay of 0. The wait then lets the game advance before the caller
		// acts on the new scene.
		Scene.ChangeTo(scene, 0f);
		Do("wait 0.6");
	}

	void Play(string pack, int level)
	{
		// The package and level must be set before the scene opens, because the play scene starts
		// on Data.currentLevel. The level argument is a zero-based index; Stage_2 gives num 1.
		Data.currentPackage = Data.packageTables.GetPackageByName(pack);
		Data.currentLevel = Data.currentPackage.levelTables.levels[level];
		Go("PuzzlePlayScene");
	}

	/// <summary>Draws every flow of the level from its first corner to its last, as a player drags it.</summary>
	void Solve(Level level)
	{
		// Each flow becomes a press on its first corner, a drag to every later corner and a
		// release on the last. For corners (0,0),(4,0) the commands are down Cell_0_0, drag
		// Cell_4_0 and up Cell_4_0.
		foreach (var flow in level.flows) {
			var corners = level.ToListPoint(flow);
			Do("down " + Cell(corners[0]));
			foreach (var p in corners.Skip(1)) Do("drag " + Cell(p));
			Do("up " + Cell(corners[corners.Count - 1]));
		}
	}

	/// <summary>
	/// The x coordinate comes first: (3,1) gives Cell_3_1.
	/// </summary>
	static string Cell(Point p) { return "Cell_" + p.x + "_" + p.y; }

	/// <summary>With every other level of the pack perfect, plays its last level to its clear.</summary>
	void SolveTheLastLevelOfAPerfectPack(string pack)
	{
		var levels = Data.packageTables.GetPackageByName(pack).levelTables.levels;
		// With three levels, i = 0 and 1 set levels 0 and 1 to a best of one move a flow and
		// unlock levels 1 and 2. Level 2 itself is left unplayed.
		for (int i = 0; i < levels.Length - 1; i++) {
			levels[i].record.best = levels[i].flows.Length;
			levels[i + 1].record.locked = false;
		}
		Play(pack, levels.Length - 1);
		Solve(Data.currentLevel);
	}

	/// <summary>
	/// Matches a substring of any captured line, so a prefix such as "Stage_31 [" is enough.
	/// </summary>
	bool Shown(string text) { return lines.Any(l => l.Contains(text)); }

	/// <summary>
	/// Read afresh on each use, so after a restart it returns the new root instead of one held from
	/// before.
	/// </summary>
	static Root Data { get { return DataContainer<Root>.Data; } }

	static bool Open(string root)
	{
		// A missing object gives false rather than an exception.
		var go = GameObject.Find(root);
		return go != null && go.activeInHierarchy;
	}

	#region start
	[Fact]
	public void Start_FirstOpensTutorial_LaterOpensIntro_WithSavedSoundAndBannerRule()
	{
		// On a first launch the game opens the tutorial, signs in, reports 0 stars and shows the
		// banner.
		Start();
		Assert.Equal("TutorialScene", Scene.CurrentSceneName());
		Assert.True(Shown("SocialPlatform authenticated : True"));
		Assert.True(Shown("ReportScore : total_stars 0"));
		Assert.True(AdMobHelper.isShown);

		// These choices are saved before the restart, so the reloaded game must read them back: no
		// sound gives volume 0, and the AdFree item hides the banner.
		Data.options.record.isFirstLaunch = false;
		Data.options.record.sfx = false;
		Data.options.SaveContext();
		Wallet.Gain("AdFree", 1);
		Wallet.Save();
		Restart();
		Assert.Equal("IntroScene", Scene.CurrentSceneName());
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(Shown("Buy AdFree"));
		Assert.False(AdMobHelper.isShown);
	}
	#endregion

	#region tutorial
	[Fact]
	public void Tutorial_TwoPracticeLevelsInAPopup_ThenIntro_AndTheFlagIsSaved()
	{
		Start();
		Do("click Form_btn");
		// The practice popup opens on the first click, and each solved level closes it with the
		// Excellent message.
		Assert.True(Open("TutorialPopup"));
		Solve(Const.defaultLevelTable1);
		Assert.False(Scene.IsPopupOpen());
		Assert.True(Shown("[Form_name] Excellent!"));
		Do("click Form_btn");
		Solve(Const.defaultLevelTable2);
		Do("click Form_btn");
		Assert.Equal("IntroScene", Scene.CurrentSceneName());

		// No Open is needed here, because only the saved flag is checked.
		TestGame.Restart();
		Assert.False(Data.options.record.isFirstLaunch);
	}
	#endregion

	#region packs
	[Fact]
	public void Packs_ListFreePacksAndMorePackages_TipOnFirstVisit_APackOpensItsLevels()
	{
		Start();
		Go("IntroScene");
		Do("click btnPackages");
		// The packs tip opens on the first visit only, which the second visit below confirms.
		Assert.True(Open("TutorialPackagePopup"));
		Do("click Form_ui_btn");
		Assert.True(Shown("[packageName] Starter"));
		Assert.True(Shown("[TextMorePackages] More Packages 1"));
		Assert.False(Shown("[packageName] Premium 6x6"));

		Do("back", "click btnPackages");
		Assert.False(Scene.IsPopupOpen());
		// Dragging from the Bonus button to the Link button scrolls the list one page, and that
		// page is saved on the package tables.
		Do("down Bonus", "drag Link", "up Link");
		Assert.Equal(1, Data.packageTables.record.page);
		Do("back", "click btnPackages");
		Assert.Equal(1, UnityEngine.Object.FindObjectOfType<PackageSceneHandler>().scrollView.GetScrollIndex());
		Restart();
		Go("IntroScene");
		Do("click btnPackages");
		// The scroll position survives both leaving the scene and a full restart.
		Assert.Equal(1, UnityEngine.Object.FindObjectOfType<PackageSceneHandler>().scrollView.GetScrollIndex());
		Do("click Starter");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		Assert.Equal("starter", Data.currentPackage.name);
	}
	#endregion

	#region levels
	[Fact]
	public void Levels_ShowLockedAndOpenLevelsWithStars_OnlyAnOpenLevelStartsPlay()
	{
		Start();
		var levels = Data.packageTables.GetPackageByName("starter").levelTables.levels;
		// Level 0 is given a perfect best and level 1 is unlocked. ls should then show stars, a
		// plain number and a lock for the first three stages.
		levels[0].record.best = levels[0].flows.Length;
		levels[1].record.locked = false;
		Data.currentPackage = Data.packageTables.GetPackageByName("starter");
		Go("LevelScene");
		Do("ls");
		Assert.True(Shown("Stage_1 [1***]"));
		Assert.True(Shown("Stage_2 [2]"));
		Assert.True(Shown("Stage_3 [locked]"));

		// A locked stage ignores the click, so the scene stays put.
		Do("click Stage_3");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
		Do("click Stage_2");
		Assert.Equal("PuzzlePlayScene", Scene.CurrentSceneName());
		Assert.Equal(1, Data.currentLevel.num);

		Data.currentPackage = Data.packageTables.GetPackageByName("bonus");
		Go("LevelScene");
		// The next-page button shows later stages and saves the page on the package's record.
		Do("click btnNextPage", "ls");
		Assert.True(Shown("Stage_31 ["));
		Assert.Equal(1, Data.currentPackage.record.page);
	}
	#endregion

	#region play
	[Fact]
	public void Play_AFullBoardClears_SavesTheBest_OpensTheNextLevel_AddsStars()
	{
		Start();
		Play("starter", 0);
		var level = Data.currentLevel;
		// The same PuzzleCtrl is read again after the next level and the reload, so its moveCount
		// follows the level now on the board.
		var puzzle = GameObject.Find("PuzzlePlayScene").GetComponentInChildren<PuzzleCtrl>();
		Solve(level);
		Assert.True(Open("ClearPopup"));
		// A perfect clear uses exactly one move a flow.
		Assert.Equal(level.flows.Length, puzzle.moveCount);
		Assert.Empty(puzzle.GetNotFilledCells());
		Assert.True(Shown("[title] Perfect Clear!"));
		Assert.True(Shown("ReportScore : total_stars 3"));

		Do("click btnNextLevel");
		Assert.Equal(1, Data.currentLevel.num);
		// One drag counts one move, and reloading the level resets the count to 0.
		Do("down Cell_0_0", "drag Cell_4_0", "up Cell_4_0");
		Assert.Equal(1, puzzle.moveCount);
		Do("click btnReloadLevel");
		Assert.Equal(0, puzzle.moveCount);
		Do("click btnPrevLevel");
		Assert.Equal(0, Data.currentLevel.num);

		TestGame.Restart();
		var levels = Data.packageTables.GetPackageByName("starter").levelTables.levels;
		Assert.Equal(level.flows.Length, levels[0].record.best);
		Assert.False(levels[1].record.locked);
		// Three stars were added to the total and saved, along with the best and the unlock.
		Assert.Equal(3, Data.GetTotalStars());
	}

	[Fact]
	public void Play_JoinedButNotFull_OpensTheFillAlert_MarksTheEmptyCells_AndSavesNothing()
	{
		Start();
		Play("starter", 0);
		var puzzle = GameObject.Find("PuzzlePlayScene").GetComponentInChildren<PuzzleCtrl>();
		// Names of the cells whose empty-cell mark is on, sorted and joined, so the result does
		// not depend on the map's order.
		Func<string> marked = () => string.Join(" ", puzzle.map.Cast<Cell>().Where(c => c.notFilledBg.gameObject.activeSelf).Select(c => c.name).OrderBy(n => n));
		// Every pair is joined after the four drags, but eight cells stay empty. Marks appear only
		// once the last drag ends.
		Do("down Cell_0_0", "drag Cell_4_0", "up Cell_4_0");
		Do("down Cell_4_1", "drag Cell_3_1", "drag Cell_3_2", "up Cell_3_2");
		Do("down Cell_4_2", "drag Cell_4_3", "drag Cell_2_3", "up Cell_2_3");
		Assert.Equal("", marked());
		Do("down Cell_1_3", "drag Cell_1_4", "drag Cell_4_4", "up Cell_4_4");
		Assert.True(Open("FillAlertPopup"));
		Assert.Equal("Cell_0_1 Cell_0_2 Cell_0_3 Cell_0_4 Cell_1_1 Cell_1_2 Cell_2_1 Cell_2_2", marked());
		// A board that is not full saves no best.
		Assert.Equal(0, Data.currentLevel.record.best);
		Do("click btnOk");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal("", marked());

		// In link mode too only the empty cells are marked, and ls counts the cells on paths.
		Play("link", 0);
		puzzle = GameObject.Find("PuzzlePlayScene").GetComponentInChildren<PuzzleCtrl>();
		// A single line that skips Cell_4_0 and Cell_4_1 covers 23 of the 25 cells.
		Do("down Cell_0_0", "drag Cell_3_0", "drag Cell_3_1", "drag Cell_0_1", "drag Cell_0_2", "drag Cell_3_2",
			"drag Cell_4_2", "drag Cell_4_3", "drag Cell_0_3", "drag Cell_0_4", "drag Cell_4_4", "up Cell_4_4", "ls");
		Assert.True(Open("FillAlertPopup"));
		Assert.Equal("Cell_4_0 Cell_4_1", marked());
		Assert.True(Shown("covered: 23/25"));

		// ls numbers a line from a shared dot that joins no pair yet with its dot's flows.
		Do("click btnOk");
		Play("special", 4);
		// The line starts from the shared dot at (2,2), so ls labels it with all three of that
		// dot's flows.
		Do("down Cell_2_2", "drag Cell_2_0", "up Cell_2_0", "ls");
		Assert.True(Shown(" 1/2/3 "));

		// A level of one flow, snaking over the board, marks its empty cells too, and the game goes on.
		var single = Data.packageTables.GetPackageByName("starter").levelTables.levels[0];
		// Corner pairs (x,y): (0,0) (4,0) (4,1) (0,1) (0,2) (4,2) (4,3) (0,3) (0,4) (4,4). They
		// are written into the private flow array, which replaces the level's flows with one
		// snake.
		var snake = new byte[] { 0, 0, 4, 0, 4, 1, 0, 1, 0, 2, 4, 2, 4, 3, 0, 3, 0, 4, 4, 4 };
		typeof(Level).GetField("_flows", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(single, new[] { snake });
		Play("starter", 0);
		// The drag covers (0,0) to (0,4) and then (1,4) to (4,4), which is 9 cells, so 25 - 9 = 16
		// stay marked. The background thread with a 10 second Join makes a hang fail the test
		// instead of blocking it.
		var player = new Thread(() => Do("down Cell_0_0", "drag Cell_0_4", "drag Cell_4_4", "up Cell_4_4", "wait 1")) { IsBackground = true };
		player.Start();
		Assert.True(player.Join(10000));
		Assert.True(Open("FillAlertPopup"));
		Assert.Equal(16, marked().Split(' ').Length);
	}

	[Fact]
	public void Play_TheLastPerfectLevelOfAPack_ShowsTheObjectiveOverlay()
	{
		Start();
		// Clearing the last level of a pack whose other levels are all perfect sets
		// isShowObjective and shows the overlay.
		SolveTheLastLevelOfAPerfectPack("starter");
		Assert.True(Open("ObjectiveOverlay"));
		Assert.True(Shown("[textObjective] Starter Perfect!"));
		Assert.True(Data.currentPackage.record.isShowObjective);
		// The overlay's close button is listed only after the wait.
		Do("wait 3", "ls");
		Assert.True(Shown("buttons on ObjectiveOverlay: btnClose"));
		Do("click btnClose", "ls");
		Assert.False(Open("ObjectiveOverlay"));
		Assert.True(Shown("buttons on ClearPopup:"));
	}
	#endregion

	#region hints
	[Fact]
	public void Hints_CountShown_AHintDrawsAFlowAndSpendsOne_NoneLeadsToTheStore()
	{
		Start();
		Play("starter", 0);
		int hints = Wallet.GetItemCount("Hint");
		Assert.True(hints > 0);
		Assert.True(Shown("[textHints] " + hints));
		// A hint spends one item, draws one flow and updates the counter.
		Do("click btnHint");
		Assert.Equal(hints - 1, Wallet.GetItemCount("Hint"));
		Assert.True(Shown("[textHints] " + (hints - 1)));
		Assert.Equal(1, GameObject.Find("PuzzlePlayScene").GetComponentInChildren<PuzzleCtrl>().moveCount);

		// With no hints left, the button asks through a native dialog, and yes opens the store.
		Wallet.Use("Hint", hints - 1);
		Do("click btnHint");
		Assert.True(NativeDialog.IsOpen);
		Do("yes");
		Assert.True(Open("StorePopup"));
	}
	#endregion

	#region store and more packages
	[Fact]
	public void Store_AndMorePackages_UnpaidPurchasesUnblockAndGiveNothing_OwnedSetsOpenTheirPacks()
	{
		Start();
		Go("IntroScene");
		Do("click btnPackages", "click Form_ui_btn", "click Form_TopMenu_store");
		int hints = Wallet.GetItemCount("Hint");
		// An unpaid purchase reports it, adds no hints and leaves the scene unblocked.
		Do("click Purchase_tier5");
		Assert.True(Shown("[billing] purchase tier5: unpaid"));
		Assert.Equal(hints, Wallet.GetItemCount("Hint"));
		Assert.False(Scene.IsBlocked);
		Do("click Form_ui_Close", "click More Packages 1");
		Assert.Equal("MorePackageScene", Scene.CurrentSceneName());

		// The set stays unowned after an unpaid buy, so its pack does not open.
		Do("click scroll_items_unLockPackage_btnBuy");
		Assert.Equal(0, Wallet.GetItemCount("morepackage1"));
		Assert.False(Scene.IsBlocked);
		Do("click Premium 6x6");
		Assert.Equal("MorePackageScene", Scene.CurrentSceneName());
		Do("back");
		Assert.Equal("PackageScene", Scene.CurrentSceneName());

		// Owning the set item is enough for its pack to open its levels.
		Wallet.Gain("morepackage1", 1);
		Do("back", "click btnPackages", "click Premium 6x6");
		Assert.Equal("LevelScene", Scene.CurrentSceneName());
	}
	#endregion

	#region time attack
	[Fact]
	public void TimeAttack_SizeSaved_TipOnce_ClearsCounted_ResultWithSavedBest()
	{
		Start();
		Go("IntroScene");
		Do("click btnTimeAttack");
		Assert.True(Open("TutorialTimePopup"));
		// The tip is closed and the 6x6 board size is chosen.
		Do("click Form_ui_btn", "click ui_btnBoardSize", "click Form_ui_btnSizeItem_6x6");
		Assert.True(Shown("[ui_btnBoardSize_textSize] 6x6"));
		Do("click TimeAttack_1");
		Assert.Equal("TimeAttackPlayScene", Scene.CurrentSceneName());
		Solve(Data.currentTimeAttackLevel);
		Assert.True(Shown("[textClear] 1"));
		// The clock runs past the round's end, so the result popup shows the one clear.
		Do("wait 61");
		Assert.True(Open("TimeAttackPopup"));
		Assert.True(Shown("You cleared 1 Puzzles."));

		TestGame.Restart();
		// After the restart, the chosen size, the clear count and the seen-tip flag were all
		// saved.
		Assert.Equal(1, Data.packageTables.record.trialPackage);
		Assert.Equal(1, Data.currentTimeAttackPackage.timeAttack[0].record.count);
		Assert.False(Data.options.record.isFirstTimeAttack);
	}
	#endregion

	#region settings
	[Fact]
	public void Settings_SoundLabelsTheme_Restore_ResetOnlyAfterYes()
	{
		Start();
		Go("IntroScene");
		Do("click btnSetting");
		Assert.True(Shown("[sound] sfx3-btn-next"));
		// Every theme text uses the grey 145/255 before the theme is changed.
		Assert.All(UnityEngine.Object.FindObjectsOfType<tk2dThemeTextMesh>(), t => Assert.Equal(new Color(145 / 255f, 145 / 255f, 145 / 255f), t.color));
		Do("click Form_btn_Sound_btnSound");
		// Lines are cleared after sound is turned off, so no later click may produce a sound line.
		lines.Clear();
		Do("click Form_btn_Labels_btnLabel", "click Form_btn_Theme_Black");
		Assert.Equal(0f, AudioListener.volume);
		Assert.DoesNotContain(lines, l => l.StartsWith("[sound]"));
		Do("click Form_btn_Restore");
		Assert.False(Scene.IsBlocked);

		var levels = Data.packageTables.packages[1].levelTables.levels;
		levels[0].record.best = 3;
		levels[1].record.locked = false;
		levels[0].SaveContext();
		levels[1].SaveContext();
		Data.packageTables.packages[1].record.page = 1;
		Data.packageTables.packages[1].SaveContext();
		Data.packageTables.trialPackages[0].timeAttack[0].record.count = 9;
		Data.packageTables.trialPackages[0].timeAttack[0].SaveContext();
		Data.options.record.isFirstLaunch = false;
		Data.options.SaveContext();
		Data.SetTotalStars(3);
		// No keeps the stars, and only yes resets.
		Do("click Form_btn_Reset", "no");
		Assert.Equal(3, Data.GetTotalStars());
		Do("click Form_btn_Reset", "yes");
		Assert.Equal(0, Data.GetTotalStars());

		TestGame.Restart();
		Assert.False(Data.options.record.sfx);
		Assert.True(Data.options.record.label);
		Assert.Equal("black", ChangeThemeCtrl.currentTheme);
		Assert.False(Data.options.record.isFirstLaunch);
		Assert.Equal(0, Data.GetTotalStars());
		levels = Data.packageTables.packages[1].levelTables.levels;
		// Reset returns level 0 to open, relocks level 1, sets the page to 0 and the time attack
		// count to -1. It keeps the launch flag and the settings chosen above.
		Assert.Equal(0, levels[0].record.best);
		Assert.False(levels[0].record.locked);
		Assert.True(levels[1].record.locked);
		Assert.Equal(0, Data.packageTables.packages[1].record.page);
		Assert.Equal(-1, Data.packageTables.trialPackages[0].timeAttack[0].record.count);
	}
	#endregion

	#region about
	[Fact]
	public void About_TitleAndVersion_Review_Mail_HowToPlay()
	{
		Start();
		Go("IntroScene");
		Do("click btnAbout");
		Assert.True(Shown("[Form_text_gameTitle] " + PriveLio.Context.BMPlatform.appName.EN + " v" + NativeInterface.GetBundleVersion()));
		Do("click Form_btn_ReviewApp", "click Form_btn_MailToUs");
		Assert.True(Shown("[review]"));
		Assert.True(Shown("[OpenURL] mailto:"));
		Do("click Form_btn_HowToPlay");
		Assert.Equal("TutorialScene", Scene.CurrentSceneName());
		// The player comes back twice and opens How To Play again. Lines are then cleared so that
		// only that visit's output counts.
		Do("click Form_btn", "back", "back", "click Form_btn_HowToPlay");
		lines.Clear();
		Do("click Form_btn");
		Assert.True(Shown("[Form_name] Excellent!"));
		Assert.False(Shown("[Form_name] Perfect!"));
	}
	#endregion

	#region objective
	[Fact]
	public void Objective_ShowsEachPacksStateAndThePerfectCount()
	{
		Start();
		// All Link levels are made perfect, so exactly one pack counts as Perfect.
		foreach (var level in Data.packageTables.GetPackageByName("link").levelTables.levels) level.record.best = level.flows.Length;
		Go("IntroScene");
		Do("click btnObjective");
		Assert.True(Shown("[state] Perfect"));
		Assert.True(Shown("[state] 0/5"));
		Assert.True(Shown("[scroll_items_Title_textObjective] 1 of 7"));
	}
	#endregion

	#region leaderboards and achievements
	[Fact]
	public void Platform_LeaderboardShowsTheReportedStars_AchievementsTheirProgress()
	{
		Start();
		// A perfect Starter pack gives 3 stars and 2 unlocked achievements for the platform
		// screens.
		SolveTheLastLevelOfAPerfectPack("starter");
		Do("click btnClose", "click btnGoLevel");
		Go("IntroScene");
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Do("click btnLeaderboard");
		Assert.True(PlatformUI.Instance.IsActive());
		Assert.True(Shown("[title] Total Stars"));
		Assert.True(Shown("[3(UILabel)] 3"));
		Do("click tabAchievement");
		Assert.True(Shown("[lb_message] 2 of 16 achievements unlocked"));
		Assert.True(Shown("[description] You cleared every Starter level."));
		Do("click btnClose");
		Assert.False(PlatformUI.Instance.IsActive());
		// Closing the platform screen leaves the orientation that was set before it opened.
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		bool closed = false;
		// The callback passed in runs when the screen is closed.
		PlatformUI.Instance.ShowLeaderboardUI(() => closed = true);
		Do("wait 0.1", "click tabAchievement", "click btnClose");
		Assert.True(closed);
		Do("click btnAchievement");
		Assert.True(PlatformUI.Instance.IsActive());
		Assert.True(Shown("[title] Achievements"));
		Do("back");
		Assert.False(PlatformUI.Instance.IsActive());
		Assert.False(NativeDialog.IsOpen);
	}
	#endregion

	#region notice popup
	/// <summary>
	/// The notice page carries a popup name, a date, two tabs, one question with its hidden answer
	/// and a not_seen_again value.
	/// </summary>
	const string Page = "<div id='popup_name' popup_name='notice'></div><div id='date' date='20140101'></div>"
		+ "<div id='tabcnt' tabcnt='2'></div><div category='tab' tab='tab1'>News</div><div category='tab' tab='tab2'>Events</div>"
		+ "<div id='tab1' style='display:block'>one</div><div id='tab2' style='display:none'>two</div>"
		+ "<div category='list' list='q1'>Question</div><div id='q1' style='display:none'>Answer</div>"
		+ "<div id='not_seen_again' value='1'></div>";

	[Fact]
	public void Notice_LoadsAndShows_TabsAndListsOpenAndClose_NotSeenAgainIsKept()
	{
		// Binding to port 0 picks a free port. That port is then used for the HTTP listener.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/notice";
		listener.Stop();
		var http = new HttpListener();
		http.Prefixes.Add(url + "/");
		http.Start();
		// Serves the page for every request until the listener closes. Closing makes GetContext
		// throw, and the catches end the thread quietly.
		var server = new Thread(() => {
			try {
				while (http.IsListening) {
					var context = http.GetContext();
					// Paths ending in undated/ get the page without its date element.
					var body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath.EndsWith("undated/") ? Page.Replace("<div id='date' date='20140101'></div>", "") : Page);
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			} catch (HttpListenerException) { }
			catch (ObjectDisposedException) { }
		});
		server.Start();
		try {
			Start();
			Go("IntroScene");
			PoweruiManager.OpenURL(url + "/");
			Do("wait 0.5");
			Assert.True(PowerUI.UI.GUINode.activeSelf);
			var doc = PowerUI.UI.document;
			// Clicking the second tab shows tab2 and hides tab1.
			doc.body.getElementsWithProperty("category", "tab")[1].click();
			Assert.Equal("none", doc.getElementById("tab1").style.display);
			Assert.Equal("block", doc.getElementById("tab2").style.display);
			var question = doc.body.getElementsWithProperty("category", "list")[0];
			// Each click on the question toggles its answer.
			question.click();
			Assert.Equal("block", doc.getElementById("q1").style.display);
			question.click();
			Assert.Equal("none", doc.getElementById("q1").style.display);

			PoweruiManager.OnClose(new PowerUI.UIEvent());
			Assert.False(PowerUI.UI.GUINode.activeSelf);
			// Closing stores the page's date under notice_not_seen_again, so the same page stays
			// shut on the next open.
			Assert.Equal("20140101", PlayerPrefs.GetString("notice_not_seen_again"));
			PoweruiManager.OpenURL(url + "/");
			Do("wait 0.5");
			Assert.False(PowerUI.UI.GUINode.activeSelf);

			// A page with no date closes too, and keeps the dated page's choice.
			PoweruiManager.OpenURL(url + "/undated/");
			Do("wait 0.5");
			PoweruiManager.OnClose(new PowerUI.UIEvent());
			Assert.False(PowerUI.UI.GUINode.activeSelf);
			Assert.Equal("20140101", PlayerPrefs.GetString("notice_not_seen_again"));
		} finally {
			// Closed even when an assertion fails, which also stops the server thread.
			http.Close();
		}
	}
	#endregion

	#region back key
	[Fact]
	public void BackKey_ClosesThePopup_GoesBack_AsksBeforeQuittingAtTheIntro()
	{
		Start();
		Go("IntroScene");
		Do("click btnSetting", "click Form_TopMenu_store");
		Assert.True(Open("StorePopup"));
		// Back closes the store popup first and leaves the settings scene in place.
		Do("back");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal("SettingScene", Scene.CurrentSceneName());
		Do("back");
		Assert.Equal("IntroScene", Scene.CurrentSceneName());
		// At the intro, back asks before quitting, and only yes sets Engine.quit.
		Do("back", "no");
		Assert.False(Engine.quit);
		Do("back");
		Assert.True(NativeDialog.IsOpen);
		Do("yes");
		Assert.True(Engine.quit);
	}
	#endregion

	#region background, coins, hints, banners
	[Fact]
	public void Background_BarsMove_CoinAndHintCountsFollowTheWallet_BannersShowAMessage()
	{
		Start();
		Do("wait 3");
		// Bars under the main camera that are active after 3 seconds must still move a second
		// later.
		var moving = GameObject.Find("Main Camera").transform.Cast<Transform>().Where(t => t.name == "Bar(Clone)" && t.gameObject.activeSelf).ToList();
		Assert.True(moving.Count >= 3);
		var before = moving[0].position;
		Do("wait 1");
		Assert.NotEqual(before, moving[0].position);

		Go("SettingScene");
		Do("click Form_TopMenu_store");
		// The store counters follow the wallet without any click.
		Wallet.Gain("Coin", 5);
		Wallet.Gain("Hint", 2);
		Assert.True(Shown("[textMoney] x5"));
		Assert.True(Shown("[Form_ui_message_textHints] " + Wallet.GetItemCount("Hint")));

		Do("click Form_ui_Close");
		Go("PackageScene");
		var banner = UnityEngine.Object.FindObjectOfType<TextBannerHandler>();
		// One of the banner's package messages is shown, and its check image sits left of its
		// parent's origin.
		Assert.Contains(lines, l => banner.packageMessages.Any(m => l == "[scroll_items_TextBannerPackage] " + m));
		Assert.True(banner.imgCheck.transform.localPosition.x < 0);
		Do("click Form_ui_btn", "click More Packages 1");
		Assert.True(Shown("[scroll_items_TextBannerStore] Buy any level pack and remove Ads."));
	}
	#endregion
}
