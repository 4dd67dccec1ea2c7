using System.Collections.Generic;
using System.Linq;
using System.Text;
using Syvotor;
using UnityEngine;
using Xunit;

public class AdTests
{
	class Banner : DBannerAd
	{
		public List<string> failed = new List<string>();

		protected override void OnAdFailed(string error) { failed.Add(error); }
	}

	static Banner Add(Rect adPos, bool autoRefresh = false, float refresh = 30f)
	{
		Banner banner = new GameObject("TestBanner").AddComponent<Banner>();
		banner.adPos = adPos;
		banner.autoRefresh = autoRefresh;
		banner.refreshAfterSeconds = refresh;
		return banner;
	}

	[Fact]
	public void InterstitialShowsAtRoundEndBlocksTapsAndCloses()
	{
		Host host = Play.Start();
		host.Tap(Play.Ball(true));
		host.Execute("wait 12");
		Assert.Contains(GUI.drawn, d => d.content.EndsWith("creative.png 60x50") && d.rect.width == 320 && d.rect.x == 80);
		Assert.False(Play.Find<Raycaster2D>("Main Camera").enabled);
		foreach (string close in new[] { "click 438 70", "key Escape" })
		{
			Game.instance.banner.LoadAd();
			host.Execute("wait 0.5");
			Assert.Contains(GUI.drawn, d => d.content.EndsWith("creative.png 60x50"));
			host.Execute(close);
			host.Execute("wait 0.1");
			Assert.True(Play.Find<Raycaster2D>("Main Camera").enabled);
			Assert.DoesNotContain(GUI.drawn, d => d.content.Contains("creative"));
		}
	}

	[Fact]
	public void StartUpReadsTablesElseKeepsBuiltIn()
	{
		Play.Menu().Execute("wait 0.5");
		Assert.Equal("http://exchange.adnetwork.example/get_ad?", UrlBuilder.EXCHANGE_URL);
		Assert.Equal(new[] { 468, 320, 300 }, UrlBuilder.GetInstance().bWidths);
		Assert.Equal(new[] { 250, 50 }, UrlBuilder.GetInstance().bHeights[2]);
		Play.Server.answer = u => null;
		try
		{
			int loads = Play.Requests("dmx.adnetwork.example");
			Play.Menu().Execute("wait 0.2");
			Assert.True(UrlBuilder.GetInstance().isReady);
			Assert.Equal(728, UrlBuilder.GetInstance().bWidths[0]);
			Assert.Equal(loads + 1, Play.Requests("dmx.adnetwork.example"));
		}
		finally
		{
			Play.Server.answer = null;
		}
	}

	[Fact]
	public void BannerLoadsSnapsAnimatesAndQueuesImpression()
	{
		int imps = Play.Requests("//imps."), loads = Play.Requests("get_ad?size=468x60");
		Host host = Play.Menu();
		host.Execute("wait 0.5");
		Assert.Equal(loads + 1, Play.Requests("get_ad?size=468x60"));
		Assert.Contains("ad_type=b", Play.Server.received.Last(u => u.Contains("get_ad")));
		Assert.Contains(GUI.drawn, d => d.kind == "Texture" && d.rect.ToString() == "(x:6, y:0, w:468, h:60)" && d.content == "texture 64x10");
		Assert.Equal(imps + 1, Play.Requests("//imps."));
		DBannerAd banner = Play.Find<DBannerAd>("Banner");
		Texture2D first = banner.currentAd.tex;
		host.Execute("wait 0.5");
		Assert.NotSame(first, banner.currentAd.tex);
	}

	[Fact]
	public void ClickOpensUrlAndQueuesPixel()
	{
		Host host = Play.Menu();
		host.Execute("wait 0.5");
		int clicks = Play.Requests("//clicks.");
		string console = Play.Console(() => host.Execute("click 240 30"));
		host.Execute("wait 0.1");
		Assert.Matches("OpenURL: http://www.adnetwork.example/landing\\?ad=\\d+", console);
		Assert.Equal(clicks + 1, Play.Requests("//clicks."));
		Assert.Contains("url=http%3A%2F%2Fwww.adnetwork.example%2Flanding", Play.Server.received.Last(u => u.Contains("//clicks.")));
	}

	[Fact]
	public void BannerRefreshesNoFasterThanFifteenSecondsWithoutDoubling()
	{
		Host host = Play.Start();
		Banner banner = Add(new Rect(0, 0.5f, 0.7f, 0.35f), true, 5f);
		int loads = Play.Requests("get_ad?size=320x50");
		host.Execute("wait 14");
		Assert.Equal(15f, banner.refreshAfterSeconds);
		Assert.Equal(loads + 1, Play.Requests("get_ad?size=320x50"));
		host.Execute("wait 1.5");
		Assert.Equal(loads + 2, Play.Requests("get_ad?size=320x50"));
	}

	[Fact]
	public void PixelsGoOneAtATimeFailedWaitsAndQueueSurvivesQuit()
	{
		Host host = Play.Start();
		PixelMgr pixels = PixelMgr.GetInstance();
		Play.Server.answer = u => null;
		pixels.AddPixelToSend("http://imps.adnetwork.example/pixel.gif?test=1");
		host.Execute("wait 0.2");
		Play.Server.answer = null;
		host.Execute("wait 0.5");
		Assert.Equal(1, Play.Requests("test=1"));
		pixels.AddPixelToSend("http://imps.adnetwork.example/pixel.gif?test=2");
		host.Execute("wait 0.2");
		Assert.Equal(new[] { "test=1", "test=2" }, Play.Server.received.Where(u => u.Contains("test=")).Skip(1).Select(u => u.Split('?')[1]));
		Play.Server.answer = u => null;
		pixels.AddPixelToSend("http://imps.adnetwork.example/pixel.gif?test=3");
		host.Execute("wait 0.2");
		host.Execute("quit");
		Play.Server.answer = null;
		Play.Menu(true).Execute("wait 0.6");
		Assert.Equal(2, Play.Requests("test=3"));
		Assert.Equal(0, PlayerPrefs.GetInt("__DsavedPixelsQty QWERUIOP"));
	}

	[Fact]
	public void LoadFailuresEndInOnAdFailed()
	{
		Host host = Play.Menu();
		host.Execute("wait 0.5");
		Banner banner = Add(new Rect(0, 0.5f, 1f, 0.1f));
		host.Execute("wait 0.1");
		var answers = new (string Key, string Value)[] {
			("www error: 404 Not Found", null),
			("Corrupted ad received", "{\"status\": \"ok\"}"),
			("Corrupted ad received", "not json"),
			("Corrupted ad received", "{\"ads\": []}"),
			("Corrupted ad received", "{\"status\": \"ok\", \"ads\": []}"),
			("Incorrect ad type recieved, ad load failed", "{\"status\": \"ok\", \"ads\": [{\"type\": \"video\"}]}"),
			("Received empty ad, ad load failed", "{\"status\": \"ok\", \"ads\": [{\"type\": \"image\"}]}"),
			("Gif error: corrupted file", "{\"status\": \"ok\", \"ads\": [{\"type\": \"Image\", \"creative_url\": \"http://cdn.x/a.gif\", \"click_url\": \"c\"}]}")
		};
		foreach (var pair in answers)
		{
			Play.Server.answer = u => u.Host == "cdn.x" ? Encoding.ASCII.GetBytes("GIF89a garbage") : pair.Value == null ? null : Encoding.UTF8.GetBytes(pair.Value);
			banner.LoadAd();
			host.Execute("wait 0.2");
		}
		Play.Server.answer = null;
		Application.internetReachability = NetworkReachability.NotReachable;
		banner.LoadAd();
		host.Execute("wait 0.1");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		banner.publisherId = "";
		banner.LoadAd();
		host.Execute("wait 0.2");
		banner.adPos = new Rect(0.5f, 0, 0.6f, 0.1f);
		banner.LoadAd();
		banner.adPos = new Rect(0, 0, 0.1f, 0.02f);
		banner.LoadAd();
		Assert.Equal(answers.Select(a => a.Key).Concat(new[] { "No connection available", "Ad status not ok, no publisher id", "Ad space outside the screen", "Ad space too small" }), banner.failed);
	}

	[Fact]
	public void ShowAdScalesOverOneAndAHalfAndAligns()
	{
		Host host = Play.Start();
		Banner banner = Add(new Rect(0, 0, 1, 0.25f));
		host.Execute("wait 0.1");
		banner.currentAd = new Advertisement("{}", "c", "i", new Vector2(160, 50), new Texture2D(1, 1), "", "");
		banner.adAlignment = AdAlignment.TopCenter;
		banner.ShowAd();
		Assert.Equal("(x:0, y:0, w:480, h:150)", banner.finalAdPos.ToString());
		string[] positions = new string[9];
		for (int i = 0; i < positions.Length; i++)
		{
			banner.adAlignment = (AdAlignment)i;
			banner.currentAd = new Advertisement("{}", "c", "i", new Vector2(400, 150), new Texture2D(1, 1), "", "");
			banner.ShowAd();
			positions[i] = banner.finalAdPos.x + "," + banner.finalAdPos.y;
		}
		Assert.Equal(new[] { "0,0", "40,0", "80,0", "0,25", "40,25", "80,25", "0,50", "40,50", "80,50" }, positions);
	}
}
