using System;
using UnityEngine.SocialPlatforms;

namespace Tasks
{
	/// <summary>
	/// Loads one leaderboard's scores and hands the answer to the callback.
	/// </summary>
	public class LoadScoreTask : ITask
	{
		public event Action onComplete;

		public bool isDone { get; private set; }

		ILeaderboard board;
		Action<bool> callback;

		public LoadScoreTask(ILeaderboard board, Action<bool> callback)
		{
			this.board = board;
			this.callback = callback;
		}

		public void Execute()
		{
			board.LoadScores(success => {
				isDone = true;
				callback(success);
				if (onComplete != null)
					onComplete();
			});
		}
	}
}
