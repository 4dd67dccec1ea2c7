/*
 * Tests URL helpers against fixed inputs: digests, splitting OS strings, device type from the
 * model, and the ad request URL with its first-launch flag. The flag lives in the prefs file that
 * Play keeps across starts. Further tests cover link and image extraction from HTML and scaling a
 * screen area to pixels.
 */
using System.IO;
using System.Text.RegularExpressions;
using Mono.Xml;
using Syvotor;
using UnityEngine;
using Xunit;

public class UrlTests
{
	[Fact]
	public void HashesDeviceAndOsVersion()
	{
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", UrlBuildUtils.Md5Sum("abc"));
		Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", UrlBuildUtils.Sha1("abc"));
		Assert.Equal(new[] { "iPhone OS", "7.1.2" }, UrlBuildUtils.SplitOSVer("iPhone OS 7.1.2"));
		// A trailing "64bit" moves to the end of the name, while the version is cut from the
		// numbers.
		Assert.Equal(new[] { "Mac OS X 64bit", "10.9.2" }, UrlBuildUtils.SplitOSVer("Mac OS X 10.9.2 64bit"));
		Assert.Equal(new[] { "Mac OS X", "10.9" }, UrlBuildUtils.SplitOSVer("Mac OS X10.9"));
		Assert.Equal(new[] { "Windows 7 Service Pack 1 64bit", "6.1.7601" }, UrlBuildUtils.SplitOSVer("Windows 7 Service Pack 1 (6.1.7601) 64bit"));
		// The model is static and shared with later tests, so it is saved here and restored after
		// the loop.
		string model = SystemInfo.deviceModel;
		string[] types = new string[3];
		foreach (var (i, device) in new[] { (0, "iPhone6,2"), (1, "iPad4,1"), (2, "Nexus 5") })
		{
			SystemInfo.deviceModel = device;
			types[i] = UrlBuildUtils.GetDevType();
		}
		SystemInfo.deviceModel = model;
		Assert.Equal(new[] { "smartphone", "tablet", "other" }, types);
	}

	[Fact]
	public void BuildUrlParametersAndFirstLaunch()
	{
		// Play.Start deletes the prefs file first, so this run counts as a first launch.
		Play.Start();
		UrlBuilder builder = UrlBuilder.GetInstance("pub");
		string first = builder.BuildUrl("pub", new Vector2(320, 50), Gender.Female, 30, "b");
		Assert.StartsWith("size=320x50&id=pub&orientation=v&devtime=", first);
		Assert.Contains("&age=30&ad_type=b&gender=f&firstlaunch=true&start_time=", first);
		Assert.Contains("&md5udid=" + UrlBuildUtils.Md5Sum(SystemInfo.deviceUniqueIdentifier), first);
		// start_time may be negative, so its pattern allows a minus sign.
		long devtime = long.Parse(Regex.Match(first, "devtime=(\\d+)").Groups[1].Value), start = long.Parse(Regex.Match(first, "start_time=(-?\\d+)").Groups[1].Value);
		Assert.InRange(devtime - start, 0, 1000);
		// With a zero size and age -1, size, age and ad_type are dropped, so id comes first.
		string other = builder.BuildUrl("pub", Vector2.zero, Gender.Male, -1);
		Assert.StartsWith("id=pub&", other);
		Assert.DoesNotContain("age=", other);
		Assert.DoesNotContain("ad_type", other);
		Assert.Contains("&gender=m&firstlaunch=true", other);
		Assert.DoesNotContain("gender", builder.BuildUrl("pub", Vector2.zero, Gender.Unknown, -1));
		Engine.Quit();
		// The prefs file is kept this time, so this second start omits firstlaunch.
		Play.Start(true);
		Assert.DoesNotContain("firstlaunch", UrlBuilder.GetInstance("pub").BuildUrl("pub", Vector2.zero, Gender.Unknown, -1));
	}

	[Fact]
	public void HtmlFragmentGivesLinkAndImage()
	{
		DSmallXMLHandler handler = new DSmallXMLHandler();
		// Only the image inside the link counts as the creative; the images before and after it
		// are ignored.
		new SmallXmlParser().Parse(new StringReader("<div><img src=\"logo.png\"/><a href=\"http://click.example/x\"><img src=\"http://cdn.example/ad.gif\"/></a><img src=\"after.png\"/></div>"), handler);
		Assert.Equal("http://click.example/x", handler.click_url);
		Assert.Equal("http://cdn.example/ad.gif", handler.creative_url);
	}

	[Fact]
	public void ScreenAreaDrawsAtScaledRect()
	{
		Engine.Reset();
		TestScreenArea area = new GameObject("Area").AddComponent<TestScreenArea>();
		area.screenArea = new Rect(0.5f, 0.25f, 0.5f, 0.5f);
		area.tex = new Texture2D(4, 4) { name = "tex" };
		Engine.Frame(0.1f);
		// The rect fractions scale to a 480x800 screen: x 0.5·480=240, y 0.25·800=200, w 240, h
		// 0.5·800=400.
		Assert.Equal("(x:240, y:200, w:240, h:400) tex 4x4", GUI.drawn[0].rect + " " + GUI.drawn[0].content);
	}
}
