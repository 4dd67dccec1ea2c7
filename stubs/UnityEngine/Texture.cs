// Stand-in for the engine's textures and immediate-mode GUI. A texture keeps its pixels; GUI
// draws nothing but records each call of an OnGUI pass for the host to show, and a button is
// pressed when the frame's click falls inside it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point,
		Bilinear
	}

	public enum ScaleMode
	{
		StretchToFill
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	/// <summary>
	/// Pixels are kept bottom row first, as the engine's GetPixels32 gives them.
	/// </summary>
	public class Texture2D : Texture
	{
		Color32[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}

		public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

		public void Apply() { }
	}

	public class GUIStyle
	{
	}

	public static class GUI
	{
		public struct Drawn
		{
			public string kind;
			public Rect rect;
			public string content;
		}

		public static List<Drawn> drawn { get; } = new List<Drawn>();

		static void Record(string kind, Rect rect, string content)
		{
			drawn.Add(new Drawn { kind = kind, rect = rect, content = content });
		}

		static string Name(Texture image) { return image == null ? "nothing" : (image.name == string.Empty ? "texture" : image.name) + " " + image.width + "x" + image.height; }

		public static void Box(Rect position, string text) { Record("Box", position, text); }
		public static void Box(Rect position, Texture image) { Record("Box", position, Name(image)); }
		public static void Label(Rect position, string text) { Record("Label", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, Name(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("Texture", position, Name(image)); }

		public static bool Button(Rect position, string text) { return Button(position, text, null); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, Name(image), style); }

		/// <summary>
		/// GUI rects have their origin top-left, the mouse bottom-left.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("Button", position, text);
			Vector3 mouse = Input.mousePosition;
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
		}
	}
}
