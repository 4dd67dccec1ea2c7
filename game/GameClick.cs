/*
 * Base class for in-game clickables; RayCaster calls Click only while the game is not over.
 */
using UnityEngine;

public class GameClick : MonoBehaviour {

	public virtual void Click () {
		// vacio    
	}
}
