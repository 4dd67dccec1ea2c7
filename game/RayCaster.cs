/*
 * On a left click, casts a 3D ray from the main camera and calls Click on the hit object's
 * ButtonClick or GameClick component, chosen by its tag.
 */
using UnityEngine;

public class RayCaster : MonoBehaviour {
	
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				if (hit.transform.tag.Equals("ButtonClick")) {
					hit.transform.GetComponent<ButtonClick>().Click();
					
				}
				// Buttons still respond after the game is over; only in-game objects are ignored.
				if (Game.over) return;

				if (hit.transform.tag.Equals("GameClick")) {
					hit.transform.GetComponent<GameClick>().Click();
				}
			}	
		}
	}
}
