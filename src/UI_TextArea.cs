/*
 * Modal text popup: on open it takes an optional title ID and body text, resizes the label's
 * collider, resets the scroll to the start and slides in.
 */
using UnityEngine;

public class UI_TextArea
    : UI_Base
{
    #region Unity Member

    public UIScrollView ScrollView_Content = null;
    public UILabel Label_Content = null;

    public TweenPosition PositionTweener;

    #endregion

    #region Overrides

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.300f;
    }

    protected override void OnOpenUI(object[] paramList)
    {
        // Missing parameters fall back to title 0 and empty text; a first parameter must be a
        // boxed int.
        Title = paramList.Length >= 1 ? (int)paramList[0] : 0;
        Label_Content.text = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
        NGUITools.UpdateWidgetCollider(Label_Content.gameObject);

        base.OnOpenUI(paramList);

        ScrollView_Content.ResetPosition();
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    #endregion
}
