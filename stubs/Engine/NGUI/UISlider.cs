// Stand-in for NGUI's UISlider: a progress bar the player sets; same value and onChange handlers.
using UnityEngine;

public class UISlider : UIProgressBar
{
}
