/*
 * Keeps one object alive across scenes that holds the music and sound switches. It loads both
 * switches from PlayerPrefs, with on as the default. Every frame it starts or stops its
 * AudioSource to follow the music switch.
 */
using UnityEngine;

public class MusicAndSoundConfig : MonoBehaviour {

	public static bool music = true, sound = true;

	private static bool started = false;

	// Use this for initialization
	void Start () {
		// A copy that arrives with a later scene destroys itself, so only the first object
		// remains.
		if (started) {
			Destroy(gameObject);
		} else {
			started = true;
			DontDestroyOnLoad(gameObject);
			// carga preferencias
			if (PlayerPrefs.GetInt("music", 1) == 1) {
				music = true;
			} else {
				music = false;
			}
			if (PlayerPrefs.GetInt("sound", 1) == 1) {
				sound = true;
			} else {
				sound = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (music) {
			if (!audio.isPlaying) {
				audio.Play();
			}
		} else {
			if (audio.isPlaying) {
				audio.Stop();
			}
		}
	}
}
