/*
 * Builds the game's Leaderboard objects and achievement descriptions from BMPlatform.settings on
 * the first request, then returns the same cached lists. A caller that changes a list changes what
 * later callers see.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace PriveLio.Context {
	/// <summary>The game's leaderboards and achievement descriptions, from the settings file.</summary>
	public static class SocialPlatformBase {
		static List<Leaderboard> leaderboards;
		static List<IAchievementDescription> descriptions;

		public static List<Leaderboard> GetLeaderboards() {
			if (leaderboards == null) {
				leaderboards = new List<Leaderboard>();
				foreach (var info in BMPlatform.settings.leaderboards) {
					var board = new Leaderboard();
					// The id is set directly and the title through SetTitle, and the other fields
					// keep Leaderboard's defaults.
					board.id = info.id;
					board.SetTitle(info.title);
					leaderboards.Add(board);
				}
			}
			return leaderboards;
		}

		public static List<IAchievementDescription> GetAchievementDescription() {
			if (descriptions == null) {
				descriptions = new List<IAchievementDescription>();
				foreach (var info in BMPlatform.settings.achievements) {
					descriptions.Add(new AchievementDescription(info.id, info.title, info.achieved, info.unachieved, info.hidden));
				}
			}
			return descriptions;
		}
	}
}
