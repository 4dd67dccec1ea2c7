/*
 * Sets the renderer's sorting order within its sorting layer to the value of layer, once at start.
 */
using UnityEngine;

public class ChangeSortingLayer : MonoBehaviour {

	public int layer;

	void Start () {
		renderer.sortingOrder = layer;
	}
}
