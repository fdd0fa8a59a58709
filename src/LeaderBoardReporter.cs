using UnityEngine;

/// <summary>Reports the star total to the game's leaderboard (the first of SocialPlatformBase's).</summary>
public class LeaderBoardReporter
{
	public static void Report(int score)
	{
		string id = PriveLio.Context.SocialPlatformBase.GetLeaderboards()[0].id;
		Social.ReportScore(score, id, (bool success) => {
			Debug.Log("ReportScore : " + id + " " + score + "  Result : " + success);
		});
	}

	/// <summary>After sign-in: reports the saved star total.</summary>
	public static void SyncLeaderBoard()
	{
		Report(DataContainer<Data.Root>.Data.GetTotalStars());
	}
}
