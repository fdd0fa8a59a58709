using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms.Impl;
using PriveLio.Context;

namespace UnityEngine.SocialPlatforms.PPrefs {
	/// <summary>
	/// The game's own social platform, kept in PlayerPrefs (Director makes it active in the editor):
	/// one local user who signs in, the user's scores per leaderboard with their dates, and
	/// achievement progress. Leaderboards and achievements are the game's (SocialPlatformBase).
	/// </summary>
	public class PPrefsSocialPlatform : ISocialPlatform {
		LocalUser user;

		public ILocalUser localUser {
			get {
				if (user == null) {
					user = new LocalUser();
					user.SetUserName("Player");
					user.SetUserID("local");
				}
				return user;
			}
		}

		public void Authenticate(ILocalUser user, Action<bool> callback) {
			((LocalUser)user).SetAuthenticated(true);
			if (callback != null) callback(true);
		}

		public ILeaderboard CreateLeaderboard() {
			return new Leaderboard();
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			bool known = SocialPlatformBase.GetLeaderboards().Exists((lb) => lb.id == board);
			if (known) {
				// Every time scope ends now, so an older score no higher than the new one is never a
				// scope's best: only older, higher scores are kept.
				List<Score> kept = LoadEntries(board).FindAll((s) => s.value > score);
				kept.Add(new Score(board, score, localUser.id, DateTime.Now, score.ToString(), 1));
				var entries = new List<string>();
				foreach (Score s in kept) entries.Add(s.date.Ticks + ":" + s.value);
				PlayerPrefs.SetString("pprefs_score_" + board, string.Join(";", entries.ToArray()));
			}
			if (callback != null) callback(known);
		}

		List<Score> LoadEntries(string board) {
			var list = new List<Score>();
			foreach (string entry in PlayerPrefs.GetString("pprefs_score_" + board).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
				string[] parts = entry.Split(':');
				long value = long.Parse(parts[1]);
				list.Add(new Score(board, value, localUser.id, new DateTime(long.Parse(parts[0])), value.ToString(), 1));
			}
			return list;
		}

		/// <summary>The user's best score on the board within the time scope, or null.</summary>
		Score Best(string board, TimeScope scope) {
			DateTime since = scope == TimeScope.Today ? DateTime.Now.AddDays(-1) : scope == TimeScope.Week ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
			Score best = null;
			foreach (Score s in LoadEntries(board)) {
				if (s.date >= since && (best == null || s.value > best.value)) best = s;
			}
			return best;
		}

		/// <summary>
		/// Fills the board for its time scope and range; the answer comes a frame later, as from a
		/// networked platform (PlatformUI adds the own-score row before the answer places it).
		/// </summary>
		public void LoadScores(ILeaderboard board, Action<bool> callback) {
			Leaderboard lb = (Leaderboard)board;
			Leaderboard info = SocialPlatformBase.GetLeaderboards().Find((item) => item.id == board.id);
			if (info == null) {
				callback(false);
				return;
			}
			Score best = Best(board.id, board.timeScope);
			bool inRange = best != null && board.range.from <= 1 && board.range.from + board.range.count > 1;
			lb.SetTitle(info.title);
			lb.SetMaxRange(best == null ? 0u : 1u);
			// A Score() has the user id "0", which PlatformUI reads as "no own score".
			lb.SetLocalUserScore(best == null ? new Score() : best);
			lb.SetScores(inRange ? new IScore[] { best } : new IScore[0]);
			TaskManager.DoNextFrame(delegate {
				callback(true);
			}, 1);
		}

		/// <summary>Keeps the highest progress reported for a known achievement (100 = completed).</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			bool known = SocialPlatformBase.GetAchievementDescription().Exists((d) => d.id == achievementID);
			if (known && progress > Progress(achievementID)) {
				PlayerPrefs.SetString("pprefs_achievement_" + achievementID, progress.ToString("R", CultureInfo.InvariantCulture));
			}
			if (callback != null) callback(known);
		}

		double Progress(string id) {
			string value = PlayerPrefs.GetString("pprefs_achievement_" + id);
			return value.Length > 0 ? double.Parse(value, CultureInfo.InvariantCulture) : 0;
		}

		/// <summary>The achievements with progress reported.</summary>
		public void LoadAchievements(Action<IAchievement[]> callback) {
			var list = new List<IAchievement>();
			foreach (IAchievementDescription d in SocialPlatformBase.GetAchievementDescription()) {
				double progress = Progress(d.id);
				if (progress <= 0) continue;
				var achievement = new Achievement(d.id, progress);
				achievement.SetCompleted(progress >= 100);
				list.Add(achievement);
			}
			callback(list.ToArray());
		}

		public void ShowAchievementsUI() {
			PlatformUI.Instance.ShowAchievementUI(null);
		}

		public void ShowLeaderboardUI() {
			PlatformUI.Instance.ShowLeaderboardUI(null);
		}
	}
}
