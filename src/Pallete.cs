/*
 * Shared named colours, built once from six-digit hex values passed to ColorUtils.ToRGB; the
 * fields are static and writable, so reassigning one changes it everywhere.
 */
using UnityEngine;

public class Pallete : MonoBehaviour {
	
	public static Color RED        = ColorUtils.ToRGB(0xc0392b);
	public static Color BLUE       = ColorUtils.ToRGB(0x3399cc);
	public static Color YELLOW     = ColorUtils.ToRGB(0xf1c40e);
	public static Color LIGHTGRAY  = ColorUtils.ToRGB(0xe9e9e9);
	public static Color GRAY       = ColorUtils.ToRGB(0x777777);
	public static Color DARKGRAY   = ColorUtils.ToRGB(0x333333);
	public static Color WHITE      = ColorUtils.ToRGB(0xffffff);
	public static Color GREEN      = ColorUtils.ToRGB(0x999933);
}
