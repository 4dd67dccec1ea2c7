using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
	/// <summary>
	/// Static so screenshot names keep counting across scenes.
	/// </summary>
	static public int count = 0;
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.P)) {
			Application.CaptureScreenshot ("Image"+count+".jpg");
			count++;
		}
	}
}
