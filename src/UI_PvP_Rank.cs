/*
 * Shows the PvP leaderboard from GRole's PvP_RankList in a reusable drag grid, plus the player's
 * nation and own rank. Cells are cached once by the init callback and filled per data index by the
 * update callback. Rows with equal scores share a rank number. On open, the current and next
 * season start dates are posted to UI_Previous, and UpdateItemController redraws the list and own
 * rank when called from outside.
 */
using System;
using UnityEngine;

public class UI_PvP_Rank : UI_Base
{
    private class RankItem
    {
        public UILabel Label_Lv;
        public UILabel Label_Name;
        public UILabel Label_Nation_Title;
        public UILabel Label_Win_Lose;
        public UILabel Label_Rank;
        public UIWarriorHead WarriorHead;
    }
    public UILabel Label_Nation;
    public UILabel Label_Rank;
    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;
    /// <summary>
    /// Widget cache indexed [line, item], shaped like the grid given to ItemController_OnInit.
    /// </summary>
    private UI_PvP_Rank.RankItem[,] mPlayers;

    protected override void OnLoadComplete()
    {
        this.PositionTweener.duration = 0.3f;
        this.ItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.ItemController_OnInit);
        this.ItemController.OnItemUpdate = new DragItemUpdateProc(this.ItemController_OnUpdate);
        this.ItemController.Initialize();
    }

    private void ItemController_OnInit(GameObject[,] items)
    {
        this.mPlayers = new UI_PvP_Rank.RankItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.mPlayers[i, j] = new UI_PvP_Rank.RankItem();
                this.mPlayers[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                this.mPlayers[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                this.mPlayers[i, j].Label_Nation_Title = items[i, j].transform.FindChild("Label_Nation_Title").GetComponent<UILabel>();
                this.mPlayers[i, j].Label_Win_Lose = items[i, j].transform.FindChild("Label_Win_Lose").GetComponent<UILabel>();
                this.mPlayers[i, j].Label_Rank = items[i, j].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                this.mPlayers[i, j].WarriorHead = items[i, j].transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
            }
        }
    }

    private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
    {
        // Out-of-range indexes return false without touching the cell.
        if (dataIndex < 0 || dataIndex >= Singleton<GRole>.Inst.PvP_RankList.Count)
        {
            return false;
        }
        // The level label's parent object is switched on for every in-range row.
        this.mPlayers[lineIndex, itemIndex].Label_Lv.transform.parent.gameObject.SetActive(true);
        this.mPlayers[lineIndex, itemIndex].Label_Lv.text = "LV " + Singleton<GRole>.Inst.PvP_RankList[dataIndex].Level.ToString();
        this.mPlayers[lineIndex, itemIndex].Label_Name.text = Singleton<GRole>.Inst.PvP_RankList[dataIndex].Name;
        // The text is text 60227, separator 60216, then the raw score.
        this.mPlayers[lineIndex, itemIndex].Label_Nation_Title.text = Singleton<GString>.Inst[60227u] + Singleton<GString>.Inst[60216u] + Singleton<GRole>.Inst.PvP_RankList[dataIndex].Score.ToString();
        this.mPlayers[lineIndex, itemIndex].Label_Win_Lose.text = Singleton<GRole>.Inst.PvP_RankList[dataIndex].WinCount.ToString() + Singleton<GString>.Inst[60224u] + " " + Singleton<GRole>.Inst.PvP_RankList[dataIndex].LoseCount.ToString() + Singleton<GString>.Inst[60225u];
        // The rank is found by walking back to the nearest entry with a different score; the rank
        // is that entry's index plus 2. With scores 90, 80, 80, 70, index 2 stops at index 0 and
        // shows 2, index 3 shows 4, and index 0 finds nothing and shows 1. A long run of ties
        // costs a scan per row.
        int num = 0;
        for (int i = dataIndex - 1; i >= 0; i--)
        {
            if (Singleton<GRole>.Inst.PvP_RankList[dataIndex].Score != Singleton<GRole>.Inst.PvP_RankList[i].Score)
            {
                num = i + 1;
                break;
            }
        }
        this.mPlayers[lineIndex, itemIndex].Label_Rank.text = (num + 1).ToString();
        this.mPlayers[lineIndex, itemIndex].WarriorHead.Refresh(Singleton<GRole>.Inst.PvP_RankList[dataIndex].LeaderData.ID, Singleton<GRole>.Inst.PvP_RankList[dataIndex].LeaderData.LV, Singleton<GRole>.Inst.PvP_RankList[dataIndex].LeaderData.LimitLV, typeof(UI_PvP_Rank).ToString(), false, false, false, false, false, EWarriorInfo.None, 0, false, false, false);
        return true;
    }
    protected override void OnOpenUI(params object[] paramList)
    {
        this.ItemController.UpdateTo(0, 0);
        TPvPSeasonData currentPvPSeasonData = GFunction.Get_PvP_NowSeasonData(Singleton<TimeSys>.Inst.Now);
        TPvPSeasonData nextPvPSeasonData = GFunction.Get_PvP_NextSeasonData(Singleton<TimeSys>.Inst.Now);
        UI_Previous uI_Previous = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
        if (uI_Previous != null)
        {
            // Posts the season range as "month/day" of this season's start and the next season's
            // start.
            uI_Previous.UpdateMessage(string.Format(Singleton<GString>.Inst[60239u], currentPvPSeasonData.StartMonth.ToString() + "/" + currentPvPSeasonData.StartDay.ToString(), nextPvPSeasonData.StartMonth.ToString() + "/" + nextPvPSeasonData.StartDay.ToString()));
        }
        this.Label_Nation.text = Singleton<GString>.Inst[60216u] + GFunction.Get_PvP_NationString(Singleton<GRole>.Inst.RoleData.PvP_Nation);
        // A PvP_Rank of 0 shows text 60250 instead of a number.
        this.Label_Rank.text = Singleton<GString>.Inst[60216u] + ((Singleton<GRole>.Inst.PvP_Rank > 0u) ? Singleton<GRole>.Inst.PvP_Rank.ToString() : Singleton<GString>.Inst[60250u]);
        base.OnOpenUI(paramList);
        this.PositionTweener.PlayForward();
    }
    protected override bool OnCloseUI(params object[] paramList)
    {
        this.PositionTweener.PlayReverse();
        return true;
    }
    protected override void OnCloseTweenFinish()
    {
        Singleton<TextureManager>.Inst.Drop(typeof(UI_PvP_Rank).ToString());
    }
    /// <summary>
    /// Redraws only the list and the own-rank label; the nation and season texts are left as they
    /// were.
    /// </summary>
    public void UpdateItemController()
    {
        this.ItemController.UpdateTo(0, 0);
        this.Label_Rank.text = Singleton<GString>.Inst[60216u] + ((Singleton<GRole>.Inst.PvP_Rank > 0u) ? Singleton<GRole>.Inst.PvP_Rank.ToString() : Singleton<GString>.Inst[60250u]);
    }
}
