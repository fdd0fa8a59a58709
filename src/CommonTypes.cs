/// <summary>
/// Shared callback delegates and option enums for leaderboard scope, locale, messenger listener
/// rules, rendering and queue mode.
/// </summary>
public delegate Nitro.NitroDomainManager GetSecurityDomain();

public delegate void OnChangeCount(int count);

public enum LeaderboardScope
{
	GlobalAllTime,
	GlobalWeek,
	GlobalDay,
	FriendsAllTime,
}

public enum LocaleType
{
	EN,
	KR,
	CNS,
	CNT,
	JP,
	/// <summary>
	/// Equals the number of locales listed before it, five.
	/// </summary>
	MAX_LOCALE,
}

public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

public enum RenderMode
{
	Atlas,
	NoAtlas,
}

public enum TTSQueueMode
{
	Flush,
	Add,
}
