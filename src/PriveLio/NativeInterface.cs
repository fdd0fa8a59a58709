using PriveLio.Context;

namespace PriveLio {
	/// <summary>What the device tells of the installed game, from the settings file.</summary>
	public static class NativeInterface {
		public static string GetBundleIdentifier() {
			return BMPlatform.settings.bundleIdentifier;
		}

		public static string GetBundleVersion() {
			return BMPlatform.settings.bundleVersion;
		}
	}
}
