using UnityEngine;

/// <summary>
/// Gifts friends have sent: collect one (request 5/10 kind 2) or all (kind 1). The two wanted-gift
/// slots at the top are chosen through UI_SelectGift and saved with request 5/8.
/// </summary>
public class UI_FriendGetGift : UI_Base
{
    private class GetGiftItem
    {
        public UIWarriorHead WarriorHead;
        public UIButton Button_Get;
        public UILabel Label_Name;
        public UILabel Label_Lv;
        public UILabel Label_Gift;
        public UISprite Sprite_Gift;
        public UIWarriorHead WarriorGift;
    }

    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;

    /// <summary>
    /// The two wanted-gift slots; each button's ButtonInfo is its slot index.
    /// </summary>
    public UIButton Button_WantGiftOne;
    public UIButton Button_WantGiftTwo;
    public UISprite Sprite_WantGiftOne;
    public UISprite Sprite_WantGiftTwo;
    public UIWarriorHead WarriorWantGiftOne;
    public UIWarriorHead WarriorWantGiftTwo;
    public UILabel Label_WantGiftOne;
    public UILabel Label_WantGiftTwo;

    private GetGiftItem[,] mGetGiftItemAy;

    /// <summary>
    /// Wanted gifts sent with 5/8 and applied to the role by SetGiftSpace, when the reply succeeds
    /// or when this screen reopens after UI_SelectGift; null while no change is waiting.
    /// </summary>
    private byte[] mSendWantGift;
    private int mSelectIndex;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
        Button_WantGiftOne.ButtonInfo = 0;
        Button_WantGiftTwo.ButtonInfo = 1;
        ItemController.OnInitializeEnd = new DragItemControllerInitEnd(InitItemController);
        ItemController.OnItemUpdate = new DragItemUpdateProc(UpdateItemController);
        ItemController.Initialize();
    }

    protected override void OnOpenUI(object[] paramList)
    {
        SetGiftSpace();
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
        Singleton<TextureManager>.Inst.Drop(typeof(UI_FriendGetGift).ToString());
    }

    private void InitItemController(GameObject[,] items)
    {
        mGetGiftItemAy = new GetGiftItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                mGetGiftItemAy[i, j] = new GetGiftItem();
                mGetGiftItemAy[i, j].WarriorHead = items[i, j].transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
                mGetGiftItemAy[i, j].Button_Get = items[i, j].transform.FindChild("Button_Get").GetComponent<UIButton>();
                mGetGiftItemAy[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                mGetGiftItemAy[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                mGetGiftItemAy[i, j].Label_Gift = items[i, j].transform.FindChild("Label_Gift").GetComponent<UILabel>();
                mGetGiftItemAy[i, j].Sprite_Gift = items[i, j].transform.FindChild("Sprite_Gift").GetComponent<UISprite>();
                mGetGiftItemAy[i, j].WarriorGift = items[i, j].transform.FindChild("WarriorGift").GetComponent<UIWarriorHead>();
            }
        }
    }

    private bool UpdateItemController(int dataIndex, int lineIndex, int itemIndex)
    {
        if (dataIndex < 0 || dataIndex >= Singleton<GRole>.Inst.GiveMeGiftList.Count)
            return false;

        TFriendGiveMeGift gift = Singleton<GRole>.Inst.GiveMeGiftList[dataIndex];
        // The gift's SaveIndex is stored on the button; the server identifies gifts by it.
        mGetGiftItemAy[lineIndex, itemIndex].Button_Get.ButtonInfo = gift.SaveIndex;
        if (gift.Info != null)
        {
            mGetGiftItemAy[lineIndex, itemIndex].WarriorHead.Refresh(gift.Info.LeaderData.ID, gift.Info.LeaderData.LV, gift.Info.LeaderData.LimitLV, typeof(UI_FriendGetGift).ToString());
            mGetGiftItemAy[lineIndex, itemIndex].Label_Name.text = gift.Info.Name;
            mGetGiftItemAy[lineIndex, itemIndex].Label_Lv.text = "LV " + gift.Info.Level.ToString();
        }
        ShowGift(gift.GiftID, mGetGiftItemAy[lineIndex, itemIndex].Label_Gift, mGetGiftItemAy[lineIndex, itemIndex].Sprite_Gift, mGetGiftItemAy[lineIndex, itemIndex].WarriorGift);
        return true;
    }

    /// <summary>
    /// A warrior gift shows the warrior's head, any other kind its award sprite; an unknown gift
    /// id hides both.
    /// </summary>
    private void ShowGift(byte giftID, UILabel label, UISprite sprite, UIWarriorHead warriorHead)
    {
        if (!GData.GiftData.ContainsKey(giftID))
        {
            label.text = string.Empty;
            sprite.gameObject.SetActive(false);
            warriorHead.gameObject.SetActive(false);
            return;
        }

        TGiftData giftData = GData.GiftData[giftID];
        label.text = GFunction.Get_Award_String((EAward)giftData.Kind, giftData.Num);
        if (giftData.Kind == (byte)EAward.Warrior)
        {
            warriorHead.gameObject.SetActive(true);
            sprite.gameObject.SetActive(false);
            warriorHead.Refresh(giftData.Num, 1, 1, typeof(UI_FriendGetGift).ToString());
        }
        else
        {
            warriorHead.gameObject.SetActive(false);
            sprite.gameObject.SetActive(true);
            sprite.spriteName = GFunction.Get_Award_Sprite((EAward)giftData.Kind);
        }
    }

    public void Button_Get_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (UIButton.current == null || UIButton.current.ButtonInfo == null)
            return;

        PacketData packet = new PacketData();
        packet.Push((byte)2);
        packet.Push((byte)UIButton.current.ButtonInfo);
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 10, packet, true);
    }

    public void Button_GetAll_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (Singleton<GRole>.Inst.GiveMeGiftList.Count <= 0)
            return;

        PacketData packet = new PacketData();
        packet.Push((byte)1);
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 10, packet, true);
    }

    /// <summary>
    /// Today's gifts to friends are given on UI_FriendGiveGift.
    /// </summary>
    public void Button_GiveGift_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendGiveGift>();
    }

    public void Button_WantGift_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (UIButton.current == null || UIButton.current.ButtonInfo == null)
            return;

        mSelectIndex = (int)UIButton.current.ButtonInfo;
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_SelectGift>(new object[] { new CheckBoxCallback(SelectGiftCallback) });
    }

    /// <summary>
    /// UI_SelectGift reports True with the chosen gift id. Both wanted gifts are sent, the chosen
    /// slot changed; the role keeps them once the 5/8 reply succeeds.
    /// </summary>
    private void SelectGiftCallback(ECheckBoxResult result, object param)
    {
        if (result != ECheckBoxResult.True)
            return;
        if (param == null)
            return;

        mSendWantGift = new byte[2];
        mSendWantGift[0] = Singleton<GRole>.Inst.RoleData.WantGift[0];
        mSendWantGift[1] = Singleton<GRole>.Inst.RoleData.WantGift[1];
        mSendWantGift[mSelectIndex] = (byte)param;

        PacketData packet = new PacketData();
        packet.Push(mSendWantGift[0]);
        packet.Push(mSendWantGift[1]);
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 8, packet, true);
    }

    /// <summary>
    /// Applies the wanted gifts waiting for the 5/8 reply, if any, and shows both slots.
    /// </summary>
    public void SetGiftSpace()
    {
        if (mSendWantGift != null)
        {
            Singleton<GRole>.Inst.RoleData.WantGift[0] = mSendWantGift[0];
            Singleton<GRole>.Inst.RoleData.WantGift[1] = mSendWantGift[1];
            mSendWantGift = null;
        }

        ShowGift(Singleton<GRole>.Inst.RoleData.WantGift[0], Label_WantGiftOne, Sprite_WantGiftOne, WarriorWantGiftOne);
        ShowGift(Singleton<GRole>.Inst.RoleData.WantGift[1], Label_WantGiftTwo, Sprite_WantGiftTwo, WarriorWantGiftTwo);
    }

    public void UpdateUI()
    {
        // Returns early until OnLoadComplete has hooked up the controller.
        if (ItemController.OnItemUpdate == null)
            return;
        ItemController.UpdateTo(0, 0);
    }
}
