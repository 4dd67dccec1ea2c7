using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MusicAndSoundTogglesAreSavedAndReadOnNextStart()
	{
		Host host = Play.Menu();
		host.Execute("tap ButtonOptions");
		host.Execute("tap ButtonMusic");
		Assert.Equal("ButtonMusic off", Play.Find<SpriteRenderer>("ButtonMusic").sprite.name);
		Assert.False(MusicAndSoundConfig.music);
		Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
		host.Execute("wait 0.1");
		Assert.False(Play.Find<AudioSource>("Music").isPlaying);
		host.Execute("tap ButtonSound");
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		Assert.DoesNotContain("plays once", Play.Console(() => host.Execute("tap ButtonBack")));
		host.Execute("quit");
		Play.Menu(true).Execute("wait 0.1");
		Assert.False(MusicAndSoundConfig.music);
		Assert.False(MusicAndSoundConfig.sound);
	}

	[Fact]
	public void PlayChangesSceneAfterFadeAndCopiesDestroyThemselves()
	{
		Host host = Play.Menu();
		host.Execute("tap ButtonPlay");
		Assert.False(Play.Find<Animator>("Fade").GetBool("fadein"));
		Assert.Equal("menu", Application.loadedLevelName);
		host.Execute("wait 0.6");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Single(Engine.Objects, o => o.GetComponent<MusicAndSoundConfig>() != null);
		Assert.Single(Engine.Objects, o => o.GetComponent<SoundPlayer>() != null);
	}

	[Fact]
	public void PopUpsOpenAndExitQuitsInsteadOfLoading()
	{
		Host host = Play.Menu();
		host.Execute("tap ButtonOptions");
		Assert.Null(GameObject.Find("MainPanel"));
		host.Execute("tap ButtonBack");
		Assert.Null(GameObject.Find("OptionsPanel"));
		host.Execute("tap ButtonExit");
		Assert.NotNull(GameObject.Find("PopUpExit"));
		Assert.NotNull(GameObject.Find("MainPanel"));
		host.Execute("tap ButtonQuit");
		host.Execute("wait 0.6");
		Assert.True(Engine.quitting);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void RatePromptEveryThirdVisitUntilRatedOrNever()
	{
		foreach (string stop in new[] { "ButtonRateNow", "ButtonNever" })
		{
			Host host = Play.Menu();
			bool[] shown = new bool[9];
			string console = "";
			for (int visit = 0; visit < shown.Length; visit++)
			{
				if (visit > 0) Engine.LoadScene("menu");
				host.Execute("wait 0.1");
				shown[visit] = GameObject.Find("PopUpRate") != null;
				if (shown[visit]) console += Play.Console(() => host.Execute("tap " + (visit < 3 ? "ButtonLater" : stop)));
			}
			Assert.Equal(new[] { false, false, true, false, false, true, false, false, false }, shown);
			Assert.Equal(-1, PlayerPrefs.GetInt("menuTimes"));
			Assert.Equal(stop == "ButtonRateNow", console.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.colourballs"));
		}
	}

	[Fact]
	public void MoreGamesAnalyticsScreenshotsAndPlacement()
	{
		Host host = null;
		Assert.Contains("Analytics: tracking started", Play.Console(() => host = Play.Menu()));
		host.Execute("wait 0.1");
		Assert.Contains("ExternalEval: window.open('https://play.google.com", Play.Console(() => host.Execute("tap ButtonMoreGames")));
		Vector3 more = Camera.main.WorldToScreenPoint(GameObject.Find("ButtonMoreGames").transform.position);
		Assert.Equal(new[] { 72.0, 80.0 }, new[] { System.Math.Round(more.x), System.Math.Round(more.y) });
		Assert.Equal(3, Play.Find<Renderer>("Logo").sortingOrder);
		host.Execute("key P");
		host.Execute("tap ButtonPlay");
		host.Execute("wait 0.6");
		host.Execute("key P");
		Assert.True(File.Exists("Image0.jpg") && File.Exists("Image1.jpg"));
		File.Delete("Image0.jpg");
		File.Delete("Image1.jpg");
	}

	[Fact]
	public void DebugOverlayCountsRotatesAndDeletesPrefs()
	{
		Host host = Play.Start();
		Assert.Contains(GUI.drawn, d => d.content == "Active: 62");
		Assert.Contains(GUI.drawn, d => d.content == "Sum: 66");
		host.Execute("click 410 265");
		Assert.True(Play.Find<Rotate>("Balls").enabled);
		Assert.True(Play.Find<RotateLines>("Lines1").enabled);
		PlayerPrefs.SetInt("Score", 5);
		host.Execute("click 410 295");
		Assert.Equal(0, PlayerPrefs.GetInt("Score"));
	}

	[Fact]
	public void RetryStartsAFreshRoundKeepingTheBest()
	{
		Host host = Play.Start();
		host.Tap(Play.Ball(true));
		host.Execute("wait 12");
		host.Execute("click 438 70");
		host.Execute("tap ButtonRetry");
		host.Execute("wait 0.6");
		Assert.False(Game.over);
		Assert.Equal(62, BallsManager.ballsActive.Count);
		Assert.Empty(BallsManager.ballsInactive);
		Assert.Equal(0, Score.score);
		Assert.Equal("10.00", Play.Text("TimerText"));
		Assert.Equal(20, PlayerPrefs.GetInt("Score"));
	}
}
