/*
 * Turns off the 2D button raycaster while an interstitial ad is showing and turns it back on when
 * the ad closes, so clicks do not reach the buttons underneath.
 */
using Syvotor;
using UnityEngine;

public class Interstitial : DInterstitialAd {

	public Raycaster2D clicker;

	protected override void OnAdShown () {
		clicker.enabled = false;
	}

	protected override void OnCloseAd () {
		clicker.enabled = true;
	}
}
