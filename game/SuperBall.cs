/*
 * Handles a click on a super ball, but only while it is listed in ballsSuperActive and the game is
 * running. A color match with GreatBall removes it with effects and a reward; any other click
 * costs score and time. Red, green and blue are compared one by one, so alpha is ignored.
 */
using UnityEngine;

public class SuperBall : GameClick {

	public AudioClip clipGood, clipError;

	public override void Click () {
		if (Game.over || !BallsManager.ballsSuperActive.Contains(this)) return;
		if (Tutorial.inTutorial) Tutorial.StartGame();

		if (renderer.sharedMaterial.color.r == GreatBall.actualMaterial.color.r)
			if (renderer.sharedMaterial.color.g == GreatBall.actualMaterial.color.g)
				if (renderer.sharedMaterial.color.b == GreatBall.actualMaterial.color.b) {
					SoundPlayer.Play(clipGood);
					animation.Play("BallScaleDown");
					ParticleManager.emit(renderer.sharedMaterial.color, transform.position);
					// The object is destroyed after 0.5 s; because it is removed from
					// ballsSuperActive below, clicks in the meantime do not count.
					Destroy (gameObject, .5f);
					TimeGame.f_TimerGame ++;
					TimeGame.ShowText(true, 1f);
					Score.SumScore(20);
					BallsManager.ballsSuperActive.Remove(this);
					print("super active: " + BallsManager.ballsSuperActive.Count);
					return;
				}

		SoundPlayer.Play(clipError);
		Score.SumScore(-40);
		TimeGame.f_TimerGame -= 2f;
		TimeGame.ShowText(false, 2f);
	}

	/// <summary>
	/// Destroys this super ball's own object.
	/// </summary>
	public void DestroyBallParent () {
		Destroy (transform.gameObject);
	}
}
