// Stand-in for NGUI's UIButtonColor: colours the widget on its object by the control's state
// (normal or disabled).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	protected bool mColorSet = false;
	protected Color mDefaultColor = Color.white;

	// Colour of the widget in the normal state; read from the widget the first time.
	public Color defaultColor
	{
		get
		{
			if (!mColorSet)
			{
				UIWidget w = GetComponent<UIWidget>();
				if (w != null) mDefaultColor = w.color;
				mColorSet = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mColorSet = true;
			if (mState != State.Disabled) ApplyColor(value);
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public virtual void SetState(State state)
	{
		Color normal = defaultColor;
		mState = state;
		ApplyColor(state == State.Disabled ? disabledColor : normal);
	}

	protected void ApplyColor(Color c)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = c;
	}
}
