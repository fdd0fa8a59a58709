/*
 * Walks the player through two tutorial puzzles on repeated presses of one button, changing the
 * heading and text at each step. The third press leaves: on first launch to the intro scene,
 * clearing and saving the flag, otherwise back to the previous scene.
 */
using PriveLio.Context;
using Data;
using UnityEngine;

public class TutorialSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField, HideInInspector]
	tk2dTextMesh Form_name;
	[HideInInspector][SerializeField]
	tk2dButton Form_btn;
	[SerializeField, HideInInspector]
	tk2dTextMesh Form_description;

	int page;

	#region Handler Lifetime
	public void DoDataExchange()
	{
		Form_name.text = BMPlatform.appName.EN;
		Form_name.Commit();

		Form_description.text = "is a link puzzle game.";
		Form_description.Commit();
	}

	public void OnEnterScene(object param)
	{
		page = 0;
	}

	public void OnLeaveScene()
	{
	}
	#endregion

	void OnClick_Form_btn()
	{
		Sound.Play("sfx3-btn-next");

		// page goes 0, 1, 2 and returns to 0 after leaving, so a new visit starts over;
		// OnEnterScene resets it as well.
		if (page == 0)
		{
			TutorialPopupHandler.level = Const.defaultLevelTable1;
			Scene.ShowPopup("TutorialPopup", null, null);

			Form_name.text = "Excellent!";
			Form_name.Commit();

			Form_description.text = "Now try this one.";
			Form_description.Commit();

			++page;
		}
		else if (page == 1)
		{

			TutorialPopupHandler.level = Const.defaultLevelTable2;
			Scene.ShowPopup("TutorialPopup", null, null);

			Form_name.text = "Perfect!";
			Form_name.Commit();

			Form_description.text = "Welcome to " + BMPlatform.appName.EN + ".";
			Form_description.Commit();

			++page;
		}
		else if (page == 2)
		{
			if (DataContainer<Data.Root>.Data.options.record.isFirstLaunch)
			{
				Scene.ChangeTo("IntroScene", 0f);

				DataContainer<Data.Root>.Data.options.record.isFirstLaunch = false;
				DataContainer<Data.Root>.Data.options.SaveContext();
			}
			else
			{
				Scene.Back(0.5f);
			}

			page = 0;
		}


	}

}
