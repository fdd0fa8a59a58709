/*
 * Runs the store popup. It shows the player's hint count and starts purchases for buttons that
 * carry an IAPInfo. The Wallet item-change callback is added in Awake and removed in OnDestroy, so
 * the hint label stays current while the popup exists and no callback points at a destroyed
 * object. DoDataExchange refreshes the count and slides the UI in from the right. A purchase
 * blocks the popup camera with a loading message until the store service calls back. If the
 * purchase succeeds, the ad banner is removed.
 */
using UnityEngine;
using System;
using PriveLio;
using Store = PriveLio.Store;

public class StorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region Member

	[SerializeField, HideInInspector]
	tk2dButton Form_ui_Close;

	[SerializeField, HideInInspector]
	tk2dTextMesh Form_ui_message_textHints;

	public GameObject ui;

	static Action<bool> ns;

	#endregion

	#region UnityEngine

	private void Awake() {
		#region Event

		// The subscription is balanced by the removal in OnDestroy.
		Wallet.itemChangedCallback += OnChangeInventoryCount;

		#endregion
	}

	private void OnDestroy() {
		#region Event

		Wallet.itemChangedCallback -= OnChangeInventoryCount;

		#endregion
	}

	#endregion

	#region HandlerBase

	public void DoDataExchange() {
		OnChangeHintCount();

		// The UI is reset to the origin before the animation, so it offsets from a known starting
		// point each time the popup opens.
		ui.transform.localPosition = Vector3.zero;
		AnimateChangeScene(true);
	}

	#endregion

	#region IPopupWnd

	public void OnEnterPopup(object param) {
	}

	public void OnLeavePopup() {
	}

	#endregion

	#region Event

	void OnChangeInventoryCount(InventoryItem item, int offset = 0) {
		if (item == null)
			return;

		// Only changes to the "Hint" item refresh the label; other items are ignored.
		if (item.id == "Hint") {
			OnChangeHintCount();
		}
	}

	void OnChangeHintCount() {
		int count = Wallet.GetItemCount("Hint");
		// The text is overwritten with the current total rather than adjusted by the offset, so it
		// always matches the wallet.
		Form_ui_message_textHints.text = string.Format("{0}", count);
		Form_ui_message_textHints.Commit();
	}

	void OnBtnPurchase(GameObject obj) {
		Sound.Play("sfx3-btn-next");

		if (null == obj)
			return;

		// The shop id comes from an IAPInfo on the clicked button; buttons without one do nothing
		// beyond the click sound.
		IAPInfo info = obj.GetComponent<IAPInfo>();
		if (null == info)
			return;

		ShopItem item = Store.UncleBill.GetShopItemByID(info.shopId);
	
		// The block stays up until the purchase callback removes it, so the popup cannot be used
		// again during the purchase.
		Scene.BlockWithMsg("Loading", Scene.PopupCamera);
		StoreService.ProcessBuyItem(item, (bool success) => {
			Scene.UnBlock(Scene.PopupCamera);
			
			if (success)
			{
				// On success the banner is removed; on failure only the block is lifted.
				AdMobHelper.DestroyBanner();
			}
		});
	}

	void OnClick_Form_ui_Close() {
		Sound.Play("sfx2-btn-back");
		Scene.ClosePopup();
	}

	void AnimateChangeScene(bool isEnter) {
		Vector3 pos = ui.transform.localPosition;
		// Entering starts the UI 13 units to the right, and MoveTo animates it by the same 13
		// units.
		if (isEnter)
			pos.x += 13;

		ui.transform.localPosition = pos;

		DotsAnimation.DIRECTION direction;
		if (isEnter) {
			direction = DotsAnimation.DIRECTION.RIGHT_ELASTIC;
		} else {
			direction = DotsAnimation.DIRECTION.LEFT_EASEIN;
		}
		DotsAnimation.MoveTo(ui, direction, 13, 0);
	}

	#endregion
}
