using UnityEngine;

/// <summary>
/// Draws text with the bitmap fonts of the SPLASH bundle; until that bundle is loaded no text is
/// drawn and text has no length. The size picks the font: 12 ComicSansB12, 16, 24, 32 and 48
/// the ArialNB fonts of those sizes, and 0 the game's own full-size TA font. A font texture holds
/// the characters 0 to 255 in a grid of 16 by 16 cells, character 0 at the top left, row by row;
/// its width table (a text asset) lists the width in pixels of each character, in the same
/// order, separated by spaces, commas or line breaks. A character missing from the table is a
/// cell wide.
/// </summary>
internal class LM_FontManager
{
	/// <summary>
	/// The dev tools' layout, 0. The fifth argument of DrawText is the layout: 0 centres the text
	/// on x, 1 starts it at x (the loading screens place x 90 pixels left of the centre).
	/// </summary>
	public const int SFFamousCartoons = 0;

	protected static Texture2D texture;
	protected static int[] widths;

	public static void Restart()
	{
		texture = null;
		widths = null;
	}

	public static void DrawText(string text, int x, int y, int size, int layout, Color color)
	{
		DrawText(text, x, y, size, layout, color, 1.0f);
	}

	/// <summary>
	/// Draws the text in its colour, its opacity multiplied by alpha, with its baseline at y; the
	/// bottom quarter of a cell lies below the baseline.
	/// </summary>
	public static void DrawText(string text, int x, int y, int size, int layout, Color color, float alpha)
	{
		if (!SelectFont(size)) return;

		int cellWid = texture.width / 16;
		int cellHgt = texture.height / 16;
		float left = x;
		if (layout == 0) left = x - GetTextLengthInPixels(text, size) / 2.0f;
		float top = y - cellHgt * 3 / 4;

		for (int i = 0; i < text.Length; i++)
		{
			int c = text[i] & 255;
			float u = (c % 16) / 16.0f;
			float v = 1.0f - (c / 16 + 1) / 16.0f;
			LM_HUDManager.DoTexture(left, top, cellWid, cellHgt, u, v, u + 1 / 16.0f, v + 1 / 16.0f, texture, alpha, color);
			left += widths[c];
		}
	}

	public static float GetTextLengthInPixels(string text, int size)
	{
		if (!SelectFont(size)) return 0;

		float length = 0;
		for (int i = 0; i < text.Length; i++)
		{
			length += widths[text[i] & 255];
		}
		return length;
	}

	/// <summary>
	/// Makes the font of this size the current one; false when the SPLASH bundle is not loaded.
	/// </summary>
	protected static bool SelectFont(int size)
	{
		DropBox1_Splash splash = (DropBox1_Splash)LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.SPLASH);
		if (splash == null) return false;

		Texture2D fontTexture = splash.fontTAFull;
		TextAsset fontWidths = splash.fontTAFullWidths;
		switch (size)
		{
			case 12: fontTexture = splash.fontComicSansB12; fontWidths = splash.fontComicSansB12Widths; break;
			case 16: fontTexture = splash.fontArialNB16; fontWidths = splash.fontArialNB16Widths; break;
			case 24: fontTexture = splash.fontArialNB24; fontWidths = splash.fontArialNB24Widths; break;
			case 32: fontTexture = splash.fontArialNB32; fontWidths = splash.fontArialNB32Widths; break;
			case 48: fontTexture = splash.fontArialNB48; fontWidths = splash.fontArialNB48Widths; break;
		}

		if (fontTexture != texture)
		{
			texture = fontTexture;
			widths = new int[256];
			string[] entries = fontWidths.text.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int c = 0; c < 256; c++)
			{
				widths[c] = (c < entries.Length) ? System.Convert.ToInt32(entries[c]) : texture.width / 16;
			}
		}
		return true;
	}
}
