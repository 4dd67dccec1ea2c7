/*
 * Debug overlay: when onGui is set, it shows the sizes of the three ball lists in BallsManager and
 * their sum. It also has buttons that enable the rotation components and clear all saved
 * PlayerPrefs.
 */
using UnityEngine;

public class Test : MonoBehaviour {

	public Rotate r;
	public RotateLines[] r2;

	public bool onGui;

	void OnGUI () {
		if (!onGui) return;
		GUI.Box(new Rect(390,110,80,150), "Stats");
		GUI.Label(new Rect(400,130,100,90), "Active: " + BallsManager.ballsActive.Count);
		GUI.Label(new Rect(400,150,100,90), "Inactive: " + BallsManager.ballsInactive.Count);
		GUI.Label(new Rect(400,170,100,90), "Black: " + BallsManager.ballsBlack.Count);
		GUI.Label(new Rect(400,190,100,90), "Sum: " + (BallsManager.ballsBlack.Count + BallsManager.ballsActive.Count + BallsManager.ballsInactive.Count));
		if (GUI.Button(new Rect(360,250,100,30), "Turn on rotate")) {
			r.enabled = true;
			for (int i = 0; i < r2.Length; i++) {
				r2[i].enabled = true;
			}
		}
		if (GUI.Button(new Rect(360,280,100,30), "Delete PP")) {
			// This also erases the best score that Score saves under "Score".
			PlayerPrefs.DeleteAll();
		}
	}
}
