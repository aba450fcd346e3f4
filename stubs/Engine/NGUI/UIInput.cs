// Stand-in for NGUI's UIInput: a text field; holds the typed value and the hint shown while it is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; }
	}
}
