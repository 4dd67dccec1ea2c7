/*
 * Turns music or sound on and off in MusicAndSoundConfig, depending on isMusic. It saves the
 * choice to PlayerPrefs and shows the on or off sprite to match.
 */
using UnityEngine;

public class ButtonConfig : ButtonClick {

	public Sprite offTexture;

	private Sprite onTexture;
	public AudioClip clip;
	public SpriteRenderer spriteRenderer;
	public bool isMusic = true;

	// Use this for initialization
	void Start () {
		// The sprite assigned in the editor is kept as the on image, so it must show the on state.
		onTexture = spriteRenderer.sprite;
		if (isMusic) {
			if (MusicAndSoundConfig.music) {
				spriteRenderer.sprite = onTexture;
			} else {
				spriteRenderer.sprite = offTexture;
			}
		} else {
			if (MusicAndSoundConfig.sound) {
				spriteRenderer.sprite = onTexture;
			} else {
				spriteRenderer.sprite = offTexture;
			}
		}
	}
	
	public override void Click () {
		if (isMusic) {
			MusicAndSoundConfig.music = !MusicAndSoundConfig.music;
			if (MusicAndSoundConfig.music) {
				// Saved as 1 or 0 under the same keys that MusicAndSoundConfig reads when it
				// starts.
				PlayerPrefs.SetInt("music", 1);
				spriteRenderer.sprite = onTexture;
			} else {
				PlayerPrefs.SetInt("music", 0);
				spriteRenderer.sprite = offTexture;
			}
		} else {
			MusicAndSoundConfig.sound = !MusicAndSoundConfig.sound;
			if (MusicAndSoundConfig.sound) {
				PlayerPrefs.SetInt("sound", 1);				
				spriteRenderer.sprite = onTexture;
			} else {
				PlayerPrefs.SetInt("sound", 0);
				spriteRenderer.sprite = offTexture;
			}
		}
	}
}
