// Stand-in for NGUI's UIEventTrigger: turns the touch messages its object receives (OnHover, OnPress,
// OnClick, OnDoubleClick) into handler calls with UIEventTrigger.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	// The trigger whose handlers are running.
	public static UIEventTrigger current;

	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDoubleClick = new List<EventDelegate>();
	// Value the caller keeps on the trigger for its handlers.
	public object TriggerInfo;

	void Fire(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try
		{
			EventDelegate.Execute(list, gameObject);
		}
		finally
		{
			current = null;
		}
	}

	protected void OnHover(bool isOver)
	{
		Fire(isOver ? onHoverOver : onHoverOut);
	}

	protected void OnPress(bool pressed)
	{
		Fire(pressed ? onPress : onRelease);
	}

	protected void OnClick()
	{
		Fire(onClick);
	}

	protected void OnDoubleClick()
	{
		Fire(onDoubleClick);
	}
}
