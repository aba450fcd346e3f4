// Stand-in for NGUI's UICenterOnChild: centres a scroll view on its nearest child after a drag and
// then calls onFinished; nothing drags in the stand-in, so it only keeps the callback.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;
}
