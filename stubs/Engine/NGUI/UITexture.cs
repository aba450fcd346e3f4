// Stand-in for NGUI's UITexture: a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
