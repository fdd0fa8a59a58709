/*
 * Runs a timed session in which the player clears randomly picked levels of the current time
 * attack package until the clock runs out. OnEnterScene starts the clock and loads the first
 * level; PuzzleCtrl events either refresh the counters or count a clear and load another random
 * level. Update shows the remaining time in the top menu and calls GameOver once it passes zero,
 * which saves a new best count and opens the result popup. That popup's closeMessage then decides
 * whether to go back or start again.
 */
using System;
using UnityEngine;

public class TimeAttackPlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	#region UI Lifetime
	[Serializable]
	public class stForm
	{
		public GameObject self;
		public stTopMenu topMenu;
	}

	[Serializable]
	public class stTopMenu
	{
		public GameObject self;
		public tk2dThemeSprite back;
		public tk2dThemeTextMesh title;
		public Transform topBG;
		public tk2dThemeSprite store;
	}
	#endregion

	public tk2dTextMesh textFlows;
	public tk2dTextMesh textClear;
	public PuzzleCtrl puzzleCtrl;

	/// <summary>
	/// While true, Update does nothing.
	/// </summary>
	bool gameOver;
	int secondsLeft;
	/// <summary>
	/// Time.time at which the session ends; set to zero by GameOver.
	/// </summary>
	[NonSerialized]
	public float timeOverTick;
	[NonSerialized]
	public int clearCount;
	bool isNewHighRecord;

	[HideInInspector][SerializeField]
	PlaneMeshObject bg;
	[SerializeField, HideInInspector]
	tk2dCamera cam;
	[SerializeField, HideInInspector]
	Transform curtain;

	[SerializeField, HideInInspector]
	stForm F;

	#region Handler Lifetime
	public void DoDataExchange()
	{

	}

	public void OnEnterScene(object param)
	{
		Scene.ShowOverlay("TopMenuOverlay", string.Empty);
		GameStart();
		OnBtnNextLevel(gameObject);
	}

	public void OnLeaveScene()
	{
		Scene.CloseOverlay("TopMenuOverlay");
		gameOver = true;
	}
	#endregion

	void Awake()
	{
		puzzleCtrl.onChangedData += OnPuzzleChangedData;
		puzzleCtrl.onPuzzleClear += OnPuzzleClear;
	}

	void Update()
	{

		if (gameOver)
			return;

		// Seconds are truncated toward zero; e.g. 3725.6 seconds left shows 01:02:05.
		float leftTime = timeOverTick-Time.time;
		int seconds = (int)leftTime;
		string timeMsg = string.Format("{0:D2}:{1:D2}:{2:D2}",
				seconds/(60*60),
				seconds/60%60,
				seconds%60
		);
		Scene.SendMessage<TopMenuOverlayHandler>("SetTitle", timeMsg);


		if(leftTime<0&&timeOverTick!=0)
			GameOver();
	}

	void GameStart()
	{
		Data.Package package = DataContainer<Data.Root>.Data.currentTimeAttackPackage;
		Data.TimeAttack timeAttack = package.currentTimeAttack;

		gameOver = false;

		// One extra second makes the display start at the full time, e.g. a 60 s attack first
		// shows 00:01:00.
		timeOverTick = Time.time + timeAttack.time+1;
		clearCount = 0;

		// A count of -1 marks a record never played; it becomes 0 so GameOver can compare against
		// it.
		if(timeAttack.record.count==-1)
		{
			timeAttack.record.count=0;
			timeAttack.SaveContext();
		}

		isNewHighRecord = false;

		Debug.Log("timeOverTick : " + timeOverTick + "    clearCount : " +  clearCount);

	}

	void GameOver()
	{
		Data.Package package = DataContainer<Data.Root>.Data.currentTimeAttackPackage;
		Data.TimeAttack timeAttack = package.currentTimeAttack;

		gameOver = true;

		timeOverTick = 0;

		Debug.Log("End game Time Trial");

		// Handed over through a static field for the result popup to read.
		TimeAttackPopupHandler.clearCount = clearCount;

		// Only a stored count of 0 or more that the session beats is replaced; isNewHighRecord is
		// then passed to the popup.
		if(timeAttack.record.count>=0 && clearCount > timeAttack.record.count)
		{
			timeAttack.record.count=clearCount;
			timeAttack.SaveContext();

			isNewHighRecord = true;
		}

		LockPuzzleCtrlCurtain(true);
		Scene.ShowPopup("TimeAttackPopup",isNewHighRecord,OnCloseClearPopup);
	}
	void OnBtnPrev(GameObject obj)
	{
		Scene.Back(0.5f);
	}

	public void OnBtnNextLevel(GameObject obj)
	{
		Data.Package package = DataContainer<Data.Root>.Data.currentTimeAttackPackage;
		Data.Level prevTable = DataContainer<Data.Root>.Data.currentTimeAttackLevel;

		int length = package.levelTables.levels.Length;

		// oops! there is no data
		if (length == 0)
			return;

		Data.Level nextTable = null;

		// Draws again until the level differs from the previous one, unless there was no previous
		// level or the package holds only one.
		while(true)
		{
			int index = UnityEngine.Random.Range (0, length);
			nextTable = package.levelTables.levels[index];

			if(prevTable == null || nextTable != prevTable || length == 1)
				break;
		}

		DataContainer<Data.Root>.Data.currentTimeAttackLevel = nextTable;


		LoadLevel(nextTable);
	}
	void OnMsgLoadLevel()
	{
		Data.Level table = DataContainer< Data.Root >.Data.currentTimeAttackLevel;

		if (table == null)
			return;

		LoadLevel(table);
	}

	public void LoadLevel(Data.Level table, float time=0)
	{
		// Schedules the parameterless LoadLevel after time seconds; that method loads whatever
		// currentTimeAttackLevel is at that moment.
		Invoke("LoadLevel", time);
	}

	void LoadLevel()
	{
		Data.Level table = DataContainer<Data.Root>.Data.currentTimeAttackLevel;
		puzzleCtrl.LoadLevel(table);
		Refresh();
	}

	void Refresh()
	{
		Data.Level table = DataContainer< Data.Root >.Data.currentTimeAttackLevel;

		if (table == null)
			return;

		string clear = string.Format("{0}", clearCount);

		// Text is assigned and committed only when it changes.
		if (textClear.text != clear)
		{
			textClear.text = clear;
			textClear.Commit();
		}

		int flow = puzzleCtrl.CalcFlowCount();
		// Shows connected flows out of the level's total, e.g. "3/5".
		string flows = string.Format("{0}/{1}", flow, table.flows.Length);

		if (textFlows.text != flows)
		{
			textFlows.text = flows;
			textFlows.Commit();
		}

		puzzleCtrl.Refresh();

	}

	void OnPuzzleChangedData()
	{
		Refresh();
	}

	void OnPuzzleClear(Cell lastCell)
	{
		// Each clear raises the count and at once loads another random level while the clock keeps
		// running.
		clearCount++;

		OnBtnNextLevel(gameObject);
	}

	void OnCloseClearPopup(object param)
	{
		string msg = TimeAttackPopupHandler.closeMessage;

		// "Again" restarts the clock and count with a new level; other messages besides
		// "BackScene" only unlock the puzzle.
		if (msg == "BackScene")
			Scene.Back (0.5f);
		else if (msg == "Again")
		{
			GameStart();
			OnBtnNextLevel(gameObject);
		}


		LockPuzzleCtrlCurtain(false);
	}

	void OnCloseStorePopup(object param)
	{

		LockPuzzleCtrlCurtain(false);
	}

	void LockPuzzleCtrlCurtain(bool isLock)
	{
		puzzleCtrl.Lock = isLock;
	}

}
