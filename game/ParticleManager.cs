/*
 * Queues particle bursts requested through the static emit method and plays one burst per frame
 * from a single particle system. For each burst it moves the system to the requested position and
 * sets its color. Bursts are 40 particles in scene index 0 and 20 in other scenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour {

	private static List<part> toEmit;
	public ParticleSystem particle;

	void Start () {
		// emit adds to this list, so it must not be called before Start has created it.
		toEmit = new List<part>();
	}

	void Update () {
		if (toEmit.Count > 0) {
			particle.transform.position = toEmit[0].pos;
			particle.startColor = toEmit[0].col;
			if (Application.loadedLevel == 0) particle.Emit(40);
			else particle.Emit(20);
			toEmit.RemoveAt(0);
		}
	}

	public static void emit (Color color, Vector3 position) {
		toEmit.Add(new part(position, color));
	}
}

/// <summary>
/// Position and color of one queued burst.
/// </summary>
class part {
	public Vector3 pos;
	public Color col;

	public part (Vector3 position, Color color) {
		pos = position;
		col = color;
	}
}
