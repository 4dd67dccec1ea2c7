// Stand-in for the analytics plug-in the game starts on load: it records that tracking started
// and says so on the console; nothing is sent anywhere.
public class AndroidGoogleAnalytics
{
	public static AndroidGoogleAnalytics instance = new AndroidGoogleAnalytics();

	public bool tracking { get; private set; }

	public void StartTracking()
	{
		tracking = true;
		System.Console.WriteLine("Analytics: tracking started");
	}
}
