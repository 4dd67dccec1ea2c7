/*
 * On a left click, uses this object's camera to find the 2D collider under the pointer and clicks
 * it if it is tagged ButtonClick.
 */
using UnityEngine;

public class Raycaster2D : MonoBehaviour
{
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Collider2D c = Physics2D.OverlapPoint(camera.ScreenToWorldPoint(Input.mousePosition));

			if (c != null && c.tag.Equals("ButtonClick")) {
				c.transform.GetComponent<ButtonClick>().Click();
			}
		}
	}
}
