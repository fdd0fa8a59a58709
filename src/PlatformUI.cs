/*
 * Shows a singleton NGUI panel for the social platform's leaderboards, their scores and its
 * achievements. ShowLeaderboardUI and ShowAchievementUI store a close callback and, if the panel
 * is closed, save the screen orientation and force portrait. They then fill the shared header in
 * SetupCommon, build the requested list and enable the UI camera one frame later. Awake builds
 * four list views under scrollRoot, and ScrollToUI moves scrollRoot so the root picked from
 * uiRootArray by UIType is centred. Button handlers read the sender's name as a list index or time
 * scope. OnClose disables the UI, restores the saved orientation and runs the callback once.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using PriveLio.Social;
using PriveLio.Social.Share;
using PriveLio;

/// <summary>
/// Exists as one instance, created on first use of Instance or by a scene copy whose Awake claims
/// _instance first.
/// </summary>
public class PlatformUI : SingletonMonoBehaviour<PlatformUI>
{
	public LeaderboardCntx leaderboardCntx;
	
    public UILabel lb_message;
    public UILabel lb_today;
    public UILabel lb_thisWeek;
    public UILabel lb_allTime;
    public UnityEngine.Transform lb_topMenu;

    /// <summary>
    /// Set when the platform has exactly one leaderboard, so ShowScoreList keeps the back button
    /// hidden because there is no list to return to.
    /// </summary>
    bool singleLB = false;

    /// <summary>
    /// Set only when the Instance getter loads the prefab, so IsUIActive can return false without
    /// touching Instance, which would otherwise load it.
    /// </summary>
    public static bool _platformUIactivated;

	/// <summary>
	/// Values double as indexes into uiRootArray: 0 is the leaderboard list root, 1 the score list
	/// root and 2 the achievement root.
	/// </summary>
	enum UIType
    {
        Leaderboard = 0,
        Score = 1,
        Achievement = 2
    }

    [Serializable]
    public class LeaderboardCntx
    {
    }
    
    /// <summary>
    /// Null until a setup method runs, empty while a list of leaderboards or achievements is shown,
    /// and the open leaderboard's id while its scores are shown.
    /// </summary>
    public static string currentScoreID = null;
    
    void OnOpenAchievement(GameObject sender)
    {
        // Tapping the tab whose list is already visible does nothing, so the list is not rebuilt.
        if( ACgrid.grid.transform.parent.gameObject.activeInHierarchy ) return;
        
        // The selected tab gets a black background and the other tab a clear one.
        btnAchieveBack.color = Color.black;
        btnLeaderboardBack.color = Color.clear;
        
        ShowAchievementUI(closeCallback);
    }
    
    public void SetupAchievementList()
    {
        currentScoreID = String.Empty;
        
        SCgrid.grid.transform.parent.gameObject.SetActive(false);
        MySCgrid.grid.transform.parent.gameObject.SetActive(false);
        
        LBgrid.grid.transform.parent.gameObject.SetActive(false);
        
        lb_message.text = String.Empty;
        lb_topMenu.gameObject.SetActive(false);
        lb_message.gameObject.SetActive(true);
        btnBack.gameObject.SetActive(false);
        
        // Items are added only on the first open, so later opens reuse the existing rows and only
        // reload their state.
        if (ACgrid.Count == 0)
        {
            ACgrid.AddItemArray(PriveLio.Context.SocialPlatformBase.GetAchievementDescription().ToArray());
		}
		
		ACgrid.Load(delegate(int compCnt)
		{
		    // Load passes the completed count, so with 3 completed out of 10 descriptions the
		    // localized text is formatted with 3 and 10.
		    lb_message.text = string.Format(Locale.GetString("Nachievements"), compCnt, PriveLio.Context.SocialPlatformBase.GetAchievementDescription().Count);
		});
		    
        ScrollToUI(UIType.Achievement, false);
        
        MySCgrid.grid.transform.parent.gameObject.SetActive(false);
    }
    
    void OnOpenLeaderboard(GameObject sender)
    {  
        if( LBgrid.grid.transform.parent.gameObject.activeInHierarchy ) return;
        
        btnAchieveBack.color = Color.clear;
        btnLeaderboardBack.color = Color.black;
        
        ShowLeaderboardUI(closeCallback);
    }
    
    public void SetupLeaderboardList(bool animate)
    {
        currentScoreID = String.Empty;
        
        SCgrid.grid.transform.parent.gameObject.SetActive(false);
        MySCgrid.grid.transform.parent.gameObject.SetActive(false);
        
        ACgrid.grid.transform.parent.gameObject.SetActive(false);
        
        lb_message.text = string.Format(Locale.GetString("Nleaderboards"), PriveLio.Context.SocialPlatformBase.GetLeaderboards().Count );
        lb_topMenu.gameObject.SetActive(false);
        lb_message.gameObject.SetActive(true);
        btnBack.gameObject.SetActive(false);
        
        // The first call creates one ILeaderboard per platform id through
        // Social.CreateLeaderboard, and later calls keep those rows and only refresh their score
        // counts.
        if (LBgrid.Count == 0)
        {
            List<ILeaderboard> lbs = new List<ILeaderboard>();
            
            PriveLio.Context.SocialPlatformBase.GetLeaderboards().ForEach(delegate(Leaderboard item)
            {
				ILeaderboard lb = Social.CreateLeaderboard();
				lb.id =item.id;
				lbs.Add(lb);
			});
            
			LBgrid.AddItemArray(lbs.ToArray());
			
		}
		else
		{
            LBgrid.RefreshScoreCount();
		}
        
        MySCgrid.grid.transform.parent.gameObject.SetActive(false);
        
        // With a single leaderboard the list step is skipped and its scores open directly, which
        // also sets singleLB.
        if (PriveLio.Context.SocialPlatformBase.GetLeaderboards().Count == 1)
        {
            singleLB = true;
            ShowScoreList(PriveLio.Context.SocialPlatformBase.GetLeaderboards()[0].id);
        }
        else
        {
            // The list is reset to its top each time it is shown.
            ScrollToUI(UIType.Leaderboard, animate);
            LBgrid.SetToTop();
        }
    }
    
    private void OnLeaderboardOpen(GameObject sender)
    {
        // The button's name must be an integer row index, or int.Parse throws, and a null model
        // leaves the view unchanged.
        int index = int.Parse(sender.name);
        ILeaderboard lb = LBgrid.GetModelAt(index);
        if (null != lb)
        {
            ShowScoreList(lb.id);
        }
    }
    
    private void OnLeaderboardBack(GameObject sender)
    {
        // Returns to the leaderboard list without animation.
        SetupLeaderboardList(false);
    }
    
    /// <summary>
    /// Marks the active time-scope tab by filling the centre of its background sprite and clearing
    /// the other two, using the sprites named Today, Week and AllTime next to each label.
    /// </summary>
    void updateTimeScope()
	{
		TimeScope ts = SCgrid.board.timeScope;
		UISlicedSprite todayBG = lb_today.transform.parent.GetChildComponentNamed<UISlicedSprite>("Today");
		UISlicedSprite weekBG = lb_thisWeek.transform.parent.GetChildComponentNamed<UISlicedSprite>("Week");
		UISlicedSprite allTimeBG = lb_allTime.transform.parent.GetChildComponentNamed<UISlicedSprite>("AllTime");
		
		switch(ts)
		{
		case TimeScope.Today: todayBG.fillCenter = true; weekBG.fillCenter = false; allTimeBG.fillCenter = false; break;
		case TimeScope.Week: todayBG.fillCenter = false; weekBG.fillCenter = true; allTimeBG.fillCenter = false; break;
		case TimeScope.AllTime: todayBG.fillCenter = false; weekBG.fillCenter = false; allTimeBG.fillCenter = true; break;
		}
	}
    
    private void OnLeaderboardRange(GameObject sender)
    {
        int pageSize = 25;
        
    	// The button's name must match a TimeScope member exactly, for example "Week", or
    	// Enum.Parse throws, and the scores reload with pages of 25.
    	TimeScope ts = (TimeScope)Enum.Parse(typeof(TimeScope), sender.name);
    	SCgrid.SetTimeScope(ts, pageSize);
    	
    	updateTimeScope();
    }
    
    private void OnLoadNextPage(GameObject sender)
    {
        // Uses the same page size of 25 as OnLeaderboardRange and ShowScoreList.
        int pageSize = 25;

        SCgrid.LoadNextPage(pageSize);
    }
    
    private void ShowScoreList(string id)
    {
    	int pageSize = 25;
    	
        lb_topMenu.gameObject.SetActive(true);
        lb_message.gameObject.SetActive(false);
        if( !singleLB )
        {
	        btnBack.gameObject.SetActive(true);
        }	            
	                        
    	// The callback is registered before SetBoard starts loading, so it is in place when
    	// loading finishes and can place the local player's row under the full list.
    	SCgrid.SetLoadingDoneCallback(delegate()
    	{
	        if (MySCgrid.Count > 0)
	        {
		        MySCgrid.grid.transform.parent.gameObject.SetActive(true);
	        	// Aligns the local player's row in x with the score list and puts it 80 units
	        	// below the list's lower bound, so a bound of -2000 gives -2080.
	        	MySCgrid.grid.transform.parent.SetLocalPositionXY(SCgrid.grid.transform.parent.localPosition.x, SCgrid.bounds.min.y  - 80 );
	        	MySCgrid.grid.transform.parent.gameObject.SetActive(true);
	        	// The separator on the player's own row is hidden.
	        	MySCgrid.GetViewAt(0).transform.Find("separator").gameObject.SetActive(false);
	        }
	        else
	        {
		        MySCgrid.grid.transform.parent.gameObject.SetActive(false);
		    }
		});
        
        // The leaderboard is looked up by id in LBgrid, so the id must belong to a row added in
        // SetupLeaderboardList.
        ILeaderboard lb = LBgrid[id];
        currentScoreID = lb.id;
        
        SCgrid.SetBoard(lb, pageSize);
        updateTimeScope();
        
        ScrollToUI(UIType.Score, false);

        MySCgrid.Clear();
        // A user id of "0" counts as no local score, and the row is then left out.
        if (lb.localUserScore.userID != "0")
        {
            MySCgrid.Add(lb.localUserScore);
        }
        // The row stays hidden until the loading callback decides to show it.
        MySCgrid.grid.transform.parent.gameObject.SetActive(false);
        MySCgrid.UpdateGrid();
    }
    
    public static bool IsUIActive()
    {
        if (_platformUIactivated == false) return false;
        
        return Instance.IsActive();
    }
    
    /// <summary>
    /// On first access, loads the PlatformUI prefab, moves it to world position 10000, 10000 and
    /// parents it under the platform holder.
    /// </summary>
    public static PlatformUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = LoadPrefab("PlatformUI", true).GetComponent<PlatformUI>();
                _instance.transform.position = new Vector3 (10000, 10000, 0);
                _instance.transform.parent = PriveLio.Platform.Holder.transform;
                _platformUIactivated = true;
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// Reads Instance, so calling this first loads the prefab; Awake then disables the UI camera,
    /// IsActive is false and the result is false. When open, OnClose runs through SendMessage and
    /// the result is true.
    /// </summary>
    public static bool Close()
    {
        if (null != Instance && Instance.IsActive())
        {
            Instance.gameObject.SendMessage("OnClose", Instance.gameObject);
            return true;
        }
        else 
        {
            return false;
        }
    }

    /// <summary>
    /// Awake saves the game orientation and hides the UI before creating the lists, so IsActive
    /// reports false from the start.
    /// </summary>
    protected override void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
       
        gameScreenOrientation = Screen.orientation;
        
        if (null == uiCamera)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer).GetComponent<UICamera>();
        }
        
        Show(false);
        MessageBlock.SetActive(false);
        
        if (null == defaultFont)
        {
            // The static defaultFont used by AddLabel falls back to this panel's platformFont.
            defaultFont = platformFont;
        }
        
        userAtlas = Resources.Load("platformConfig/platformGameAtlas", typeof(UIAtlas)) as UIAtlas;

        lb_today.text = Locale.GetString("today");
        lb_thisWeek.text =Locale.GetString("thisWeek");
        lb_allTime.text = Locale.GetString("allTime");
        
        btnAchieve.text = Locale.GetString("achievement");
        
        btnLeaderboard.text = Locale.GetString("leaderboard");
        
        LBgrid = new LeaderboardList(scrollRoot, "gridList");
        SCgrid = new ScoreList(scrollRoot, 500, 80, "gridList");
        MySCgrid = new ScoreList(scrollRoot, 500, 80, "gridList");
        // Score lists sit at x 800 and achievements at -800, so centring the score root moves
        // scrollRoot to -800.
        MySCgrid.grid.transform.parent.SetLocalPositionXY(800, -400);
        SCgrid.grid.transform.parent.SetLocalPositionXY(800, 0);
        
        ACgrid = new AchievementList(scrollRoot, "gridList");
        ACgrid.grid.transform.parent.SetLocalPositionXY(-800, 0);
        
        uiRootArray = new Transform[4];
        uiRootArray[0] = LBgrid.grid.transform.parent;
        uiRootArray[1] = SCgrid.grid.transform.parent;
        uiRootArray[2] = ACgrid.grid.transform.parent;
        // Slot 3 has no UIType and stays null.
        uiRootArray[3] = null;

        // NGUI sends events that hit no widget to this object.
        UICamera.fallThrough = gameObject;
		
        base.Awake();
    }
    
    /// <summary>
    /// Holds the game's orientation, saved when the panel opens and restored when Show(false) runs.
    /// </summary>
    static ScreenOrientation gameScreenOrientation;
    static bool isAutoRotate = false;
    
    UICamera uiCamera;
    Action closeCallback = null;
    
    UIType currentUI;
    
    public static void CheckScreenOrientation()
    {
        // ui가 보이지 않을 때 orientation을 plat에서 바꾸는 경우, 따로 바꾸는 루틴이 없다면 plat제어 필터 와 충돌한다.
        if( Screen.orientation == ScreenOrientation.AutoRotation )
        {
            // AutoRotation only counts when at least one rotation direction is allowed.
            if( Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown || Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight )
            {
                isAutoRotate = true;  
            }
        }
        
        gameScreenOrientation = Screen.orientation;
    
        // Landscape is forced to portrait, while portrait and AutoRotation are left unchanged.
        switch(Screen.orientation)
        {
        case ScreenOrientation.Portrait:
        case ScreenOrientation.PortraitUpsideDown:
            break;
        case ScreenOrientation.LandscapeLeft:
        case ScreenOrientation.LandscapeRight:
            Screen.orientation = ScreenOrientation.Portrait;
            break;          
        }
    }

    public void ShowLeaderboardUI(Action onClose)
    {          
        closeCallback = onClose;
        // Only saves orientation when the panel is closed, so switching tabs while open keeps the
        // game's orientation and not the forced portrait.
        if (!IsActive()) CheckScreenOrientation();
        SetupCommon("leaderboard");
        
        SetupLeaderboardList(false);
        
        // Shows the panel one frame after the lists are built, then highlights the leaderboard
        // tab.
        TaskManager.DoNextFrame( delegate
        {
            btnAchieveBack.color = Color.clear;
            btnLeaderboardBack.color = Color.black;
            
            Show(true);
        }, 1);
    }
    
    public void ShowAchievementUI(Action onClose)
    {
        closeCallback = onClose;
        if (!IsActive()) CheckScreenOrientation();
        SetupCommon("achievement");
        
        SetupAchievementList();
        
        TaskManager.DoNextFrame( delegate
        {
            btnAchieveBack.color = Color.black;
            btnLeaderboardBack.color = Color.clear;
            
            Show(true);
        }, 1);
    }
    
    /// <summary>
    /// Every active camera except one whose culling mask is int.MinValue (layer 31 alone) gets a
    /// BoxCollider 4 times its orthographic size per side. With size 5 that is 20 by 20. The
    /// collider is enabled only while the panel is shown.
    /// </summary>
    void Show(bool show)
    {   
        int minMask = int.MinValue;

        Camera[] cams = NGUITools.FindActive<Camera>();

        foreach( Camera cam in cams)
        {
        	if (cam.cullingMask != minMask)
        	{
        		BoxCollider collider = cam.GetComponent<BoxCollider>();
        		if (null == collider)
        		{
	        		collider = cam.gameObject.AddComponent<BoxCollider>();	
	        	}
	        	
	        	collider.center = new Vector3(0, 0, 1);
	        	collider.size = new Vector3(cam.orthographicSize*4, cam.orthographicSize*4, 0.5f); // 일단은 정배율
	        	
	        	collider.enabled = show;
        	}
        }
        
        uiCamera.camera.depth = 100; // for showing fade block covering full window. if set -1 the fade block will be shown under ui layer.

        uiCamera.enabled = show;
        uiCamera.camera.enabled = show;

        if (!show)
        {
            // Restores the saved orientation right away, and if AutoRotation was recorded it is
            // turned back on half a second later.
            Screen.orientation = gameScreenOrientation;
            
            if (isAutoRotate)
            {
                TaskManager.DoSecondsAfter( delegate
                {
                    Screen.orientation = ScreenOrientation.AutoRotation;
                }, 0.5f );
            }
        }
    }
    
    public bool IsActive()
    {
        // The UI camera's enabled flag is the one record of whether the panel is open.
        return uiCamera.enabled;
    }
    
    void SetupCommon(string titleString)
    { 
        transform.Find("Common").gameObject.SetActive(true);
		title.text = Locale.GetString(titleString);
		
		// Placed a frame later so the title's width reflects the new text; a width of 200 puts the
		// icon at x -110.
		TaskManager.DoNextFrame( delegate
		{
            titleIcon.transform.SetLocalPositionXY(-title.width/2 - 10, -30);
		},1);

		gameName.text = PriveLio.Platform.Info.appName;

        gameIcon.atlas = userAtlas;
		gameIcon.spriteName = "appIcon";
		
		gameNameSub.text = "Last Played " + DateTimeHelper.GetFriendlyRelativeTime (PriveLio.Platform.Info.lastPlayed);

		achLeaderRoot.SetActive(true);
		
		playerName.text = Social.localUser.userName;
        playerNameEdit.gameObject.SetActive(false);
		
        List<GameObject> arr = new List<GameObject>();
        
        // Tabs are shown only for content that exists, and hidden otherwise.
        if (PriveLio.Context.SocialPlatformBase.GetLeaderboards().Count > 0)
        {
            arr.Add(btnLeaderboard.transform.parent.gameObject);
        }
        else
        {
            btnLeaderboard.transform.parent.gameObject.SetActive(false);
        }
        if (PriveLio.Context.SocialPlatformBase.GetAchievementDescription().Count > 0)
        {
            arr.Add(btnAchieve.transform.parent.gameObject);
        }
        else
        {
            btnAchieve.transform.parent.gameObject.SetActive(false);
        }

        float dx = -130;
        float width = 260;
        
        // Two tabs sit at x -130 and 130, and a single tab is centred at 0.
        if (arr.Count == 1)
        {
            dx = 0.0f;
        }

        foreach (GameObject go in arr)
        {
            go.SetActive(true);
            go.transform.SetLocalPositionXY(dx, 0);
            dx += width;
        }

        // The edit button goes 10 units right of the player name once the name's width is known.
        TaskManager.DoNextFrame( delegate
        {
            Vector3 position = playerName.transform.localPosition;
            position.x += playerName.width + 10;
            playerNameEdit.transform.localPosition = position;
		},1);
    }
    
    void OnClose(GameObject sender)
    {
        Show(false);
        if (null != closeCallback)
        {
            closeCallback();
            // The callback is cleared after it runs, so each open fires it at most once.
            closeCallback = null;
        }
    }
    
    /// <summary>
    /// Returns the prefab asset itself, or a new instance at the origin when instantiate is true.
    /// </summary>
    public static GameObject LoadPrefab(string resname, bool instantiate)
	{
		GameObject prefab = Resources.Load(resname, typeof(GameObject)) as GameObject;
		if (instantiate)
		{
			return UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;        
		}
		return prefab;
	}
	
	public static UILabel AddSysLabel(GameObject parent, string text, int fontSize = 25, UIWidget.Pivot piv = UIWidget.Pivot.Left)
	{
		// Maps font size to scale against a base of 25, so 25 gives 0.7 and 50 gives 1.4.
		return AddLabel(parent, text, fontSize/25f * 0.7f, piv);
	}
	
	/// <summary>
	/// Uses the static defaultFont, which Awake sets, and draws the label at depth 5 scaled after
	/// pixel-perfect sizing.
	/// </summary>
	public static UILabel AddLabel(GameObject parent, string text, float scale = 0.7f, UIWidget.Pivot piv = UIWidget.Pivot.Left)
	{
        UILabel label = NGUITools.AddWidget<UILabel>(parent);
        label.gameObject.name = text + "(UILabel)";
        label.font = defaultFont;
        label.text = text;
        label.depth = 5;
        label.pivot = piv;
        label.MakePixelPerfect();
        label.transform.localScale *= scale;
        
        return label;
	}
	
    public UIAtlas platformAtlas;
	public UIAtlas userAtlas;
    
    public static UIFont defaultFont;
    
    public UIFont platformFont;
    
    public UISprite gameIcon;
    
    public GameObject achLeaderRoot;
    
    Transform[] uiRootArray;

    LeaderboardList LBgrid;
    ScoreList SCgrid;
    ScoreList MySCgrid;
    AchievementList ACgrid;

    void ScrollToUI(UIType uiType, bool animate)
    {
        // currentUI starts as Leaderboard (the default 0), so the first request for the
        // leaderboard view returns here without changing which roots are active.
        if (currentUI == uiType) return;

        Transform from = uiRootArray[(int)currentUI];
        Transform to = uiRootArray[(int)uiType];
        currentUI = uiType;

        if (false == animate)
        {
            to.gameObject.SetActive(true);
            from.gameObject.SetActive(false);

            scrollRoot.transform.SetLocalPositionXY(-to.localPosition.x, 0);
            scrollPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        }
        else
        {
            to.gameObject.SetActive(true);

            // When animated, the old root stays active until the 0.5 second tween ends, so both
            // are visible while scrollRoot slides.
            HOTween.To(scrollRoot.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-to.localPosition.x, 0, 0)).OnComplete(delegate(TweenEvent data)
            {
                from.gameObject.SetActive(false);
                scrollPanel.GetComponent<UIDraggablePanel>().ResetPosition();
            }));
        }
    }
    
    void Block(string msg)
    {
        MessageBlock.SetActive(true);
        MessageBlock.transform.Find("msg").GetComponent<UILabel>().text = Locale.GetString(msg);
        // Fades the message block in over 0.3 seconds to black with alpha 0xAB.
        TweenColor.Begin(MessageBlock, 0.3f, new Color32(0, 0, 0, 0xAB));
    }
    
    void UnBlock()
    {
        // The block is deactivated only after its fade to clear finishes.
        TweenColor.Begin(MessageBlock, 0.3f, Color.clear).onFinished.Add(new EventDelegate(delegate()
        {
            MessageBlock.SetActive(false);
        }));
    }
    
    #region Leaderboard Manager
	
	public UISprite titleIcon;
	
	public UILabel title;
	
	public UILabel gameName;
	
	public UILabel gameNameSub;
	
	public UILabel playerName;
	
	public UIButton playerNameEdit;
	
	public UIButton btnBack;
	
	public UILabel btnAchieve;
	
	public UILabel btnLeaderboard;
	
	public UISprite btnAchieveBack;
	
	public UISprite btnLeaderboardBack;
	
	public UIPanel scrollPanel;
	
	public GameObject scrollRoot;
	
	public GameObject MessageBlock;
	
	
	// Singleton
	private static PlatformUI _instance;
    #endregion
}
