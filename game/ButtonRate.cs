/*
 * Closes the rate popup after optionally opening url, and clears RateUsPopUp.asking.
 */
using UnityEngine;

public class ButtonRate : ButtonClick {

	public string url;
	public bool never;
	public AudioClip clip;

	public override void Click () {
		SoundPlayer.Play(clip);
		if (url != string.Empty) {
			Application.OpenURL(url);
			// A menuTimes value of -1 stops RateUsPopUp from asking again; it is saved after
			// opening the link, or when never is set.
			PlayerPrefs.SetInt("menuTimes", -1);
		}

		if (never) {
			PlayerPrefs.SetInt("menuTimes", -1);
		}

		RateUsPopUp.asking = false;
		transform.parent.gameObject.SetActive(false);
	}
}
