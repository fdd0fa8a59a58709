using UnityEngine;

public static class Sound {
	/// <summary>
	/// Plays the clip of that name. There is no audio device here, so playing only looks the clip
	/// up (a missing one becomes a blank placeholder).
	/// </summary>
	public static void Play(string name, float volume = 1f, float pitch = 1f) {
		SingletonMonoBehaviour<SoundManager>.Instance.GetClip(name);
	}
}
