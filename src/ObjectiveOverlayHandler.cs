using UnityEngine;
using Data;

/// <summary>
/// Shown over the play screen the first time a pack becomes perfect: it names the pack and closes
/// itself on its button or after 3 seconds.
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
	public void OnEnterUIOveray(object param)
	{
		PuzzlePlaySceneHandler.objectiveCallback += OnObjective;
	}

	public void OnLeaveUIOveray()
	{
		PuzzlePlaySceneHandler.objectiveCallback -= OnObjective;
		CancelInvoke("Close");
	}
	#endregion

	void OnObjective(Package package, bool isFree)
	{
		textObjective.text = package.display + " Perfect!";
		textObjective.Commit();
		Invoke("Close", 3f);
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
