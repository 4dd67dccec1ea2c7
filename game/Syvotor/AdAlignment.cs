namespace Syvotor
{
	/// <summary>
	/// Where an ad is placed inside its ad space; see DBaseAd.AlignAd.
	/// </summary>
	public enum AdAlignment
	{
		FullScreen,
		TopCenter,
		TopRight,
		CenterLeft,
		Center,
		CenterRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
}
