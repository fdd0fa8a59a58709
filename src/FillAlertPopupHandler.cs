/*
 * Drives an alert popup with a single OK button that plays a click sound and closes the popup. Its
 * nested serializable classes mirror the popup's scene hierarchy so that the hidden serialized
 * field F can hold references to the background, the comment text and the button. The enter, leave
 * and data-exchange hooks do nothing.
 */
using UnityEngine;

public class FillAlertPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region Member
	#region SceneKeyComps

	[System.Serializable] public class stBtnOk {
		public GameObject self;
		public TextMesh text;
	}

	[System.Serializable] public class stUi {
		public GameObject self;
		public stBtnOk btnOk;
		public TextMesh textComment;
	}

	[System.Serializable] public class stForm {
		public GameObject self;
		public PlaneMeshObject bg;
		public stUi ui;
	}

	#endregion

	[SerializeField, HideInInspector]
	tk2dCamera cam;

	[HideInInspector, SerializeField]
	Transform curtain;

	[HideInInspector, SerializeField]
	stForm F;

	#endregion

	#region HandlerBase

	public void DoDataExchange() {
	}

	#endregion

	#region IPopupWnd

	public void OnEnterPopup(object param) {
	}

	public void OnLeavePopup() {
	}

	#endregion

	#region Event

	/// <summary>
	/// Sound comes before closing, so the click is heard even though the popup goes away at once.
	/// </summary>
	void OnClick_btnOk() {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	}

	#endregion
}
