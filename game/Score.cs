/*
 * Keeps the running score with a streak multiplier, flashes a popup for each change, and stores
 * the best score in PlayerPrefs under "Score" when the game ends. The static methods reach the
 * scene component through instance, which Start sets, so they must not be called before Start
 * runs. Update clamps negative scores to zero every frame and redraws the four-digit counter.
 */
using UnityEngine;

public class Score : MonoBehaviour {

	public static Score instance;

	public TextMesh t_Score;
	public TextMesh t_morescore;

	public static int score = 0;
	public static int countBalls = 0;

	private Color thisColor;

	public TextMesh t_finalScore;
	public TextMesh scoreBestAtLoose;

	public TextMesh scoreRealText;
	public GameObject textNewBest;

	// Use this for initialization
	void Start () {
		instance = this;
		thisColor = t_morescore.color;
		score = 0;
		countBalls = 0;
		t_Score.text = score.ToString("0000");
	}
	
	// Update is called once per frame
	void Update () {
		if (score < 0)
			score = 0;
		t_Score.text = score.ToString("0000");
	}

	public static void SumScore (int i) {
		// A value of exactly 1 wipes the score instead of adding to it, and the popup shows minus
		// the old score.
		if (i == 1) {
			ShowText(false, -score); 
			score = 0;
			return;
		}
		countBalls++;
		// The streak multiplies each gain: with i = 5 on the third call in a row, countBalls is 3
		// and 15 is added.
		score += i * countBalls;
		if (i > 0)
			ShowText(true, i*countBalls);
		else {
			// A negative value subtracts i times the streak and then resets the streak, while the
			// popup shows the raw i.
			countBalls = 0;
			ShowText(false, i);
		}
	}

	public static void ShowText (bool sum, float score) {
		// Stopping first restarts the popup animation from its start if it is still playing.
		if (instance.t_morescore.animation.isPlaying)
			instance.t_morescore.animation.Stop();
		instance.t_morescore.animation.Play();
		if (sum)
		{
			instance.t_morescore.text = "+" + score;
			instance.t_morescore.color = instance.thisColor;
		}
		else {
			instance.t_morescore.text = "" + score;
			instance.t_morescore.color = Color.red;
		}
	}

	public static void FinalScore(bool win) {
		if (win) {
			instance.t_Score.gameObject.SetActive(false);
			TimeGame.instance.t_TimerGame.gameObject.SetActive(false);
			TimeGame.instance.textRealTime.SetActive(false);
			instance.scoreRealText.gameObject.SetActive(false);

			// The best score is replaced only when the current score is strictly higher.
			if (PlayerPrefs.GetInt("Score", 0) < score) {
				PlayerPrefs.SetInt("Score", score);
				instance.textNewBest.SetActive(true);
			}

			instance.t_finalScore.text = score + "\n\n" + PlayerPrefs.GetInt("Score", 0).ToString();
		}
		else {
			if (PlayerPrefs.GetInt("Score", 0) < score)
				PlayerPrefs.SetInt("Score", score);

			instance.scoreBestAtLoose.text = PlayerPrefs.GetInt("Score", 0).ToString();
		}
	}
}
