// Stand-in for NGUI's UIPanel: groups widgets, with an alpha and a clip region that scroll views move.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}

	public Clipping clipping = Clipping.None;
	// Centre (x, y) and size (z, w) of the clip region.
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = new Vector2(0f, 0f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	// Shift of the clip region, moved opposite to the panel's position when the view scrolls.
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	// Size of the visible area: the clip region without its soft edges, or the screen.
	public Vector2 GetViewSize()
	{
		if (clipping != Clipping.None)
		{
			if (clipping == Clipping.SoftClip) return new Vector2(baseClipRegion.z - clipSoftness.x * 2f, baseClipRegion.w - clipSoftness.y * 2f);
			return new Vector2(baseClipRegion.z, baseClipRegion.w);
		}
		return new Vector2(Screen.width, Screen.height);
	}
}
