/*
 * Shows a waiting overlay in one of two modes, chosen by the first open parameter. In Data mode,
 * FixedUpdate reads the progress of the current GameMgr load stage and rotates loading tips every
 * five seconds. In Protocol mode, it waits for a reply identified by a message number and sub
 * number. If 30 seconds pass, it closes itself and opens a disconnect dialog that restarts the
 * game, and a server repair flag closes and restarts at once. OnCloseUI only accepts a request
 * whose kind, and for Protocol whose numbers, match those stored at open, then fades out.
 */
using UnityEngine;
using System;

public class UI_Waiting : UI_Base
{
    // 等待时间;
    private const float TIME_OUT = 30f;
    public UILabel Label_Tips;                       // Tips文本;
    public UILabel Label_Percent;                    // 百分比文本;
    /// <summary>
    /// Five stage sprites, each switched from its _01 name to its _02 name once the percent passes
    /// its own threshold in UpdatePercent.
    /// </summary>
    public UISprite[] Sprite_Percent = new UISprite[5];
    public UISprite Sprite_Loading;                  // 加载图标;
    public UISprite Sprite_Mask;                     // 加载背景;
    public TweenAlpha AlphaTweener;                  // 消失效果器;
    private EUIWaiting mWaitingKind;                   // 小菊花种类;
    private byte mMsgNo;                               // 等待的消息号;
    private byte mSubNo;                               // 等待的消息号;
    private ushort mLastTips;                          // 最后TIPS;
    private DateTime mTipsUpdatedTime;                 // 最后Tips更新时间;
    /// <summary>
    /// Starts at -1 so that the first non-negative percent always differs and is drawn.
    /// </summary>
    private float mShowPercent = -1;                    // 百分比;
    /// <summary>
    /// Reset to 0 only when the UI is opened in Protocol mode.
    /// </summary>
    private float mTimeOutCount;                       // 计时器;
    // function:分割线_________________________________________________________;
    /// <summary>固定常时间处理逻辑</summary>
    private void FixedUpdate()
    {
        switch (mWaitingKind)
        {
            case EUIWaiting.Data:
                switch (GameMgr.LoadState)
                {
                    case GameMgr.ELoadState.String:
                        UpdatePercent(Singleton<GString>.Inst.LoadText, Singleton<GString>.Inst.LoadProgress);
                        break;
                    case GameMgr.ELoadState.Data:
                        UpdatePercent(GData.LoadText, GData.LoadProgress);
                        break;
                    case GameMgr.ELoadState.Assets:
                        UpdatePercent(Singleton<RMS>.Inst.LoadText, Singleton<RMS>.Inst.LoadProgress);
                        break;
                    case GameMgr.ELoadState.UI:
                        UpdatePercent(UIMgr.Inst.LoadText, UIMgr.Inst.LoadProgress);
                        break;
                    case GameMgr.ELoadState.Stage:
                        UpdatePercent("Game Initialization", 1.0f);
                        break;
                }
                // UpdateTips sets this five seconds ahead, so the tip changes about every five
                // seconds while loading.
                if (mTipsUpdatedTime < DateTime.Now) { UpdateTips(); }
                break;
            case EUIWaiting.Protocol:
                if (!GProtocol.Inst.SeverRepair)
                {
                    mTimeOutCount += Time.deltaTime;
                    // The counter keeps growing while another check box is visible, so the dialog
                    // opens as soon as none is shown.
                    if (mTimeOutCount >= TIME_OUT && !UIMgr.Inst.Visible<UI_CheckBox>())
                        OpenDisconnectCheckBox();
                }
                else
                {
                    SeverRepair();
                }
                break;
        }
    }

    /// <summary>打开UI界面时执行动作;</summary>
    protected override void OnOpenUI(object[] paramList)
    {
        AlphaTweener.ResetToBeginning();
        AlphaTweener.enabled = false;

        // With no parameters the mode is None, and FixedUpdate then does nothing.
        mWaitingKind = paramList.Length >= 1 ? (EUIWaiting)paramList[0] : EUIWaiting.None;

        // Data mode uses an opaque white mask with the icon anchored near the right edge, and
        // other modes use a 60% black mask with the icon centred.
        if (mWaitingKind == EUIWaiting.Data) {
            Sprite_Mask.color = Color.white;
            Sprite_Loading.topAnchor.Set(0.0f, 63.0f);
            Sprite_Loading.bottomAnchor.Set(0.0f, 29.0f);
            Sprite_Loading.leftAnchor.Set(1.0f, -193.0f);
            Sprite_Loading.rightAnchor.Set(1.0f, -63.0f);
        } else {
            Sprite_Mask.color = Color.black * 0.6f;
            Sprite_Loading.topAnchor.Set(0.5f, 17.0f);
            Sprite_Loading.bottomAnchor.Set(0.5f, -17.0f);
            Sprite_Loading.leftAnchor.Set(0.5f, -20.0f);
            Sprite_Loading.rightAnchor.Set(0.5f, 110.0f);
        }

        // UpdateTips and UpdatePercent return early when these labels are inactive, so calling
        // them below outside Data mode only clears the tip text.
        Label_Tips.gameObject.SetActive(mWaitingKind == EUIWaiting.Data);
        Label_Percent.gameObject.SetActive(mWaitingKind == EUIWaiting.Data);

        switch (mWaitingKind)
        {
            case EUIWaiting.Protocol:
                // Stored so that OnCloseUI and OpenDisconnectCheckBox can match this exact
                // request, and a missing value counts as 0.
                mMsgNo = paramList.Length >= 2 ? (byte)paramList[1] : (byte)0;
                mSubNo = paramList.Length >= 3 ? (byte)paramList[2] : (byte)0;
                mTimeOutCount = 0;
                break;
        }
        // 更新提示文本;
        UpdateTips();
        // A negative percent with an empty title never hits the early return in UpdatePercent, so
        // this always redraws. It empties the label and sets every stage sprite to _01.
        UpdatePercent(string.Empty, -1);
        base.OnOpenUI(paramList);
    }

    /// <summary>更新TIPS提示文本;</summary>
    private void UpdateTips()
    {
        // Set before the early returns, so even when no tip can be shown the next try is five
        // seconds away.
        mTipsUpdatedTime = DateTime.Now.AddSeconds(5);
        Label_Tips.text = string.Empty;
        if (!Label_Tips.gameObject.activeInHierarchy) { return; }
        if (GData.LoadingTipsData.Count == 0) { return; }
        // 最后Tips加1;
        GFunction.Inc(ref mLastTips, (ushort)1);
        if (!GData.LoadingTipsData.ContainsKey(mLastTips))
        {
            foreach (var item in GData.LoadingTipsData.Keys) { mLastTips = item; break; }
        }
        if (!GData.LoadingTipsData.ContainsKey(mLastTips)) { return; }
        // The tip's Content is a string id resolved through GString.
        Label_Tips.text = Singleton<GString>.Inst[GData.LoadingTipsData[mLastTips].Content];
    }

    public void UpdatePercent(string title, float percent) {
        if (!Label_Percent.gameObject.activeSelf) { return; }
        // Repeated calls with the same non-negative percent and a non-empty title leave the
        // widgets untouched.
        if (percent >= 0 && title != string.Empty && mShowPercent == percent) { return; }
        mShowPercent = percent;
        // For example, "Game Initialization" with 1.0 gives "Game Initialization....100%". Percent
        // 0 gives the title and dots with no number, and an empty title gives an empty label.
        Label_Percent.text = title != string.Empty ? title + "...." + (mShowPercent != 0 ? Mathf.FloorToInt(mShowPercent * 100) + "%" : string.Empty) : string.Empty;
        // Thresholds are 0.19, 0.39, 0.59, 0.79 and 0.99. For example, 0.45 turns the first two
        // sprites to _02, and only 1.0 turns all five.
        Sprite_Percent[0].spriteName = mShowPercent <= 0.19f ? "Student_01" : "Student_02";
        Sprite_Percent[1].spriteName = mShowPercent <= 0.39f ? "StudentI_01" : "StudentI_02";
        Sprite_Percent[2].spriteName = mShowPercent <= 0.59f ? "StudentIII_01" : "StudentIII_02";
        Sprite_Percent[3].spriteName = mShowPercent <= 0.79f ? "StudentIV_01" : "StudentIV_02";
        Sprite_Percent[4].spriteName = mShowPercent <= 0.99f ? "StudentII_01" : "StudentII_02";
    }
    /// <summary>关闭UI界面时执行动作;</summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        // 判断是否为需要关闭的界面;
        EUIWaiting kind = paramList.Length >= 1 ? (EUIWaiting)paramList[0] : EUIWaiting.None;
        // A close request for another kind returns false, so this wait stays open.
        if (kind != mWaitingKind) { return false; }
        switch (mWaitingKind)
        {
            case EUIWaiting.Protocol:
                byte msgNo = paramList.Length >= 2 ? (byte)paramList[1] : (byte)0;
                byte subNo = paramList.Length >= 3 ? (byte)paramList[2] : (byte)0;
                // A reply for a different message or sub number also leaves the wait open.
                if (mMsgNo != msgNo || mSubNo != subNo) { return false; }
                break;
        }
        // 释放未引用的资源;
        Resources.UnloadUnusedAssets();
        // The fade-out plays after the close is accepted.
        AlphaTweener.enabled = true;
        AlphaTweener.PlayForward();
        return true;
    }

    public void Mask_OnClick() {
        // Clicking the mask shows the next tip and restarts the five-second timer.
        UpdateTips();
    }
    /// <summary>打开确认框</summary>
    private void OpenDisconnectCheckBox()
    {
        // Closes with the stored kind and numbers, so that OnCloseUI accepts it.
        UIMgr.Inst.CloseUI<UI_Waiting>(EUIWaiting.Protocol, mMsgNo, mSubNo);
        UIMgr.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty
            , Singleton<GString>.Inst[60390], Singleton<GString>.Inst[60001]
            , string.Empty, string.Empty, new CheckBoxCallback(DisconnectResult));
    }
    /// <summary>断线结果</summary>
    private void DisconnectResult(ECheckBoxResult result, object param)
    {
        // The result is ignored, and any answer closes the dialog and restarts the game.
        UIMgr.Inst.CloseUI<UI_CheckBox>();
        GProtocol.Inst.RestartGame();
    }
    /// <summary>服务器维修</summary>
    private void SeverRepair()
    {
        // Cleared first, so that the close request below with no parameters, read as None by
        // OnCloseUI, matches this instance.
        mWaitingKind = EUIWaiting.None;
        UIMgr.Inst.CloseUI<UI_Waiting>();
        GProtocol.Inst.RestartGame();
    }
}
