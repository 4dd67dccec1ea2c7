using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The example host: does the engine's part for the game's scripts. It builds the scenes in code
/// (Scenes.cs), runs frames at a fixed step on a phone's portrait screen and takes commands, one
/// a line: tap NAME, click X Y (GUI coordinates, origin top-left), key NAME, wait SECONDS, show,
/// quit.
/// </summary>
public class Host
{
	public const float Step = 1f / 30f;

	public Host(int seed, string scene = "menu")
	{
		Engine.Reset(typeof(Game).Assembly);
		UnityEngine.Random.InitState(seed);
		Screen.width = 480;
		Screen.height = 800;
		Engine.AddScene("menu", Scenes.Menu);
		Engine.AddScene("game", Scenes.Game);
		Engine.LoadScene(scene);
		Engine.Frame(Step);
	}

	static void Main(string[] args)
	{
		// The ad network's stand-in on this machine; every address the SDK names reaches it as the proxy.
		int port = int.Parse(Environment.GetEnvironmentVariable("ADNETWORK_PORT") ?? "8089");
		AdNetworkServer.Start(port);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		Host host = new Host(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
		Console.WriteLine("Commands: tap NAME, click X Y, key NAME, wait SECONDS, show, quit");
		string line;
		while (!Engine.quitting && (line = Console.ReadLine()) != null)
		{
			host.Execute(line);
		}
		Engine.Quit();
	}

	public void Frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Step) && !Engine.quitting; i++) Engine.Frame(Step);
	}

	public void Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float x, y;
		KeyCode key;
		if (words.Length == 2 && words[0] == "tap" && GameObject.Find(words[1]) != null)
		{
			Engine.Click(Camera.main.WorldToScreenPoint(GameObject.Find(words[1]).transform.position));
			Engine.Frame(Step);
		}
		else if (words.Length == 3 && words[0] == "click" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			Engine.Click(new Vector3(x, Screen.height - y, 0));
			Engine.Frame(Step);
		}
		else if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], true, out key))
		{
			Engine.Press(key);
			Engine.Frame(Step);
		}
		else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
		{
			Frames(x);
		}
		else if (line.Trim() == "show")
		{
			Console.Write(Show());
		}
		else if (line.Trim() == "quit")
		{
			Engine.Quit();
		}
		else
		{
			Console.WriteLine("? " + line.Trim() + " (tap NAME, click X Y, key NAME, wait SECONDS, show, quit)");
		}
	}

	/// <summary>
	/// Each active object that shows something, at its screen point: its colour, text or sprite;
	/// then what the last OnGUI pass drew.
	/// </summary>
	public static string Show()
	{
		var screen = new System.Text.StringBuilder("-- scene " + Application.loadedLevelName + ", " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s\n");
		Camera cam = Camera.main;
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			Renderer r = go.GetComponent<Renderer>();
			TextMesh t = go.GetComponent<TextMesh>();
			string look = t != null ? "\"" + t.text.Replace("\n", "\\n") + "\"" : null;
			if (r != null && r.enabled) look = r is SpriteRenderer s && s.sprite != null ? "sprite " + s.sprite.name : r.sharedMaterial != null ? r.sharedMaterial.name : look;
			if (look == null) continue;
			Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : Vector3.zero;
			Transform parent = go.transform.parent;
			string on = parent != null && parent.GetComponent<Renderer>() != null ? " on " + parent.name : "";
			screen.AppendFormat(CultureInfo.InvariantCulture, "{0}{1} ({2:0},{3:0}) {4}{5}\n", go.name, on, p.x, p.y, look, go.transform.lossyScale.x == 0 ? " (scaled to nothing)" : "");
		}
		foreach (GUI.Drawn d in GUI.drawn) screen.AppendFormat("GUI {0} {1} {2}\n", d.kind, d.rect, d.content);
		return screen.ToString();
	}
}
