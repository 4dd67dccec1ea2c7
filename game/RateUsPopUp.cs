/*
 * Counts menu visits in PlayerPrefs and shows the rate popup on every third visit; a stored -1
 * turns it off. Example: a stored 2 becomes 3, the popup shows, and 0 is saved.
 */
using UnityEngine;

public class RateUsPopUp : MonoBehaviour {

	public GameObject popUp;
	public static bool asking;
	
	// Use this for initialization
	void Start () {
		int times = PlayerPrefs.GetInt("menuTimes", 0);
		if (times == -1) return;
		times ++;
		if (times >= 3) {
			times -= 3;
			popUp.SetActive(true);
			asking = true;
		}
		PlayerPrefs.SetInt("menuTimes", times);
	}
}
