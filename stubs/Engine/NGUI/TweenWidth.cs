// Stand-in for NGUI's TweenWidth: changes the width of the widget on the object from `from` to `to`.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	public int value
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			return widget != null ? widget.width : 0;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) widget.width = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = (int)System.Math.Round(from * (1f - factor) + to * factor);
	}
}
