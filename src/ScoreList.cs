using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using PriveLio;
using Range = UnityEngine.SocialPlatforms.Range;

/// <summary>
/// The scores of one leaderboard, a page at a time: each row shows rank, user name and score.
/// </summary>
public class ScoreList : GridContainer<IScore> {
	ILeaderboard _board;
	Action _loadingDone;

	public ScoreList(GameObject parent, float cellWidth, float cellHeight, string prefabName) : base(parent, cellWidth, cellHeight, prefabName) {
		this._grid.sorted = true;
		this.SetLayoutFunc(new LayoutFunc(LayoutScoreItem));
	}

	public ILeaderboard board { get { return _board; } }

	void LayoutScoreItem(IScore score, GameObject item, out bool clickable) {
		item.name = string.Format("{0:00000}", _itemList.Count);

		var rank = PlatformUI.AddSysLabel(item, score.rank.ToString(), 30, UIWidget.Pivot.Left);
		rank.gameObject.name = "rank";
		rank.transform.SetLocalPositionXY(-230, 0);

		// The local user is the only user whose name the platform gives without a lookup.
		string userName = score.userID == Social.localUser.id ? Social.localUser.userName : score.userID;
		var name = PlatformUI.AddSysLabel(item, userName, 30, UIWidget.Pivot.Left);
		name.gameObject.name = "name";
		name.transform.SetLocalPositionXY(-150, 0);

		var value = PlatformUI.AddSysLabel(item, score.formattedValue, 30, UIWidget.Pivot.Left);
		value.gameObject.name = "score";
		value.transform.SetLocalPositionXY(150, 0);

		AddHorizontalSeparator(item);
		clickable = false;
	}

	public void SetLoadingDoneCallback(Action callback) {
		_loadingDone = callback;
	}

	/// <summary>Shows the board's first page.</summary>
	public void SetBoard(ILeaderboard board, int pageSize) {
		_board = board;
		Clear();
		Load(1, pageSize);
	}

	public void SetTimeScope(TimeScope ts, int pageSize) {
		_board.timeScope = ts;
		Clear();
		Load(1, pageSize);
	}

	public void LoadNextPage(int pageSize) {
		Load(Count + 1, pageSize);
	}

	void Load(int from, int pageSize) {
		_board.range = new Range(from, pageSize);
		_board.LoadScores((bool success) => {
			if (success) AddItemArray(_board.scores);
			if (_loadingDone != null) _loadingDone();
		});
	}
}
