// Stand-in for NGUI's UIToggle: a check box; a tap (OnClick message) flips its value and calls its
// onChange handlers with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	// The toggle whose onChange handlers are running.
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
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
	}

	protected void OnClick()
	{
		if (enabled) value = !value;
	}
}
