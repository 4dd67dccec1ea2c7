using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Writes small GIFs as bytes. Image data is LZW with a clear code before every pair of codes,
/// so each code is a literal colour index and the code width never grows.
/// </summary>
static class Gif
{
	public static List<byte> Header(int width, int height, params Color32[] global)
	{
		List<byte> b = new List<byte>();
		b.AddRange("GIF89a".Select(c => (byte)c));
		Short(b, width);
		Short(b, height);
		b.Add((byte)(global.Length > 0 ? 0x80 | SizeBits(global) : 0));
		b.Add(0);
		b.Add(0);
		Table(b, global);
		return b;
	}

	public static void Loop(List<byte> b)
	{
		b.AddRange(new byte[] { 0x21, 0xFF, 11 });
		b.AddRange("NETSCAPE2.0".Select(c => (byte)c));
		b.AddRange(new byte[] { 3, 1, 0, 0, 0 });
	}

	public static void Control(List<byte> b, int delay, int disposal = 0, int transparent = -1)
	{
		b.AddRange(new byte[] { 0x21, 0xF9, 4, (byte)(disposal << 2 | (transparent >= 0 ? 1 : 0)) });
		Short(b, delay);
		b.Add((byte)System.Math.Max(transparent, 0));
		b.Add(0);
	}

	public static void Image(List<byte> b, int left, int top, int width, int height, int[] indices, bool interlaced = false, params Color32[] local)
	{
		b.Add(0x2C);
		Short(b, left);
		Short(b, top);
		Short(b, width);
		Short(b, height);
		b.Add((byte)((local.Length > 0 ? 0x80 | SizeBits(local) : 0) | (interlaced ? 0x40 : 0)));
		Table(b, local);
		int min = 2, clear = 1 << min;
		List<int> codes = new List<int>();
		for (int i = 0; i < indices.Length; i++)
		{
			if (i % 2 == 0) codes.Add(clear);
			codes.Add(indices[i]);
		}
		codes.Add(clear + 1);
		List<byte> data = new List<byte>();
		int bits = 0, count = 0;
		foreach (int code in codes)
		{
			bits |= code << count;
			count += min + 1;
			for (; count >= 8; count -= 8, bits >>= 8) data.Add((byte)bits);
		}
		if (count > 0) data.Add((byte)bits);
		b.Add((byte)min);
		for (int i = 0; i < data.Count; i += 255)
		{
			List<byte> block = data.Skip(i).Take(255).ToList();
			b.Add((byte)block.Count);
			b.AddRange(block);
		}
		b.Add(0);
	}

	public static byte[] End(List<byte> b)
	{
		b.Add(0x3B);
		return b.ToArray();
	}

	public static AnimatedGifDrawer Decode(byte[] bytes)
	{
		AnimatedGifDrawer drawer = new AnimatedGifDrawer { bytes = bytes };
		for (var e = drawer.getFromBytes(); e.MoveNext();) { }
		return drawer;
	}

	/// <summary>
	/// The pixel at column x of row y counted from the top, as the GIF stores rows.
	/// </summary>
	public static Color32 At(Texture2D tex, int x, int y)
	{
		return tex.GetPixels32()[(tex.height - 1 - y) * tex.width + x];
	}

	static int SizeBits(Color32[] table)
	{
		int bits = 0;
		while (2 << bits < table.Length) bits++;
		return bits;
	}

	static void Table(List<byte> b, Color32[] table)
	{
		if (table.Length == 0) return;
		for (int i = 0; i < 2 << SizeBits(table); i++)
		{
			Color32 c = i < table.Length ? table[i] : new Color32(0, 0, 0, 255);
			b.AddRange(new[] { c.r, c.g, c.b });
		}
	}

	static void Short(List<byte> b, int value)
	{
		b.Add((byte)value);
		b.Add((byte)(value >> 8));
	}
}
