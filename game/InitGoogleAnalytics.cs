/*
 * Starts Google Analytics tracking as soon as this object wakes.
 */
using UnityEngine;

public class InitGoogleAnalytics : MonoBehaviour {
	void Awake () {
		AndroidGoogleAnalytics.instance.StartTracking ();
	}
}
