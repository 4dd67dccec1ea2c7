/*
 * Detects the end of a round and carries it out. Update declares a win once the ball lists reach
 * their cleared counts. The static Loose(lost) stops play and shows either the loss popup or the
 * win effects. Start stores this component in instance so the static method can reach its fields.
 * On a win the explosion plays first, the falling particles follow one second later, and the win
 * texture appears after another second.
 */
using UnityEngine;
using Syvotor;

public class Game : MonoBehaviour {
	public static Game instance;
	/// <summary>
	/// Shared game-over flag; Ball, SuperBall and RayCaster read it to ignore clicks.
	/// </summary>
	public static bool over;
	public GreatBall greatBall;
	public BallsManager ballsManager;
	public TimeGame timeGame;
	public GameObject popUpLost;
	public bool testWin;
	public GameObject pause;
	public DInterstitialAd banner;
	public ParticleSystem psFells;
	public ParticleSystem explosion;
	public ShowTexture textureWin1;

	void Start () {
		instance = this;
		over = false;
	}

	void Update () {
		if (testWin) {
			Loose(false);
		}
		if (!over) {
			if (BallsManager.ballsActive.Count == 0 && BallsManager.ballsBlack.Count == 0 && BallsManager.ballsInactive.Count == 66 && BallsManager.ballsSuperActive.Count == 0) {
				Loose(false);
			}
		}
	}

	public static void Loose (bool lost) {
		over = true;
		BallsManager.EmptyLists();
		instance.greatBall.enabled = false;
		instance.ballsManager.enabled = false;
		instance.timeGame.enabled = false;
		instance.pause.SetActive(false);
		instance.banner.LoadAd();
		if (lost) {
			Score.FinalScore(false);
			instance.popUpLost.SetActive(true);
		} else {
			Score.FinalScore(true);
			instance.greatBall.gameObject.SetActive(false);
			instance.explosion.Play();
			instance.Invoke("TurnOnPS", 1f);
		}
			
		// Disabling this component stops Update, so Loose is not called again every frame, even
		// when testWin is set.
		instance.enabled = false;
	}

	void TurnOnPS () {
		psFells.Play();
		Invoke("ShowTextureWin", 1f);
	}

	void ShowTextureWin () {
		textureWin1.gameObject.SetActive(true);
	}
}
