using UnityEngine;

/// <summary>
/// Tutorial overlay for one guide step: a focus frame over the target area, an optional modal mask,
/// an arrow or sliding hand, and a talk box. GRole.NextGuide opens it with the step's layout and
/// closes it before the next step.
/// </summary>
public class UI_Guide : UI_Base
{
    /// <summary>
    /// Talk box heights for EGuideTalkPos Top, Center and Bottom.
    /// </summary>
    private static readonly float[] TalkPosY = new float[] { 250f, 0f, -250f };

    /// <summary>
    /// Sliding hand shown for Horizontal and Vertical arrow tweens; it runs across the focus area.
    /// </summary>
    public TweenPosition SlideTweener;
    /// <summary>
    /// Reference areas the guide steps point at: everything except the main menu bar, and the
    /// whole screen.
    /// </summary>
    public UIWidget Widget_ExcludeMain;
    public UIWidget Widget_FullScreen;

    public UIWidget Widget_Focus;
    public UISprite Sprite_Mask;
    public UISprite Sprite_Punch;
    public TweenScale PunchTweener;
    public UISprite Sprite_Arrow;
    public TweenPosition ArrowTweener;
    public GameObject Talk;
    public UILabel Label_Talk;

    private GuideEndCallBack mEndCallBack;
    private bool mFullScreen;

    /// <summary>
    /// Parameters in GRole.NextGuide order: position, width, height, punch, modal, text, talk
    /// position, arrow tween, end callback, full screen.
    /// </summary>
    protected override void OnOpenUI(object[] paramList)
    {
        Vector3 pos = (Vector3)paramList[0];
        int width = (int)paramList[1];
        int height = (int)paramList[2];
        bool punch = (bool)paramList[3];
        bool modal = (bool)paramList[4];
        string text = (string)paramList[5];
        EGuideTalkPos talkPos = (EGuideTalkPos)paramList[6];
        EArrowTween arrowTween = (EArrowTween)paramList[7];
        mEndCallBack = (GuideEndCallBack)paramList[8];
        mFullScreen = (bool)paramList[9];

        // The mask takes every tap outside the focus area; a full-screen step is a mask alone.
        Sprite_Mask.gameObject.SetActive(modal || mFullScreen);

        // A step without an area shows no frame, arrow or hand.
        bool haveFocus = width > 0 && height > 0;
        Widget_Focus.gameObject.SetActive(haveFocus);
        Widget_Focus.transform.position = pos;
        Widget_Focus.width = width;
        Widget_Focus.height = height;
        Vector3 focusPos = Widget_Focus.transform.localPosition;

        Sprite_Punch.gameObject.SetActive(haveFocus && punch);
        if (haveFocus && punch)
        {
            PunchTweener.ResetToBeginning();
            PunchTweener.PlayForward();
        }

        // Normal points the arrow down at the top edge of the area; Horizontal and Vertical slide
        // the hand across the area's width or height.
        Sprite_Arrow.gameObject.SetActive(haveFocus && arrowTween == EArrowTween.Normal);
        SlideTweener.gameObject.SetActive(haveFocus && (arrowTween == EArrowTween.Horizontal || arrowTween == EArrowTween.Vertical));
        if (haveFocus)
        {
            switch (arrowTween)
            {
                case EArrowTween.Normal:
                    ArrowTweener.from = focusPos + new Vector3(0, height * 0.5f, 0);
                    ArrowTweener.to = ArrowTweener.from + new Vector3(0, 30, 0);
                    ArrowTweener.ResetToBeginning();
                    ArrowTweener.PlayForward();
                    break;
                case EArrowTween.Horizontal:
                    SlideTweener.from = focusPos - new Vector3(width * 0.5f, 0, 0);
                    SlideTweener.to = focusPos + new Vector3(width * 0.5f, 0, 0);
                    SlideTweener.ResetToBeginning();
                    SlideTweener.PlayForward();
                    break;
                case EArrowTween.Vertical:
                    SlideTweener.from = focusPos + new Vector3(0, height * 0.5f, 0);
                    SlideTweener.to = focusPos - new Vector3(0, height * 0.5f, 0);
                    SlideTweener.ResetToBeginning();
                    SlideTweener.PlayForward();
                    break;
            }
        }

        Talk.SetActive(!string.IsNullOrEmpty(text));
        Label_Talk.text = text;
        Talk.transform.localPosition = new Vector3(Talk.transform.localPosition.x, TalkPosY[(int)talkPos], Talk.transform.localPosition.z);

        base.OnOpenUI(paramList);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        mEndCallBack = null;
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// A tap on the mask or the talk box ends the step: the step's end callback runs, and a
    /// full-screen step without one reports the guide click itself.
    /// </summary>
    public void Guide_OnClick()
    {
        if (mEndCallBack != null)
        {
            // Cleared first: the callback advances the guide, which closes and may reopen this
            // screen with a new callback.
            GuideEndCallBack callback = mEndCallBack;
            mEndCallBack = null;
            callback();
        }
        else if (mFullScreen)
        {
            Singleton<GRole>.Inst.NextGuide(EGuideTrigger.UIGuideClick);
        }
    }
}
