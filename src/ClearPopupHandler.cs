/*
 * Shows the level-clear popup with the star count, move count and best record, then slides it away
 * when the player retries, goes back or continues. OnEnterPopup reads an int array of stars, moves
 * and a new-record flag. SetPopupUI sizes the panel and shows a store banner on bonus levels,
 * SetPopupUIData fills the texts and star sprites, and AnimateStar pops the earned stars in half a
 * second later. Each button stores its choice in the static closeMessage before closing, so the
 * opener reads it in its close callback. OnLeavePopup stops the star particles and tweens and
 * resets the stars for the next showing.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Data;
using PriveLio.Context;

public class ClearPopupHandler : MonoBehaviour,IHandlerBase, IPopupWnd
{
	[SerializeField, HideInInspector]
	tk2dCamera cam;
	[SerializeField, HideInInspector]
	Transform curtain;
	[SerializeField, HideInInspector]
	stForm F;

	public GameObject ui;


	/// <summary>
	/// Static so the opener can read the choice after the popup has closed; set to "Next", "Again"
	/// or "BackScene".
	/// </summary>
	public static string closeMessage;

	public GameObject[] stars;

	bool isBonusPopup;
	int starCount;
	int moveCount;
	bool isNewHighRecord;
	/// <summary>
	/// Both arrays are indexed by BM_GAME, so their order must follow the enum.
	/// </summary>
	string[] appKeys = { "APP_STORE_ID_BEND", "APP_STORE_ID_BLOCK", "APP_STORE_ID_BRANCH", "APP_STORE_ID_BRIDGE", "APP_STORE_ID_CLASSIC", "APP_STORE_ID_CROSS" };
	string[] appName = { "flowlinebend", "flowlineblock", "flowlinebranch", "flowlinebridge", "flowline", "flowlinecross" };

	[Serializable]
	public class stForm
	{
		public GameObject self;
		public PlaneMeshObject bg;
		public stUi ui;
	}

	[Serializable]
	public class stUi
	{
		public GameObject self;
		public stBtn btn;
		public stMoveStore moveStore;
		public stState state;
		public TextMesh title;
		public stStars stars;
	}
	[Serializable]
	public class stStars
	{
		public GameObject self;
		public tk2dSprite star1;
		public tk2dSprite star2;
		public tk2dSprite star3;
	}
	[Serializable]
	public class stState
	{
		public GameObject self;
		public TextMesh bestRecodMoves;
		public Transform bg;
		public TextMesh clearedMoves;
		public stNewHighRecord newHighRecord;
	}
	[Serializable]
	public class stNewHighRecord
	{
		public GameObject self;
		public tk2dThemeSprite icon;
	}
	[Serializable]
	public class stMoveStore
	{
		public GameObject self;
		public Transform bg;
		public tk2dSprite badge;
		public TextMesh text;
	}
	[Serializable]
	public class stBtn
	{
		public GameObject self;
		public tk2dThemeSprite btnGoLevel;
		public tk2dThemeSprite btnNextLevel;
		public tk2dThemeSprite btnPlayAgain;
	}

	/// <summary>
	/// Values run from 0 to 5 and serve only as indexes into appKeys and appName.
	/// </summary>
	enum BM_GAME
	{
		BEND = 0,
		BLOCK,
		BRANCH,
		BRIDGE,
		CLASSIC,
		CROSS,
	}

	void Update()
	{
		// Input is ignored while the camera that renders this popup is disabled.
		Camera pCam = Scene.FindCameraForObject(gameObject);
		if (!pCam.enabled)
			return;

		
		// In the editor, H, G or any scroll-wheel movement acts as the next-level choice.
		if (Application.isEditor)
		{
			if (Input.GetKeyUp(KeyCode.H) || Input.GetKeyUp(KeyCode.G) || Input.GetAxis("Mouse ScrollWheel") != 0)
			{
				closeMessage = "Next";
				Scene.ClosePopup();
			}
		}
	}

	#region Popup Lifetime
	void Awake()
	{

	}

	public void DoDataExchange()
	{
		Data.Level level = DataContainer<Data.Root>.Data.currentLevel;
		Data.Package package = DataContainer<Data.Root>.Data.currentPackage;

		// A bonus popup needs a package name containing "bonus" and the last level of a page;
		// level.num is zero-based, so with N stages per page the levels with num N-1, 2N-1 and so
		// on qualify.
		isBonusPopup = package.name.Contains("bonus") && (level.num + 1) % LevelSceneHandler.STAGES_PER_PAGE == 0;
	}

	public void OnEnterPopup(object param)
	{
		// Without a param the values from the previous showing are kept. The array must hold at
		// least three entries: stars, moves, and 1 for a new high record.
		if (param!=null)
		{
			int[] starInfo = param as int[];
			starCount = starInfo[0];
			moveCount = starInfo[1];
			isNewHighRecord = starInfo[2] == 1;
		}

		SetPopupUI();
		SetPopupUIData();

		// The taller bonus panel is placed one unit higher than the normal one.
		if (isBonusPopup)
			ui.transform.localPosition = Vector3.up * 2f;
		else
			ui.transform.localPosition = Vector3.up * 1f;


		AnimateChangeScene(true);

		// AnimateStar is found by name and runs half a second after the slide-in begins.
		base.Invoke("AnimateStar", 0.5f);
	}

	public void OnLeavePopup()
	{

		// Stop particle
		foreach (GameObject star in stars)
		{
			star.transform.Find("particle").GetComponent<ParticleSystem>().Clear();
			star.transform.Find("particle").GetComponent<ParticleSystem>().Stop();
			// AnimateStar tags its sequence with the first star's name, so this finishes and kills
			// it; scale and color are then reset so the next showing starts from the normal look.
			HOTween.Complete(star.name); //< Forces all tweens with the given id to complete
			HOTween.Kill(star.name);
			star.transform.localScale = Vector3.one;
			star.GetComponent<tk2dSprite>().color = Color.white;

		}

	}
	#endregion


	#region Objects Event Methods
	void OnClick_btnNextLevel()
	{
		Sound.Play("sfx3-btn-next");
		MoveToNextLevel();
	}

	void OnClick_btnPlayAgain()
	{
		Sound.Play("sfx3-btn-next");

		closeMessage = "Again";
		AnimateChangeScene(false);
		Scene.ClosePopup();
	}
	#endregion

	void OnClick_moveStore()
	{
		Sound.Play("sfx3-btn-next");
		MoveToGamePageAtStore();
	}

	void OnClick_btnGoLevel()
	{
		Sound.Play("sfx3-btn-next");

		closeMessage = "BackScene";

		AnimateChangeScene(false);

		Scene.ClosePopup();
	}

	/// <summary>
	/// On enter the panel is first shifted 13 units right and then handed to DotsAnimation.MoveTo
	/// with an elastic right direction and a distance of 13; on leave it uses the left direction
	/// with the same distance from its current place.
	/// </summary>
	void AnimateChangeScene(bool isEnter)
	{
		Vector3 from = ui.transform.localPosition;
		if (isEnter)
			from.x += 13;

		ui.transform.localPosition = from;
		DotsAnimation.DIRECTION dir = isEnter
			? DotsAnimation.DIRECTION.RIGHT_ELASTIC
			: DotsAnimation.DIRECTION.LEFT;

		DotsAnimation.MoveTo(
				ui,
				dir,
				13,
				0);

	}

	void MoveToNextLevel()
	{
		closeMessage = "Next";

		// Flushes PlayerPrefs to storage before the popup closes.
		PlayerPrefs.Save();

		AnimateChangeScene(false);

		Scene.ClosePopup();
	}

	void MoveToGamePageAtStore()
	{
		
		// Opens the store page of the game matched from the current page title, choosing the link
		// form by store type; any other store type opens nothing.
		if(BMPlatform.storeType.ToString().Equals("GoogleStore"))
		{
			Application.OpenURL("market://details?id=com.privelio."+GetBMGameAppName());
		}
		else if(BMPlatform.storeType.ToString().Equals("AmazonStore"))
		{
			Application.OpenURL("amzn://apps/android?p=com.privelio."+GetBMGameAppName());
		}
	}

	void SetPopupUI()
	{

		Data.Level level = DataContainer<Data.Root>.Data.currentLevel;
		Data.Package package = DataContainer<Data.Root>.Data.currentPackage;

		Rect bounds = new Rect();

		if (isBonusPopup)
		{
			// The bonus panel is 2 units taller (13 against 11) and reaches 2 units lower, and the
			// buttons drop from -4 to -5.8 to make room for the store banner.
			bounds = new Rect(-4.75f, -7.5f, 9.5f, 13f);

			// (level.num + 1) / STAGES_PER_PAGE - 1 is the zero-based page this last level closes;
			// for num N-1 with N per page it gives 0.
			string pageName = package.levelTables.pages[(level.num+1)/LevelSceneHandler.STAGES_PER_PAGE-1].title;
			F.ui.moveStore.self.SetActive(true);
			F.ui.moveStore.text.text = "Get more " + pageName;

			F.ui.btn.self.transform.localPosition = Vector3.up * -5.8f;
		}
		else
		{
			bounds = new Rect(-4.75f, -5.5f, 9.5f, 11f);
			F.ui.moveStore.self.SetActive(false);

			F.ui.btn.self.transform.localPosition = Vector3.up * -4f;
		}

		// Sets the bounds to a new rectangle
		F.ui.self.GetComponent<PlaneMeshObject>().region = bounds;
		// The mesh has to be rebuilt for the new region to take effect.
		F.ui.self.GetComponent<PlaneMeshObject>().BuildMesh();

		ArrangeStatePosition();

		// Stars stay hidden until PlayStarParticle enables each one as its tween starts.
		foreach (GameObject star in stars)
			star.renderer.enabled = false;
	}

	string GetBMGameAppKey()
	{

		Data.Level level = DataContainer<Data.Root>.Data.currentLevel;
		Data.Package package = DataContainer<Data.Root>.Data.currentPackage;

		// Same page index as in SetPopupUI, meaningful only on the last level of a page.
		string pageTitle = package.levelTables.pages[(level.num+1)/LevelSceneHandler.STAGES_PER_PAGE-1].title;

		string gameAppKey = string.Empty;

		// Words are checked in enum order, so the first match wins; a title with none of them
		// returns the empty string.
		if (pageTitle.Contains("Bend"))
		{
			gameAppKey = appKeys[(int)BM_GAME.BEND];
		}
		else if (pageTitle.Contains("Block"))
		{
			gameAppKey = appKeys[(int)BM_GAME.BLOCK];
		}
		else if (pageTitle.Contains("Branch"))
		{
			gameAppKey = appKeys[(int)BM_GAME.BRANCH];
		}
		else if (pageTitle.Contains("Bridge"))
		{
			gameAppKey = appKeys[(int)BM_GAME.BRIDGE];
		}
		else if (pageTitle.Contains("Classic"))
		{
			gameAppKey = appKeys[(int)BM_GAME.CLASSIC];
		}
		else if (pageTitle.Contains("Cross"))
		{
			gameAppKey = appKeys[(int)BM_GAME.CROSS];
		}


		return gameAppKey;
	}

	string GetBMGameAppName()
	{
		
		Data.Level level = DataContainer<Data.Root>.Data.currentLevel;
		Data.Package package = DataContainer<Data.Root>.Data.currentPackage;

		string pageTitle = package.levelTables.pages[(level.num+1)/LevelSceneHandler.STAGES_PER_PAGE-1].title;

		string gameAppName = string.Empty;

		// Same matching as GetBMGameAppKey; with no match the name is empty.
		if (pageTitle.Contains("Bend"))
		{
			gameAppName = appName[(int)BM_GAME.BEND];
		}
		else if (pageTitle.Contains("Block"))
		{
			gameAppName = appName[(int)BM_GAME.BLOCK];
		}
		else if (pageTitle.Contains("Branch"))
		{
			gameAppName = appName[(int)BM_GAME.BRANCH];
		}
		else if (pageTitle.Contains("Bridge"))
		{
			gameAppName = appName[(int)BM_GAME.BRIDGE];
		}
		else if (pageTitle.Contains("Classic"))
		{
			gameAppName = appName[(int)BM_GAME.CLASSIC];
		}
		else if (pageTitle.Contains("Cross"))
		{
			gameAppName = appName[(int)BM_GAME.CROSS];
		}


		return gameAppName;
	}

	 
	void ArrangeStatePosition()
	{
		// The new-record badge shows only for a new best, and the two text lines get one of two Y
		// pairs depending on it.
		F.ui.state.newHighRecord.self.gameObject.SetActive(isNewHighRecord);

		float clearedMovesTextY = 0f;
		float bestRecordMovesTextY = 0f;


		if (isNewHighRecord)
		{
			clearedMovesTextY = -0.7118431f;
			bestRecordMovesTextY = -0.1148125f;
		}
		else
		{
			clearedMovesTextY = -0.3654801f;
			bestRecordMovesTextY = 0.2345222f;
		}

		// Re-position Cleared moves words

		Vector3 textPos = new Vector3();

		textPos = F.ui.state.clearedMoves.transform.localPosition;
		textPos.y = bestRecordMovesTextY;
		F.ui.state.clearedMoves.transform.localPosition = textPos;

		textPos = F.ui.state.bestRecodMoves.transform.localPosition;
		textPos.y = clearedMovesTextY;
		F.ui.state.bestRecodMoves.transform.localPosition = textPos;
	}

	void SetPopupUIData()
	{
		string color = string.Empty;
		string clear = string.Empty;
		string best = string.Empty;

		string spriteNameNextBtn = string.Empty;
		// A full star count gives the "Perfect" title and next-button sprite, anything less gives
		// "Level"; each color depends on whether the theme is "black".
		if (starCount == Const.MAX_STAR_COUNT)
		{

			color = ChangeThemeCtrl.currentTheme == "black" ? "#20c59cff" : "#1eb4ddff";
			clear = "Perfect";

			spriteNameNextBtn = "btn_next_perfect";
		}
		else
		{
			color = ChangeThemeCtrl.currentTheme == "black" ? "#de2f50ff" : "#99b02bff"; ;
			clear = "Level";

			spriteNameNextBtn = "btn_next_level";
		}

		// The best-record color is always the non-perfect color of the current theme.
		best = ChangeThemeCtrl.currentTheme == "black" ? "#de2f50ff" : "#99b02bff"; ;





		if ( F.ui.btn.btnNextLevel.GetComponent<tk2dThemeSprite>() != null )
			F.ui.btn.btnNextLevel.GetComponent<tk2dThemeSprite>().spriteName = spriteNameNextBtn;


		// Set star UI
		for (int i = 0; i < Const.MAX_STAR_COUNT; ++i)
		{
			// The first starCount stars get the filled sprite and the rest the blank one; e.g. if
			// MAX_STAR_COUNT is 3 and starCount is 2, stars[0] and stars[1] are filled.
			if (i < starCount)
				stars[i].transform.GetComponent<tk2dSprite>().spriteName = "icon_star_filled_big";
			else
				stars[i].transform.GetComponent<tk2dSprite>().spriteName = "icon_star_blank_big";
		}


		// Rich-text tags color the variable word and enlarge the move numbers.
		F.ui.title.text = string.Format("<color={0}>{1}</color> Clear!", color, clear);
		F.ui.state.clearedMoves.text = string.Format("You cleared with <size=25><color={0}>{1}</color></size> moves.", color, moveCount);
		F.ui.state.bestRecodMoves.text = string.Format("Best Record: <size=25><color={0}>{1}</color></size> moves.", best, DataContainer<Data.Root>.Data.currentLevel.record.best);

	}

	void AnimateStar()
	{
		// The id is the first star's name, which OnLeavePopup uses to complete and kill the
		// sequence.
		Sequence animation = new Sequence(new SequenceParms().Id(stars[0].name));

		for (int i = 0; i < starCount; ++i)
		{
			// Each star waits 0.4 s longer than the previous one: delays of 0, 0.4 and 0.8 for
			// three stars.
			float time = i * 0.4f;

			// Appear animation change scale
			animation.Append(
				HOTween.From(
					stars[i].transform,
					0.3f,
					new TweenParms()
						.Prop("localScale", new Vector3(0, 0, 0))
						.Ease(EaseType.EaseOutBack, 5.0f, 0.1f)
						.Delay(time)
						.OnStart(PlayStarParticle, stars[i])
				)
			);
		}
		animation.Play();
	}

	void PlayStarParticle(TweenEvent data)
	{
		// The star is the OnStart parameter given to its tween in AnimateStar.
		GameObject star = data.parms[0] as GameObject;

		// Makes the star visible as its grow tween starts, then starts its particle effect.
		star.renderer.enabled = true;

		star.transform.Find("particle").GetComponent<ParticleSystem>().Play();
	}
}
