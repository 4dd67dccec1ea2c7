/*
 * Base class for UI buttons: RayCaster, Raycaster2D and ButtonOnKey call Click, which subclasses
 * override; the base version does nothing.
 */
using UnityEngine;

public class ButtonClick : MonoBehaviour {

	public virtual void Click () {

	}
}
