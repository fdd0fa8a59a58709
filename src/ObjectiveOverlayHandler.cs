using UnityEngine;
using Data;

/// <summary>
/// Shown over the clear popup the first time a pack becomes perfect: it names the pack and closes
/// on its button.
/// </summary>
public class ObjectiveOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
	[SerializeField, HideInInspector]
	tk2dTextMesh textObjective;

	#region Handler Lifetime
	public void DoDataExchange()
	{
	}

	// PuzzlePlaySceneHandler shows this overlay and then calls objectiveCallback.
	public void OnEnterUIOverlay(object param)
	{
		PuzzlePlaySceneHandler.objectiveCallback += OnObjective;
	}

	public void OnLeaveUIOverlay()
	{
		PuzzlePlaySceneHandler.objectiveCallback -= OnObjective;
	}
	#endregion

	void OnObjective(Package package, bool isFree)
	{
		textObjective.text = package.display + " Perfect!";
		textObjective.Commit();
	}

	void OnClick_btnClose()
	{
		Sound.Play("sfx3-btn-next");
		Close();
	}

	void Close()
	{
		Scene.CloseOverlay("ObjectiveOverlay");
	}
}
