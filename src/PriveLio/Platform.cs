using System;
using UnityEngine;
using PriveLio.Context;

namespace PriveLio {
	/// <summary>
	/// The game's front end to the device: social sign-in, the native dialog, and the object that
	/// keeps platform objects across scenes.
	/// </summary>
	public static class Platform {
		public class PlatformInfo {
			public string appName;
			/// <summary>When the game was started before this start (this start when there was none).</summary>
			public DateTime lastPlayed;
		}

		static GameObject holder;
		static PlatformInfo info;

		public static GameObject Holder {
			get {
				if (holder == null) {
					holder = new GameObject("PlatformHolder");
					UnityEngine.Object.DontDestroyOnLoad(holder);
				}
				return holder;
			}
		}

		public static PlatformInfo Info {
			get {
				if (info == null) {
					info = new PlatformInfo();
					info.appName = BMPlatform.appName.EN;
					string last = PlayerPrefs.GetString("lastPlayed");
					info.lastPlayed = last.Length > 0 ? new DateTime(long.Parse(last)) : DateTime.Now;
				}
				return info;
			}
		}

		/// <summary>
		/// Signs the local user of the active social platform in (when autoLogin) and calls back with
		/// the answer; without autoLogin it answers whether the user is already signed in.
		/// </summary>
		public static void InitSocialPlatform(bool autoLogin, Action<bool> callback) {
			// Info is read before this start is recorded, so it keeps the previous start.
			PlatformInfo previous = Info;
			PlayerPrefs.SetString("lastPlayed", DateTime.Now.Ticks.ToString());
			if (!autoLogin) {
				callback(UnityEngine.Social.localUser.authenticated);
				return;
			}
			UnityEngine.Social.localUser.Authenticate(callback);
		}

		/// <summary>Opens the native yes/no dialog with the locale strings of the given keys.</summary>
		public static void SystemAlert(string title, string message, string yes, string no, Action<bool> callback) {
			NativeDialog.Open(Locale.GetString(title), Locale.GetString(message), Locale.GetString(yes), Locale.GetString(no), callback);
		}

		public static void SafeCallback<T>(Action<T> callback, T arg) {
			if (callback != null) callback(arg);
		}
	}
}
