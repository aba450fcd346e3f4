// Stand-in for NGUI's UIScrollView: a draggable list inside a clipped panel; ResetPosition puts the
// panel back where it started. Nothing drags it in the stand-in, so it is never dragging.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;

	bool mPressed = false;
	bool mStartSaved = false;
	Vector3 mStartPosition;
	Vector2 mStartOffset;

	public bool isDragging { get { return mPressed; } }

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	protected void Awake()
	{
		SaveStart();
	}

	void SaveStart()
	{
		if (mStartSaved) return;
		mStartSaved = true;
		mStartPosition = transform.localPosition;
		UIPanel p = panel;
		if (p != null) mStartOffset = p.clipOffset;
	}

	// Scrolls back to the start: the panel's first position and clip offset.
	public void ResetPosition()
	{
		SaveStart();
		transform.localPosition = mStartPosition;
		UIPanel p = panel;
		if (p != null) p.clipOffset = mStartOffset;
	}
}
