/*
 * Fetches one ad for the DBaseAd that created it, then destroys its own GameObject. Start launches
 * LoadProper, which requests the exchange URL built from the owner's publisher, slot size and user
 * data, and passes the response text to ReadJson. ReadJson checks the JSON, takes the first entry
 * of "ads" and fills the UnfinishedAd struct. For "image" ads it then runs LoadCreative, which
 * downloads the creative and wraps it as a static or animated advertisement. Each checked failure
 * branch calls parent.AdLoadFailed and the success path calls parent.AdLoaded; both then call
 * LoadFinished. DBaseAd.LoadAd sets parent and adSize in the same frame as AddComponent, which is
 * before Start runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace Syvotor
{
	public class AdLoader : MonoBehaviour 
	{
		/// <summary>
		/// Counter behind GetID; it starts at the space character (code 32).
		/// </summary>
		private static char number = ' ';
		internal DBaseAd 		parent;
		internal Vector2 		adSize;
		
		/// <summary>
		/// Holds the values gathered across ReadJson and LoadCreative until the final Advertisement
		/// is built.
		/// </summary>
		private struct UnfinishedAd
		{
			public string 									jsonStr;
			public Dictionary<string, object> 				jsonObj;
			public int 										height;
			public int 										width;
			public string 									pixel_click;
			public string 									pixel_imp;
			public string 									creative_url;
			public string 									click_url;
		}
		
		private string 										url;
		private WWW 										www;
		private UnfinishedAd 								unfAd = new UnfinishedAd();
		
		/// <summary>
		/// Cycles through codes 32 to 127. Once the counter reaches 128 it is reset before being
		/// returned, so 128 is never handed out. For example, a call that returns 127 leaves 128
		/// stored, and the next call returns ' ' again.
		/// </summary>
		internal static char GetID()
		{
			if (number == 128)
			{
				number = ' ';
			}
			return number++;
		}
		
		private void Start()
		{
			StartCoroutine(LoadProper());
		}
		
		private void LoadFinished()
		{
			Destroy(this.gameObject);
		}
		
		private IEnumerator LoadProper()
		{
			url = UrlBuilder.BuildExchangeUrl(parent.publisherId, adSize, parent.userGender, parent.userAge, parent.IsBanner());
			
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				parent.AdLoadFailed("No connection available");
				LoadFinished();
				yield break;
			}
			
			www = new WWW(url);
			// Yielding the WWW suspends the coroutine until the download has finished or failed.
			yield return www;
			
			if (www.error != null)
			{
				parent.AdLoadFailed("www error: " + www.error);
				LoadFinished();
				yield break;
			}
			
			unfAd.jsonStr = www.text;
			// Waiting on ReadJson keeps the whole chain (request, parse, creative download) inside
			// this one coroutine.
			yield return StartCoroutine(ReadJson());
		}
		
		private IEnumerator ReadJson()
		{
			Dictionary<string, object> jsonObj = Json.Deserialize(unfAd.jsonStr) as Dictionary<string, object>;
			// A response that is not a JSON object or lacks "status" is corrupted; any status other
			// than "ok" is treated as a failure, and "error_msg" is then expected to be present.
			if (jsonObj == null || !jsonObj.ContainsKey("status"))
			{
				parent.AdLoadFailed("Corrupted ad received");
				LoadFinished();
				yield break;
			}
			// The status must be exactly the string "ok"; the comparison is case-sensitive.
			if (!jsonObj["status"].Equals("ok"))
			{
				parent.AdLoadFailed("Ad status not ok, " + jsonObj["error_msg"].ToString());
				LoadFinished();
				yield break;
			}
			
			unfAd.jsonObj = null;
			string adType = string.Empty;
			try
			{
				// Only the first ad is used. A missing "ads" key, a non-list value, an empty list
				// or a missing "type" all throw, and each is reported as a corrupted ad. A first
				// entry that is not an object also throws here.
				unfAd.jsonObj = ((List<object>)jsonObj["ads"])[0] as Dictionary<string, object>;
				adType = unfAd.jsonObj["type"].ToString();
			}
			catch (System.Exception)
			{
				parent.AdLoadFailed("Corrupted ad received");
				LoadFinished();
				yield break;	
			}
			
			// The requested slot size is the default for when the response gives no usable
			// dimensions.
			unfAd.height = (int)adSize.y;
			unfAd.width = (int)adSize.x;
			try
			{
				// A failed TryParse writes 0 to its output, so both values are reset together. For
				// example, height "50" with width "abc" still ends at the requested size. A
				// missing key throws and is reset the same way.
				if (!int.TryParse(unfAd.jsonObj["height"].ToString(), out unfAd.height) ||
					!int.TryParse(unfAd.jsonObj["width"].ToString(),out unfAd.width))
				{
					unfAd.width = (int)adSize.x;
					unfAd.height = (int)adSize.y;
				}
			}
			catch (KeyNotFoundException)
			{
				unfAd.width = (int)adSize.x;
				unfAd.height = (int)adSize.y;
			}
			
			unfAd.pixel_click = string.Empty;
			unfAd.pixel_imp = string.Empty;
			try
			{
				// Both pixels are optional. If "pixel_imp" is missing, both stay empty. If only
				// "pixel_click" is missing, pixel_imp keeps the value already read.
				unfAd.pixel_imp = unfAd.jsonObj["pixel_imp"].ToString();
				unfAd.pixel_click = unfAd.jsonObj["pixel_click"].ToString();
			}
			catch (KeyNotFoundException)
			{
			}
			
			// Only the "image" type is handled, matched without regard to case; every other type
			// fails the load.
			if (adType.Equals("image", System.StringComparison.OrdinalIgnoreCase))
			{
				unfAd.creative_url = string.Empty;
				try
				{
					// Unlike the pixels, creative_url and click_url are required.
					unfAd.creative_url = unfAd.jsonObj["creative_url"].ToString();
				}
				catch (KeyNotFoundException)
				{
					parent.AdLoadFailed("Received empty ad, ad load failed");
					LoadFinished();
					yield break;
				}
				
				unfAd.click_url = string.Empty;
				try
				{
					unfAd.click_url = unfAd.jsonObj["click_url"].ToString();
				}
				catch (KeyNotFoundException)
				{
					parent.AdLoadFailed("Received empty ad, ad load failed");
					LoadFinished();
					yield break;
				}
				
				yield return StartCoroutine(LoadCreative());
			}
			else
			{
				parent.AdLoadFailed("Incorrect ad type recieved, ad load failed");
				LoadFinished();
				yield break;	
			}
		}
		
		private IEnumerator LoadCreative()
		{
			www = new WWW(unfAd.creative_url);
			yield return www;
			
			if (www.error != null)
			{
				parent.AdLoadFailed("www error: " + www.error);
				LoadFinished();
				yield break;
			}
			
			string header = string.Empty;
			// Builds the header from the first six bytes. GIF files start with "GIF87a" or
			// "GIF89a", which is how animated creatives are detected.
			for (int i = 0; i < 6; i++)
			{
				header += (char)www.bytes[i];
			}
			
			// From here the ad size comes from the response, not from the requested slot.
			adSize = new Vector2(unfAd.width, unfAd.height);
			Advertisement result;
			if (header.Contains("GIF"))
			{
				AnimatedGifDrawer animGifDraw = new AnimatedGifDrawer();
				animGifDraw.bytes = www.bytes;
				
				// Decoding runs as a nested coroutine; its result and error flag are read only
				// after it finishes.
				yield return StartCoroutine(animGifDraw.getFromBytes());
				
				if (animGifDraw.isError)
				{
					parent.AdLoadFailed("Gif error: corrupted file");
					LoadFinished();
					yield break;
				}
				result = new GifAdvertisement(unfAd.jsonStr, unfAd.click_url, unfAd.creative_url, adSize, animGifDraw.result, unfAd.pixel_imp, unfAd.pixel_click);
			}
			else
			{
				result = new Advertisement(unfAd.jsonStr, unfAd.click_url, unfAd.creative_url, adSize, www.texture, unfAd.pixel_imp, unfAd.pixel_click);
			}
			
			// Disposes the previous ad so its texture is freed before the replacement is stored.
			if (parent.currentAd != null)
			{
				parent.currentAd.Dispose();
				parent.currentAd = null;
			}
			parent.currentAd = result;
			// AdLoaded clears the owner's loader reference and shows the ad, so currentAd must
			// already be set.
			parent.AdLoaded();
			
			LoadFinished();
		}
	}
}
