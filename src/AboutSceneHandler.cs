/*
 * Runs the about screen. Entering shows the top menu overlay labelled "About" and writes the app's
 * English name and bundle version into the title text. Leaving closes that overlay again. Each
 * button handler plays the same click sound and then asks for a review, switches to the tutorial
 * scene, or opens a mail link.
 */
using UnityEngine;
using System;

using PriveLio;
using PriveLio.Context;

public class AboutSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	#region Form Variables
	[HideInInspector][SerializeField]
	tk2dTextMesh Form_text_gameTitle		= null;
	[HideInInspector][SerializeField]
	tk2dTextMesh Form_btn_MailToUs			= null;
	[HideInInspector][SerializeField]
	tk2dTextMesh Form_btn_ReviewApp		= null;
	[HideInInspector][SerializeField]
	tk2dTextMesh Form_btn_Contact			= null;
	[HideInInspector][SerializeField]
	tk2dTextMesh Form_btn_HowToPlay		= null;
	#endregion

	#region Scene Callback
	public void DoDataExchange(){}
	public void OnEnterScene( object param  )
	{
		Scene.ShowOverlay("TopMenuOverlay", "About");
		// With a name "Game" and version "1.2" the title reads "Game v1.2".
		Form_text_gameTitle.text = string.Format("{0} v{1}", BMPlatform.appName.EN, NativeInterface.GetBundleVersion());
		Form_text_gameTitle.Commit();
	}
	public void OnLeaveScene()
	{
		Scene.CloseOverlay("TopMenuOverlay");
	}
	#endregion

	#region Control Methods
	private void OnClick_Form_btn_ReviewApp()
	{
		Sound.Play("sfx3-btn-next", 1f, 1f);
		// The review prompt is set up on this game object on every click, before it is asked for.
		Etcetera.InitAskForReview(gameObject);
		Etcetera.AskForReview(Locale.GetString("IDM_USER"),Locale.GetString("IDM_USER_DEAR"));
	}
	private void OnClick_Form_btn_HowToPlay()
	{
		Sound.Play("sfx3-btn-next", 1f, 1f);
		Scene.ChangeTo("TutorialScene", null);
	}
	private void OnClick_Form_btn_MailToUs()
	{
		Sound.Play("sfx3-btn-next", 1f, 1f);
		// The app name loses its spaces here, but the store type and the "[USERFEED]" text still
		// carry spaces into the subject.
		var name = BMPlatform.appName.EN.Replace(" ", string.Empty);
		var subject = string.Format("[USERFEED] {0} v{1} {2} Support", name, NativeInterface.GetBundleVersion(), BMPlatform.storeType);
		string openUrl = "mailto:contact@appmaker.example?subject=" + subject;
		// Only spaces are percent-encoded, so the subject survives as a single mailto URL.
		openUrl = openUrl.Replace(" ", "%20");
		UnityEngine.Application.OpenURL(openUrl);
		Debug.Log(openUrl);
	}
	private void OnClick_Form_btn_Contact()
	{
		Sound.Play("sfx3-btn-next", 1f, 1f);
		// The click sound is played here and again inside the mail handler, so it plays twice.
		OnClick_Form_btn_MailToUs();
	}
	#endregion
}
