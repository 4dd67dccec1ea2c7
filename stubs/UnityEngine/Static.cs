// Stand-in for the engine's static services: Time, Input, Screen, Application, SystemInfo,
// Debug, Random, PlayerPrefs and Resources. Values such as the screen size are set by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		P = 112
	}

	public struct LocationInfo
	{
		public float latitude, longitude, horizontalAccuracy;
		public double timestamp;
	}

	public class LocationService
	{
		public bool isEnabledByUser { get { return false; } }
		public LocationInfo lastData { get { return new LocationInfo(); } }
	}

	public static class Input
	{
		internal static bool mouseDown;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		/// <summary>
		/// Screen pixels, origin bottom-left.
		/// </summary>
		public static Vector3 mousePosition { get; internal set; }
		public static LocationService location { get; } = new LocationService();

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public static class Screen
	{
		public static int width { get; set; } = 480;
		public static int height { get; set; } = 800;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum RuntimePlatform
	{
		LinuxPlayer = 13
	}

	/// <summary>
	/// There is no browser, web page or renderer here: OpenURL, ExternalEval and
	/// CaptureScreenshot say on the console what they were given.
	/// </summary>
	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string unityVersion { get { return "stand-in"; } }

		/// <summary>
		/// The scene changes at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }

		public static void Quit() { Engine.Quit(); }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }

		/// <summary>
		/// Writes a blank placeholder image of that name in the current folder.
		/// </summary>
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, new byte[0]);
			Debug.Log("CaptureScreenshot: " + filename);
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "PC";
		public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
		public static string deviceUniqueIdentifier { get; set; } = Environment.MachineName;
		public static bool supportsLocationService { get { return false; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		/// <summary>
		/// The upper bound is excluded; an empty range gives min.
		/// </summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		/// <summary>
		/// Both bounds are included.
		/// </summary>
		public static float Range(float min, float max) { return min + random.Next(0, 16777217) / 16777216f * (max - min); }

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.magnitude < 1e-3f || v.magnitude > 1f);
				return v.normalized;
			}
		}
	}

	/// <summary>
	/// Kept in a JSON file named by the PLAYERPREFS_FILE setting (playerprefs.json in the current
	/// folder by default), written by Save and on quit.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		static string path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json"; } }

		internal static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
			{
				values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : (object)pair.Value.GetString();
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(values)); }
	}

	public static class Resources
	{
		/// <summary>
		/// The game's art is not here: a texture comes back as a blank placeholder of that name.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Texture2D)) return new Texture2D(32, 32) { name = path } as T;
			return null;
		}
	}
}
