/*
 * PopUpWin shows the win popup and disables this component.
 */
using UnityEngine;

public class ShowTexture : MonoBehaviour {

	public GameObject popUpWin;

	public void PopUpWin () {
		popUpWin.SetActive(true);
		enabled = false;
	}
}
