// Stand-in for NGUI's SpringPanel: the panel spring of a scroll view; its OnFinished delegate type
// is what UICenterOnChild calls when centring ends.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
}
