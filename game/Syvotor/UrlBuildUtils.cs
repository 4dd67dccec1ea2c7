using UnityEngine;
using System.Text;
using System.Security.Cryptography;

namespace Syvotor
{
	public static class UrlBuildUtils
	{

		/**
			 * Hashes the specified string using SHA1;
			 */
		public static string Sha1(string strToEncrypt)
		{
			UTF8Encoding ue = new UTF8Encoding();
			byte[] bytes = ue.GetBytes(strToEncrypt);
			SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
			byte[] hashBytes = sha1.ComputeHash(bytes);
			
			string hashString = string.Empty;
			for(int i=0;i<hashBytes.Length;i++)
			{
				hashString += System.Convert.ToString(hashBytes[i],16).PadLeft(2,'0');
			}
			
			// SHA1 already gives 40 hex chars, so the pad to 32 never changes the result.
			return hashString.PadLeft(32,'0');
		}
		
		/**
			 * Hashes the specified string using MD5;
			 */
		public static string Md5Sum(string strToEncrypt)
		{
			UTF8Encoding ue = new UTF8Encoding();
			byte[] bytes = ue.GetBytes(strToEncrypt);
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(bytes);
			
			string hashString = string.Empty;
			for(int i=0;i<hashBytes.Length;i++)
			{
				hashString += System.Convert.ToString(hashBytes[i],16).PadLeft(2,'0');
			}
			
			// MD5 gives 16 bytes, so the result is always 32 hex chars and the pad has no effect.
			return hashString.PadLeft(32,'0');
		}

		public static string GetDevType()
		{
			if (SystemInfo.deviceModel.ToLower().Contains("iphone"))
			{
				return "smartphone";
			}
			else if (SystemInfo.deviceModel.ToLower().Contains("ipad"))
			{
				return "tablet";
			}
			else
			{
				return "other";
			}
		}

		/// <summary>
		/// Returns the first supported size that fits inside the requested one, taking widths and
		/// then heights in the given order, so the arrays must be sorted largest first; 310x60 as a
		/// banner gives 300x54.
		/// </summary>
		public static Vector2 SnapAdSize (Vector2 size, bool isBanner)
		{
			int[] widths = isBanner ? UrlBuilder.GetInstance().bWidths : UrlBuilder.GetInstance().iWidths;
			int[][] heights = isBanner ? UrlBuilder.GetInstance().bHeights : UrlBuilder.GetInstance().iHeights;
			
			for (int w=0; w < widths.GetLength(0); w++)
			{
				if (size.x >= widths[w])
				{
					for (int h=0; h < heights[w].GetLength(0); h++)
					{
						if (size.y >= heights[w][h])
						{
							size.Set(widths[w], heights[w][h]);
							return size;
						}
					}
				}
			}

			// A full-screen request that fits no interstitial size falls back to banner sizes; a
			// banner that fits nothing returns zero.
			if (!isBanner)
			{
				return SnapAdSize(size,true);
			}

			return Vector3.zero;
		}
		
		/// <summary>
		/// Splits an OS string into name and trailing version number, keeping a trailing bitness
		/// suffix on the name; "iPhone OS 7.1.2" gives "iPhone OS" and "7.1.2".
		/// </summary>
		public static string[] SplitOSVer (string os)
		{
			
			bool found = false;
			string[] result = new string[2];
			result[0] = string.Empty;
			result[1] = string.Empty;
			
			string bits = string.Empty;
			if (os.EndsWith("bit"))
			{
				// Assumes the suffix is exactly five chars, as in "64bit"; the preceding space is
				// re-added here.
				bits = " "+os.Substring(os.Length-5);
				os = os.Substring(0,os.Length-5);
			}
			
			int i = os.Length-1;
			for (; i >= 0 && !found ; i--)
			{
				
				if (result[1].Length > 0)
				{
					
					if (char.IsDigit(os[i]) || os[i] == '.')
					{
						result[1] = os[i]+result[1];
					}
					else
					{
						found = true;
					}
					
				}
				else if (char.IsDigit(os[i]))
				{
					result[1] = os[i].ToString();
				}
				
			}
			
			// The loop stepped past the character that ended the version; back to it when it is a
			// letter of the name (the "X" of "Mac OS X10.9"), then drop spaces between the name and
			// the version so the name has no trailing blank. A "(" before the version stays out.
			if (found && char.IsLetter(os[i + 1])) i++;
			for (; i >= 0 && os[i] == ' '; i--);
			
			result[0] = os.Substring(0,i+1)+bits;
			
			return result;
			
		}
	}
}
