// Stand-in for the engine's WWW: a real HTTP GET on its own thread through HttpClient, which
// honours the standard http_proxy setting. Each frame of the stand-in engine begins by waiting
// (at most ten seconds) for the requests in flight, so a run takes the same frames every time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static HttpClient client;
		static List<WWW> inFlight = new List<WWW>();

		Task request;
		byte[] data = new byte[0];
		string failure;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			if (client == null) client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
			request = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = await client.GetAsync(url);
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
			});
			lock (inFlight) inFlight.Add(this);
		}

		public bool isDone { get { return request.IsCompleted; } }

		/// <summary>
		/// Null on success, else the status or the exception's text.
		/// </summary>
		public string error { get { return isDone ? failure : null; } }

		public byte[] bytes { get { return isDone ? data : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>
		/// The PNG or JPEG download decoded; what can't be decoded gives a blank 8x8 texture.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				ImageResult image;
				try
				{
					image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
				}
				catch (Exception)
				{
					return new Texture2D(8, 8) { name = url };
				}
				Texture2D tex = new Texture2D(image.Width, image.Height) { name = url };
				Color32[] pixels = new Color32[image.Width * image.Height];
				for (int i = 0; i < pixels.Length; i++)
				{
					int row = image.Height - 1 - i / image.Width, source = (row * image.Width + i % image.Width) * 4;
					pixels[i] = new Color32(image.Data[source], image.Data[source + 1], image.Data[source + 2], image.Data[source + 3]);
				}
				tex.SetPixels32(pixels);
				return tex;
			}
		}

		public void Dispose() { }

		/// <summary>
		/// Form-style escaping: a space becomes '+', other reserved bytes %XX.
		/// </summary>
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		internal static void WaitForAll()
		{
			WWW[] pending;
			lock (inFlight)
			{
				pending = inFlight.ToArray();
				inFlight.Clear();
			}
			Task.WaitAll(pending.Select(w => w.request).ToArray(), TimeSpan.FromSeconds(10));
		}
	}
}
