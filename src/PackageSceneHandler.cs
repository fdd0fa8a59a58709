/*
 * Builds a vertical scroll list of package widgets from the package table and handles scene entry
 * and exit, widget clicks and scroll messages. DoDataExchange destroys the previous widgets, lays
 * out ordinary packages first and "more packages" entries below them, and fills scrollView.items
 * with snap targets. The scroll index is restored from packageTables.record.page and saved back
 * when scrolling ends. Click handlers act only while scrollView.marginLock is set, storing the
 * choice in shared data before changing scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Data;
using System.IO;
using PriveLio;

public class PackageSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[HideInInspector]
	[SerializeField]
	tk2dThemeTextMesh scroll_items_TextBannerPackage;
	public ScrollView scrollView;
	
	public GameObject Banner;
	
	private List<PackageWidgetHandler> widgets = new List<PackageWidgetHandler>();
	private List<MorePackagesWidgetHandler> moreWidgets = new List<MorePackagesWidgetHandler>();
	
	public void DoDataExchange()
	{
		foreach( var widget in widgets )
		{
			GameObject.Destroy(widget.gameObject);
		}
		widgets.Clear();
		
		foreach( var widget in moreWidgets )
		{
			GameObject.Destroy(widget.gameObject);
		}
		moreWidgets.Clear();
		
		scrollView.items.Clear();
		
		// Widgets lost from the earlier build were destroyed above, so rebuilding never duplicates
		// children or snap targets.
		var packageTable = DataContainer<Root>.Data.packageTables.packages;

		var position = new Vector3(0.0f, 6.0f, 0.0f);
		for(int i=0;i<packageTable.Length;++i)
		{			
			// The all-packages entry is never listed, and "more package" entries are left to the
			// second loop.
			if( packageTable[i].name == Const.iapAllPackages || packageTable[i].name.Contains(Const.iapMorePackage) )
			{
				continue;
			}
			
			// Entries with iapNew set appear only once the wallet holds their package set.
			if(!string.IsNullOrEmpty(packageTable[i].iapNew) &&  PriveLio.Wallet.GetItemCount(packageTable[i].packageSetId) <= 0)
			{
				continue;
			}
			
			var widget = Widget.Create<PackageWidgetHandler>();
			widget.transform.parent = scrollView.itemRoot.transform;
			widget.transform.localPosition = position;
			widget.SetData(packageTable[i], false);
			widgets.Add(widget);
			position.y -= 2.5f;
			
			// The first two widgets are placed but never become snap targets.
			if(widgets.Count < 3)
			{
				continue;
			}
			
			scrollView.items.Add(widget.gameObject);
		}
		
		// Shrinks the gap before the "more packages" rows, which also use a smaller 2.15 step.
		position.y += 0.15f;
		
		for(int i=0;i<packageTable.Length;++i)
		{			
			if( !packageTable[i].name.Contains(Const.iapMorePackage) )
			{
				continue;
			}
			
			// Only "more package" sets not yet in the wallet are listed.
			if(PriveLio.Wallet.GetItemCount(packageTable[i].packageSetId) > 0)
			{
				continue;
			}
			
			var widget = Widget.Create<MorePackagesWidgetHandler>();
			widget.transform.parent = scrollView.itemRoot.transform;
			widget.transform.localPosition = position;
			var hasPackage = PriveLio.Wallet.GetItemCount(packageTable[i].packageSetId) > 0;
			widget.SetData(packageTable[i], hasPackage);
			moreWidgets.Add(widget);
			position.y -= 2.15f;
			
			scrollView.items.Add(widget.gameObject);
		}

		// Drops up to two trailing snap targets.
		for(int i=0;i<2;++i)
		{
			if(scrollView.items.Count <= 0)
			{
				break;
			}
		
			scrollView.items.RemoveAt(scrollView.items.Count - 1);
		}
		
		// Walking back from the end keeps every fifth target plus index 0; with 12 targets,
		// indices 11, 6, 1 and 0 stay.
		int count = 0;
		for(int i = scrollView.items.Count -1;i >= 0; --i)
		{
			if(i == 0)
			{
				break;
			}
			
			if(count % 5 != 0)
			{
				scrollView.items.RemoveAt(i);
			}
			count++;
		}
		
		// Restores the page saved by OnMsgScrollEnd.
		scrollView.SetScrollIndex(DataContainer<Root>.Data.packageTables.record.page,0);
	}
	
	
	public void OnEnterScene(object param)
	{
		Scene.ShowOverlay("TopMenuOverlay", "Packages");
	
		// The tutorial popup shows once; the flag is cleared and saved at once.
		if(DataContainer<Root>.Data.options.record.isFirstPackage)
		{
			Scene.ShowPopup("TutorialPackagePopup", null, null);

			DataContainer<Root>.Data.options.record.isFirstPackage = false;
			DataContainer<Root>.Data.options.SaveContext();
		}
	}
	public void OnLeaveScene()
	{
		Scene.CloseOverlay("TopMenuOverlay");
	}
	
	public void OnClick_package(PackageWidgetHandler package)
	{	
		Sound.Play("sfx3-btn-next", 1.0f, 1.0f);

		// Clicks are ignored unless the scroll view reports marginLock.
		if(!scrollView.marginLock)
		{
			return;
		}
	
		Debug.Log("OnClick_package");
		DataContainer<Root>.Data.currentPackage = package.data;
	
		Scene.ChangeTo("LevelScene", null);
	}
	public void OnClick_Morepackages(MorePackagesWidgetHandler morePackage)
	{			
		Sound.Play("sfx3-btn-next", 1.0f, 1.0f);
	
		if(!scrollView.marginLock)
		{
			return;
		}
	
		if(PriveLio.Wallet.GetItemCount(morePackage.data.packageSetId) > 0)
		{
			return;
		}
		
		DataContainer<Root>.Data.currentPackageSetId = morePackage.data.packageSetId;
	
		Scene.ChangeTo("MorePackageScene", null);
	}
	
	void OnClick_scroll_items_TextBannerPackage()
	{
		
	}
	
	/// <summary>
	/// Forwards the press to any enabled tk2d button under the pointer, casting from one unit in
	/// front of the scroll view.
	/// </summary>
	void OnMsgScrollBegin(GameObject obj)
	{
		if(null == obj)
		{
			return;
		}
		
		var scroll = obj.GetComponent<ScrollView>();
		if( null == scroll )
		{
			return;
		}
		
		var camera = this.GetComponentInChildren<Camera>();
		
		var origin = camera.ScreenToWorldPoint(Input.mousePosition);
		
		origin.z = scroll.transform.position.z - 1;
		
		var ray = new Ray(origin, Vector3.forward);
					
		var button = tk2dButton.HitTest(ray);
		if(null != button && button.enabled)
		{
			button.StartCoroutine(button.coHandleButtonPress(-1));
		}
	}
	
	void OnMsgScrollEnd(GameObject obj)
	{
		// Saves only when the page changed, so unchanged scrolls write nothing.
		var page = scrollView.GetScrollIndex();
		if(page != DataContainer<Root>.Data.packageTables.record.page)
		{
			DataContainer<Root>.Data.packageTables.record.page = page;
			DataContainer<Root>.Data.packageTables.SaveContext();
		}
	}
}
