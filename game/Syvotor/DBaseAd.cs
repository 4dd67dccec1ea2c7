/*
 * Base component for an ad slot, shared by the banner and interstitial variants. LoadAd checks the
 * subclass's relative rect and snaps it to a supported size, then creates an AdLoader. If
 * UrlBuilder is not ready, LoadAd sets loadSoon instead, and Update retries once UrlBuilder is
 * ready. The loader calls back AdLoaded, which runs ShowAd to scale and align the ad and queue an
 * impression pixel, or AdLoadFailed. OnGUI draws through the subclass's GUIPrintAd. A click opens
 * the ad's URL and queues a click pixel. Subclasses react through OnAdShown, OnAdClicked and
 * OnAdFailed.
 */
using UnityEngine;

namespace Syvotor
{
	public abstract class DBaseAd : MonoBehaviour
	{
		internal const float					gifSpeed = 1f;
		public string 							publisherId = "1234";
		
		[HideInInspector]
		public Gender							userGender = Gender.Unknown;
		[HideInInspector]
		public int								userAge = -1;
		
		internal string							requestParams;
		internal Rect							finalAdPos;
		internal Advertisement					currentAd = null;
		private GUIStyle 						adGUIStile;
		private Texture2D 						tex = null;
		/// <summary>
		/// Holds a reference while a load is in flight, which blocks a second LoadAd.
		/// </summary>
		private AdLoader 						adLoader = null;
		private bool 							loadSoon = false;
		
		internal abstract bool GUIPrintAd(Rect adPos, Texture2D tex, GUIStyle adGUIStile);
		internal abstract Rect GetAdDimensions();
		internal abstract bool IsBanner();
		internal abstract AdAlignment GetAlignment();
		
		protected virtual void Start()
		{
			currentAd = null;
			adGUIStile = new GUIStyle();
			if (publisherId != null && publisherId != string.Empty)
			{
				UrlBuilder.GetInstance(publisherId);
			}
		}
		
		protected virtual void Update()
		{
			if (currentAd != null)
			{
				currentAd.Update();
				// The texture is copied every frame so animated ads show their current frame.
				tex = currentAd.tex;
			}
			if (loadSoon && UrlBuilder.GetInstance().isReady)
			{
				loadSoon = false;
				LoadAd();
			}
		}
		
		protected void OnGUI()
		{
			// tex stays null until the first ad is shown. GUIPrintAd returns true when the ad
			// itself was clicked.
			if (tex != null && GUIPrintAd(finalAdPos, tex, adGUIStile))
			{
				AdClicked();
			}
		}
		
		public void LoadAd()
		{
			if (adLoader != null)
			{
				return;
			}
			if (!UrlBuilder.GetInstance(publisherId).isReady)
			{
				loadSoon = true;
				return;
			}
					
			Rect relativeAdPos = GetAdDimensions();
			// The rect must fit in the unit square, allowing 0.001 past the right or bottom and
			// 0.0001 past the left or top. For example, x 0.2 with width 0.85 gives 1.05 - 1 =
			// 0.05 and fails.
			if (relativeAdPos.x + relativeAdPos.width - 1f > 0.001f||
				relativeAdPos.y + relativeAdPos.height - 1f > 0.001f||
				relativeAdPos.x < -0.0001f||
				relativeAdPos.y < -0.0001f)
			{
				AdLoadFailed("Ad space outside the screen");
				return;
			}
			Rect adPos = RelativeToScreen(relativeAdPos);
			
			Vector2 adSizeIn = new Vector2(adPos.width, adPos.height);
			Vector2 adSize = UrlBuildUtils.SnapAdSize(adSizeIn, IsBanner());
			// A snapped width of 0 means no supported size fits the slot.
			if (adSize.x == 0)
			{
				AdLoadFailed("Ad space too small");
				return;
			}	
			GameObject adLoaderGop = new GameObject();
			adLoader = adLoaderGop.AddComponent<AdLoader>();		
			adLoaderGop.name = "AdLoader" + AdLoader.GetID();
			
			adLoader.parent = this;
			adLoader.adSize = adSize;
		}
		
		private Rect RelativeToScreen(Rect relativePos)
		{
			// For example, on an 800x600 screen, (0.1, 0.5, 0.8, 0.2) becomes (80, 300, 640, 120).
			return new Rect(relativePos.x * Screen.width,
							relativePos.y * Screen.height,
							relativePos.width * Screen.width,
							relativePos.height * Screen.height);
		}
		
		public void CloseAd()
		{
			if (currentAd != null)
			{
				currentAd.Dispose();
				currentAd = null;
			}
			else if (adLoader != null)
			{
				Destroy(adLoader.gameObject);
				adLoader = null;
			}
		}
		
		internal void ShowAd()
		{
			finalAdPos = RelativeToScreen(GetAdDimensions());
			
			// The ad is enlarged only when the slot is more than 1.5 times the ad in both
			// directions. It then uses the smaller factor to keep the ad's shape. For example, a
			// 640x120 slot and a 320x50 ad give factors 2 and 2.4, so the ad becomes 640x100.
			Vector2 scaleFactor = new Vector2(finalAdPos.width / currentAd.size.x, finalAdPos.height / currentAd.size.y);
			if (scaleFactor.x > 1.5f && scaleFactor.y > 1.5f)
			{
				if (scaleFactor.x > scaleFactor.y)
				{
					currentAd.size = currentAd.size * scaleFactor.y;
				}
				else
				{
					currentAd.size = currentAd.size * scaleFactor.x;
				}
			}
			// The position is aligned inside the slot before the rect takes the ad's size.
			finalAdPos.position = AlignAd(finalAdPos, currentAd.size);
			finalAdPos.size = currentAd.size;

			OnAdShown();
			PixelMgr.GetInstance().AddPixelToSend(UrlBuilder.BuildImpressionPixelUrl(currentAd.impPixBase, publisherId, currentAd.size, currentAd.response_json, userGender, userAge));
		}
		
		private Vector2 AlignAd(Rect adPos, Vector2 adSize)
		{
			AdAlignment alignment = GetAlignment();
			// FullScreen keeps the slot's top-left corner, and the final else covers BottomRight
			// and any other value. For example, Center with slot (80, 300, 640, 120) and a 640x100
			// ad gives (400, 360) - (320, 50) = (80, 310).
			if (alignment == AdAlignment.FullScreen)
			{
				return adPos.position;
			}
			else if (alignment == AdAlignment.TopCenter)
			{
				return new Vector2(adPos.center.x - (adSize.x * 0.5f), adPos.y);
			}
			else if (alignment == AdAlignment.TopRight)
			{
				return new Vector2(adPos.xMax - adSize.x, adPos.y);
			}
			else if (alignment == AdAlignment.CenterLeft)
			{
				return new Vector2(adPos.x, adPos.center.y - (adSize.y * 0.5f));
			}
			else if (alignment == AdAlignment.Center)
			{
				return adPos.center - (adSize * 0.5f);
			}
			else if (alignment == AdAlignment.CenterRight)
			{
				return new Vector2(adPos.xMax - adSize.x, adPos.center.y - (adSize.y * 0.5f));
			}
			else if (alignment == AdAlignment.BottomLeft)
			{
				return new Vector2(adPos.x, adPos.yMax - adSize.y);
			}
			else if (alignment == AdAlignment.BottomCenter)			
			{
				return new Vector2(adPos.center.x - (adSize.x * 0.5f), adPos.yMax - adSize.y);
			}
			else
			{
				return new Vector2(adPos.xMax - adSize.x, adPos.yMax - adSize.y);
			}
		}
		
		internal void AdClicked()
		{
			Application.OpenURL(currentAd.click_url);
			PixelMgr.GetInstance().AddPixelToSend(UrlBuilder.BuildClickPixelUrl(currentAd.clickPixBase, publisherId, currentAd.size, currentAd.click_url, userGender, userAge));
			OnAdClicked();
		}
		
		internal virtual void AdLoaded()
		{
			// Clearing the loader first allows a new LoadAd once this ad is shown.
			adLoader = null;
			ShowAd();
		}
		
		internal virtual void AdLoadFailed(string error)
		{
			OnAdFailed(error);
		}
		
		protected virtual void OnAdClicked(){}
		protected virtual void OnAdShown(){}
		protected virtual void OnAdFailed(string error){}
		
		/// <summary>
		/// Only the shown ad is disposed here.
		/// </summary>
		protected void OnDestroy()
		{
			if (currentAd != null)
			{
				currentAd.Dispose();
				currentAd = null;
			}
		}
	}
}
