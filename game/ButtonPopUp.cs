/*
 * Shows popUp, plays its animation if it has one, and hides the panel holding this button unless
 * butExit is set.
 */
using UnityEngine;

public class ButtonPopUp : ButtonClick {

	public GameObject popUp;
	public AudioClip clip;
	public bool butExit;

	public override void Click () {
		popUp.SetActive(true);
		SoundPlayer.Play(clip);
		if (popUp.animation) popUp.animation.Play();
		if (!butExit) transform.parent.gameObject.SetActive(false);
	}
}
