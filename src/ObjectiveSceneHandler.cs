/*
 * Lists one objective widget per regular package, leaving out the all-packages and more-package
 * entries, and shows how many of them are perfect. DoDataExchange rebuilds the widgets on each
 * call and then thins the scroll view's item list. OnEnterScene and OnLeaveScene open and close
 * the top menu overlay.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio.Diagnostics;

public class ObjectiveSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField, HideInInspector]
	tk2dTextMesh scroll_items_Title_textObjective;

	public ScrollView scrollView;

	List<ObjectiveWidgetHandler> widgets = new List<ObjectiveWidgetHandler>();

	public void DoDataExchange()
	{
		Debugger.Log("DoDataExchange InObjectiveSceneHandler");
		foreach (ObjectiveWidgetHandler widget in widgets) {
			Destroy(widget.gameObject);
		}
		widgets.Clear();
		scrollView.items.Clear();

		Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages;

		int maxCount = 0;
		int perfectCount = 0;

		Vector3 pos = new Vector3(0, 6, 0);
		for (int i = 0; i < packages.Length; ++i) {
			if (packages [i].name == Data.Const.iapAllPackages || packages [i].name.Contains (Data.Const.iapMorePackage))
				continue;
			// maxCount and perfectCount feed the title, so 3 perfect out of 10 listed reads "3 of
			// 10".
			maxCount++;
			if (Data.LevelTablesExtensions.IsPerfect (packages [i].levelTables))
				perfectCount++;

			ObjectiveWidgetHandler widget = Widget.Create<ObjectiveWidgetHandler>();
			widget.transform.parent = scrollView.itemRoot.transform;
			widget.transform.localPosition = pos;
			// The second argument is true for packages with no purchase id.
			widget.SetData(packages[i], string.IsNullOrEmpty(packages[i].iapNew));

			widgets.Add(widget);
			pos.y -= 3;
			// The first two widgets are placed but never added to scrollView.items.
			if(widgets.Count < 3)
				continue;
			scrollView.items.Add(widget.gameObject);
		}

		scroll_items_Title_textObjective.text = perfectCount+" of "+maxCount;
		scroll_items_Title_textObjective.Commit ();
			

		// Drops the last two scroll entries. The loop below then keeps the last entry, every fifth
		// one before it, and index 0. With 10 widgets, the list gets 8 entries, 6 remain after
		// trimming, and only the 3rd and 8th widgets stay.
		for (int i = 0, n = 2; i < n; ++i)
		{
			if (scrollView.items.Count <= 0)
				break;
			scrollView.items.RemoveAt(scrollView.items.Count-1);
		}

		int count = 0;
		for (int i = scrollView.items.Count-1; i >= 0; --i) {
			if (i == 0)
				break;
			if (count % 5 != 0) {
				scrollView.items.RemoveAt(i);
			}
			count++;
		}
		scrollView.SetScrollIndex(0,0.0f);
	}

	public void OnEnterScene(object param)
	{
		Scene.ShowOverlay ("TopMenuOverlay", "Objective");
	}

	public void OnLeaveScene()
	{
		Scene.CloseOverlay ("TopMenuOverlay");
	}

	void OnMsgScrollBegin( GameObject obj )
	{
		// Returns early when no object is sent or when it has no ScrollView.
		if( null == obj )
			return;
		
		ScrollView scrollView = obj.GetComponent<ScrollView>();
		if( null == scrollView )
			return;
		
		Camera cam = GetComponentInChildren<Camera>();
		
		Vector3 vec = cam.ScreenToWorldPoint( Input.mousePosition );
		vec.z = (scrollView.transform.position.z - 1.0f);
	}
	void OnMsgScrollEnd( GameObject obj ){

	}
}
