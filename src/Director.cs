/*
 * Starts the app. Awake begins social sign-in and syncs leaderboards and achievements on success.
 * Start sets the frame rate and input options, registers the escape and item-change handlers,
 * opens the first scene, and schedules a banner unless an ad-free item is owned. On escape, the
 * handler first tries the platform panel, then the top popup, then scene history, and only then
 * asks the user to confirm quitting.
 */
using UnityEngine;
using Data;

public class Director : MonoBehaviour {
    // Use this for initialization
    public AudioClip buttonPressSound;

    void Awake()
    {
        if (UnityEngine.Application.isEditor)
        {
            // In the editor, a local social platform is set before sign-in starts.
            UnityEngine.Social.Active = Singleton<UnityEngine.SocialPlatforms.PPrefs.PPrefsSocialPlatform>.Instance;
        }

        PriveLio.Platform.InitSocialPlatform(true, (bool loginSuccess) => {
            Debug.Log("SocialPlatform authenticated : " + loginSuccess);

            // Sync also runs when the callback reports failure but the local user is already
            // authenticated.
            if (loginSuccess  || UnityEngine.Social.localUser.authenticated) {
                LeaderBoardReporter.SyncLeaderBoard();
                AchievementReporter.SyncAchievement();

                Debug.Log("SocialInit success");

            } else {
                Debug.Log("SocialInit Fail");
            }
        });
    }

	void Start () {

		Application.targetFrameRate = 40;
		
		Scene.allowOverLap= false;
		
		Input.multiTouchEnabled = false;
		
		InputManager.onEscape += OnMsgEscape;
		
		PriveLio.Wallet.itemChangedCallback += OnMsgItemChange;
 
		
		// 최초 튜토리얼 씬으로 이동시키기
		if(DataContainer<Data.Root>.Data.options.record.isFirstLaunch)
		{
			Scene.ChangeTo("TutorialScene", 0f);
		}
		else
		{
			Scene.ChangeTo("IntroScene", 0f);
		}
			

		// The stored sound option becomes a global volume of either 1 or 0.
		AudioListener.volume = DataContainer<Data.Root>.Data.options.record.sfx ? 1f : 0f;

		if (PriveLio.Wallet.GetItemCount("AdFree") > 0) {
			Debug.Log("Buy AdFree");
		} else {
			
			Debug.Log("createBanner");
			float delaySec = 0.1f;
			// ShowBanner is invoked by its method name, so renaming the method silently breaks
			// this delayed call.
			Invoke("ShowBanner", delaySec);
		}
	}
	
	private void ShowBanner() {
		if (false == PriveLio.Store.UncleBill.IsRich) {
			AdMobHelper.CreateBanner();
		}
	}
	


	void OnMsgEscape()
	{
		if(Scene.IsBlocked)
			return;

		// The leaderboard/achievement panel closes first, through its own close path.
		if(PlatformUI.IsUIActive() && PlatformUI.Close())
			return;

		// 최상위 팝업이 있는 경우
		if(Scene.IsPopupOpen())
		{
			Scene.ClosePopup();
			return;
		}
		
		// 게임 중에는 게임씬으로 전이됨
		if(Scene.CurrentSceneName() != "IntroScene")
		{
			// Outside the intro scene, escape always goes back and never prompts to quit.
			Scene.Back(0.5f);
			return;
		}
		
		// 계속돌아가기 재시도
		if(Scene.Back(0.5f))
 			return;
		

		// 종료 여부 확인
		PriveLio.Platform.SystemAlert("IDM_QUIT", "IDM_QUIT_CONFIRM", "IDM_YES", "IDM_NO", (bool isOK) =>
		{
            if (false == isOK)
                return;
            
            Application.Quit();
        });

	}
	

	void OnMsgItemChange(PriveLio.InventoryItem item, int count)
	{
		// The banner is removed only when a non-consumable item changes and the UncleBill.IsRich
		// check holds.
		if (PriveLio.Store.UncleBill.IsRich && false == item.consumable) {
			AdMobHelper.DestroyBanner();	
		}
	}
}
