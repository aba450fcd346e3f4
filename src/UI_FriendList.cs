/*
 * Friend rows come from GRole.FriendList through a pooled grid. OnLoadComplete gives the drag item
 * controller two callbacks: InitItemController caches each row's widgets once, and
 * UpdateItemController fills a row for the data index the controller asks for. A tapped row passes
 * its friend and CheckCallback to UI_FriendInfo, and a False result there comes back to send the
 * delete request by card ID. UpdateUI redraws from the top, while UpdateNowView redraws in place.
 */
using UnityEngine;

/// <summary>
/// Lists the role's friends. Tapping one opens UI_FriendInfo in its friend-list layout, whose
/// delete button removes the friend through request 5/6.
/// </summary>
public class UI_FriendList : UI_Base
{
    /// <summary>
    /// Component references for one pooled row, looked up by child name in InitItemController and
    /// reused each time the controller refills that row.
    /// </summary>
    private class FriendItem
    {
        public UIEventTrigger EventTrigger;
        public UIWarriorHead WarriorHead;
        public UILabel Label_Name;
        public UILabel Label_Lv;
        public UILabel Label_Rank;
        public UILabel Label_LoginTime;
        public UISprite Sprite_Lock;
    }

    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;
    public UILabel Label_FriendCount;

    /// <summary>
    /// Indexed [line, item] like the controller's grid; stays null until InitItemController runs.
    /// </summary>
    private FriendItem[,] mFriendItemAy;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
        // Set before Initialize, which builds the grid and reports it through OnInitializeEnd.
        ItemController.OnInitializeEnd = new DragItemControllerInitEnd(InitItemController);
        ItemController.OnItemUpdate = new DragItemUpdateProc(UpdateItemController);
        ItemController.Initialize();
    }

    protected override void OnOpenUI(object[] paramList)
    {
        // The count and rows are redrawn on every open, with the list scrolled back to its first
        // line.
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
        // Frees the textures that the warrior heads requested under this screen's type name, the
        // key passed to Refresh in UpdateItemController.
        Singleton<TextureManager>.Inst.Drop(typeof(UI_FriendList).ToString());
    }

    private void InitItemController(GameObject[,] items)
    {
        // The controller's grid size fixes how many rows exist, however many friends there are.
        mFriendItemAy = new FriendItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                mFriendItemAy[i, j] = new FriendItem();
                // The trigger sits on the row's root object, while every other part is a named
                // child.
                mFriendItemAy[i, j].EventTrigger = items[i, j].GetComponent<UIEventTrigger>();
                mFriendItemAy[i, j].WarriorHead = items[i, j].transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
                mFriendItemAy[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                mFriendItemAy[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                mFriendItemAy[i, j].Label_Rank = items[i, j].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                mFriendItemAy[i, j].Label_LoginTime = items[i, j].transform.FindChild("Label_LoginTime").GetComponent<UILabel>();
                mFriendItemAy[i, j].Sprite_Lock = items[i, j].transform.FindChild("Sprite_Lock").GetComponent<UISprite>();
            }
        }
    }

    private bool UpdateItemController(int dataIndex, int lineIndex, int itemIndex)
    {
        // Cells past the end of the list get false. For example, with 7 friends, data indexes 7
        // and above are not filled.
        if (dataIndex < 0 || dataIndex >= Singleton<GRole>.Inst.FriendList.Count)
            return false;

        TPlayerInfo info = Singleton<GRole>.Inst.FriendList[dataIndex];
        // The friend is stored on the row so Friend_OnClick can read it back.
        mFriendItemAy[lineIndex, itemIndex].EventTrigger.TriggerInfo = info;
        mFriendItemAy[lineIndex, itemIndex].WarriorHead.Refresh(info.LeaderData.ID, info.LeaderData.LV, info.LeaderData.LimitLV, typeof(UI_FriendList).ToString());
        mFriendItemAy[lineIndex, itemIndex].Label_Name.text = info.Name;
        mFriendItemAy[lineIndex, itemIndex].Label_Lv.text = "LV " + info.Level.ToString();
        // String 60256 is a format filled with the PvP rank title that GFunction derives from the
        // friend's Score.
        mFriendItemAy[lineIndex, itemIndex].Label_Rank.text = string.Format(Singleton<GString>.Inst[60256u], GFunction.Get_PvP_Rank_TitleString(info.Score));
        // The last-login text comes from TimeSys, with string 60100 passed along with LoginTime.
        mFriendItemAy[lineIndex, itemIndex].Label_LoginTime.text = Singleton<TimeSys>.Inst.GetPreLoginTime(info.LoginTime, Singleton<GString>.Inst[60100u]);
        // Bit 1 of StateFlag is the lock that also keeps the friend from being deleted.
        mFriendItemAy[lineIndex, itemIndex].Sprite_Lock.gameObject.SetActive(GFunction.Check_ByteFlag(info.StateFlag, 1));
        return true;
    }

    public void Friend_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // A row that was never filled has no friend stored, so the tap is ignored.
        if (UIEventTrigger.current == null || UIEventTrigger.current.TriggerInfo == null)
            return;

        // The parameters are the layout, the friend and the callback, in that order. The callback
        // is the only way a delete choice gets back to this screen.
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendInfo>(new object[] { EUIFriendInfo.FriendList, (TPlayerInfo)UIEventTrigger.current.TriggerInfo, new CheckBoxCallback(CheckCallback) });
    }

    /// <summary>
    /// UI_FriendInfo's No button (delete) reports False with the friend shown.
    /// </summary>
    private void CheckCallback(ECheckBoxResult result, object param)
    {
        // Any result other than False, such as closing without deleting, sends nothing.
        if (result != ECheckBoxResult.False)
            return;
        if (param == null)
            return;

        // The server identifies the friend by card ID, so only that field is sent.
        SendDeleteFriend(((TPlayerInfo)param).CardID);
    }

    /// <summary>
    /// The 5/6 reply shows the result; the server's 5/253 push removes the friend from the list.
    /// </summary>
    private void SendDeleteFriend(uint cardID)
    {
        PacketData packet = new PacketData();
        packet.Push(cardID);
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 6, packet, true);
    }

    public void UpdateUI()
    {
        // Returns early until OnLoadComplete has hooked up the controller.
        if (ItemController.OnItemUpdate == null)
            return;
        // Shows friends over the allowed number, e.g. "12/30".
        Label_FriendCount.text = string.Format("{0}/{1}", Singleton<GRole>.Inst.FriendList.Count, Singleton<GRole>.Inst.RoleData.Friend_AllowNumber);
        ItemController.UpdateTo(0, 0);
    }

    /// <summary>
    /// Refills the rows in place, keeping the scroll position, after a friend is removed.
    /// </summary>
    public void UpdateNowView()
    {
        Label_FriendCount.text = string.Format("{0}/{1}", Singleton<GRole>.Inst.FriendList.Count, Singleton<GRole>.Inst.RoleData.Friend_AllowNumber);
        ItemController.Refresh();
    }
}
