/*
 * Shows achievement descriptions as rows in a sorted grid, then restyles each row from the
 * player's progress. Rows are built first through the layout callback, with a placeholder icon, an
 * empty percent label and the unachieved description. Load then fetches the player's achievements
 * from Social and finds each row by id. It swaps the icon, background and text for completed ones,
 * or partially fills the icon for ones in progress. Load expects a row to exist for every returned
 * id, and it reports the completed count to its callback only after relaying out the grid.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using PriveLio;

public class AchievementList : GridContainer<IAchievementDescription> {
	IAchievement[] achieveList;
	
	public AchievementList(GameObject parent, string prefabName="gridList") : base(parent, 500, 140, prefabName) {
		this._grid.sorted = true;
		this.SetLayoutFunc(new LayoutFunc(LayoutAchievementItem));
	}
	
	void LayoutAchievementItem(IAchievementDescription description, GameObject item, out bool clickable) {
		// The name is the zero-padded count of earlier rows, so the fourth row gets "00003";
		// because the grid sorts children by name, rows keep their insertion order.
		item.name = string.Format("{0:00000}", _itemList.Count);
		
		// Hidden achievements show a placeholder title and an empty subtitle until Load restyles
		// them.
		UILabel label = PlatformUI.AddSysLabel(item, description.hidden ? "?????" : description.title, 30, UIWidget.Pivot.Left);
		label.transform.SetLocalPositionXY(-127, 26);
		label.width = 380;
		label.height = 30;
		
		
		UILabel subTitle = PlatformUI.AddSysLabel(item, description.hidden ? string.Empty : description.unachievedDescription, 25, UIWidget.Pivot.Left);
		subTitle.transform.SetLocalPositionXY(-127, -25);
		subTitle.width = 380;
		subTitle.height = 60;
		// Load looks up "description", "percent", "icon" and "iconBG" by these child names, so
		// renaming any of them breaks the restyling.
		subTitle.gameObject.name = "description";
		subTitle.color = new Color32(200, 200, 200, 255);
				
		
		var percent = PlatformUI.AddLabel(item, string.Empty, 1, UIWidget.Pivot.Center);
		percent.depth = 11;
		percent.transform.SetLocalPositionXY(-190, 0);
		percent.gameObject.name = "percent";
		
		var icon = NGUITools.AddWidget<UIFilledSprite>(item);
		icon.fillDirection = UISprite.FillDirection.Vertical;
		icon.atlas = PlatformUI.Instance.platformAtlas;
		icon.spriteName = "achievement_undefined";
		icon.transform.SetLocalPositionXY(-190, 0);
		icon.fillAmount = 1f;
		icon.gameObject.name = "icon";
		icon.MakePixelPerfect();
		
		
		var iconBG = NGUITools.AddWidget<UISprite>(item);
		iconBG.atlas = PlatformUI.Instance.platformAtlas;
		iconBG.spriteName = "achievement_blank";
		iconBG.transform.SetLocalPositionXY(-190, 0);
		iconBG.gameObject.name = "iconBG";
		iconBG.MakePixelPerfect();
		// One depth below the icon, so the background is drawn beneath it.
		iconBG.depth = icon.depth-1;
		
		
		AddHorizontalSeparator(item);
		clickable = false;
	}
	
	Entry this[string id] {
		// Entry is a struct, so when no row has the id, Find returns a default Entry whose view is
		// null.
		get { return _itemList.Find((item) => item.model.id == id); }
	}
	
	public void Load(Action<int> loadDone) {		
		
		Social.LoadAchievements((IAchievement[] achArray) => {			
			int achievedCount = 0;
			achieveList = achArray;
			
			foreach (IAchievement achievement in achieveList) {
				var entry = this[achievement.id];
				var view = entry.view.transform;
				var model = entry.model;
				
				if (achievement.completed) {
					achievedCount++;
					
					var bg = view.Find("iconBG").GetComponent<UISprite>();
					bg.spriteName = "achievement_base";
					
					
					var icon = view.Find("icon").GetComponent<UIFilledSprite>();
					icon.atlas = PlatformUI.Instance.userAtlas;
					icon.spriteName = achievement.id;
					icon.MakePixelPerfect();
					icon.color = Color.white;
					icon.fillAmount = 1;
					// Z of -1 puts the user-atlas icon in front of its background.
					icon.transform.SetLocalPositionZ(-1);
					
					
					view.Find("percent").gameObject.SetActive(false);
					view.Find("description").GetComponent<UILabel>().text = model.achievedDescription;
				}
				else if (achievement.percentCompleted>0) {
					var icon = view.Find("icon").GetComponent<UIFilledSprite>();
					icon.color = new Color32(245, 131, 35, 255);// #F58323
					icon.spriteName = "achievement_blank";
					
					var label = view.Find("percent").GetComponent<UILabel>();
					// percentCompleted runs from 0 to 100; for example, 40 gives a fill of 0.4 and
					// the label "40%".
					icon.fillAmount = (float)achievement.percentCompleted / 100;
					label.text = (float)achievement.percentCompleted + "%";
					label.color = new Color32(245, 131, 35, 255);// #F58323
				}
			}
			
			// Restyling changes no row count, but the grid is relaid out and scrolled back to the
			// top before the callback runs.
			UpdateGrid();
			SetToTop();
			
			if (loadDone != null) loadDone(achievedCount);
		});
	}
}
