using UnityEngine;

/// <summary>
/// The title screen and the root of the back history: it leads to packs, time attack, objective,
/// settings and about, and to the leaderboard and achievement views.
/// </summary>
public class IntroSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	#region Handler Lifetime
	public void DoDataExchange()
	{
	}

	public void OnEnterScene(object param)
	{
	}

	public void OnLeaveScene()
	{
	}
	#endregion

	#region Event
	void OnClick_btnPackages()
	{
		Go("PackageScene");
	}

	void OnClick_btnTimeAttack()
	{
		Go("TimeAttackScene");
	}

	void OnClick_btnObjective()
	{
		Go("ObjectiveScene");
	}

	void OnClick_btnSetting()
	{
		Go("SettingScene");
	}

	void OnClick_btnAbout()
	{
		Go("AboutScene");
	}

	void OnClick_btnLeaderboard()
	{
		Sound.Play("sfx3-btn-next");
		Social.ShowLeaderboardUI();
	}

	void OnClick_btnAchievement()
	{
		Sound.Play("sfx3-btn-next");
		Social.ShowAchievementsUI();
	}
	#endregion

	void Go(string sceneName)
	{
		Sound.Play("sfx3-btn-next");
		Scene.ChangeTo(sceneName, null);
	}
}
