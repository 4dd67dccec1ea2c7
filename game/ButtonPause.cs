/*
 * Pauses and resumes the game on alternate clicks. Pausing turns off the RayCaster, RotateLines,
 * GreatBall, BallsManager, Rotate and TimeGame, shows the pause popup and hides this button; the
 * next click undoes all of that. The on flag records the current state, and ButtonContinue resets
 * it.
 */
using UnityEngine;

public class ButtonPause : ButtonClick {

	public GameObject popUpPause;
	public GameObject cam;
	public bool on = false;
	public AudioClip clip;

	public GreatBall greatBall;
	public Rotate rotate;
	public TimeGame timeGame;
	public BallsManager ballMag;
	public RotateLines[] rotateLines;

	public override void Click () {
		SoundPlayer.Play(clip);
		if (!on) {
			cam.GetComponent<RayCaster>().enabled = false;

			foreach (RotateLines lines in rotateLines) {
				lines.enabled = false;
			}
			greatBall.enabled = false;
			ballMag.enabled = false;
			rotate.enabled = false;
			timeGame.enabled = false;
			popUpPause.SetActive(true);
			// Hiding both the renderer and the collider keeps the button from being seen or
			// clicked while the popup is open.
			renderer.enabled = false;
			collider2D.enabled = false;
			on = true;
		} else {
			cam.GetComponent<RayCaster>().enabled = true;

			foreach (RotateLines lines in rotateLines) {
				lines.enabled = true;
			}
			greatBall.enabled = true;
			ballMag.enabled = true;
			rotate.enabled = true;
			timeGame.enabled = true;
			popUpPause.SetActive(false);
			renderer.enabled = true;
			collider2D.enabled = true;
			on = false;
		}
	}
}
