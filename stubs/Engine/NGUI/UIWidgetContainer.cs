// Stand-in for NGUI's UIWidgetContainer: base of the controls that hold widgets (buttons, bars, toggles).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
