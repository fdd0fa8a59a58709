/*
 * Lists leaderboards as sorted rows, each showing a "loading" title that is filled in once its
 * score loads. Loading runs through TaskManager.SerialLoadScore with a one-entry range. On
 * success, the row shows the board's title and its total player count from maxRange. Tapping a row
 * sends OnLeaderboardOpen to PlatformUI. RefreshScoreCount later reloads every board's all-time
 * count and rewrites only the count labels.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;
using PriveLio;

public class LeaderboardList : GridContainer<ILeaderboard> {
	public LeaderboardList(GameObject parent, string prefabName="gridList") : base(parent, 500, 120, prefabName) {
		this.SetLayoutFunc(new LayoutFunc(LayoutLeaderboardItem));
		this._grid.sorted = true;
	}
	
	void LayoutLeaderboardItem(ILeaderboard lb, GameObject item, out bool clickable) {
		// Zero-padded row count keeps the sorted grid in insertion order, e.g. "00002" for the
		// third board.
		item.name = string.Format("{0:00000}", _itemList.Count);
		
		var label = PlatformUI.AddSysLabel(item, Locale.GetString("loading"), 30, UIWidget.Pivot.Left);
		label.gameObject.name = "title";
		label.transform.SetLocalPositionXY(-130, 30);
		label.width = 370;
		label.height = 30;		
		label.MakePixelPerfect();
		
		
		var countLabel = PlatformUI.AddSysLabel(item, string.Empty, 25, UIWidget.Pivot.Left);
		// RefreshScoreCount finds this label by the name "count".
		countLabel.gameObject.name = "count";
		countLabel.color = new Color32(200, 200, 200, 255);
		countLabel.transform.SetLocalPositionXY(-130, -15);
		countLabel.width = 380;
		countLabel.height = 30;
		countLabel.MakePixelPerfect();
		
		var icon = NGUITools.AddWidget<UISprite>(item);
		icon.atlas = PlatformUI.Instance.userAtlas;
		icon.spriteName = lb.id;
		icon.transform.localPosition = new Vector3(-200, 0, -1);
		icon.gameObject.name = "icon";
		icon.MakePixelPerfect();
				
		var right = NGUITools.AddWidget<UISprite>(item);
		right.atlas = PlatformUI.Instance.platformAtlas;
		right.spriteName = "btn_right";
		right.transform.localPosition = new Vector3(220, 0);
		right.gameObject.name = "right";
		right.MakePixelPerfect();
		
		// Asking for only rank 1 keeps the load small; maxRange still reports the board's total
		// number of scores.
		lb.range = new Range(1, 1);
		
		TaskManager.SerialLoadScore(lb, (success) => {			
			if (success) {		 
				label.text = lb.title;
				countLabel.text = string.Format(Locale.GetString("totalNplayers"), lb.maxRange);
			}
			else {
				label.text = lb.title;
				// A failed load still shows the title, but reports zero players.
				countLabel.text = string.Format(Locale.GetString("totalNplayers"), 0);
			}
		});
		
		
		AddHorizontalSeparator(item);
		
		
		var buttonMessage = item.AddComponent<UIButtonMessage>();
		buttonMessage.target = PlatformUI.Instance.gameObject;
		buttonMessage.functionName = "OnLeaderboardOpen";
		
		clickable = true;
	}
	
	public ILeaderboard this[string id] {
		get { return _itemList.Find((item) => item.model.id == id).model; }
	}
	
	public int GetIndexByID(string id) {
		// Returns -1 when no board has the id.
		return _itemList.FindIndex((item) => item.model.id == id);
	}
	
	public void RefreshScoreCount() {
		_itemList.ForEach(entry => {
			var board = entry.model;
			var count = entry.view.transform.Find("count").GetComponent<UILabel>();
			
			// Each board is reset to rank 1 and all-time scope before reloading.
			board.range = new Range(1, 1);
			board.timeScope = TimeScope.AllTime;
			board.LoadScores(success => {
				// The count is written whether or not the load succeeded.
				count.text = string.Format(Locale.GetString("totalNplayers"), board.maxRange);
			});
		});
	}
}
