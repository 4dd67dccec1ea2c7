/*
 * Spins the object around its local up axis at speed degrees per second.
 */
using UnityEngine;

public class RotateLines : MonoBehaviour {

	public float speed;

	void Update () {
		transform.Rotate(Vector3.up * speed * Time.deltaTime);
	}
}
