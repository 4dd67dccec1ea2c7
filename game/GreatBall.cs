/*
 * Shows the target color the player has to match. Every t_ChangeMaterial seconds it plays its
 * animation. Once the animation finishes, it copies the material of a random active ball, so each
 * new target belongs to a ball that is active at that moment. The chosen material is published in
 * the static actualMaterial, which Ball and SuperBall compare against on every click.
 */
using UnityEngine;

public class GreatBall : MonoBehaviour {

	public float t_ChangeMaterial;
	private float timer;
	private bool changeColor;
	public AudioClip clip;
	public static Material actualMaterial;

	// Use this for initialization
	void Start () {
		timer = t_ChangeMaterial;
		// Reads ballsActive, so BallsManager.Start must already have filled that list.
		renderer.sharedMaterial = BallsManager.ballsActive[Random.Range(0, BallsManager.ballsActive.Count)].renderer.sharedMaterial;
		actualMaterial = renderer.sharedMaterial;
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if (timer <= 0) {
			animation.Play();
			timer = t_ChangeMaterial;
			print(BallsManager.ballsActive.Count);
			changeColor = true;
		}

		// changeColor holds the change until the animation stops, so the color swap happens at the
		// animation's end.
		if (changeColor != false) {
			if (animation.isPlaying != true) {
				changeColor = false;
				SoundPlayer.Play(clip);

				// If there are no active balls, the previous color is kept.
				if (BallsManager.ballsActive.Count == 0) {
					return; // para evitar error en build
				}

				renderer.sharedMaterial = BallsManager.ballsActive[Random.Range(0, BallsManager.ballsActive.Count)].renderer.sharedMaterial;
				actualMaterial = renderer.sharedMaterial;
			}
		}
	}

	void TestColor () {
		if (renderer.sharedMaterial.color == Color.red) Debug.Log("red");
		if (renderer.sharedMaterial.color == Color.blue) Debug.Log("blue");
		if (renderer.sharedMaterial.color.r == 1f) if (renderer.sharedMaterial.color.g == 1f) Debug.Log("yellow");
		if (renderer.sharedMaterial.color == Color.green) Debug.Log("green");
	}
}
