/*
 * Full-screen ad slot that always centers the ad in an area that depends on screen orientation. It
 * draws an optional stretched or tiled backdrop behind the ad and a close button in the space the
 * ad area leaves free. The close button or Escape calls OnCloseAd and then CloseAd.
 */
using UnityEngine;

namespace Syvotor
{
	public class DInterstitialAd : DBaseAd
	{
		/// <summary>
		/// Close button position and size as fractions of the screen. For example, on a 1000x800
		/// screen the button is at (887.5, 50) and measures 50x40.
		/// </summary>
		private const float						CLOSE_BTN_POS_X = 0.8875f;
		private const float						CLOSE_BTN_POS_Y = 0.0625f;
		private const float						CLOSE_BTN_WIDTH = 0.05f;
		private const float						CLOSE_BTN_HEIGHT = 0.05f;
		public bool 							repeatBackdrop;
		public Texture2D 						backdrop;
		public Texture2D						closeBtn;
		
		internal override AdAlignment GetAlignment()
		{
			return AdAlignment.Center;
		}
		
		internal override bool IsBanner()
		{
			return false;
		}
		
		protected virtual void OnCloseAd(){}
		
		protected sealed override void Start()
		{
			base.Start();
			if (closeBtn == null)
			{
				// Falls back to a texture from Resources when none is set in the inspector.
				closeBtn = Resources.Load<Texture2D>("D Close button");
			}
		}
		
		internal sealed override Rect GetAdDimensions()
		{
			// In portrait the ad area starts at 11.35% from the top, and the close button spans
			// 6.25% to 11.25%, so it sits just above. In landscape the area ends at 88.65% across,
			// and the button starts at 88.75%.
			if (Screen.height > Screen.width)
			{
				return new Rect(0, 0.1135f, 1, 0.8865f);
			}				
			else
			{
				return new Rect(0, 0, 0.8865f, 1);
			}
		}
		
		internal sealed override bool GUIPrintAd(Rect adPos, Texture2D tex, GUIStyle adGUIStile)
		{
			if(backdrop != null)
			{
				if(repeatBackdrop)
				{
					// Tiles the backdrop at its own size from the top-left; the last row and
					// column can run past the screen edge.
					for(int y = 0; y < Screen.height; y += backdrop.height)
					{
						for (int x = 0; x < Screen.width; x += backdrop.width)
				        {
				            GUI.DrawTexture(new Rect(x, y, backdrop.width, backdrop.height), backdrop);
				        }
					}
				}
				else
				{
					GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backdrop);
				}
			}
			
			GUI.DrawTexture(finalAdPos, tex, ScaleMode.StretchToFill);
			// A click on the ad returns at once, so the close button is not drawn or checked in
			// that frame.
			if (GUI.Button(finalAdPos, string.Empty, adGUIStile))
			{
				return true;	
			}
			// OnCloseAd runs before CloseAd, while the current ad still exists.
			if(GUI.Button(new Rect(Screen.width * CLOSE_BTN_POS_X, Screen.height * CLOSE_BTN_POS_Y, Screen.width * CLOSE_BTN_WIDTH, Screen.height * CLOSE_BTN_HEIGHT), closeBtn, new GUIStyle())
				|| Input.GetKeyDown(KeyCode.Escape))
			{	
				OnCloseAd();
				CloseAd();
			}
			return false;
		}

		protected sealed override void Update()
		{
			base.Update();	
		}
	}
}
