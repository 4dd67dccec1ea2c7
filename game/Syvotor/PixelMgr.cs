using UnityEngine;
using System.Collections.Generic;

namespace Syvotor
{
	/// <summary>
	/// Queues tracking pixel URLs and sends them one at a time; unsent URLs are written to
	/// PlayerPrefs on quit or destroy and reloaded on the next Start.
	/// </summary>
	public class PixelMgr : MonoBehaviour
	{

		private const string PIXEL_QTY_PREFS_KEY = "__DsavedPixelsQty QWERUIOP";
		private const string PIXEL_URL_PREFS_KEY = "__DsavedPixelsURL QWERUIOP N:";

		private static PixelMgr instance = null;
		private List<string> pixelsToSend;
		private WWW www = null;

		/**
		 * Gets the instance (creates one if it doesn't exist)
		 */
		public static PixelMgr GetInstance()
		{
			if (instance == null)
			{
				GameObject go = new GameObject("Pixel manager");
				go.AddComponent<PixelMgr>();

				instance = go.GetComponent<PixelMgr>();
				DontDestroyOnLoad(go);
			}

			return instance;
		}

		/**
		 * Sends the specified pixel url later
		 */
		public void AddPixelToSend(string pixel_url)
		{
			pixelsToSend.Add(pixel_url);
			// Re-enabling resumes Update, which disables itself whenever the queue is empty or a
			// send fails.
			enabled = true;
		}

		/**
		 * Initializes the pixel manager and prepares it for pixel-sending
		 */
		void Awake()
		{
			pixelsToSend = new List<string>();
		}

		/**
		 * Checks for extra pixels to send
		 */
		void Start()
		{
			int numPixels = PlayerPrefs.GetInt(PIXEL_QTY_PREFS_KEY, 0);
			for (int i = 0; i < numPixels; ++i)
			{
				// Each saved URL key is deleted as it is read, so a crash before the next save
				// never replays the same pixel twice.
				pixelsToSend.Add(PlayerPrefs.GetString(PIXEL_URL_PREFS_KEY + i));
				PlayerPrefs.DeleteKey(PIXEL_URL_PREFS_KEY + i);
			}
			// The count goes too, so a crash before the next save leaves no count without URLs.
			PlayerPrefs.DeleteKey(PIXEL_QTY_PREFS_KEY);

			if (pixelsToSend.Count > 0)
			{
				enabled = true;
			}
			else
			{
				enabled = false;
			}

			PlayerPrefs.Save();
		}

		/**
		 * Checks for new pixels to pass and tries to send them
		 */
		void Update()
		{
			// Send pixel now
			if (www != null)
			{
				if (!www.isDone)
				{
					return;
				}

				// We've sent the image correctly
				if (www.error == null)
				{
					// Send next pixel
					www = null;
				}
				else
				{
					// Something went wrong: add it again
					// to our list
					pixelsToSend.Add(www.url);
					// The failed URL goes to the back of the queue and sending pauses until
					// another AddPixelToSend re-enables the component.
					enabled = false;

					www.Dispose();
					www = null;
					return;
				}
			}

			// Send next pixel
			if (pixelsToSend.Count > 0)
			{
				// Only one request is in flight; the queue head is removed as soon as its request
				// starts.
				www = new WWW(pixelsToSend[0]);
				pixelsToSend.RemoveAt(0);
			}
			else
			{
				enabled = false;
			}
		}

		/**
		 * Ends the pixel context
		 */
		void OnDestroy()
		{
			EndPixelMgr();
		}

		/**
		 * Gracefully ends the app
		 */
		void OnApplicationQuit()
		{
			EndPixelMgr();
		}

		/**
		 * Ends the pixel manager
		 */
		void EndPixelMgr()
		{
			// Clearing instance first makes the second of OnApplicationQuit and OnDestroy a no-op,
			// so the queue is saved once.
			if (instance != null)
			{
				instance = null;

				// We haven't ended sending them yet
				if (www != null && !www.isDone)
				{
					pixelsToSend.Add(www.url);
					www.Dispose();
					www = null;
				}

				int i = 0;
				foreach (string url in pixelsToSend)
				{
					PlayerPrefs.SetString(PIXEL_URL_PREFS_KEY + i, url);
					++i;
				}
				// The count is written after the URLs so Start reads exactly indices 0 to i-1.
				PlayerPrefs.SetInt(PIXEL_QTY_PREFS_KEY, i);
				PlayerPrefs.Save();
			}
		}
	}
}
