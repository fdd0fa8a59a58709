/*
 * Shows the result popup when a time-attack run ends. OnEnterPopup reads its param as the
 * new-record flag. It then fills in the themed title and the cleared and best-record lines, moves
 * those lines to make room for the new-record badge when it is shown, and slides the UI in from
 * the right. The cleared count comes from the static clearCount, and the best record comes from
 * the current time-attack package. The buttons set the static closeMessage to "Again" or
 * "BackScene" before closing, so that value outlives the popup instance. The default is
 * "BackScene".
 */
using UnityEngine;
using System;
using Data;

// 트라이얼 결과 팝업 핸들러 - 머리쓰는일은 여기서 처리를 한다
public class TimeAttackPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region Form.def
	#region SceneKeyComps

	[Serializable]
	public class stNewHighRecord {
		public GameObject self;

		public tk2dThemeSprite icon;
	}

	[Serializable]
	public class stTitle {
		public GameObject self;
		public tk2dThemeSprite icon;
		public TextMesh text;
	}

	[Serializable]
	public class stState {
		public GameObject self;
		public TextMesh bestRecordPuzzles;

		public Transform bg;
		public TextMesh clearedPuzzles;
	
		public stNewHighRecord newHighRecord;
	}

	[Serializable]
	public class stBtn {
		public GameObject self;
		// btnGoLevel
		public tk2dThemeSprite btnGoLevel;
		// btnPlayAgain
		public tk2dThemeSprite btnPlayAgain;
	}

	[Serializable]
	public class stUi {
		public GameObject self;
		public stBtn btn;
		public stTitle title;
		public stState state;
	}

	[Serializable]
	public class stForm {
		public GameObject self;
		public stUi ui;
		public PlaneMeshObject bg;
	}
	
	#endregion
	#endregion

	#region Member
	#region Component

	[SerializeField, HideInInspector]
	tk2dCamera cam;

	//	===============================================================
	[HideInInspector, SerializeField]
	Transform curtain;

	[SerializeField, HideInInspector]
	stForm F;

	//	===============================================================
	#endregion

	public GameObject ui;

	//	===============================================================

	public static string closeMessage;

	public static int clearCount;

	int starCount = 0;

	int moveCount = 0;

	bool isNewHighRecord = false;

	#endregion

	#region Method

	#region UnityEngine
	#endregion

	#region HandlerBase

	public void DoDataExchange() {
		Package package = DataContainer<Root>.Data.currentTimeAttackPackage;
		TimeAttack timeattack = package.currentTimeAttack;
	}

	#endregion

	#region IPopupWnd

	public void OnEnterPopup(object param) {
		// Set first so that any close that does not come through the buttons still leaves the
		// "BackScene" value.
		closeMessage = "BackScene";
		
			// Convert.ToBoolean turns a null param into false, so opening without a param means no
			// new record.
			isNewHighRecord = Convert.ToBoolean(param);

		// Text is filled in before positions are adjusted, and both happen before the slide-in
		// starts.
		SetPopupUIData();
		ArrangeStatePosition();
		
		// The UI is reset to the origin before AnimateChangeScene offsets it by 13, so repeated
		// openings start from the same place.
		ui.transform.localPosition = Vector3.zero;
		AnimateChangeScene(true);
	}

	public void OnLeavePopup() {
	}

	#endregion

	#region Event

	void OnClick_btnPlayAgain() {
		Sound.Play("sfx3-btn-next");
		// "Again" is the only value that differs from the default set in OnEnterPopup.
		closeMessage = "Again";
		Scene.ClosePopup();
	}

	void OnClick_btnGoLevel() {
		Sound.Play("sfx3-btn-next");
		closeMessage = "BackScene";
		Scene.ClosePopup();
	}

	void AnimateChangeScene(bool isEnter) {
		Vector3 pos = ui.transform.localPosition;
		if (isEnter)
			pos.x += 13;
		
		ui.transform.localPosition = pos;
		
		DotsAnimation.DIRECTION direction;
		if (isEnter) {
			direction = DotsAnimation.DIRECTION.RIGHT_ELASTIC;
		}
		else {
			direction = DotsAnimation.DIRECTION.LEFT_EASEIN;
		}
		DotsAnimation.MoveTo(ui, direction, 13, 0);
	}

	#endregion

	/// <summary>
	/// 상태를 표시해주는 텍스트 위치를 조정해준다
	/// </summary>
	void ArrangeStatePosition() {
		// The new-record badge is shown only for a new record, and the text lines below are placed
		// to match it.
		F.ui.state.newHighRecord.self.gameObject.SetActive(isNewHighRecord);

		float bestY = 0;
		float clearedY = 0;
		Vector3 vec = new Vector3();

		// With the badge shown, both lines move down: cleared from 0.2345 to -0.1148, and best
		// from -0.3655 to -0.7118. Only y changes; x and z are kept.
		if(isNewHighRecord) {
			bestY = -0.7118431f;
			clearedY = -0.1148125f;
		}
		else {
			bestY = -0.3654801f;
			clearedY = 0.2345222f;
		}

		vec = F.ui.state.clearedPuzzles.transform.localPosition;
		vec.y = clearedY;			
		F.ui.state.clearedPuzzles.transform.localPosition = vec;
		
		vec = F.ui.state.bestRecordPuzzles.transform.localPosition;
		vec.y = bestY;
		F.ui.state.bestRecordPuzzles.transform.localPosition = vec;
	}

	void SetPopupUIData() {
		// This assumes currentTimeAttackPackage and its currentTimeAttack are set when the popup
		// opens.
		Package package = DataContainer<Root>.Data.currentTimeAttackPackage;
		TimeAttack timeattack = package.currentTimeAttack;

		string blueColor = String.Empty;
		string icon = String.Empty;
		string greenColor = String.Empty;
		
		// 컬러 테마 구분
		if(ChangeThemeCtrl.currentTheme == "black") {
			blueColor = "#20c59cff";
			icon = "title_timeover_black";
			greenColor = "#de2f50ff";
		}
		else {
			blueColor = "#1eb4ddff";
			icon = "title_timeover";
			greenColor = "#99b02bff";
		}
	
		F.ui.title.icon.spriteName =icon;
		// The colors are written as TextMesh rich-text tags, so the title's first word takes the
		// theme color.
		F.ui.title.text.text = String.Format("<color={0}>Time</color> Over!", blueColor);
		F.ui.state.clearedPuzzles.text = string.Format("You cleared <size=25><color={0}>{1}</color></size> Puzzles.", blueColor, clearCount.ToString());
		// The best count comes from the stored time-attack record, not from this run's clearCount.
		F.ui.state.bestRecordPuzzles.text = String.Format("Best Record: <size=25><color={0}>{1}</color></size> Puzzles.", greenColor, timeattack.record.count.ToString());
	}

	#endregion
}
