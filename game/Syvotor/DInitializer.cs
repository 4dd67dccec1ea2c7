/*
 * Runs once per publisher id. It fetches the init JSON and reads the banner and interstitial size
 * tables, each a list of widths with a parallel list of height lists, plus the exchange URL. It
 * stores them on the UrlBuilder instance, sets isReady, and destroys its own GameObject. A network
 * error sets isReady without storing tables. An unparsable number destroys the object and leaves
 * isReady untouched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace Syvotor 
{
	public class DInitializer : MonoBehaviour 
	{
		private WWW				www;
		
		/// <summary>
		/// Must be set before Start runs.
		/// </summary>
		internal string id;
		
		private IEnumerator Start()
		{
			UrlBuilder builder = UrlBuilder.GetInstance(id);
			
			www = new WWW(UrlBuilder.BuildInitUrl(id));
			yield return www;
			if (www.error != null)
			{
				// Even on failure the builder is marked ready, so slots waiting on it go ahead
				// with whatever it already holds.
				builder.isReady = true;
				Destroy(this.gameObject);
				yield break;
			}
			string jsonStr = www.text;
			
			Dictionary<string, object> jsonObj = Json.Deserialize(jsonStr) as Dictionary<string, object>;
			Dictionary<string, object> jsonSizes = jsonObj["BannerSizes"] as Dictionary<string, object>;
			List<object> jsonArray = jsonSizes["Widths"] as List<object>;
			
			int[] bWidths = new int[jsonArray.Count];
			for (int i = 0; i < jsonArray.Count; i++)
			{
				
				if( !int.TryParse(jsonArray[i].ToString(), out bWidths[i]))
				{
					Destroy(this.gameObject);
					yield break;
				}
			}
			
			// Heights is parallel to Widths. For example, Widths [320, 728] with Heights [[50],
			// [90]] gives bHeights[0] = {50} and bHeights[1] = {90}.
			int[][] bHeights = new int[jsonArray.Count][];
			for (int i = 0; i < bWidths.Length; i++)
			{
				jsonArray = (jsonSizes["Heights"] as List<object>)[i] as List<object>;
				bHeights[i] = new int[jsonArray.Count];
				for (int j = 0; j < jsonArray.Count; j++)
				{
					if( !int.TryParse(jsonArray[j].ToString(), out bHeights[i][j]))
					{
						Destroy(this.gameObject);
						yield break;
					}
				}
			}
			jsonSizes = jsonObj["InterstitialSizes"] as Dictionary<string, object>;
			jsonArray = jsonSizes["Widths"] as List<object>;
			int[] iWidths = new int[jsonArray.Count];
			for (int i = 0; i < jsonArray.Count; i++)
			{				
				if( !int.TryParse(jsonArray[i].ToString(), out iWidths[i]))
				{
					Destroy(this.gameObject);
					yield break;
				}
			}
			
			// At this point jsonArray is the interstitial width list, so its count equals
			// iWidths.Length.
			int[][] iHeights = new int[jsonArray.Count][];
			for (int i = 0; i < iWidths.Length; i++)
			{
				jsonArray = (jsonSizes["Heights"] as List<object>)[i] as List<object>;
				iHeights[i] = new int[jsonArray.Count];
				for (int j = 0; j < jsonArray.Count; j++)
				{
					if( !int.TryParse(jsonArray[j].ToString(), out iHeights[i][j]))
					{
						Destroy(this.gameObject);
						yield break;
					}
				}
			}
			string exchange_url = jsonObj["exchange_url"].ToString();
			// Ensures request parameters can be appended directly. For example, "…/get" becomes
			// "…/get?", while a URL already ending in "&" is left as is.
			if (!exchange_url.EndsWith("?") && !exchange_url.EndsWith("&"))
			{
				exchange_url += "?";
			}
			
			// The tables are stored before isReady is set, so a slot that sees the builder ready
			// finds them complete.
			builder.bWidths = bWidths;
			builder.bHeights = bHeights;
			builder.iHeights = iHeights;
			builder.iWidths = iWidths;
			UrlBuilder.EXCHANGE_URL = exchange_url;
			builder.isReady = true;
			Destroy(this.gameObject);
		}
	}
}
