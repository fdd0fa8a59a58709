/*
 * Reads Resources/platform.xml through XmlSerializer the first time settings is used and keeps the
 * result for every later read. The shortcut properties all go through settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace PriveLio.Context {
	/// <summary>The game's settings (Resources/platform.xml): name, app id, store, bundle, social data.</summary>
	public static class BMPlatform {
		public enum StoreType { GoogleStore, AmazonStore }

		public class AppName {
			[XmlAttribute] public string EN;
		}

		[XmlRoot("platform")]
		public class Settings {
			[XmlAttribute] public string appID;
			/// <summary>
			/// XmlSerializer matches the attribute text to a member name, so it must read
			/// GoogleStore or AmazonStore.
			/// </summary>
			[XmlAttribute] public StoreType storeType;
			[XmlAttribute] public string bundleIdentifier;
			[XmlAttribute] public string bundleVersion;
			public AppName appName;
			/// <summary>
			/// Each repeated leaderboard element becomes one list entry, with no wrapping element.
			/// SocialPlatformBase builds its leaderboards from this list.
			/// </summary>
			[XmlElement("leaderboard")] public List<LeaderboardInfo> leaderboards;
			[XmlElement("achievement")] public List<AchievementInfo> achievements;
		}

		public class LeaderboardInfo {
			[XmlAttribute] public string id;
			[XmlAttribute] public string title;
		}

		public class AchievementInfo {
			[XmlAttribute] public string id;
			[XmlAttribute] public string title;
			[XmlAttribute] public string achieved;
			[XmlAttribute] public string unachieved;
			[XmlAttribute] public bool hidden;
		}

		static Settings loaded;

		public static Settings settings {
			get {
				if (loaded == null) {
					string xml = ((TextAsset)Resources.Load("platform", typeof(TextAsset))).text;
					loaded = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(new StringReader(xml));
				}
				return loaded;
			}
		}

		public static AppName appName { get { return settings.appName; } }
		public static string appID { get { return settings.appID; } }
		public static StoreType storeType { get { return settings.storeType; } }
	}
}
