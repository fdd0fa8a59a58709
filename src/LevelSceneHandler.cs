/*
 * Rebuilds the level screen from the current pack each time DoDataExchange runs: it destroys the
 * widgets made before, then creates the page's stage widgets, comment and page dots under
 * itemRoot. Each one goes through Add, so the next rebuild can remove it. The page buttons move
 * and save the pack's page and then rebuild, and a stage click stores its level as current before
 * the puzzle scene opens.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

/// <summary>
/// The current pack's levels, 30 to a page: the page's stages in a 5-column grid, the page's
/// comment and one dot per page. The page shown is the pack's saved page.
/// </summary>
public class LevelSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public const int STAGES_PER_PAGE = 30;

	[SerializeField, HideInInspector]
	GameObject itemRoot;

	List<GameObject> widgets = new List<GameObject>();

	#region Handler Lifetime
	public void DoDataExchange()
	{
		foreach (var widget in widgets)
		{
			Destroy(widget);
		}
		widgets.Clear();

		Package package = DataContainer<Root>.Data.currentPackage;
		Level[] levels = package.levelTables.levels;
		int pageCount = PageCount(package);
		// The clamp keeps a saved page past the end from showing an empty grid: with 65 levels
		// PageCount is 3, so a saved page of 5 shows page 2.
		int page = Mathf.Clamp(package.record.page, 0, pageCount - 1);

		for (int i = page * STAGES_PER_PAGE; i < levels.Length && i < (page + 1) * STAGES_PER_PAGE; ++i)
		{
			int index = i % STAGES_PER_PAGE;
			var stage = Widget.Create<StageWidgetHandler>();
			stage.name = "Stage_" + (levels[i].num + 1);
			// index is the slot on the page. Slot 7 is column 2, row 1, so x = (2-2)*2 = 0 and y =
			// 5-1*2 = 3, and the five columns run from x -4 to 4.
			Add(stage.gameObject, new Vector3((index % 5 - 2) * 2f, 5f - (index / 5) * 2f, 0f));
			stage.SetData(levels[i]);
		}

		if (page < package.levelTables.pages.Length)
		{
			LevelPage levelPage = package.levelTables.pages[page];
			var comment = Widget.Create<PageCommentWidgetHandler>();
			// The title names the object, so the shown line reads "[title] comment".
			comment.name = levelPage.title;
			Add(comment.gameObject, Vector3.zero);
			comment.SetData(levelPage.comment, levelPage.title, new Vector3(0f, 7.5f, 0f), true);
		}

		for (int i = 0; i < pageCount; ++i)
		{
			var dot = Widget.Create<DotWidgetHandler>();
			Add(dot.gameObject, Vector3.zero);
			// The dots are centred on x 0 and spaced 0.6 apart, so with 3 pages they sit at -0.6,
			// 0 and 0.6.
			dot.SetData(new Vector3((i - (pageCount - 1) * 0.5f) * 0.6f, -8f, 0f));
		}
	}

	public void OnEnterScene(object param)
	{
		Scene.ShowOverlay("TopMenuOverlay", DataContainer<Root>.Data.currentPackage.display);
	}

	public void OnLeaveScene()
	{
		Scene.CloseOverlay("TopMenuOverlay");
	}
	#endregion

	#region Event
	public void OnClick_stage(StageWidgetHandler stage)
	{
		Sound.Play("sfx3-btn-next");
		DataContainer<Root>.Data.currentLevel = stage.data;
		Scene.ChangeTo("PuzzlePlayScene", null);
	}

	void OnClick_btnPrevPage()
	{
		ChangePage(-1);
	}

	void OnClick_btnNextPage()
	{
		ChangePage(+1);
	}
	#endregion

	void ChangePage(int step)
	{
		Sound.Play("sfx3-btn-next");

		Package package = DataContainer<Root>.Data.currentPackage;
		int page = package.record.page + step;
		// A step past either end returns before anything is saved or rebuilt.
		if (page < 0 || page >= PageCount(package))
		{
			return;
		}

		package.record.page = page;
		package.SaveContext();
		DoDataExchange();
	}

	int PageCount(Package package)
	{
		// Ceiling division with at least one page: 0 or 30 levels give 1 page, and 31 give 2.
		return Mathf.Max(1, (package.levelTables.levels.Length + STAGES_PER_PAGE - 1) / STAGES_PER_PAGE);
	}

	void Add(GameObject widget, Vector3 position)
	{
		widget.transform.parent = itemRoot.transform;
		widget.transform.localPosition = position;
		widgets.Add(widget);
	}
}
