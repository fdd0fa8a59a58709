/*
 * Draws one level button in a level-select grid. It shows the level number, a lock, an icon box
 * and up to three stars, all colored by star count and the current theme. Awake caches the lock
 * and icon objects. Start hooks the tk2dButton down and up events. SetData stores the Level and
 * calls DoDataExchange, which reads data.record to decide what is visible. The first level, num 0,
 * counts as unlocked in every path: it is drawn without a lock, and clicking it clears its locked
 * flag. A click on an unlocked level is passed to the scene root's
 * LevelSceneHandler.OnClick_stage.
 */
using UnityEngine;
using Data;
using PriveLio.Diagnostics;

public class StageWidgetHandler : MonoBehaviour, IHandlerBase, IWidget {

	// ---------------------------------------------
	#region component
	// ---------------------------------------------
	
	public Level data;

	[SerializeField, HideInInspector]
	tk2dThemeSprite locked;

	[SerializeField, HideInInspector]
	tk2dTextMesh textLevel;

	[SerializeField, HideInInspector]
	tk2dThemeSprite icon;
	
	public GameObject formlockedObj;
	
	public GameObject formiconObj;
	
	public GameObject[] stars;
	
	// ---------------------------------------------
	#endregion
	
	// ---------------------------------------------
	#region unity message

	// ---------------------------------------------
	#region event handler
	void Start() {
		// Start runs after Awake, so the cached form objects already exist when button events can
		// arrive.
		gameObject.GetComponent<tk2dButton>().ButtonDownEvent += OnMsgButtonDown;
		gameObject.GetComponent<tk2dButton>().ButtonUpEvent += OnMsgButtonUp;
	}

	#endregion
	
	// ---------------------------------------------
	#region awake phase
	
	void Awake()
	{
		// The lock and icon objects are found by their "@"-prefixed child names in the widget's
		// own hierarchy.
		formlockedObj = Scene.FindInChildren(gameObject, "@locked").gameObject;
		formiconObj = Scene.FindInChildren(gameObject, "@icon").gameObject;
	}
	
	#endregion
	
	#endregion
	// ---------------------------------------------

	/// <summary>
	///  초기화
	/// </summary>
	public void SetData(Level _data) {
		Debugger.Assert(_data != null);
		data = _data;
		// DoDataExchange reads data without checking it, so it must only run after data has been
		// assigned.
		DoDataExchange();
	}
	
	#region HandlerBase

	/// <summary>
	/// Form Setting
	/// </summary>
	public void DoDataExchange() {	
		// ---------------------------------------------
		#region Packages::display ( text )
		// ---------------------------------------------
		textLevel.text = (data.num + 1).ToString();
		// num is zero-based, so level 0 is shown as "1".
		textLevel.Commit();
		// ---------------------------------------------
		#endregion
		
		// ---------------------------------------------
		#region color (class)
		// ---------------------------------------------
		icon.GetComponent<tk2dThemeSprite>().color = Color.white;
		// ---------------------------------------------
		#endregion

		// ---------------------------------------------
		#region locked on/off ( class )
		// ---------------------------------------------
		if (data.num == 0)
		{
			// Level 0 never shows a lock and always shows its number, whatever its record says.
			formlockedObj.renderer.enabled = false;
			textLevel.gameObject.renderer.enabled = true;
		}
		else
		{	
			// For other levels, the lock and the number text are opposites, so exactly one of them
			// is visible.
			formlockedObj.renderer.enabled = data.record.locked;
			textLevel.gameObject.renderer.enabled = !data.record.locked;
		}
	
		// The icon box is switched on here first; the branch below can switch it off again for
		// locked levels that have no score.
		formiconObj.renderer.enabled = true;
		// ---------------------------------------------
		#endregion

		// ---------------------------------------------
		#region score에 따른 클래스 변경
		// ---------------------------------------------
		if(data.record.best > 0) {
			// The parent of the first star is shown only when a best score exists.
			stars[0].transform.parent.gameObject.SetActive(true);

			int countStar = data.CountStar(data.record.best);

			// The colors depend on the theme. Counts 2 and 1 share a color, 3 has its own, and any
			// other count leaves the icon white as set above.
			switch(countStar) {
				case 3:
					formiconObj.GetComponent<tk2dBaseSprite>().spriteName = "box_level";
					icon.GetComponent<tk2dThemeSprite>().color = ChangeThemeCtrl.currentTheme == "black" ? new Color32(0x28, 0xbb, 0x88, 0xff) 
																	: new Color32(0x1e, 0xb4, 0xdf, 0xff);
				break;
				case 2:
					formiconObj.GetComponent<tk2dBaseSprite>().spriteName = "box_level";
					icon.GetComponent<tk2dThemeSprite>().color = ChangeThemeCtrl.currentTheme == "black" ? new Color32(0xdd, 0x31, 0x51, 0xff) 
																	: new Color32(0x9a, 0xad, 0x1c, 0xff);
				break;
				case 1:
					formiconObj.GetComponent<tk2dBaseSprite>().spriteName = "box_level";
					icon.GetComponent<tk2dThemeSprite>().color = ChangeThemeCtrl.currentTheme == "black" ? new Color32(0xdd, 0x31, 0x51, 0xff) 
																	: new Color32(0x9a, 0xad, 0x1c, 0xff);
				break;
				default:
				break;
			}

			// The first countStar stars are drawn filled and the rest blank. With 2 stars out of
			// 3, indexes 0 and 1 are filled and index 2 is blank. stars needs at least
			// MAX_STAR_COUNT entries.
			for (int i = 0; i < Const.MAX_STAR_COUNT; i++) {
				if (i < countStar) {
					stars[i].GetComponent<tk2dSprite>().spriteName = "icon_star_filled";
				}
				else {
					stars[i].GetComponent<tk2dSprite>().spriteName = "icon_star_blank";
				}
			}
		} else {
			stars[0].transform.parent.gameObject.SetActive(false);
			//	===============================================================
			//	Locked가 되어있는 경우
			//	===============================================================
			if (data.record.locked) {
				// Level 0 shows the in-progress box even when its record says locked. Other locked
				// levels with no score hide the box.
				if (data.num == 0) {
					
					formiconObj.GetComponent<tk2dBaseSprite>().spriteName = "bg_level_ing";
					}  else {
					formiconObj.renderer.enabled = false;
				}
			} 	else {
				//	Locked가 풀려있는 경우
				formiconObj.GetComponent<tk2dBaseSprite>().spriteName = "bg_level_ing";
			}
			//	===============================================================
		}
		// ---------------------------------------------
		#endregion
		// ---------------------------------------------
		#region custom font 스타일로 특정조각 두개 나누는 부분.
		// ---------------------------------------------
		int count = data.width - 5;
		if (count < 0) count = 0;
		// ---------------------------------------------
		#endregion

		// ---------------------------------------------
		#region 터치 바운드
		// ---------------------------------------------
		var sceneRoot = Scene.FindSceneRoot(transform.parent.gameObject).transform;

		// The button hit-tests with the camera found under the scene root, the same way the
		// package widget does.
		gameObject.GetComponent<tk2dButton>().viewCamera = sceneRoot.GetComponentInChildren<Camera>();
		// ---------------------------------------------
		#endregion
	}

	#endregion
	// ---------------------------------------------
	#region Event

	void OnClick_Self() {
		// Clearing the flag here makes sure the first level can always be opened, and it also
		// saves that state into its record.
		if (data.num == 0)
		{
			data.record.locked = false;
		}
		if (data.record.locked) return;
		// The click goes straight to LevelSceneHandler, so the scene root must carry that
		// component.
		var sceneRoot = Scene.FindSceneRoot(transform.parent.gameObject).GetComponent<LevelSceneHandler>();
		sceneRoot.OnClick_stage(this);
	}
	void OnMsgButtonDown(tk2dButton button) {
		// Press handling is skipped for locked levels, except level 0.
		if (data.record.locked && data.num != 0) return;
		// ---------------------------------------------
		#region 색을 틴트해줌
		// ---------------------------------------------
		int count = data.width - 5;
		if (count < 0) count = 0;
		// ---------------------------------------------
		#endregion
	}

	void OnMsgButtonUp(tk2dButton button) {

		// ---------------------------------------------
		#region 색을 틴트해제해줌
		// ---------------------------------------------
		int count = data.width - 5;
		if (count < 0) count = 0;
		// ---------------------------------------------
		#endregion
	}
	#endregion
}
