/*
 * Clears the fade Animator's fadein flag and plays the click sound. After delay seconds it loads
 * the scene named in sceneName, or quits the application if that name is exitgame.
 */
using UnityEngine;

public class ButtonChangeScene : ButtonClick {
	public string sceneName;
	public float delay;
	public Animator fade;
	public AudioClip clip;

	public override void Click () {
		Invoke("Change", delay);
		fade.SetBool("fadein", false);
		if (clip) SoundPlayer.Play(clip);
	}

	void Change () {
		if (sceneName == "exitgame") { 
			Application.Quit (); 
			return;
		}

		Application.LoadLevel(sceneName);	
	}
}
