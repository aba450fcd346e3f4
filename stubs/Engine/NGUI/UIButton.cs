// Stand-in for NGUI's UIButton: on a tap (OnClick message) calls its onClick handlers with
// UIButton.current set, unless the button is disabled; swaps the sprite on its object.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	// The button whose onClick handlers are running.
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	// Value the caller keeps on the button for its click handler.
	public object ButtonInfo;
	public string disabledSprite;

	bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;

	public override bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	// Sprite shown in the normal state; setting it shows it at once unless the button is disabled.
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sprite = GetComponent<UISprite>();
				mNormalSprite = sprite != null ? sprite.spriteName : "";
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			if (mState != State.Disabled) SetSprite(value);
		}
	}

	public override void SetState(State state)
	{
		string normal = normalSprite;
		base.SetState(state);
		SetSprite(state == State.Disabled && !string.IsNullOrEmpty(disabledSprite) ? disabledSprite : normal);
	}

	void SetSprite(string name)
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}

	protected void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try
		{
			EventDelegate.Execute(onClick, gameObject);
		}
		finally
		{
			current = null;
		}
	}
}
