/*
 * Holds the tutorial state. The first in-game click calls StartGame, which ends the tutorial,
 * enables the game timer and hides the tutorial object.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public static Tutorial instance;
	public TimeGame timeGame;

	public static bool inTutorial;

	// Use this for initialization
	void Start () {
		inTutorial = true;
		instance = this;
	}
	
	public static void StartGame () {
		inTutorial = false;
		instance.timeGame.enabled = true;
		instance.gameObject.SetActive(false);
	}
}
