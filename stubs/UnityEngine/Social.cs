// Stand-in for the Unity engine (UnityEngine.Social, UnityEngine.SocialPlatforms and .Impl): the
// social API hands every call to the active platform; the Impl classes are plain data holders.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// Starts as null and is only ever set by assignment, so every Social call throws a
		/// NullReferenceException until a platform is assigned; Unity supplies a default platform.
		/// </summary>
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
		public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }

	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		void Authenticate(ILocalUser user, Action<bool> callback);
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IScore
	{
		long value { get; set; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		Range range { get; set; }
		TimeScope timeScope { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		string title { get; }
		void LoadScores(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class UserProfile : IUserProfile
	{
		protected string m_UserName;
		protected string m_ID;

		public UserProfile() : this("Uninitialized", "0") { }
		public UserProfile(string name, string id) { m_UserName = name; m_ID = id; }

		public string userName { get { return m_UserName; } }
		public string id { get { return m_ID; } }
		public void SetUserName(string name) { m_UserName = name; }
		public void SetUserID(string id) { m_ID = id; }
	}

	public class LocalUser : UserProfile, ILocalUser
	{
		bool m_Authenticated;

		public void Authenticate(Action<bool> callback) { Social.Active.Authenticate(this, callback); }
		public bool authenticated { get { return m_Authenticated; } }
		public void SetAuthenticated(bool value) { m_Authenticated = value; }
	}

	public class Score : IScore
	{
		DateTime m_Date;
		string m_FormattedValue;
		string m_UserID;
		int m_Rank;

		public Score() : this("unkown", -1) { }
		public Score(string leaderboardID, long value) : this(leaderboardID, value, "0", DateTime.Now, string.Empty, -1) { }
		/// <summary>
		/// The leaderboardID argument is dropped here, while Unity's Score keeps it in its
		/// leaderboardID property.
		/// </summary>
		public Score(string leaderboardID, long value, string userID, DateTime date, string formattedValue, int rank)
		{
			this.value = value; m_UserID = userID; m_Date = date; m_FormattedValue = formattedValue; m_Rank = rank;
		}

		public long value { get; set; }
		public DateTime date { get { return m_Date; } }
		public string formattedValue { get { return m_FormattedValue; } }
		public string userID { get { return m_UserID; } }
		public int rank { get { return m_Rank; } }
	}

	public class Leaderboard : ILeaderboard
	{
		IScore m_LocalUserScore = new Score();
		uint m_MaxRange;
		IScore[] m_Scores = new IScore[0];
		string m_Title = string.Empty;

		public Leaderboard() { id = "Invalid"; range = new Range(1, 10); timeScope = TimeScope.AllTime; }

		public string id { get; set; }
		public Range range { get; set; }
		public TimeScope timeScope { get; set; }
		public IScore localUserScore { get { return m_LocalUserScore; } }
		public uint maxRange { get { return m_MaxRange; } }
		public IScore[] scores { get { return m_Scores; } }
		public string title { get { return m_Title; } }

		public void LoadScores(Action<bool> callback) { Social.Active.LoadScores(this, callback); }
		public void SetLocalUserScore(IScore score) { m_LocalUserScore = score; }
		public void SetMaxRange(uint maxRange) { m_MaxRange = maxRange; }
		public void SetScores(IScore[] scores) { m_Scores = scores; }
		public void SetTitle(string title) { m_Title = title; }
	}

	public class Achievement : IAchievement
	{
		bool m_Completed;

		public Achievement(string id, double percentCompleted)
		{
			this.id = id; this.percentCompleted = percentCompleted;
		}

		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return m_Completed; } }
		public void SetCompleted(bool value) { m_Completed = value; }
	}

	public class AchievementDescription : IAchievementDescription
	{
		string m_Title, m_AchievedDescription, m_UnachievedDescription;
		bool m_Hidden;

		public AchievementDescription(string id, string title, string achievedDescription, string unachievedDescription, bool hidden)
		{
			this.id = id; m_Title = title; m_AchievedDescription = achievedDescription; m_UnachievedDescription = unachievedDescription; m_Hidden = hidden;
		}

		public string id { get; set; }
		public string title { get { return m_Title; } }
		public string achievedDescription { get { return m_AchievedDescription; } }
		public string unachievedDescription { get { return m_UnachievedDescription; } }
		public bool hidden { get { return m_Hidden; } }
	}
}
