using UnityEngine;

/// <summary>
/// Friend requests: incoming requests first, each with accept and refuse buttons, then the
/// player's own requests still waiting for an answer.
/// </summary>
public class UI_FriendApply : UI_Base
{
    private class ApplyItem
    {
        public UIEventTrigger EventTrigger;
        public UIWarriorHead WarriorHead;
        public UILabel Label_Name;
        public UILabel Label_Lv;
        public UILabel Label_LoginTime;
        public UILabel Label_Waiting;
        public UIButton Button_Accept;
        public UIButton Button_Refuse;
    }

    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;
    public UILabel Label_ApplyCount;

    private ApplyItem[,] mApplyItemAy;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
        ItemController.OnInitializeEnd = new DragItemControllerInitEnd(InitItemController);
        ItemController.OnItemUpdate = new DragItemUpdateProc(UpdateItemController);
        ItemController.Initialize();
    }

    protected override void OnOpenUI(object[] paramList)
    {
        UpdateUI();
        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    protected override void OnCloseTweenFinish()
    {
        Singleton<TextureManager>.Inst.Drop(typeof(UI_FriendApply).ToString());
    }

    private void InitItemController(GameObject[,] items)
    {
        mApplyItemAy = new ApplyItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                mApplyItemAy[i, j] = new ApplyItem();
                mApplyItemAy[i, j].EventTrigger = items[i, j].GetComponent<UIEventTrigger>();
                mApplyItemAy[i, j].WarriorHead = items[i, j].transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
                mApplyItemAy[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                mApplyItemAy[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                mApplyItemAy[i, j].Label_LoginTime = items[i, j].transform.FindChild("Label_LoginTime").GetComponent<UILabel>();
                mApplyItemAy[i, j].Label_Waiting = items[i, j].transform.FindChild("Label_Waiting").GetComponent<UILabel>();
                mApplyItemAy[i, j].Button_Accept = items[i, j].transform.FindChild("Button_Accept").GetComponent<UIButton>();
                mApplyItemAy[i, j].Button_Refuse = items[i, j].transform.FindChild("Button_Refuse").GetComponent<UIButton>();
            }
        }
    }

    /// <summary>
    /// Rows 0 to CheckFriendList.Count-1 are incoming requests; the rows after them are the
    /// player's own requests from ApplyFriendList, which only show that they are waiting.
    /// </summary>
    private bool UpdateItemController(int dataIndex, int lineIndex, int itemIndex)
    {
        int checkCount = Singleton<GRole>.Inst.CheckFriendList.Count;
        if (dataIndex < 0 || dataIndex >= checkCount + Singleton<GRole>.Inst.ApplyFriendList.Count)
            return false;

        bool isCheck = dataIndex < checkCount;
        TPlayerInfo info = isCheck ? Singleton<GRole>.Inst.CheckFriendList[dataIndex] : Singleton<GRole>.Inst.ApplyFriendList[dataIndex - checkCount];
        mApplyItemAy[lineIndex, itemIndex].EventTrigger.TriggerInfo = info;
        mApplyItemAy[lineIndex, itemIndex].Button_Accept.ButtonInfo = info;
        mApplyItemAy[lineIndex, itemIndex].Button_Refuse.ButtonInfo = info;
        mApplyItemAy[lineIndex, itemIndex].WarriorHead.Refresh(info.LeaderData.ID, info.LeaderData.LV, info.LeaderData.LimitLV, typeof(UI_FriendApply).ToString());
        mApplyItemAy[lineIndex, itemIndex].Label_Name.text = info.Name;
        mApplyItemAy[lineIndex, itemIndex].Label_Lv.text = "LV " + info.Level.ToString();
        mApplyItemAy[lineIndex, itemIndex].Label_LoginTime.text = Singleton<TimeSys>.Inst.GetPreLoginTime(info.LoginTime, Singleton<GString>.Inst[60100u]);
        mApplyItemAy[lineIndex, itemIndex].Label_Waiting.gameObject.SetActive(!isCheck);
        mApplyItemAy[lineIndex, itemIndex].Button_Accept.gameObject.SetActive(isCheck);
        mApplyItemAy[lineIndex, itemIndex].Button_Refuse.gameObject.SetActive(isCheck);
        return true;
    }

    /// <summary>
    /// Shows the requesting player's profile.
    /// </summary>
    public void Apply_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (UIEventTrigger.current == null || UIEventTrigger.current.TriggerInfo == null)
            return;

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendInfo>(new object[] { EUIFriendInfo.Normal, (TPlayerInfo)UIEventTrigger.current.TriggerInfo });
    }

    public void Button_Accept_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (UIButton.current == null || UIButton.current.ButtonInfo == null)
            return;

        SendCheckFriend(((TPlayerInfo)UIButton.current.ButtonInfo).CardID, true);
    }

    public void Button_Refuse_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (UIButton.current == null || UIButton.current.ButtonInfo == null)
            return;

        SendCheckFriend(((TPlayerInfo)UIButton.current.ButtonInfo).CardID, false);
    }

    /// <summary>
    /// Answers an incoming request: card ID, then whether it is accepted. The 5/4 reply shows the
    /// result; the server's 5/5 push (refused) or 5/252 push (accepted) updates the lists.
    /// </summary>
    private void SendCheckFriend(uint cardID, bool accept)
    {
        PacketData packet = new PacketData();
        packet.Push(cardID);
        packet.Push(accept);
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 4, packet, true);
    }

    public void UpdateUI()
    {
        // Returns early until OnLoadComplete has hooked up the controller.
        if (ItemController.OnItemUpdate == null)
            return;
        Label_ApplyCount.text = Singleton<GRole>.Inst.CheckFriendList.Count.ToString();
        ItemController.UpdateTo(0, 0);
    }
}
