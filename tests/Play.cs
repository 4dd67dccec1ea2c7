using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the example host as a new start of the program and finds what the tests tap.
/// </summary>
static class Play
{
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "tests-playerprefs-" + Environment.ProcessId + ".json");

	/// <summary>
	/// The ad network's stand-in on a free loopback port, reached as the proxy.
	/// </summary>
	public static readonly AdNetworkServer Server = AdNetworkServer.Start(0);

	static Play() { Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.port); }

	public static int Requests(string part) { lock (Server.received) return Server.received.Count(u => u.Contains(part)); }

	public static Host Start(bool keepPrefs = false, string scene = "game")
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		if (!keepPrefs) File.Delete(prefs);
		return new Host(1, scene);
	}

	public static Host Menu(bool keepPrefs = false) { return Start(keepPrefs, "menu"); }

	/// <summary>
	/// What the action wrote on the console.
	/// </summary>
	public static string Console(Action action)
	{
		TextWriter old = System.Console.Out;
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			System.Console.SetOut(old);
		}
		return output.ToString();
	}

	public static T Find<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }

	public static string Text(string name) { return Find<TextMesh>(name).text; }

	static bool Covered(Ball b) { return BallsManager.ballsSuperActive.Any(s => s.transform.parent == b.transform); }

	/// <summary>
	/// An active ball that can be tapped and has (or lacks) the target colour.
	/// </summary>
	public static Ball Ball(bool matching)
	{
		return BallsManager.ballsActive.FirstOrDefault(b => !b.isVibrating && !Covered(b) && b.animation.isPlaying == false
			&& (b.renderer.sharedMaterial.color == GreatBall.actualMaterial.color) == matching);
	}

	/// <summary>
	/// A super ball is tapped through the ball it sits on, as it is hit first.
	/// </summary>
	public static void Tap(this Host host, Component c) { host.Execute("tap " + (c is SuperBall ? c.transform.parent.name : c.name)); }

	/// <summary>
	/// Taps matches, super balls first, until the round ends.
	/// </summary>
	public static void ToTheEnd(Host host)
	{
		for (int i = 0; i < 20000 && !global::Game.over; i++)
		{
			Component next = BallsManager.ballsSuperActive.FirstOrDefault(s => s.renderer.sharedMaterial.color == GreatBall.actualMaterial.color);
			if (next == null) next = Ball(true);
			if (next != null) host.Tap(next);
			else host.Frames(Host.Step);
		}
	}
}
