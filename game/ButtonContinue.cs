/*
 * Resumes play from the pause popup. It re-enables the raycaster, rotations, GreatBall,
 * BallsManager and timer that ButtonPause turned off, then restores the pause button and hides the
 * popup.
 */
using UnityEngine;

public class ButtonContinue : ButtonClick {
	
	public ButtonPause butPause;
	public GameObject popUpPause;
	public  GameObject buttonPause, cam;
	public GreatBall greatBall;
	public Rotate rotate;
	public TimeGame timeGame;
	public BallsManager ballMag;
	public RotateLines[] rotateLines;

	public override void Click (){
		cam.GetComponent<RayCaster>().enabled = true;

		foreach (RotateLines lines in rotateLines) {
			lines.enabled = true;
		}
		greatBall.enabled = true;
		rotate.enabled = true;
		// The timer stays off during the tutorial; Tutorial.StartGame turns it on.
		if (!Tutorial.inTutorial) timeGame.enabled = true;
		ballMag.enabled = true;
		buttonPause.SetActive(true);
		buttonPause.collider2D.enabled = true;
		buttonPause.renderer.enabled = true;
		popUpPause.SetActive(false);
		// Resetting on makes the pause button's next click pause the game again instead of
		// resuming it.
		butPause.on = false;
	}
}
