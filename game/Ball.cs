using UnityEngine;

public class Ball : GameClick {
	/// <summary>
	/// While this is true, clicks are ignored. SwitchAll sets it when a ball starts vibrating, and
	/// SwitchColor clears it.
	/// </summary>
	public bool isVibrating = false;

	/// <summary>
	/// Holds the pending change for SwitchColor: 0 makes the ball colored and adds it back to
	/// ballsActive, 1 makes it black, and -1 changes nothing.
	/// </summary>
	public int toDo = -1;

	public AudioClip clipGood, clipError;

	// Use this for initialization
	void Start () {
	
	}
	
	public override void Click () {
		if (isVibrating || Game.over) return;
		if (Tutorial.inTutorial) Tutorial.StartGame();

		// Black is found by comparing colors, not materials; the last entry of bMats is the black
		// material.
		if (renderer.sharedMaterial.color == Color.black) {
			SoundPlayer.Play(clipError);
			if (BallsManager.ballsInactive.Count > 0) {
				for (int ball = 0; ball < BallsManager.ballsInactive.Count; ball++) {
					BallsManager.ballsActive.Add(BallsManager.ballsInactive[ball]);
					BallsManager.ballsInactive[ball].animation.Play("BallScaleUp");
					// Random.Range with ints excludes its upper bound, so Length-1 skips the last
					// (black) material. With 5 materials, only indices 0 to 3 can be drawn.
					BallsManager.ballsInactive[ball].renderer.sharedMaterial = BallsManager.bMats[Random.Range(0, BallsManager.bMats.Length-1)];
				}
			}
			TimeGame.f_TimerGame -= 10f;
			TimeGame.ShowText(false, 10f);
			Score.SumScore(1);
			// The revived balls were only copied into ballsActive above, so this one Clear removes
			// them all from the inactive list.
			BallsManager.ballsInactive.Clear();
		} else if (renderer.sharedMaterial.color == GreatBall.actualMaterial.color) {
			SoundPlayer.Play(clipGood);
			BallsManager.ballsActive.Remove(this);
			BallsManager.ballsInactive.Add(this);
			ParticleManager.emit(renderer.sharedMaterial.color, transform.position);
			animation.Play("BallScaleDown");
			TimeGame.f_TimerGame ++;
			TimeGame.ShowText(true, 1f);
			Score.SumScore(20);
		} else {
			SoundPlayer.Play(clipError);
			// Random.Range(0, 0) returns 0, so drawing the index before the count check does not
			// fail on an empty list.
			int index = Random.Range(0, BallsManager.ballsInactive.Count);
			if (BallsManager.ballsInactive.Count > 0) {
				BallsManager.ballsInactive[index].renderer.sharedMaterial = BallsManager.bMats[Random.Range(0, BallsManager.bMats.Length-1)];
				BallsManager.ballsInactive[index].animation.Play("BallScaleUp");
				BallsManager.ballsActive.Add(BallsManager.ballsInactive[index]);
				BallsManager.ballsInactive.Remove(BallsManager.ballsInactive[index]);
			}
			Score.SumScore(-40);
			TimeGame.f_TimerGame -= 2f;
			TimeGame.ShowText(false, 2f);
		}
	}

	public void DestroyBallParent () {
	}

	public void SwitchColor () {
		if (Game.over) return;
		switch (toDo) {
		case 0: // switch to colored
				renderer.sharedMaterial = BallsManager.bMats[Random.Range(0, BallsManager.bMats.Length-1)];
				BallsManager.ballsActive.Add(this);
				break;
		case 1: // switch to black
				renderer.sharedMaterial = BallsManager.bMats[BallsManager.bMats.Length-1];
				break;
		}
		isVibrating = false;
	}
}
