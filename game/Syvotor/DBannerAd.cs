/*
 * Banner ad slot placed by adAlignment inside adPos, a rect given as fractions of the screen. When
 * autoRefresh is set, Update reloads the ad on a timer. That timer restarts each time a load
 * succeeds or fails.
 */
using UnityEngine;

namespace Syvotor
{
	public class DBannerAd : DBaseAd
	{
		/// <summary>
		/// Lower limit for refreshAfterSeconds, applied in Start.
		/// </summary>
		private const float MIN_REFRESH_RATE = 15f;
		
		public AdAlignment							adAlignment = AdAlignment.Center;
		public Rect									adPos;
		public float								refreshAfterSeconds = 30f;
		public bool									autoRefresh = false;
		
		private float								timeSinceLoad = 0f;
		
		internal override AdAlignment GetAlignment()
		{
			return adAlignment;
		}
		
		internal override Rect GetAdDimensions()
		{
			return this.adPos;
		}
		
		internal override bool IsBanner()
		{
			return true;
		}
		
		protected sealed override void Start()
		{
			base.Start();
			if (refreshAfterSeconds < MIN_REFRESH_RATE)
			{
				refreshAfterSeconds = MIN_REFRESH_RATE;
			}
			// Setting the timer to the full interval makes the first Update with autoRefresh on
			// request an ad right away.
			timeSinceLoad = refreshAfterSeconds;
		}
		
		protected sealed override void Update()
		{
			base.Update();
			if (autoRefresh)
			{
				// The timer restarts in AdLoaded and AdLoadFailed, not when a request starts. With
				// a 30-second interval, a load that finishes at time t triggers the next request
				// at about t+30. While a load is in flight, LoadAd returns early.
				if (timeSinceLoad >= refreshAfterSeconds)
				{
					LoadAd();
				}
				timeSinceLoad += Time.deltaTime;
			}
		}
		
		internal sealed override void AdLoaded()
		{
			base.AdLoaded();
			timeSinceLoad = 0f;
		}
		
		internal sealed override void AdLoadFailed(string error)
		{
			base.AdLoadFailed(error);
			timeSinceLoad = 0f;
		}
		
		internal sealed override bool GUIPrintAd(Rect adPos, Texture2D tex, GUIStyle adGUIStile)
		{
			// Draws the texture stretched over finalAdPos as computed by ShowAd. An invisible
			// button over the same rect reports a click to OnGUI.
			GUI.DrawTexture(finalAdPos, tex, ScaleMode.StretchToFill);
			return GUI.Button(finalAdPos, string.Empty, adGUIStile);
		}
	}
}
