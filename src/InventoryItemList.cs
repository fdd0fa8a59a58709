/*
 * Shows the wallet's inventory as a horizontal, frameless grid of 150×150 cells. Update clears the
 * grid, re-adds every inventory item through the layout function, and scrolls to the top a frame
 * later. Each cell has a background box that serves as its sizer, the item icon, a count or
 * "unlimited" label for consumables, and a name. Tapping a cell sends OnInvenItemTooltip to
 * PlatformUI. Items without a name are marked hidden and deactivated.
 */
using System;
using UnityEngine;
using PriveLio;

public class InventoryItemList : GridContainer<InventoryItem> {
	public InventoryItemList(GameObject parent, string prefabName="gridList") : base(parent, 150, 150, prefabName) {
		// The layout function assigns its background box as _sizer, so Add skips the default one.
		useCustomSizer = true;
		_grid.arrangement = UIGrid.Arrangement.Horizontal;
		this.SetLayoutFunc(new LayoutFunc(LayoutInventoryItem));
		
		// Nulled as well so UpdateGrid skips resizing them.
		GameObject.Destroy(_inner);
		GameObject.Destroy(_outer);
		_inner = null;
		_outer = null;
	}
	
	void LayoutInventoryItem(InventoryItem model, GameObject item, out bool clickable) {
		// For example, the third item gets "002:" followed by its id.
		item.name = string.Format("{0:000}", _itemList.Count) + ":" + model.id;
		
		var rect = NGUITools.AddWidget<UISprite>(item);
		rect.atlas = PlatformUI.Instance.platformAtlas;
		rect.spriteName = "bg_box_inventory";
		rect.gameObject.name = "rect";
		rect.MakePixelPerfect();
		this._sizer = rect;		
		
		var icon = NGUITools.AddWidget<UISprite>(item);
		icon.atlas = PlatformUI.Instance.userAtlas;
		icon.spriteName = model.id;
		icon.gameObject.name = "icon";
		icon.transform.SetLocalPositionZ(-1);
		icon.MakePixelPerfect();
		
		if (model.consumable) {
			// Consumables raise the icon by 10 to leave room for the count label below.
			icon.transform.SetLocalPositionXY(0, 10);
			if (model.IsInfinite) {
				var label = PlatformUI.AddSysLabel(item, Locale.GetString("unlimited"), 25, UIWidget.Pivot.Center);
				label.transform.SetLocalPositionXY(0, -40f);
			}
			else {
				var label = PlatformUI.AddLabel(item, model.count.ToString(), 0.7f, UIWidget.Pivot.Center);
				label.transform.SetLocalPositionXY(0, -40f);
			}
		}
		else {			
			icon.transform.SetLocalPositionXY(0, 0);
		}
		
		if (model.name != null) {
			var name = PlatformUI.AddSysLabel(item, model.name, 25, UIWidget.Pivot.Center);
			name.color = Color.black;
			name.transform.SetLocalPositionXY(0, -90f);
		}
		else {
			// This writes to the inventory model itself, not only to the view.
			model.hidden = true;
		}
		
		var toolTip = item.AddComponent<UIButtonMessage>();
		toolTip.target = PlatformUI.Instance.gameObject;
		toolTip.functionName = "OnInvenItemTooltip";
		
		clickable = true;
		
		if (model.hidden) {
			Debug.Log("item "+model.id+" is hidden");
			item.SetActive(false);
		}
	}
	
	public InventoryItem this[string id] {
		get { return _itemList.Find((item) => item.model.id == id).model; }
	}
	
	public void Update() {
		Clear();
		AddItemArray(Wallet.inventory.ToArray());
		
		// SetToTop is deferred through TaskManager.DoNextFrame rather than run right after
		// AddItemArray.
		TaskManager.DoNextFrame(() => {
			SetToTop();	
		}, 1);
	}
}
