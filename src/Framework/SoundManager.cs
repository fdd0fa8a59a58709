using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game's sound clips; the first eight are the connect sounds, picked by index.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager> {
	const int connectClips = 8;

	public AudioClip[] clips = new AudioClip[0];
	public AudioSource source;

	Dictionary<string, AudioClip> placeholders = new Dictionary<string, AudioClip>();

	protected override void Awake() {
		// Without clips from the scene, the connect sounds are blank placeholders.
		if (clips.Length == 0) {
			clips = new AudioClip[connectClips];
			for (int i = 0; i < connectClips; i++)
				clips[i] = new AudioClip("sfx-connect" + (i + 1));
		}
		source = gameObject.AddComponent<AudioSource>();
		base.Awake();
	}

	/// <summary>
	/// The clip of that name; a missing one is a blank placeholder made once.
	/// </summary>
	public AudioClip GetClip(string name) {
		foreach (AudioClip clip in clips) {
			if (clip != null && clip.name == name)
				return clip;
		}
		AudioClip placeholder;
		if (!placeholders.TryGetValue(name, out placeholder)) {
			placeholder = new AudioClip(name);
			placeholders[name] = placeholder;
		}
		return placeholder;
	}
}
