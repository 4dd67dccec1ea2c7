/*
 * Spins the object around an axis that keeps drifting. Every timerCap seconds a new random unit
 * direction is picked, and the current axis eases toward it at lerpSpeed.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	
	public float timerCap, rotationSpeed, lerpSpeed;
	private float timer;
	private Vector3 toDir, actualDir;

	// Use this for initialization
	void Start () {
		toDir = actualDir = Random.onUnitSphere;
	}
	
	// Update is called once per frame
	void Update () {
		// timer starts at 0, so a new direction is drawn on the very first frame.
		timer -= Time.deltaTime;

		if (timer <= 0) {
			toDir = Random.onUnitSphere;
			timer = timerCap;
		}
		actualDir = Vector3.Lerp(actualDir, toDir, lerpSpeed*Time.deltaTime);
		// Normalizing keeps the spin at rotationSpeed degrees per second, even though the blended
		// direction gets shorter partway through a change.
		transform.Rotate(actualDir.normalized * rotationSpeed * Time.deltaTime);
	}
}
