// Stand-in for NGUI's UIBasicSprite: common base of sprites and textures, holding the fill amount.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;

	// Share of the sprite shown by a filled sprite, kept within 0..1.
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
