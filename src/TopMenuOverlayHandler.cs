/*
 * Runs the top menu overlay, which holds a title, a back button and a store button. Start lifts
 * the menu up by 3. Entering the overlay slides it in with a y change of -3, and leaving slides it
 * back out with +3. In the two time-attack scenes the store button is hidden while the overlay is
 * shown and restored when it leaves. The title is set from the enter param only when that param is
 * a string. The store button opens the "StorePopup" popup, and the back button calls Scene.Back.
 */
using UnityEngine;
using System;
using PriveLio;


public class TopMenuOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
	// ---------------------------------------------
	#region SceneKeyCompos
	// ---------------------------------------------
	[Serializable]
	public class stTopMenu
	{
		public GameObject self;
		//	===============================================================
		public tk2dThemeTextMesh title;
		public tk2dThemeSprite back;
		public Transform topBG;
		public tk2dThemeSprite store;
		//	===============================================================
	}

	[Serializable]
	public class stForm
	{
		public GameObject self;
		//	===============================================================
		public stTopMenu topMenu;
		//	===============================================================
	}
	// ---------------------------------------------
	#endregion
	#region Member

	#region Component
	[SerializeField, HideInInspector]
	Camera cam;
	//	===============================================================
	[SerializeField, HideInInspector]
	Transform curtain;

	[SerializeField, HideInInspector]
	stForm F;
	//	===============================================================
	#endregion
#endregion

	// ---------------------------------------------
	#region HandlerBase
	// ---------------------------------------------
	public void DoDataExchange() {
	}
	// ---------------------------------------------
	#endregion


	// ---------------------------------------------
	#region UnityEngine

	void Start() {
		// This starting lift is what the -3 slide on enter and the +3 slide on leave are paired
		// with.
		F.topMenu.self.transform.AddLocalPositionY( 3 );
	}

	// ---------------------------------------------
	#endregion

	// ---------------------------------------------
	#region IUIOverlay	

	public void OnEnterUIOverlay(object param) {
		// The scene name is compared twice, once for each time-attack scene; any other scene keeps
		// the store button.
		if(Scene.CurrentSceneName() == "TimeAttackPlayScene" 
		|| Scene.CurrentSceneName() == "TimeAttackScene") {
			F.topMenu.store.gameObject.SetActive(false);
		}
		// A param that is not a string becomes null through "as", and SetTitle then leaves the
		// current title unchanged.
		SetTitle(param as string);
		F.topMenu.self.SlideXYElastic(0, -3, 0.8f, 0.8f, 0.5f);
	}

	public void OnLeaveUIOverlay() {
		if(Scene.CurrentSceneName() == "TimeAttackPlayScene"
		|| Scene.CurrentSceneName() == "TimeAttackScene") {
			// The store button is switched back on only in the same scenes where OnEnterUIOverlay
			// turned it off.
			F.topMenu.store.gameObject.SetActive(true);
		}
		F.topMenu.self.SlideXYElastic(0, +3, 0.8f, 0.8f, 0.5f);
	}

	// ---------------------------------------------
	#endregion

	// ---------------------------------------------
	#region Event

	void OnClick_Form_TopMenu_store()
	{
		Scene.ShowPopup("StorePopup");
	}

	void OnClick_Form_TopMenu_back()
	{
		Scene.Back();
	}

	#endregion

	// ---------------------------------------------
	#region Func

	void SetTitle(string newTitle) {
		// A null title keeps the old text instead of clearing it.
		if(newTitle != null) {
			F.topMenu.title.text = newTitle;
			F.topMenu.title.Commit();
		}
	}
	
	#endregion

}
