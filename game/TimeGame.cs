/*
 * Counts the game timer down from 10 seconds, or from timerTest when test is set, and calls
 * Game.Loose(true) once it drops below zero. ShowText flashes added or removed time through a
 * static copy of the text reference.
 */
using UnityEngine;

public class TimeGame : MonoBehaviour {

	public static TimeGame instance;

	public TextMesh t_TimerGame;

	public static float f_TimerGame;

	public TextMesh t_sumText;
	public static TextMesh st_sumText;

	public bool test;
	public float timerTest = 500;

	public static Color thisColor;

	public GameObject textRealTime;

	// Use this for initialization
	void Start () {
		instance = this;
		st_sumText = t_sumText;
		thisColor = t_sumText.color;
		f_TimerGame = 10;
		t_TimerGame.text = f_TimerGame.ToString("0.00");
		if (test)
			f_TimerGame = timerTest;
		// Disabling the component stops Update, so the countdown does not start until other code
		// enables this component.
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		f_TimerGame -= Time.deltaTime;
		t_TimerGame.text = f_TimerGame.ToString("0.00");
		if (f_TimerGame < 0) {
			Game.Loose(true);
			// The text is overwritten so that a value that has overshot below zero still displays
			// as 0.00.
			t_TimerGame.text = "0.00";
			enabled = false;
		}
	}

	public static void ShowText (bool sum, float time) {
		st_sumText.animation.Play();
		if (sum)
		{
			st_sumText.text = "+" + time;
			st_sumText.color = thisColor;
		}
		else {
			// The minus sign is added here, so callers pass a positive amount.
			st_sumText.text = "-" + time;
			st_sumText.color = Color.red;
		}
	}
}
