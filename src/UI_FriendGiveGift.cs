/*
 * Runs a gift-giving screen built from two drag-item lists: a carousel of today's gifts and a list
 * of friends. The carousel's RootIndex picks an entry of StoreSys.TodayGiftAy. UpdateShowList
 * fills mShowList with friends who have not yet been sent a gift, and ItemController redraws its
 * rows from that list. When mAllPeopleToggle is on, the list keeps only friends who want the
 * centred gift. Sending builds one packet for a single friend or for a batch, then adds each
 * recipient to GRole's HaveSendGiftList so later rebuilds leave them out. While the carousel is
 * being dragged, mIsMove blocks the give and next actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_FriendGiveGift : UI_Base
{
    /// <summary>
    /// Widget references for one friend row, looked up once in InitItemController so row updates
    /// need no FindChild calls. Each of the two wanted-gift slots has a sprite and a warrior head,
    /// and at most one of the pair is shown at a time.
    /// </summary>
    private class GiveGiftItem
    {
        public UIWarriorHead WarriorHead;
        public UIButton Button_Give;
        public UILabel Label_Rank;
        public UILabel Label_Name;
        public UILabel Label_Lv;
        public UISprite Sprite_GiftOne;
        public UISprite Sprite_GiftTwo;
        public UIWarriorHead WarriorGiftOne;
        public UIWarriorHead WarriorGiftTwo;
    }

    /// <summary>
    /// Widget references for one carousel cell, filled once in InitGiftController and reused
    /// whenever the cell is redrawn.
    /// </summary>
    private class GiftItem
    {
        public UIEventTrigger EventTrigger;
        public UILabel Label_Item;
        public UISprite Sprite_Gift;
        public UIWarriorHead WarriorGiftOne;
    }

    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;
    /// <summary>
    /// Indexed [line, item] to match the GameObject grid the controller hands to
    /// InitItemController; UpdateItemController writes into the cell named by its lineIndex and
    /// itemIndex.
    /// </summary>
    private UI_FriendGiveGift.GiveGiftItem[,] mGiveGiftItemAy;
    public UIDragItemController GiftController;
    private UI_FriendGiveGift.GiftItem[,] mGiftItemAy;
    public UIToggle mAllPeopleToggle;
    public UIScrollView mGiftScrollView;
    public UICenterOnChild mGiftCenterOnChild;
    /// <summary>
    /// Friends currently shown, rebuilt by UpdateShowList and read by position in
    /// UpdateItemController.
    /// </summary>
    private List<TPlayerInfo> mShowList = new List<TPlayerInfo>();
    /// <summary>
    /// Set in Update on any frame the carousel is dragging, and cleared only when Finished runs.
    /// </summary>
    public bool mIsMove;

    protected override void OnLoadComplete()
    {
        this.PositionTweener.duration = 0.3f;
        // UpdateUI treats a non-null ItemController.OnItemUpdate as the sign that this setup has
        // already run.
        this.ItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.InitItemController);
        this.ItemController.OnItemUpdate = new DragItemUpdateProc(this.UpdateItemController);
        this.ItemController.Initialize();
        this.GiftController.OnInitializeEnd = new DragItemControllerInitEnd(this.InitGiftController);
        this.GiftController.OnItemUpdate = new DragItemUpdateProc(this.UpdateGiftController);
        this.GiftController.Initialize();
        // When centring ends, Finished clears mIsMove and, in want-filter mode, rebuilds the list
        // for the gift now in the centre.
        this.mGiftCenterOnChild.onFinished = new SpringPanel.OnFinished(this.Finished);
    }

    protected override void OnOpenUI(object[] paramList)
    {
        // The carousel is reset to the first gift first, so the friend list is rebuilt for it.
        this.GiftController.UpdateTo(0, 0);
        // Rebuilds mShowList and scrolls ItemController back to its first item.
        this.UpdateUI();
        base.OnOpenUI(paramList);
        this.PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // This only starts the slide-out; the textures are released later, in OnCloseTweenFinish.
        this.PositionTweener.PlayReverse();
        return true;
    }

    protected override void OnCloseTweenFinish()
    {
        // The drop key is this class's name, which is the same key every WarriorHead.Refresh call
        // in this class loads under.
        Singleton<TextureManager>.Inst.Drop(typeof(UI_FriendGiveGift).ToString());
    }

    private void Finished()
    {
        this.mIsMove = false;
        // Only the want-filter view depends on which gift is centred, so the unfiltered list is
        // not rebuilt.
        if (this.mAllPeopleToggle.value)
        {
            // UpdateMoveUI waits 0.1 s before it calls UpdateUI.
            CoroutineManager.StartCoroutineEx(this.UpdateMoveUI());
        }
    }

    private void Update()
    {
        // Polled every frame; nothing here sets mIsMove back to false, only Finished does.
        if (this.mGiftScrollView.isDragging)
        {
            this.mIsMove = true;
        }
    }

    private void InitItemController(GameObject[,] items)
    {
        // The cache takes the same dimensions as the controller's item grid.
        this.mGiveGiftItemAy = new UI_FriendGiveGift.GiveGiftItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.mGiveGiftItemAy[i, j] = new UI_FriendGiveGift.GiveGiftItem();
                // Children are found by exact name; if a name is missing, FindChild returns null
                // and the GetComponent call throws.
                this.mGiveGiftItemAy[i, j].WarriorHead = items[i, j].transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
                this.mGiveGiftItemAy[i, j].Button_Give = items[i, j].transform.FindChild("Button_Give").GetComponent<UIButton>();
                this.mGiveGiftItemAy[i, j].Label_Rank = items[i, j].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                this.mGiveGiftItemAy[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                this.mGiveGiftItemAy[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                this.mGiveGiftItemAy[i, j].Sprite_GiftOne = items[i, j].transform.FindChild("Sprite_GiftOne").GetComponent<UISprite>();
                this.mGiveGiftItemAy[i, j].Sprite_GiftTwo = items[i, j].transform.FindChild("Sprite_GiftTwo").GetComponent<UISprite>();
                this.mGiveGiftItemAy[i, j].WarriorGiftOne = items[i, j].transform.FindChild("WarriorGiftOne").GetComponent<UIWarriorHead>();
                this.mGiveGiftItemAy[i, j].WarriorGiftTwo = items[i, j].transform.FindChild("WarriorGiftTwo").GetComponent<UIWarriorHead>();
            }
        }
    }

    /// <summary>
    /// Returns false when dataIndex falls outside mShowList (with three friends listed, index 3
    /// returns false); otherwise it fills the row and returns true.
    /// </summary>
    private bool UpdateItemController(int dataIndex, int lineIndex, int itemIndex)
    {
        if (dataIndex < 0 || dataIndex >= this.mShowList.Count)
        {
            return false;
        }
        TPlayerInfo tPlayerInfo = this.mShowList[dataIndex];
        // Stores the friend on the button so GiveGift can read it back through UIButton.current.
        this.mGiveGiftItemAy[lineIndex, itemIndex].Button_Give.ButtonInfo = tPlayerInfo;
        this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorHead.Refresh(tPlayerInfo.LeaderData.ID, tPlayerInfo.LeaderData.LV, tPlayerInfo.LeaderData.LimitLV, typeof(UI_FriendGiveGift).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
        this.mGiveGiftItemAy[lineIndex, itemIndex].Label_Name.text = tPlayerInfo.Name;
        this.mGiveGiftItemAy[lineIndex, itemIndex].Label_Lv.text = "LV" + tPlayerInfo.Level.ToString();
        // The rank text is string 60256 formatted with the PvP rank title for the friend's Score.
        this.mGiveGiftItemAy[lineIndex, itemIndex].Label_Rank.text = string.Format(Singleton<GString>.Inst[60256u], GFunction.Get_PvP_Rank_TitleString(tPlayerInfo.Score));
        // WantGift[0] is a gift id. An id missing from GData.GiftData hides both of the slot's
        // widgets. Kind 1 shows a warrior head, using Num as the warrior id at level 1 and limit
        // 1. Any other kind shows the award sprite for that Kind.
        if (GData.GiftData.ContainsKey(tPlayerInfo.WantGift[0]))
        {
            TGiftData tGiftData = GData.GiftData[tPlayerInfo.WantGift[0]];
            if (tGiftData.Kind == 1)
            {
                this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorGiftOne.gameObject.SetActive(true);
                this.mGiveGiftItemAy[lineIndex, itemIndex].Sprite_GiftOne.gameObject.SetActive(false);
                this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorGiftOne.Refresh(tGiftData.Num, 1, 1, typeof(UI_FriendGiveGift).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
            }
            else
            {
                this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorGiftOne.gameObject.SetActive(false);
                this.mGiveGiftItemAy[lineIndex, itemIndex].Sprite_GiftOne.gameObject.SetActive(true);
                this.mGiveGiftItemAy[lineIndex, itemIndex].Sprite_GiftOne.spriteName = GFunction.Get_Award_Sprite((EAward)tGiftData.Kind);
            }
        }
        else
        {
            this.mGiveGiftItemAy[lineIndex, itemIndex].Sprite_GiftOne.gameObject.SetActive(false);
            this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorGiftOne.gameObject.SetActive(false);
        }
        // The second wanted gift follows the same rules as the first, using the Two widgets.
        if (GData.GiftData.ContainsKey(tPlayerInfo.WantGift[1]))
        {
            TGiftData tGiftData2 = GData.GiftData[tPlayerInfo.WantGift[1]];
            if (tGiftData2.Kind == 1)
            {
                this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorGiftTwo.gameObject.SetActive(true);
                this.mGiveGiftItemAy[lineIndex, itemIndex].Sprite_GiftTwo.gameObject.SetActive(false);
                this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorGiftTwo.Refresh(tGiftData2.Num, 1, 1, typeof(UI_FriendGiveGift).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
            }
            else
            {
                this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorGiftTwo.gameObject.SetActive(false);
                this.mGiveGiftItemAy[lineIndex, itemIndex].Sprite_GiftTwo.gameObject.SetActive(true);
                this.mGiveGiftItemAy[lineIndex, itemIndex].Sprite_GiftTwo.spriteName = GFunction.Get_Award_Sprite((EAward)tGiftData2.Kind);
            }
        }
        else
        {
            this.mGiveGiftItemAy[lineIndex, itemIndex].Sprite_GiftTwo.gameObject.SetActive(false);
            this.mGiveGiftItemAy[lineIndex, itemIndex].WarriorGiftTwo.gameObject.SetActive(false);
        }
        return true;
    }

    private void InitGiftController(GameObject[,] items)
    {
        // Sized to the carousel's item grid, in the same way as mGiftItemAy's counterpart for
        // friend rows.
        this.mGiftItemAy = new UI_FriendGiveGift.GiftItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.mGiftItemAy[i, j] = new UI_FriendGiveGift.GiftItem();
                this.mGiftItemAy[i, j].EventTrigger = items[i, j].GetComponent<UIEventTrigger>();
                this.mGiftItemAy[i, j].Label_Item = items[i, j].transform.FindChild("Label_Item").GetComponent<UILabel>();
                this.mGiftItemAy[i, j].Sprite_Gift = items[i, j].transform.FindChild("Sprite_Gift").GetComponent<UISprite>();
                this.mGiftItemAy[i, j].WarriorGiftOne = items[i, j].transform.FindChild("WarriorGiftOne").GetComponent<UIWarriorHead>();
            }
        }
    }

    /// <summary>
    /// Only TodayGiftAy slots 0 to 3 are read, and a zero entry counts as empty. For example, with
    /// {5, 7, 0, 0}, indexes 0 and 1 fill their cells and index 2 returns false.
    /// </summary>
    private bool UpdateGiftController(int dataIndex, int lineIndex, int itemIndex)
    {
        if (dataIndex < 0 || dataIndex >= 4)
        {
            return false;
        }
        if (Singleton<StoreSys>.Inst.TodayGiftAy[dataIndex] == 0)
        {
            return false;
        }
        // Nonzero ids are read without a ContainsKey check, so each one must be present in
        // GData.GiftData.
        TGiftData tGiftData = GData.GiftData[Singleton<StoreSys>.Inst.TodayGiftAy[dataIndex]];
        // The label text comes from the gift's Kind and Num; the icon logic below matches the
        // friend-row slots.
        this.mGiftItemAy[lineIndex, itemIndex].Label_Item.text = GFunction.Get_Award_String((EAward)tGiftData.Kind, tGiftData.Num);
        if (tGiftData.Kind == 1)
        {
            this.mGiftItemAy[lineIndex, itemIndex].WarriorGiftOne.gameObject.SetActive(true);
            this.mGiftItemAy[lineIndex, itemIndex].Sprite_Gift.gameObject.SetActive(false);
            this.mGiftItemAy[lineIndex, itemIndex].WarriorGiftOne.Refresh(tGiftData.Num, 1, 1, typeof(UI_FriendGiveGift).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
        }
        else
        {
            this.mGiftItemAy[lineIndex, itemIndex].WarriorGiftOne.gameObject.SetActive(false);
            this.mGiftItemAy[lineIndex, itemIndex].Sprite_Gift.gameObject.SetActive(true);
            this.mGiftItemAy[lineIndex, itemIndex].Sprite_Gift.spriteName = GFunction.Get_Award_Sprite((EAward)tGiftData.Kind);
        }
        return true;
    }

    public void GiveAll()
    {
        // The click sound plays even when the mIsMove check then ignores the press.
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (this.mIsMove)
        {
            return;
        }
        this.GiveAllCheck();
    }

    public void GiveGift()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (this.mIsMove)
        {
            return;
        }
        // Reads back the friend that UpdateItemController stored on the clicked button.
        this.GiveOneCheck((TPlayerInfo)UIButton.current.ButtonInfo);
    }

    public void Button_Next_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (this.mIsMove)
        {
            return;
        }
        // The new index is clamped to 0 to 3, so pressing Next at index 3 leaves the carousel at
        // 3.
        byte rootIndex = (byte)Mathf.Clamp(this.GiftController.RootIndex + 1, 0, 3);
        this.GiftController.UpdateTo(0, rootIndex);
        if (this.mAllPeopleToggle.value)
        {
            CoroutineManager.StartCoroutineEx(this.UpdateMoveUI());
        }
    }

    public void Button_Prev_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // Moving back from index 0 gives -1, which clamps to 0, so Prev at the first gift stays
        // there.
        byte rootIndex = (byte)Mathf.Clamp(this.GiftController.RootIndex - 1, 0, 5);
        this.GiftController.UpdateTo(0, rootIndex);
        if (this.mAllPeopleToggle.value)
        {
            CoroutineManager.StartCoroutineEx(this.UpdateMoveUI());
        }
    }

    public void Button_WantGift_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // Rebuilds the friend list using the current toggle state and the centred gift.
        this.UpdateUI();
    }

    private void GiveOneCheck(TPlayerInfo info)
    {
        // Friends who were already sent a gift are skipped without sending anything.
        if (Singleton<GRole>.Inst.Friend_IsHaveSendGift(info.CardID))
        {
            return;
        }
        this.SendGiftToOnePeople(info);
        // The recipient is recorded as soon as the packet is sent, without waiting for any reply.
        Singleton<GRole>.Inst.HaveSendGiftList.Add(info.CardID);
    }

    /// <summary>
    /// The candidates are either the friends who want the centred gift (toggle on) or all friends.
    /// FindCanSend then removes those already sent a gift, and nothing is sent if no one is left.
    /// </summary>
    private void GiveAllCheck()
    {
        List<uint> list = new List<uint>();
        if (this.mAllPeopleToggle.value)
        {
            // Passes the gift id at the centred slot, which is compared with each friend's
            // WantGift entries.
            list = this.FindFriendWantTheGift(Singleton<StoreSys>.Inst.TodayGiftAy[this.GiftController.RootIndex]);
        }
        else
        {
            list = this.AddSendToAll();
        }
        list = this.FindCanSend(list);
        if (list.Count <= 0)
        {
            return;
        }
        // All recipients go out in one batch packet, and only then is each id added to
        // HaveSendGiftList.
        this.SendGiftToAllPeople(list);
        for (int i = 0; i < list.Count; i++)
        {
            Singleton<GRole>.Inst.HaveSendGiftList.Add(list[i]);
        }
    }

    /// <summary>
    /// Collects the CardIDs of friends where either WantGift entry equals giftIndex. Friends
    /// already sent a gift are not removed here; FindCanSend removes them afterwards.
    /// </summary>
    private List<uint> FindFriendWantTheGift(byte giftIndex)
    {
        List<uint> list = new List<uint>();
        for (int i = 0; i < Singleton<GRole>.Inst.FriendList.Count; i++)
        {
            if (Singleton<GRole>.Inst.FriendList[i].WantGift[0] == giftIndex || Singleton<GRole>.Inst.FriendList[i].WantGift[1] == giftIndex)
            {
                list.Add(Singleton<GRole>.Inst.FriendList[i].CardID);
            }
        }
        return list;
    }

    /// <summary>
    /// Keeps the input order and drops every id for which Friend_IsHaveSendGift is true.
    /// </summary>
    private List<uint> FindCanSend(List<uint> sendGiftList)
    {
        List<uint> list = new List<uint>();
        for (int i = 0; i < sendGiftList.Count; i++)
        {
            if (!Singleton<GRole>.Inst.Friend_IsHaveSendGift(sendGiftList[i]))
            {
                list.Add(sendGiftList[i]);
            }
        }
        return list;
    }

    private List<uint> AddSendToAll()
    {
        List<uint> list = new List<uint>();
        for (int i = 0; i < Singleton<GRole>.Inst.FriendList.Count; i++)
        {
            list.Add(Singleton<GRole>.Inst.FriendList[i].CardID);
        }
        return list;
    }

    /// <summary>
    /// Packet layout: a count byte of 1, the CardID, then the centred gift id. It uses the same
    /// message (5, 9) as the batch send, so one recipient is written as a batch of one.
    /// </summary>
    private void SendGiftToOnePeople(TPlayerInfo info)
    {
        Singleton<StoreSys>.Inst.GiveGiftCount = 1;
        PacketData packetData = new PacketData();
        packetData.Push((byte)1);
        packetData.Push(info.CardID);
        packetData.Push(Singleton<StoreSys>.Inst.TodayGiftAy[this.GiftController.RootIndex]);
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 9, packetData, true);
        Singleton<TalkingDataSys>.Inst.SendGiftIndex = Singleton<StoreSys>.Inst.TodayGiftAy[this.GiftController.RootIndex];
    }

    private void SendGiftToAllPeople(List<uint> sendGiftList)
    {
        // Packet layout: a count byte, then one (CardID, gift id) pair per recipient, with every
        // pair carrying the same centred gift. For two friends A and B with gift g, the packet is
        // 2, A, g, B, g.
        Singleton<StoreSys>.Inst.GiveGiftCount = sendGiftList.Count;
        PacketData packetData = new PacketData();
        packetData.Push((byte)sendGiftList.Count);
        for (int i = 0; i < sendGiftList.Count; i++)
        {
            packetData.Push(sendGiftList[i]);
            packetData.Push(Singleton<StoreSys>.Inst.TodayGiftAy[this.GiftController.RootIndex]);
        }
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 9, packetData, true);
        // Like the single send, this records the centred gift id on TalkingDataSys.SendGiftIndex.
        Singleton<TalkingDataSys>.Inst.SendGiftIndex = Singleton<StoreSys>.Inst.TodayGiftAy[this.GiftController.RootIndex];
    }

    /// <summary>
    /// Waits 0.1 s before rebuilding; it is started through CoroutineManager by Finished and by the
    /// next/prev handlers.
    /// </summary>
    private IEnumerator UpdateMoveUI()
    {
        yield return new WaitForSeconds(0.1f);
        this.UpdateUI();
        yield break;
    }

    public void UpdateUI()
    {
        // Before OnLoadComplete has wired the controller there is nothing to draw, so the call
        // returns early.
        if (this.ItemController.OnItemUpdate == null)
        {
            return;
        }
        this.UpdateShowList();
        // Scrolls back to the first item, so the list is redrawn from mShowList's first entry.
        this.ItemController.UpdateTo(0, 0);
    }

    private void UpdateShowList()
    {
        this.mShowList.Clear();
        for (int i = 0; i < Singleton<GRole>.Inst.FriendList.Count; i++)
        {
            TPlayerInfo tPlayerInfo = Singleton<GRole>.Inst.FriendList[i];
            // Friends already sent a gift are left out whatever the toggle state.
            if (Singleton<GRole>.Inst.Friend_IsHaveSendGift(tPlayerInfo.CardID))
            {
                continue;
            }
            if (this.mAllPeopleToggle.value)
            {
                // With the toggle on, a friend is kept only if either wanted gift equals the gift
                // id in the centred carousel slot.
                if (tPlayerInfo.WantGift[0] == Singleton<StoreSys>.Inst.TodayGiftAy[this.GiftController.RootIndex] || tPlayerInfo.WantGift[1] == Singleton<StoreSys>.Inst.TodayGiftAy[this.GiftController.RootIndex])
                {
                    this.mShowList.Add(tPlayerInfo);
                }
            }
            else
            {
                this.mShowList.Add(tPlayerInfo);
            }
        }
    }
}
