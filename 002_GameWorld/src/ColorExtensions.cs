/*
 * Converts between hex strings and colours, and inverts colours while keeping alpha.
 */
using UnityEngine;

public static class ColorExtensions
{
	public static Color Hex(this string hex)
	{
		var color = new Color();
		// A string that fails to parse yields magenta (1, 0, 1) instead of throwing.
		if (ColorUtility.TryParseHtmlString(hex, out color))
		{
			return color;
		}
		
		return new Color(1, 0, 1);		
	}
	
	public static string Hex(this Color color)
	{ 
		Color32 c = color;
		// Packs alpha first, then red, green, blue, so opaque red gives "FFFF0000".
		return ((c.a << 24) + (c.r << 16) + (c.g << 8) + (c.b)).ToString("X8");
	}

	public static Color Invert(this Color color)
	{
		return new Color(1 - color.r, 1 - color.g, 1 - color.b, color.a);
	}
}
