using UnityEngine;

namespace Syvotor
{
	/// <summary>
	/// Singleton that builds the query strings for init, ad requests and tracking pixels, and holds
	/// the supported size tables.
	/// </summary>
	public class UrlBuilder : MonoBehaviour
	{
		/**
		 * The version of the sdk
		 */
		private const string SDK_VERSION = "1.3.0";
		
		internal static string EXCHANGE_URL = "http://dmx.adnetwork.example/?";
		private const string ROUTER_URL = "http://ad.adnetwork.example:2000/get_sizes?";
		
		private const string IMPRESSION_PIXEL_BASE_URL = "http://imps.adnetwork.example/pixel.gif?";
		private const string CLICK_PIXEL_BASE_URL = "http://clicks.adnetwork.example/pixel.gif?";

		private const string PREFS_FIRST_RUN_KEY = "firstTimeAd QWERUIOP";
		
		/**
		 * The singleton instance
		 */
		private static UrlBuilder instance;
		
		/**
		 * Holds the arrays of banner sizes (always consequent)
		 */
		internal int[] bWidths;
		internal int[][] bHeights;
		
		/**
		 * Holds the arrays of interstitial sizes (always consequent)
		 */
		internal int[] iWidths;
		internal int[][] iHeights;
		
		/**
		 * Flags whether this url builder is initialized or not
		 */
		internal bool isReady = false;
		
		/**
		 * Whether this is the first launch of the app (-1 until read)
		 */
		private int firstTime = -1;
		
		/**
		 * Holds the constant params of the URL (after the first execution)
		 */
		private string constantParams = string.Empty;
		
		/**
		 * Holds the id of this app
		 */
		private string id = string.Empty;

		/**
		 * Gets the singleton instance and sets the id
		 */
		public static UrlBuilder GetInstance(string id)
		{
			// Every call with an id overwrites the stored id, so the latest caller's id wins.
			if (instance == null)
			{
				GameObject go = new GameObject("D'Ad SDK Master object");
				DontDestroyOnLoad(go);
				
				go.AddComponent<UrlBuilder>();
				instance = go.GetComponent<UrlBuilder>();
			}
			
			instance.id = id;
			return instance;
		}

		public static UrlBuilder GetInstance()
		{
			return instance;
		}
		
		/**
		 * Initializes the url arrays and the D'Initializer
		 */
		void Start()
		{
			InitArrays();
			
			GameObject go = new GameObject("D'Initializer");
			go.AddComponent<DInitializer>();
			// The initializer receives the id current at Start; later id changes do not reach it.
			go.GetComponent<DInitializer>().id = this.id;
		}
		
		/**
		 * Ends everything up
		 */
		void OnApplicationQuit()
		{
			instance = null;
		}

		/**
		 * Builds and returns the router url
		 */
		public static string BuildInitUrl(string id)
		{
			// Zero size and age -1 leave size and age out of the query, and no ad_type is sent.
			return ROUTER_URL+GetInstance(id).BuildUrl(id,Vector2.zero,Gender.Unknown,-1);
		}
		
		/**
		 * Returns the url of the exchange based on the
		 * given parameters
		 */
		public static string BuildExchangeUrl(string id, Vector2 adSize, Gender gender, int age, bool isBanner)
		{
			return EXCHANGE_URL + GetInstance(id).BuildUrl(id, adSize, gender, age, isBanner ? "b" : "i");
		}
		
		/**
		 * Builds and returns the proper display pixel
		 */
		public static string BuildImpressionPixelUrl(string baseUrl, string id, Vector2 adSize, string json, Gender gender, int age)
		{
			if (baseUrl == null || baseUrl == string.Empty)
			{
				baseUrl = IMPRESSION_PIXEL_BASE_URL;
			}

			return baseUrl + GetInstance(id).BuildUrl(id, adSize, gender, age)
					+ "&json="+WWW.EscapeURL(json);
		}

		/**
		 * Builds and returns the proper click pixel
		 */
		public static string BuildClickPixelUrl(string baseUrl, string id, Vector2 adSize, string clickUrl, Gender gender, int age)
		{
			if (baseUrl == null || baseUrl == string.Empty)
			{
				baseUrl = CLICK_PIXEL_BASE_URL;
			}
			
			return baseUrl + GetInstance(id).BuildUrl(id, adSize, gender, age)
					+ "&url="+WWW.EscapeURL(clickUrl);
		}
		
		/**
		 * Returns the URL given the current parameters
		 */
		public string BuildUrl(string id, Vector2 adSize, Gender gender, int age, string adType = "")
		{
			string url = string.Empty;
			
			if (adSize.x > 0)
			{
				// Size is sent only when the width is positive, as "300x250" before escaping.
				url += "size="+WWW.EscapeURL(adSize.x + "x" + adSize.y);
				url += "&";
			}
			
			url += "id="+WWW.EscapeURL(id);
			
			if (SystemInfo.supportsLocationService && Input.location.isEnabledByUser)
			{
				url += "&loc="+WWW.EscapeURL(Input.location.lastData.latitude+","+Input.location.lastData.longitude);
				url += "&loc_age="+WWW.EscapeURL(Input.location.lastData.timestamp+"");
				url += "&loc_prec="+WWW.EscapeURL(Input.location.lastData.horizontalAccuracy+"");
			}
			
			url += "&orientation="+(Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight ? "h" : "v");
			// Milliseconds since the Unix epoch in UTC.
			url += "&devtime="+WWW.EscapeURL((long)((System.DateTime.UtcNow.ToUniversalTime()-new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc)).TotalMilliseconds)+"");
			
			if (age > 0)
			{
				url += "&age="+age;
			}
			
			if (adType != string.Empty)
			{
				url += "&ad_type="+adType;
			}
			
			if (gender != Gender.Unknown)
			{
				url += "&gender="+(gender == Gender.Male ? "m" : "f");
			}
			
			// Device, SDK and launch parameters are built on the first call and reused by all
			// later URLs; the first-launch flag is cleared right away, so only this session's URLs
			// report it.
			if (firstTime == -1)
			{
				constantParams = string.Empty;
				
				if ((firstTime = PlayerPrefs.GetInt(PREFS_FIRST_RUN_KEY,1)) == 1)
				{
					constantParams += "&firstlaunch=true";
				}
				
				// The app's start: milliseconds since the Unix epoch in UTC, less the time since startup.
				constantParams += "&start_time="+((long)(System.DateTime.UtcNow-new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc)).TotalMilliseconds - ((int)(Time.realtimeSinceStartup*1000)));
				PlayerPrefs.SetInt(PREFS_FIRST_RUN_KEY,0);
				PlayerPrefs.Save();
				
				constantParams += "&native_browser=1";

				constantParams += "&psa=0&format=json";
				constantParams += "&st=Unity_app";
				constantParams += "&sdkver="+WWW.EscapeURL(SDK_VERSION);
				constantParams += "&ua="+WWW.EscapeURL("Unity-"+Application.platform+"/"+Application.unityVersion);
				constantParams += "&md5udid="+WWW.EscapeURL(UrlBuildUtils.Md5Sum(SystemInfo.deviceUniqueIdentifier));
				constantParams += "&sha1udid="+WWW.EscapeURL(UrlBuildUtils.Sha1(SystemInfo.deviceUniqueIdentifier));
				
				string[] os_ver = UrlBuildUtils.SplitOSVer(SystemInfo.operatingSystem);
				constantParams += "&os="+WWW.EscapeURL(os_ver[0]);
				constantParams += "&os_ver="+WWW.EscapeURL(os_ver[1]);
			}
			
			// constantParams starts with '&', so it always follows the id parameter correctly.
			return url + constantParams;
		}
		
		/**
		 * Inits the arrays of sizes for banner and page ads
		 */
		void InitArrays()
		{
			
			// Banner
			int[] bWidths = {728,320,300,216,168,120};
			// Widths and height lists are matched by index and kept largest first for SnapAdSize.
			int[][] bHeights = {
				new int[]{90},
				new int[]{54,50,48},
				new int[]{75,54,50,48},
				new int[]{54,36},
				new int[]{42,28},
				new int[]{30,20}
			};
			
			this.bHeights = bHeights;
			this.bWidths = bWidths;
			
			// Interstitial
			this.iWidths = new int[]{300};
			this.iHeights = new int[][]{new int[]{250}};
		}
	}
}
