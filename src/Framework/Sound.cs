using UnityEngine;

public static class Sound {
	/// <summary>
	/// Plays the clip of that name through the SoundManager's AudioSource, at that volume and pitch.
	/// </summary>
	public static void Play(string name, float volume = 1f, float pitch = 1f) {
		SoundManager manager = SingletonMonoBehaviour<SoundManager>.Instance;
		manager.source.pitch = pitch;
		manager.source.PlayOneShot(manager.GetClip(name), volume);
	}
}
