using System;
using System.Collections.Generic;

namespace PriveLio {
	public static class WWWPriveLio {
		/// <summary>
		/// The pairs as a URL query ("key=value&amp;..." with each part escaped), escaped once more so
		/// the whole is one query value.
		/// </summary>
		public static string GetParameter(Dictionary<string, string> dic) {
			var pairs = new List<string>();
			foreach (var pair in dic) {
				pairs.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
			}
			return Uri.EscapeDataString(string.Join("&", pairs.ToArray()));
		}
	}
}
