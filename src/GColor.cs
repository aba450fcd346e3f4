/*
 * Defines a palette from 0–255 channel values scaled to Unity's 0–1 range, and wraps text in
 * bracketed hex color tags closed by "[-]", using an extension that turns a color into six hex
 * digits.
 */
using UnityEngine;

public class GColor {
	
	/// <summary>
	/// Dividing the whole Color by 255f scales every channel, alpha included, so 255 becomes 1.
	/// </summary>
	public static Color White = new Color(255,255,255,255)/255f;
	public static Color OffWhite = new Color(247,242,212,255)/255f;
	public static Color Black = new Color(33,27,20,255)/255f;
	public static Color Red = new Color(212,84,82,255)/255f;
	public static Color Yellow = new Color(254,244,138,255)/255f;
	public static Color Brown = new Color(209,185,143,255)/255f;
	public static Color Orange = new Color(255,206,000,255)/255f;
	public static Color Green = new Color(76,170,50,255)/255f;
	public static Color Blue = new Color(96,191,234,255)/255f;
	public static Color Purple = new Color(232,123,249,255)/255f;
	
	private const string END_COLOR = "[-]";
	public static string FormatColor(Color clr, string context) {
		// For White and "Hi" this yields "[ffffff]Hi[-]".
		return string.Format("[{0}]{1}{2}", clr.ToHex (), context, END_COLOR);
	}
}

public static class ColorUtil{
	
	public static string ToHex(this Color clr){
		// Min caps channels above 1 at 255, the byte cast drops fractions, and alpha is left out.
		byte rHex = (byte)Mathf.Min (clr.r * 255, 255);
		byte gHex = (byte)Mathf.Min (clr.g * 255, 255);
		byte bHex = (byte)Mathf.Min (clr.b * 255, 255);
		return string.Format ("{0:x2}{1:x2}{2:x2}", rHex, gHex, bHex);
	}
}
