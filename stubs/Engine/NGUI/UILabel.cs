// Stand-in for NGUI's UILabel: a text widget; the printed size is measured from the text (half-width
// Latin characters, full-width CJK, lines wrapped at the widget width).
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	static readonly Regex sColorTags = new Regex(@"\[([0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisu]|/?sub|/?sup|/?url(=[^\]]*)?)\]");

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] int mSpacingY = 0;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ResizeToText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	// Text as shown, without NGUI's colour and style tags.
	string printedText { get { return sColorTags.Replace(mText, ""); } }

	// Size in pixels that the text takes when printed.
	public Vector2 printedSize
	{
		get
		{
			float maxWidth = mOverflow == Overflow.ResizeFreely ? float.MaxValue : mWidth;
			int lines = 0;
			float widest = 0f;
			foreach (string line in printedText.Split('\n'))
			{
				float w = 0f;
				lines++;
				foreach (char c in line)
				{
					float cw = c < 0x2E80 ? mFontSize * 0.5f : mFontSize;
					if (w > 0f && w + cw > maxWidth)
					{
						lines++;
						if (w > widest) widest = w;
						w = 0f;
					}
					w += cw;
				}
				if (w > widest) widest = w;
			}
			return new Vector2(widest, lines * mFontSize + (lines - 1) * mSpacingY);
		}
	}

	void ResizeToText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		Vector2 size = printedSize;
		if (mOverflow == Overflow.ResizeFreely) width = (int)System.Math.Ceiling(size.x);
		height = (int)System.Math.Ceiling(size.y);
	}
}
