// Stand-in for NGUI's UIProgressBar: a 0..1 value (optionally in steps) that calls its onChange
// handlers with UIProgressBar.current set when it changes; the fill shows on its foreground sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	// The bar whose onChange handlers are running.
	public static UIProgressBar current;

	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;
	[SerializeField] UIWidget mForeground;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return (float)System.Math.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (mValue == v) return;
			float before = this.value;
			mValue = v;
			if (before != this.value) Changed();
		}
	}

	void Changed()
	{
		ForceUpdate();
		if (current != null) return;
		current = this;
		try
		{
			EventDelegate.Execute(onChange, gameObject);
		}
		finally
		{
			current = null;
		}
	}

	// Shows the current value on the foreground sprite.
	public void ForceUpdate()
	{
		UIBasicSprite fg = mForeground as UIBasicSprite;
		if (fg != null) fg.fillAmount = value;
	}
}
