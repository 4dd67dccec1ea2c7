/*
 * Keeps one AudioSource alive across scenes. The static Play method plays one-shot clips through
 * it, but only while sound is switched on.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {

	static bool started = false;
	static AudioSource source;

	void Start () {
		if (started) {
			Destroy(gameObject);
		} else {
			started = true;
			source = audio;
			DontDestroyOnLoad(gameObject);
		}
	}

	public static void Play (AudioClip clip) {
		if (MusicAndSoundConfig.sound) source.PlayOneShot(clip);
	}
}
