using UnityEngine;

public class PositionOnScreen : MonoBehaviour {
	public Vector3 offset;
	public bool always;
	Vector3 vert;
	public Camera cam;
	bool work = false;

	// Use this for initialization
	void Start () {
		if (!cam) {
			cam = Camera.main;
		}
	}
	
	// Update is called once per frame
	public void Update () {
		// Skips the first frame before converting, then places once unless always is set.
		if (!work) {
			work = true;
			return;
		}

		// offset x and y are screen fractions, e.g. 0.5, 0.5 is the centre.
		vert = cam.ScreenToWorldPoint(new Vector3(Screen.width*offset.x, Screen.height*offset.y, 0));
		vert.z = offset.z;
		transform.position = vert;

		if (!always) enabled = false;
	}
}
