/*
 * Draws a texture, in edit mode too, over a screen rectangle given as fractions of screen size.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TestScreenArea : MonoBehaviour
{
	public Rect screenArea;

	public Texture2D tex;

	void OnGUI()
	{
		// Example: x 0.5 on a 1920-pixel-wide screen starts at 960.
		Rect actual_rect = new Rect(screenArea.x * Screen.width, screenArea.y * Screen.height, screenArea.width * Screen.width, screenArea.height * Screen.height);
		GUI.DrawTexture(actual_rect, tex);
	}
}
