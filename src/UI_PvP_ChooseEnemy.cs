/*
 * Shows the PvP opponent list in a reusable, draggable grid and lets the player start a battle or
 * refresh the list. OnLoadComplete wires the drag controller's init and update callbacks before
 * calling Initialize. The init callback caches each cell's child widgets in mPlayers, and the
 * update callback fills cells by data index from GRole's PvP_EnemyList. Each opponent record is
 * stored on its cell's battle button so a click can recover it. Battle and paid refresh both go
 * through a UI_CheckBox confirmation, whose callback closes the box and then sends a PvPBattle
 * message.
 */
using UnityEngine;

public class UI_PvP_ChooseEnemy : UI_Base
{
    private class EnemyItem
    {
        public UIEventTrigger Button_Battle;
        public UILabel Label_Lv;
        public UILabel Label_Name;
        public UILabel Label_Nation_Title;
        public UILabel Label_Win_Lose;
        public UIWarriorHead WarriorHead;
    }

    public UIButton Button_Refresh;
    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;
    /// <summary>
    /// Widget cache indexed [line, item], shaped like the GameObject grid given to
    /// ItemController_OnInit; it stays null until that callback has run.
    /// </summary>
    private UI_PvP_ChooseEnemy.EnemyItem[,] mPlayers;

    protected override void OnLoadComplete()
    {
        this.PositionTweener.duration = 0.3f;
        // The callbacks are assigned before Initialize is called, so any callback that Initialize
        // triggers already finds them set.
        this.ItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.ItemController_OnInit);
        this.ItemController.OnItemUpdate = new DragItemUpdateProc(this.ItemController_OnUpdate);
        this.ItemController.Initialize();
    }
    private void ItemController_OnInit(GameObject[,] items)
    {
        // The cache takes the grid's shape, so a 3 by 2 item grid gives mPlayers[3,2]. Child
        // lookups happen once here, and the update callback only sets values on the cached
        // widgets.
        this.mPlayers = new UI_PvP_ChooseEnemy.EnemyItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.mPlayers[i, j] = new UI_PvP_ChooseEnemy.EnemyItem();
                // Children are found by exact name; if an item lacks one, FindChild returns null
                // and the GetComponent call on it throws.
                this.mPlayers[i, j].Button_Battle = items[i, j].transform.FindChild("Button_Battle").GetComponent<UIEventTrigger>();
                this.mPlayers[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                this.mPlayers[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                this.mPlayers[i, j].Label_Nation_Title = items[i, j].transform.FindChild("Label_Nation_Title").GetComponent<UILabel>();
                this.mPlayers[i, j].Label_Win_Lose = items[i, j].transform.FindChild("Label_Win_Lose").GetComponent<UILabel>();
                this.mPlayers[i, j].WarriorHead = items[i, j].transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
            }
        }
    }
    private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
    {
        // Indexes outside PvP_EnemyList return false without touching the cell. Only in-range
        // indexes are drawn and return true.
        if (dataIndex < 0 || dataIndex >= Singleton<GRole>.Inst.PvP_EnemyList.Count)
        {
            return false;
        }
        // The opponent's TPlayerInfo is stored on the button so Button_Battle_OnClick can read it
        // back through UIEventTrigger.current.
        this.mPlayers[lineIndex, itemIndex].Button_Battle.TriggerInfo = Singleton<GRole>.Inst.PvP_EnemyList[dataIndex];
        this.mPlayers[lineIndex, itemIndex].Label_Lv.text = "LV " + Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].Level.ToString();
        this.mPlayers[lineIndex, itemIndex].Label_Name.text = Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].Name;
        // The text is the nation name, then separator text 60216, then the rank title derived from
        // the opponent's Score.
        this.mPlayers[lineIndex, itemIndex].Label_Nation_Title.text = GFunction.Get_PvP_NationString(Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].Nation) + Singleton<GString>.Inst[60216u] + GFunction.Get_PvP_Rank_TitleString(Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].Score);
        // The text reads wins, text 60224, a space, losses, then text 60225. For example, 12 wins
        // and 3 losses give "12", text 60224, " 3", text 60225.
        this.mPlayers[lineIndex, itemIndex].Label_Win_Lose.text = Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].WinCount.ToString() + Singleton<GString>.Inst[60224u] + " " + Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].LoseCount.ToString() + Singleton<GString>.Inst[60225u];
        // The class name string passed here is the same key that OnCloseTweenFinish later hands to
        // TextureManager.Drop.
        this.mPlayers[lineIndex, itemIndex].WarriorHead.Refresh(Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].LeaderData.ID, Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].LeaderData.LV, Singleton<GRole>.Inst.PvP_EnemyList[dataIndex].LeaderData.LimitLV, typeof(UI_PvP_ChooseEnemy).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
        return true;
    }
    protected override void OnOpenUI(params object[] paramList)
    {
        // The list is redrawn before base.OnOpenUI and the slide-in tween, so the panel appears
        // with current rows.
        this.UpdateEnemy();
        base.OnOpenUI(paramList);
        this.PositionTweener.PlayForward();
    }
    public void UpdateEnemy()
    {
        // Redraws the grid starting from the first data entry.
        this.ItemController.UpdateTo(0, 0);
        // A zero PvP_RefreshCount, which means a free refresh in Button_Refresh_OnClick, shows the
        // button white. Otherwise it takes its disabled colour, but only the colour changes here.
        this.Button_Refresh.defaultColor = ((Singleton<GRole>.Inst.RoleData.PvP_RefreshCount == 0) ? Color.white : this.Button_Refresh.disabledColor);
    }
    protected override bool OnCloseUI(params object[] paramList)
    {
        // Closing only starts the reverse slide; the texture release waits for OnCloseTweenFinish.
        this.PositionTweener.PlayReverse();
        return true;
    }
    protected override void OnCloseTweenFinish()
    {
        // Releases textures registered under this class's name by the warrior heads, then lets the
        // base class finish closing.
        Singleton<TextureManager>.Inst.Drop(typeof(UI_PvP_ChooseEnemy).ToString());
        base.OnCloseTweenFinish();
    }
    public void Button_Battle_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // A cell with no opponent bound has a null TriggerInfo. The click sound still plays, but
        // no confirmation opens.
        if (UIEventTrigger.current.TriggerInfo == null)
        {
            return;
        }
        TPlayerInfo tPlayerInfo = (TPlayerInfo)UIEventTrigger.current.TriggerInfo;
        // The message is the opponent line, a blank line, then the award text filled with the coin
        // and score rewards from GRole. The opponent is the last element, and PvPCheck_Callback
        // reads it back as param.
        uint awardTextId = 120568u;
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
        {
            string.Empty,
            string.Empty,
            string.Format(Singleton<GString>.Inst[60318u], tPlayerInfo.Name) + "\n\n" + string.Format(Singleton<GString>.Inst[awardTextId], Singleton<GRole>.Inst.PvP_GetAwardCoin(), Singleton<GRole>.Inst.PvP_GetAwardScore(tPlayerInfo)),
            Singleton<GString>.Inst[60009u],
            Singleton<GString>.Inst[60010u],
            string.Empty,
            new CheckBoxCallback(this.PvPCheck_Callback),
            tPlayerInfo
        });
    }
    private void PvPCheck_Callback(ECheckBoxResult result, object param)
    {
        // The checkbox is closed for every result, including cancel, before anything else is
        // checked.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>(new object[0]);
        if (result != ECheckBoxResult.True)
        {
            return;
        }
        if (param == null)
        {
            return;
        }
        TPlayerInfo tPlayerInfo = (TPlayerInfo)param;
        PacketData packetData = new PacketData();
        // Packet order is the last deployment index, then the opponent's SaveIndex, sent as
        // message 102.
        packetData.Push(Singleton<GRole>.Inst.Deploy_LastIndex);
        packetData.Push(tPlayerInfo.SaveIndex);
        MonoSingleton<GProtocol>.Inst.SendMsg(SC.PvPBattle, 102, packetData, true);
    }
    public void Button_Refresh_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // With a zero refresh count, the confirmation is skipped and the callback runs as if
        // confirmed.
        if (Singleton<GRole>.Inst.RoleData.PvP_RefreshCount == 0)
        {
            this.CheckRefrechCallback(ECheckBoxResult.True, null);
            return;
        }
        // Otherwise the prompt shows the PvPRefresh price from StoreSys before any refresh request
        // is sent.
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
        {
            string.Empty,
            string.Empty,
            string.Format(Singleton<GString>.Inst[60345u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.PvPRefresh)),
            Singleton<GString>.Inst[60001u],
            Singleton<GString>.Inst[60002u],
            string.Empty,
            new CheckBoxCallback(this.CheckRefrechCallback)
        });
    }
    public void CheckRefrechCallback(ECheckBoxResult result, object param)
    {
        // This also runs when called directly from Button_Refresh_OnClick with no checkbox open;
        // CloseUI is still called in that case.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>(new object[0]);
        if (result != ECheckBoxResult.True)
        {
            return;
        }
        // A paid refresh (nonzero count) stops when CheckNeedBuyCash returns true for the
        // PvPRefresh price. A free refresh skips this check.
        if (Singleton<GRole>.Inst.RoleData.PvP_RefreshCount != 0 && Singleton<StoreSys>.Inst.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.PvPRefresh), Singleton<GString>.Inst[60290u], null))
        {
            return;
        }
        // Sends message 105 with an empty packet. The list is not redrawn here; UpdateEnemy is
        // public for that.
        MonoSingleton<GProtocol>.Inst.SendMsg(SC.PvPBattle, 105, new PacketData(), true);
    }
}
