/*
 * Opens a store page in a new browser tab by running JavaScript in the hosting web page.
 */
using UnityEngine;

public class ButtonMoreGames : ButtonClick {

	public override void Click () {
		Application.ExternalEval("window.open('https://play.google.com/store/apps/details?id=com.example.games','_blank')");
	}
}
