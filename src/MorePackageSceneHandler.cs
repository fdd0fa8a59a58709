/*
 * Builds the scroll list for the current package set and routes taps on it to level selection or
 * store purchases. The list has a fixed unlock row and two hint-pack rows on top, then one widget
 * per package in that set. DoDataExchange reads the wallet and package tables to decide whether
 * the set is owned, lays out the rows, and records the set's purchase id in iapPackage for the
 * unlock button to buy later. OnEnterScene and OnLeaveScene add and remove the wallet callback
 * that keeps the hint counts current. Every purchase blocks and locks the scene until the store
 * reports back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using Store = PriveLio.Store;

public class MorePackageSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField, HideInInspector]
	tk2dThemeTextMesh scroll_items_5hints_description;

	[SerializeField, HideInInspector]
	tk2dButton scroll_items_5hints_btnBuy;

	[SerializeField, HideInInspector]
	tk2dSprite scroll_items_unLockPackage_btnPurchased;

	[SerializeField, HideInInspector]
	tk2dThemeTextMesh scroll_items_unLockPackage_packageName;

	[SerializeField, HideInInspector]
	tk2dButton scroll_items_unLockPackage_btnBuy;

	[HideInInspector, SerializeField]
	tk2dThemeTextMesh scroll_items_TextBannerStore;

	[HideInInspector, SerializeField]
	tk2dThemeTextMesh scroll_items_27hints_description;

	[SerializeField, HideInInspector]
	tk2dButton scroll_items_27hints_btnBuy;

	public ScrollView scrollView;

	public GameObject Banner;

	public GameObject unLockPackage;

	public GameObject hints5;

	public GameObject hints27;

	List<PackageWidgetHandler> widgets = new List<PackageWidgetHandler>();

	/// <summary>
	/// Purchase id of the package whose name equals the current set id. It is filled during
	/// DoDataExchange and is not reset there, so it keeps an earlier value when no package matches.
	/// </summary>
	string iapPackage;

	bool isPurchased = false;

	public void DoDataExchange()
	{
		// isPurchased must be set here, before the buttons and widgets below read it.
		CheckPurchase(DataContainer<Data.Root>.Data.currentPackageSetId);
		scroll_items_27hints_description.text = string.Format("{0} hints remaining. Get more now!", Wallet.GetItemCount("Hint"));
		scroll_items_27hints_description.Commit();
		scroll_items_5hints_description.text = string.Format("{0} hints remaining. Get more now!", Wallet.GetItemCount("Hint"));
		scroll_items_5hints_description.Commit();

		foreach (PackageWidgetHandler widget in widgets) {
			Destroy(widget.gameObject);
		}
		widgets.Clear();
		scrollView.items.Clear();

		Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages;

		Vector3 pos = new Vector3(0, 6, 0);

		// The three fixed rows share the unlock row's x, and package widgets later use x = 0. Rows
		// sit 2.5 apart at y = 6, 3.5 and 1, so the first package widget lands at y = -1.5.
		pos.x = unLockPackage.transform.localPosition.x;
		if(!isPurchased)
		{
			scroll_items_unLockPackage_btnBuy.gameObject.SetActive(true);
			scroll_items_unLockPackage_btnPurchased.gameObject.SetActive(false);
		}
		else{
			scroll_items_unLockPackage_btnBuy.gameObject.SetActive(false);
			scroll_items_unLockPackage_btnPurchased.gameObject.SetActive(true);
		}

		// The set number is the last character of the set id parsed as an integer. An id ending in
		// 3 reads "Premium Package 3", while an id ending in anything but a digit makes
		// Convert.ToInt32 throw.
		int packageSetNumber = Convert.ToInt32(DataContainer<Data.Root>.Data.currentPackageSetId.Substring(DataContainer<Data.Root>.Data.currentPackageSetId.Length-1,1));
		scroll_items_unLockPackage_packageName.text = "Premium Package " + packageSetNumber;
		scroll_items_unLockPackage_packageName.Commit();

		unLockPackage.transform.localPosition = pos;
		pos.y -= 2.5f;

		hints5.transform.localPosition = pos;
		pos.y -= 2.5f;
		hints27.transform.localPosition = pos;
		pos.y -= 2.5f;

		pos.x = 0;

		for (int i = 0; i < packages.Length; ++i) {
			// This match is checked before the filters, so iapPackage is recorded even for a
			// package that the filters below skip.
			if (packages[i].name == DataContainer<Data.Root>.Data.currentPackageSetId) {
				iapPackage = packages[i].iapNew;
			}
			// Widgets are made only for packages of the current set that have a purchase id and
			// whose name lacks the more-package marker.
			if (packages[i].name.Contains(Data.Const.iapMorePackage))
				continue;
			if(packages[i].iapNew == null || packages[i].iapNew.Length <= 0)
				continue;
			if(packages[i].packageSetId != DataContainer<Data.Root>.Data.currentPackageSetId)
				continue;

			PackageWidgetHandler widget = Widget.Create<PackageWidgetHandler>();
			widget.transform.parent = scrollView.itemRoot.transform;
			widget.transform.localPosition = pos;
			widget.SetData(packages[i], !isPurchased);

			widgets.Add(widget);
			pos.y -= 2.5f;
			scrollView.items.Add(widget.gameObject);
		}
			
		// Drops the last scroll entry, stopping early when the list is empty.
		for (int i = 0, n = 1; i < n; ++i)
		{
			if (scrollView.items.Count <= 0)
				break;
			scrollView.items.RemoveAt(scrollView.items.Count-1);
		}

		// Walking from the end, this keeps the last entry, every fifth entry before it, and always
		// index 0: with 8 entries, indices 7, 2 and 0 stay. Entries removed here still exist as
		// widgets parented to itemRoot; only the scroll view's list shrinks.
		int count = 0;
		for (int i = scrollView.items.Count-1; i >= 0; --i) {
			if (i == 0)
				break;
			if (count % 5 != 0) {
				scrollView.items.RemoveAt(i);
			}
			count++;
		}
		scrollView.SetScrollIndex (0,0.001f);
	}

	public void OnEnterScene(object param)
	{
		// Must be matched by the removal in OnLeaveScene, or repeated scene entries add duplicate
		// handlers.
		Wallet.itemChangedCallback += OnChangeInventoryCount;

		Data.Package package = Data.PackageTablesExtensions.GetPackageByName(DataContainer<Data.Root>.Data.packageTables, DataContainer<Data.Root>.Data.currentPackageSetId);
		// package.packageSetName below needs a non-null package.
		Debugger.Assert (null != package);
		Scene.ShowOverlay ("TopMenuOverlay", package.packageSetName);
	}

	public void OnLeaveScene()
	{
		Wallet.itemChangedCallback -= OnChangeInventoryCount;

		Scene.CloseOverlay ("TopMenuOverlay");
	}

	public void OnClick_package( PackageWidgetHandler package )
	{
		Sound.Play ("sfx3-btn-next");
		// The click sound plays even when the tap is then ignored because marginLock is false.
		if( false == scrollView.marginLock )
			return;
		// An owned set opens the level scene for the tapped package. Otherwise only an unowned
		// more-package item with a purchase id starts a purchase.
		if( isPurchased && !package.data.name.Contains(Data.Const.iapMorePackage) ){
			DataContainer<Data.Root>.Data.currentPackage = package.data;
			Scene.ChangeTo("LevelScene");
		}
		else if( package.data.iapNew != null && package.data.iapNew.Length > 0 && !isPurchased && package.data.name.Contains(Data.Const.iapMorePackage)){
			ShopItem shopItem = Store.UncleBill.GetShopItemByID( package.data.iapNew );
			Scene.BlockWithMsg("Loading");
			Scene.Lock( );
			// Block and lock are released whether or not the purchase succeeded.
			StoreService.ProcessBuyItem( shopItem, delegate(bool success){
				Scene.UnBlock( Scene.SceneCamera );
				Scene.Unlock( );
			});
		}
	}

	void OnClick_scroll_items_Title_TextBannerStore(){
	}

	void OnClick_scroll_items_5hints_btnBuy()
	{
		Sound.Play ("sfx3-btn-next");
		ShopItem shopItem = Store.UncleBill.GetShopItemByID( "tier1" );

		Scene.BlockWithMsg("Loading");
		Scene.Lock( );
		StoreService.ProcessBuyItem( shopItem, delegate(bool success){

			Scene.UnBlock( Scene.SceneCamera );
			Scene.Unlock( );
		});
	}

	void OnClick_scroll_items_unLockPackage_btnBuy()
	{
		Sound.Play ("sfx3-btn-next");
		// Relies on iapPackage from the latest DoDataExchange. A successful purchase goes back to
		// the previous scene after 0.5.
		ShopItem shopItem = Store.UncleBill.GetShopItemByID( iapPackage );
		Scene.BlockWithMsg("Loading");
		Scene.Lock( );
		StoreService.ProcessBuyItem( shopItem, delegate(bool success){
			Scene.UnBlock( Scene.SceneCamera );
			Scene.Unlock( );
			if(success)
				Scene.Back(0.5f);
		});
	}

	void OnClick_scroll_items_27hints_btnBuy()
	{
		Sound.Play ("sfx3-btn-next");
		ShopItem shopItem = Store.UncleBill.GetShopItemByID( "tier5" );

		Scene.BlockWithMsg("Loading");
		Scene.Lock( );
		StoreService.ProcessBuyItem( shopItem, delegate(bool success){
			Scene.UnBlock( Scene.SceneCamera );
			Scene.Unlock( );
		});
	}

	void OnClick_scroll_items_TextBannerStore(){

	}

	void OnMsgScrollBegin( GameObject obj )
	{
		// Turns the pointer into a world point one unit below the scroll view's z, so a ray along
		// +z passes through the buttons under it. The press is forwarded to the button it hits, if
		// that button is enabled.
		Camera cam = GetComponentInChildren<Camera>();
		
		Vector3 vec = cam.ScreenToWorldPoint( Input.mousePosition );
		vec.z = (this.scrollView.transform.position.z - 1.0f);
		
		Ray ray = new Ray( vec, Vector3.forward );
		
		tk2dButton btn = tk2dButton.HitTest( ray );
		
		if( null != btn && btn.enabled )
		{
			btn.StartCoroutine( btn.coHandleButtonPress( -1 ) );
		}
	}
	void OnMsgScrollEnd( GameObject obj ){

	}

	/// <summary>
	/// Refreshes both hint labels on any wallet change, whatever item changed.
	/// </summary>
	void OnChangeInventoryCount(InventoryItem item, int offset = 0){
		scroll_items_27hints_description.text = string.Format("{0} hints remaining. Get more now!", Wallet.GetItemCount("Hint"));
		scroll_items_27hints_description.Commit();
		scroll_items_5hints_description.text = string.Format("{0} hints remaining. Get more now!", Wallet.GetItemCount("Hint"));
		scroll_items_5hints_description.Commit();
	}

	/// <summary>
	/// The set id doubles as a wallet item name, and a count above zero marks the set as owned.
	/// </summary>
	void CheckPurchase(string name){
		if(Wallet.GetItemCount(name) > 0)
			isPurchased = true;
		else
			isPurchased = false;
	}
}
