using System;

public static class DateTimeHelper {
	/// <summary>
	/// How long ago the time was, in the largest whole unit, e.g. "3 hours ago".
	/// </summary>
	public static string GetFriendlyRelativeTime(DateTime time) {
		TimeSpan span = DateTime.Now - time;
		if (span.TotalMinutes < 1)
			return "just now";
		if (span.TotalHours < 1)
			return Ago((int)span.TotalMinutes, "minute");
		if (span.TotalDays < 1)
			return Ago((int)span.TotalHours, "hour");
		if (span.TotalDays < 30)
			return Ago((int)span.TotalDays, "day");
		if (span.TotalDays < 365)
			return Ago((int)(span.TotalDays / 30), "month");
		return Ago((int)(span.TotalDays / 365), "year");
	}

	static string Ago(int count, string unit) {
		return count + " " + unit + (count == 1 ? string.Empty : "s") + " ago";
	}
}
