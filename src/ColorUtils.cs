using UnityEngine;

/// <summary>
/// Colours written as 0xRRGGBB, opaque.
/// </summary>
public static class ColorUtils {

	public static Color ToRGB(int rgb) {
		return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f);
	}
}
