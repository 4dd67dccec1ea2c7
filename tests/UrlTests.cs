using Syvotor;
using Xunit;

public class UrlTests
{
	[Fact]
	public void HashesAndOsVersion()
	{
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", UrlBuildUtils.Md5Sum("abc"));
		Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", UrlBuildUtils.Sha1("abc"));
		Assert.Equal(new[] { "iPhone OS", "7.1.2" }, UrlBuildUtils.SplitOSVer("iPhone OS 7.1.2"));
		Assert.Equal(new[] { "Mac OS X 64bit", "10.9.2" }, UrlBuildUtils.SplitOSVer("Mac OS X 10.9.2 64bit"));
	}
}
