/*
 * Runs a tutorial popup that plays a puzzle level and shows how many moves are left.
 * DoDataExchange loads the static level into the puzzle controller and refreshes the counter; if
 * level is null it does nothing. OnEnterPopup subscribes to the controller's clear and
 * data-changed events, and OnLeavePopup removes the same handlers. Clearing the puzzle closes the
 * popup, and each data change updates the counter. The hint button asks the controller for a hint.
 */
using UnityEngine;
using Data;

public class TutorialPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	// ---------------------------------------------
	#region componenet
	// ---------------------------------------------
	[SerializeField, HideInInspector]
	tk2dThemeSprite Form_btnHint;

	[SerializeField, HideInInspector]
	tk2dTextMesh Form_textMove;
	// ---------------------------------------------
	#endregion

	// ---------------------------------------------
	#region var
	// ---------------------------------------------
	public PuzzleCtrl puzzleCtrl;
	/// <summary>
	/// The level is static, so it must be set before the popup opens for DoDataExchange to load it.
	/// </summary>
	public static Level level;
	// ---------------------------------------------
	#endregion

	// ---------------------------------------------
	#region HandlerBase
	// ---------------------------------------------
	public void DoDataExchange()
	{
		if (null == level)
			return;

		puzzleCtrl.LoadLevel(level);

		Refresh();
	}
	// ---------------------------------------------
	#endregion

	// ---------------------------------------------
	#region IPopupWnd
	// ---------------------------------------------
	public void OnEnterPopup(object param)
	{
		// These handlers must be removed in OnLeavePopup, as they are, so a closed popup is not
		// refreshed or closed again.
		puzzleCtrl.onPuzzleClear += ClosePopup;
		puzzleCtrl.onChangedData += Refresh;
	}

	public void OnLeavePopup()
	{
		puzzleCtrl.onPuzzleClear -= ClosePopup;
		puzzleCtrl.onChangedData -= Refresh;
	}
	// ---------------------------------------------
	#endregion

	#region event

	void OnClick_Form_btnHint() {
		Sound.Play("sfx3-btn-next");
		puzzleCtrl.ProcessHint(false);
	}

	#endregion

	// ---------------------------------------------
	#region func
	// ---------------------------------------------
	void ClosePopup(Cell lastCell)
	{
		Scene.ClosePopup();
	}

	void Refresh()
	{
		// Moves left equals the number of flows minus the moves made. For example, 5 flows and 2
		// moves give 3, and 7 moves give "-".
		int moveCount = level.flows.Length - puzzleCtrl.moveCount;
		string countTxt = moveCount < 0 ? "-" : string.Format("{0}", moveCount);
		// The text is changed and committed only when it differs, which avoids rebuilding the mesh
		// on every data change.
		if (Form_textMove.text != countTxt) {
			Form_textMove.text = countTxt; 
			Form_textMove.Commit();
		}
	}
	// ---------------------------------------------
	#endregion
}
