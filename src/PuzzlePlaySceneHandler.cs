/*
 * Drives the puzzle play scene. On entry it shows the top menu overlay, loads the level stored as
 * current in DataContainer and refreshes the moves and coverage texts. PuzzleCtrl events keep
 * those texts live and report when a puzzle ends. The bottom menu buttons move the current level
 * forward or back, and each load enables only the navigation buttons that apply. When the board is
 * full, the best move count, total stars and unlocks are saved, ClearPopup is shown, and a
 * perfected package opens the objective overlay. When the board is not full, the unfilled cells
 * and the covered text are flagged until the fill alert closes.
 */
using System.Collections;
using UnityEngine;
using Data;
using PriveLio;

public class PuzzlePlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene {
	[System.Serializable]
	public class stPuzzleCtrl
	{
		public GameObject self;
		public PlaneMeshObject bg;
		public tk2dSprite currentPoint;
		public GameObject parentItems;
		public stText text;
	}

	[System.Serializable]
	public class stText
	{
		public GameObject self;
		public stCovered covered;
		public stMoves moves;
	}
	
	[System.Serializable]
	public class stMoves
	{
		public GameObject self;
		public TextMesh textMove;
	}
	
	[System.Serializable]
	public class stCovered
	{
		public GameObject self;
		public TextMesh fillrate;
	}
	
	[System.Serializable]
	public class stForm
	{
		public GameObject self;
		public stBottomMenu bottomMenu;
	} //stForm
	
	[System.Serializable]
	public class stBottomMenu
	{
		public GameObject self;
		public tk2dThemeSprite btnNextLevel;
		public tk2dThemeSprite btnPrevLevel;
		public tk2dThemeSprite btnReloadLevel;
		public GameObject bg;
		public stBtnHint btnHint;
	}//stBottomMenu
	
	[System.Serializable]
	public class stBtnHint
	{
		public tk2dThemeSprite self;
		public stBadge badge;
	}//stBtnHint
	
	[System.Serializable]
	public class stBadge
	{
		public tk2dSprite self;
		public tk2dTextMesh textHints;
	}//stBadge
	
	/// <summary>
	/// Invoked once per package, with the current package and whether it has no iap id, at the
	/// moment the objective overlay is shown.
	/// </summary>
	public static System.Action<Package, bool> objectiveCallback;

	[SerializeField][HideInInspector]
	private PlaneMeshObject bg;

	[SerializeField][HideInInspector]
	private tk2dCamera cam;

	[SerializeField][HideInInspector]
	private GameObject curtain;
	
	[HideInInspector][SerializeField]
	private stForm F;
	[SerializeField][HideInInspector]
	private stPuzzleCtrl puzzleCtrl;
	public PuzzleCtrl _puzzleCtrl;
	public GameObject bottomMenu;
	
	/// <summary>
	/// Reset on scene entry and incremented each time ShowNotFilledMark runs.
	/// </summary>
	private int fillAlertCount = 0;
	/// <summary>
	/// Keeps BlinkCoveredText looping while true.
	/// </summary>
	private bool showingFillAlert = false;

	void Awake()
	{
		_puzzleCtrl.onChangedData += OnPuzzleChangedData;
		_puzzleCtrl.onPuzzleClear += OnPuzzleClear;
	}
	
	void Update()
	{
		Camera cam = Scene.FindCameraForObject(gameObject);
		if(!cam.enabled) return;
	}
	
	public void DoDataExchange()
	{
	}

	public void OnEnterScene(object param)
	{
		// Level numbers are zero-based, so num 0 is titled Level 1.
		Scene.ShowOverlay("TopMenuOverlay", "Level "+ (DataContainer<Root>.Data.currentLevel.num + 1));
		LoadLevel();
		Refresh();

		fillAlertCount = 0;
	}

	public void OnLeaveScene()
	{
		Scene.CloseOverlay("TopMenuOverlay");
	}
	
	void OnClick_btnReloadLevel()
	{
		Sound.Play("sfx3-btn-next");
		Data.Level level = DataContainer<Root>.Data.currentLevel;
		Package package = DataContainer<Root>.Data.currentPackage;
		int levelNum = level.num;
		if(levelNum >= 0 && levelNum < package.levelTables.levels.Length)
		{
			LoadLevel(level);
		}
	}
	
	void OnClick_btnPrevLevel()
	{
		Sound.Play("sfx3-btn-next");
		Data.Level level = DataContainer<Root>.Data.currentLevel;
		Package package = DataContainer<Root>.Data.currentPackage;
		// On the first level this gives -1, which fails the bounds check, so the button does
		// nothing.
		int levelNum = level.num - 1;
		if(levelNum >= 0 && levelNum < package.levelTables.levels.Length)
		{
			level = DataContainer<Root>.Data.currentPackage.levelTables.levels[levelNum];
			LoadLevel(level);
			DataContainer<Root>.Data.currentLevel = level;
		}
	}
	
	void OnClick_btnNextLevel()
	{
		Sound.Play("sfx3-btn-next");
		Data.Level level = DataContainer<Root>.Data.currentLevel;
		Package package = DataContainer<Root>.Data.currentPackage;
		// On the last level this equals the level count and fails the check.
		int levelNum = level.num + 1;
		if(levelNum >= 0 && levelNum < package.levelTables.levels.Length)
		{
			level = DataContainer<Root>.Data.currentPackage.levelTables.levels[levelNum];
			DataContainer<Root>.Data.currentLevel = level;
			LoadLevel(level);		
		}
	}

	void OnClick_btnHint(){
		Sound.Play("sfx3-btn-next");
		// Hint use, including the no-hint alert, is handled by the HintCtrl on the hint button.
		F.bottomMenu.btnHint.self.GetComponent<HintCtrl>().OnBtnUseHint();
	}

	void OnMsgLoadLevel()
	{
		Data.Level level = DataContainer<Root>.Data.currentLevel;
		if(level == null) return;
		LoadLevel(level);
	}
	
	/// <summary>
	/// Schedules the parameterless LoadLevel through Invoke after time seconds. That overload reads
	/// currentLevel from DataContainer rather than this argument, so callers must set currentLevel
	/// first.
	/// </summary>
	public void LoadLevel(Data.Level level, float time = 0)
	{
		Invoke("LoadLevel", time);		
	}

	private void LoadLevel()
	{
		Data.Level level = DataContainer<Root>.Data.currentLevel;
		Package package = DataContainer<Root>.Data.currentPackage;

		// A package with no iapNew is logged as FreePack; for level num 4 the key is
		// BMLog.FreePack.<package name>.4, and level 0 is not logged.
		string purchase = package.iapNew == null ? "FreePack" : "PaidPack";
		string logLevel = string.Format("BMLog.{0}.{1}.{2}", purchase, package.name, level.num);
		if (level.num > 0) FlurryLogSender.LogRecord(logLevel);

		_puzzleCtrl.LoadLevel(level);
		
		// Next is enabled only below the last level and once this level has a best record; bonus
		// packages enable it on any level but the last.
		bool checkNext = level.num != (package.levelTables.levels.Length - 1) && level.record.best > 0;
		if(package.name.Contains("bonus") && level.num != (package.levelTables.levels.Length - 1))
		{
			checkNext = true;
		}

		bool checkPrev = level.num != 0;
		
		// Disabled buttons are drawn at alpha 0.3, and their tk2dUIItem is turned off so they take
		// no clicks.
		Color color = new Color(1, 1, 1, 1);
		F.bottomMenu.btnNextLevel.enabled = checkNext;
		color.a = checkNext ? 1f: 0.3f;
		F.bottomMenu.btnNextLevel.color = color;
		F.bottomMenu.btnNextLevel.gameObject.GetComponent<tk2dUIItem>().enabled = checkNext;
		
		F.bottomMenu.btnPrevLevel.enabled = checkPrev;
		color.a = checkPrev ? 1f: 0.3f;
		F.bottomMenu.btnPrevLevel.gameObject.GetComponent<tk2dSprite>().color = color;
		F.bottomMenu.btnPrevLevel.gameObject.GetComponent<tk2dUIItem>().enabled = checkPrev;

		// Integer division gives the zero-based page that holds this level in level selection.
		int page = level.num / LevelSceneHandler.STAGES_PER_PAGE;
		
		if(package.record.page != page)
			package.record.page = page;
		
		Refresh();
	}
	
	void Refresh()
	{
		Data.Level level = DataContainer<Root>.Data.currentLevel;
		
		string stageNum = string.Format("{0}", level.num + 1);
			
		Scene.SendMessage<TopMenuOverlayHandler>("SetTitle", "Level "+ stageNum);

		string textColorName = string.Empty;
		string themeTextColor = ChangeThemeCtrl.currentTheme == "black" ? "#ffffffff" : "#919191ff";
		// The moves count turns red once it exceeds the number of flows; with 5 flows and 6 moves
		// it shows 6/5 in red.
		if(level.flows.Length < _puzzleCtrl.moveCount)
		{
			textColorName = "#ff0000ff";
		}
		else
		{
			textColorName = themeTextColor;
		}

		puzzleCtrl.text.moves.textMove.text = string.Format("<color={0}>Moves:</color> <color={1}>{2}/{3}</color>", themeTextColor, textColorName, _puzzleCtrl.moveCount, level.flows.Length);
		
		int covered = System.Convert.ToInt32(_puzzleCtrl.CalcPipeRate());
		
		puzzleCtrl.text.covered.fillrate.text = string.Format("Covered: {0}%", covered);
		// White on the black theme, otherwise grey (145,145,145).
		puzzleCtrl.text.covered.fillrate.color = ChangeThemeCtrl.currentTheme == "black" ? Color.white : new Color(145/255.0f, 145/255.0f, 145/255.0f, 255);
	}
	
	void OnPuzzleChangedData()
	{
		Refresh();
	}


	void OnCloseClearPopup(object param)
	{
		Data.Level level = DataContainer<Root>.Data.currentLevel;
		Package package = DataContainer<Root>.Data.currentPackage;
		
		// Again is checked first, so it reloads even on the last level; on the last level any
		// other message leads back, so Next is never reached there.
		string message = ClearPopupHandler.closeMessage;
		if(message == "Again"){
			OnClick_btnReloadLevel();
		}
		else if(message == "BackScene" || level.num == (package.levelTables.levels.Length - 1))
		{
			Scene.Back(0.5f);
			if (level.num == (package.levelTables.levels.Length - 1))
			{
				// Finishing the last level goes back two scenes instead of one.
				Scene.Back(0.5f);
			}
		}
		else if(message == "Next")
		{
			Refresh();
			OnClick_btnNextLevel();
		}
		else if(message == "Refresh")
		{
			OnClick_btnReloadLevel();
		}
	}

	void OnCloseFillAlertPopup(object param)
	{
		ShowNotFilledMark(false);
	}

	void OnPuzzleClear(Cell lastCell)
	{
		Level level = DataContainer<Root>.Data.currentLevel;
		Package package = DataContainer<Root>.Data.currentPackage;
		

		// A null last cell means the board is not full, so the fill alert is shown and nothing is
		// recorded.
		if(null == lastCell)
		{
			ShowNotFilledMark(true);
			Scene.ShowPopup("FillAlertPopup", null, OnCloseFillAlertPopup);
			return;
		}

		int starCount = level.CountStar(_puzzleCtrl.moveCount);
		bool isNewHighRecord = false;

		int nowLv = level.num;
		if(nowLv >= 0 && nowLv < package.levelTables.levels.Length)
		{
						
			Debug.Log("Achieve " + nowLv);
			level = DataContainer<Root>.Data.currentPackage.levelTables.levels[nowLv];		//현재스테이지
			
			// A best of 0 means the level was never solved, and fewer moves is better. Stars are
			// added as a difference: a best that earned 2 stars replaced by a 3-star run adds 1 to
			// the total.
			if(level.record.best == 0 || level.record.best > _puzzleCtrl.moveCount)
			{
				int prevStarCount = level.record.best == 0 ? 0 : level.CountStar(level.record.best);			
				UpdateTotalStar(starCount - prevStarCount);
				
				level.record.best = _puzzleCtrl.moveCount;
				level.SaveContext();
				
				isNewHighRecord = true;
			}

		}

		int nextLv = level.num + 1;
		if(nextLv >= 0 && nextLv < package.levelTables.levels.Length)
		{
			DataContainer<Root>.Data.currentLevel = level;
			// Unlocks the following level and saves it; nothing is unlocked on the last level.
			DataContainer<Root>.Data.currentPackage.levelTables.levels[nowLv+1].record.locked = false;
			DataContainer<Root>.Data.currentPackage.levelTables.levels[nowLv+1].SaveContext();
		}

		// The package is saved only when SyncStatistics reports a change.
		bool updated = DataContainer<Root>.Data.currentPackage.SyncStatistics();
		if(updated)
		{
			DataContainer<Root>.Data.currentPackage.SaveContext();
		}

		// Order passed to ClearPopup: stars, moves used, then 1 or 0 for a new best.
		int[] param = new int[]{starCount, _puzzleCtrl.moveCount, isNewHighRecord ? 1:0};
		
		Scene.ShowPopup("ClearPopup", param, OnCloseClearPopup);
		AchievementProcess();
	}

	void AchievementProcess()
	{
		// Runs at most once per package, because isShowObjective is saved before the overlay
		// appears; isActive is true when the package has no iap id.
		if(DataContainer<Root>.Data.currentPackage.levelTables.IsPerfect() &&
		   !DataContainer<Root>.Data.currentPackage.record.isShowObjective)
		{
			DataContainer<Root>.Data.currentPackage.record.isShowObjective = true;
			DataContainer<Root>.Data.currentPackage.SaveContext();
			bool isActive = false;
			if(string.IsNullOrEmpty(DataContainer<Root>.Data.currentPackage.iap))
			{
				isActive = true;	
			}
			Scene.ShowOverlay("ObjectiveOverlay", true);

			objectiveCallback(DataContainer<Root>.Data.currentPackage, isActive);
		}
	}

	/// <summary>
	/// Toggles the animation on every unfilled cell and turns the covered text red while shown.
	/// Each call starts a blink coroutine, and a call with false ends any blinking that is still
	/// running.
	/// </summary>
	void ShowNotFilledMark(bool show)
	{
		showingFillAlert = show;
		foreach(var item in _puzzleCtrl.GetNotFilledCells())
		{
			item.ShowNotFilledAnimation(show);
		}


		Color colorText = ChangeThemeCtrl.currentTheme == "black" ? Color.white : new Color(145/255.0f, 145/255.0f, 145/255.0f, 255);
		puzzleCtrl.text.covered.fillrate.color = show ? Color.red : colorText;
		StartCoroutine(BlinkCoveredText());

		++fillAlertCount;
	}

	IEnumerator BlinkCoveredText()
	{
		// Toggles visibility every 0.3 seconds and leaves the text visible once the alert ends.
		while(showingFillAlert)
		{
			puzzleCtrl.text.covered.fillrate.renderer.enabled = !puzzleCtrl.text.covered.fillrate.renderer.enabled;
			yield return new WaitForSeconds(0.3f);
		}

		puzzleCtrl.text.covered.fillrate.renderer.enabled = true;
	}

	void UpdateTotalStar(int starCount)
	{
		// Adds the star difference to the saved total and reports the new total to the
		// leaderboard.
		int count = DataContainer<Root>.Data.GetTotalStars() + starCount;
		DataContainer<Root>.Data.SetTotalStars(count);
		LeaderBoardReporter.Report(count);
	}

	void OnCurtainActive(bool active)
	{
		// While the curtain is active the puzzle is locked, so it takes no input.
		LockPuzzleCtrlCurtain(active);
	}

	void LockPuzzleCtrlCurtain(bool isLock)
	{
		_puzzleCtrl.Lock = isLock;
	}
}
