// Stand-in for the UniWebView plugin (in-game web page view): no browser is rebuilt; it keeps the page
// address, margins and whether the view is shown, and logs the page it loads and shows. A load finishes on
// the next frame.
using UnityEngine;

public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public class UniWebViewHelper
{
    public static bool RunningOnRetinaIOS()
    {
        return false;
    }
}

public class UniWebView : MonoBehaviour
{
    public bool autoShowWhenLoadComplete;
    public bool backButtonEnable = true;

    private string mUrl;
    private UniWebViewEdgeInsets mInsets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    private bool mLoading;

    public string url
    {
        get { return mUrl; }
        set { mUrl = value; }
    }

    public UniWebViewEdgeInsets insets
    {
        get { return mInsets; }
        set { mInsets = value; }
    }

    public bool isShown { get; private set; }

    public void Load()
    {
        Debug.Log("UniWebView.Load: " + mUrl);
        mLoading = true;
    }

    public void Show()
    {
        Debug.Log("UniWebView.Show: " + mUrl);
        isShown = true;
    }

    public void Hide()
    {
        if (isShown)
            Debug.Log("UniWebView.Hide: " + mUrl);
        isShown = false;
    }

    void Update()
    {
        if (!mLoading)
            return;
        mLoading = false;
        if (autoShowWhenLoadComplete)
            Show();
    }
}
