/*
 * Shows the player's hint count and spends a hint when the hint button succeeds in giving one.
 */
using UnityEngine;

public class HintCtrl : MonoBehaviour {
	public tk2dTextMesh textHints;
	public PuzzleCtrl puzzleCtrl;

	void Awake()
	{
		PriveLio.Wallet.itemChangedCallback += OnChangeInventoryCount;
	}
	
	void OnDestroy() {
		PriveLio.Wallet.itemChangedCallback -= OnChangeInventoryCount;
	}

	// Use this for initialization
	void Start () {
		OnChangeInventoryCount(PriveLio.Wallet.Get("Hint"));
	}

	void OnChangeInventoryCount(PriveLio.InventoryItem item, int offset = 0)
	{
		// Ignores changes to other inventory items, and ignores the case where no Hint item
		// exists.
		if(item == null || item.id != "Hint") return;
		int count = item.count;
		textHints.text = string.Format("{0}", count != 0 ? count + string.Empty : "0");
		textHints.Commit();
	}

	public void OnBtnUseHint()
	{
		int count = PriveLio.Wallet.GetItemCount("Hint");
		// With no hints on an unlocked puzzle, the alert offers the store; otherwise a hint is
		// used and saved only if ProcessHint returns true.
		if(count <= 0 && !puzzleCtrl.Lock)
		{
			PriveLio.Platform.SystemAlert("IDM_HINT", "IDM_HINT_NO", "IDM_YES", "IDM_NO", 
			                              delegate (bool isOK) {
				if(isOK) Scene.ShowPopup("StorePopup");
			});
		}
		else
		if(puzzleCtrl.ProcessHint())
		{
			PriveLio.Wallet.Use("Hint", 1);
			PriveLio.Wallet.Save();
		}
	}
}
