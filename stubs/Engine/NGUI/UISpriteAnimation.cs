// Stand-in for NGUI's UISpriteAnimation: flips the UISprite on its object through the atlas sprites
// named with `namePrefix`, `framesPerSecond` frames a second; a non-looping run stops after the last
// frame (at once when the atlas has no frames to show).
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	bool mActive = true;
	int mIndex = 0;
	float mDelta = 0f;
	List<string> mFrames = new List<string>();

	public bool isPlaying { get { return mActive; } }

	protected void Start()
	{
		RebuildSpriteList();
	}

	protected void Update()
	{
		if (!mActive) return;
		if (mFrames.Count < 2 || framesPerSecond <= 0)
		{
			if (!loop) mActive = false;
			return;
		}
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && rate < mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mFrames.Count)
			{
				mIndex = 0;
				mActive = loop;
			}
			if (mActive) ShowFrame();
		}
	}

	void ShowFrame()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && mIndex < mFrames.Count) sprite.spriteName = mFrames[mIndex];
	}

	void RebuildSpriteList()
	{
		UISprite sprite = GetComponent<UISprite>();
		mFrames = sprite != null && sprite.atlas != null ? sprite.atlas.GetListOfSprites(namePrefix) : new List<string>();
	}

	// Starts again from the first frame.
	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		RebuildSpriteList();
		ShowFrame();
	}
}
