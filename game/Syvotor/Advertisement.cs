/*
 * Holds one loaded ad: the raw response, the click and creative URLs, the pixel bases, a display
 * size and a texture. Size can be changed because DBaseAd.ShowAd rescales it. GifAdvertisement
 * replaces the texture on every Update with the current animation frame. Dispose releases the
 * image resources when the ad is replaced, closed or destroyed.
 */
using UnityEngine;

namespace Syvotor
{
	internal class Advertisement 
	{
		private string							_imp_pix_base;
		private string							_click_pix_base;
		private string 							_click_url;
		private string 							_creative_url;
		private string							_response_json;
		private Vector2 						_size;
		/// <summary>
		/// Protected so GifAdvertisement can replace the texture each frame.
		/// </summary>
		protected Texture2D 					_tex;
		
		public string							click_url 			{get{return _click_url;}}
		public string 							creative_url 		{get{return _creative_url;}}
		public string 							response_json		{get{return _response_json;}}
		public Texture2D 						tex 				{get{return _tex;}}
		public Vector2 							size 				{get{return _size;}set{_size = value;}}
		public string 							clickPixBase		{get{return _click_pix_base;}}
		public string							impPixBase			{get{return _imp_pix_base;}}
		
		public Advertisement(string response_json, string click_url, string creative_url, Vector2 size, Texture2D tex, string impPixBase, string clickPixBase)
		{
			_click_url = click_url;
			_tex = tex;
			_size = size;
			_response_json = response_json;
			_creative_url = creative_url;
			_imp_pix_base = impPixBase;
			_click_pix_base = clickPixBase;
		}
		
		/// <summary>
		/// Destroys the texture with Object.Destroy; DBaseAd calls this whenever it drops
		/// currentAd.
		/// </summary>
		public virtual void Dispose()
		{
			Object.Destroy(_tex);
		}
		
		/// <summary>
		/// Does nothing for static ads; DBaseAd.Update calls it every frame and then reads tex.
		/// </summary>
		public virtual void Update(){}
	}
	
	internal class GifAdvertisement : Advertisement
	{
		private GifImage 						_gifImage;
		
		/// <summary>
		/// The base texture is set to the frame that is current at construction time.
		/// </summary>
		public GifAdvertisement(string response_json, string click_url, string creative_url, Vector2 size, GifImage gifImage, string impPixBase, string clickPixBase) : base(response_json, click_url, creative_url, size, gifImage.GetCurrentFrame().tex, impPixBase, clickPixBase)
		{
			_gifImage = gifImage;
		}
		
		public override void Dispose()
		{
			_gifImage.Dispose();
		}
		
		/// <summary>
		/// Advances the animation at DBaseAd.gifSpeed, then copies the new frame's texture so the
		/// tex property follows the animation.
		/// </summary>
		public override void Update()
		{
			_gifImage.Update(DBaseAd.gifSpeed);
			_tex = _gifImage.GetCurrentFrame().tex;
		}
	}
}
