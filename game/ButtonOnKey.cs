/*
 * Clicks every listed button when key is pressed, so on-screen buttons can also be used from the
 * keyboard.
 */
using UnityEngine;

public class ButtonOnKey : MonoBehaviour {

	public ButtonClick[] buttons;
	public KeyCode key;

	void Update () {
		if (Input.GetKeyDown(key)) {
			for (byte b = 0; b < buttons.Length; b++) {
				buttons[b].Click();
			}
		}
	}
}
