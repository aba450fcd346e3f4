/*
 * Shows the player's PvP battle history from GRole's PvP_RecordList in a reusable drag grid.
 * InitItemController caches each cell's widgets by child name once. UpdateItemController fills a
 * cell with the opponent's leader head, name, level, result text chosen by StateFlag, and a time
 * string. UpdateShowView redraws from the first entry, both on open and when called from outside.
 */
using System;
using UnityEngine;

public class UI_PvP_Record : UI_Base
{
    /// <summary>
    /// Values 1 to 4 match the StateFlag stored on each record.
    /// </summary>
    private enum ePvPresult
    {
        AttackWin = 1,
        AttackLose,
        DefenceWin,
        DefenceLose
    }

    private class RecordItem
    {
        public UIWarriorHead WarriorHead;
        public UILabel Label_Name;
        public UILabel Label_Lv;
        public UILabel Label_PvPTime;
        public UILabel Label_PvPResult;
    }
    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;
    /// <summary>
    /// Widget cache indexed [line, item], shaped like the grid from InitItemController.
    /// </summary>
    private UI_PvP_Record.RecordItem[,] mRecordAy;

    protected override void OnLoadComplete()
    {
        this.PositionTweener.duration = 0.3f;
        this.ItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.InitItemController);
        this.ItemController.OnItemUpdate = new DragItemUpdateProc(this.UpdateItemController);
        this.ItemController.Initialize();
    }
    protected override void OnOpenUI(params object[] paramList)
    {
        this.UpdateShowView();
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
        Singleton<TextureManager>.Inst.Drop(typeof(UI_PvP_Record).ToString());
    }
    private void InitItemController(GameObject[,] items)
    {
        this.mRecordAy = new UI_PvP_Record.RecordItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                this.mRecordAy[i, j] = new UI_PvP_Record.RecordItem();
                this.mRecordAy[i, j].WarriorHead = items[i, j].transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
                this.mRecordAy[i, j].Label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                this.mRecordAy[i, j].Label_Lv = items[i, j].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                this.mRecordAy[i, j].Label_PvPResult = items[i, j].transform.FindChild("Label_PvPResult").GetComponent<UILabel>();
                this.mRecordAy[i, j].Label_PvPTime = items[i, j].transform.FindChild("Label_PvPTime").GetComponent<UILabel>();
            }
        }
    }
    private bool UpdateItemController(int dataIndex, int lineIndex, int itemIndex)
    {
        // Out-of-range indexes return false without touching the cell.
        if (dataIndex < 0 || dataIndex >= Singleton<GRole>.Inst.PvP_RecordList.Count)
        {
            return false;
        }
        TPlayerInfo tPlayerInfo = Singleton<GRole>.Inst.PvP_RecordList[dataIndex];
        // The class name string is the key that OnCloseTweenFinish passes to TextureManager.Drop.
        this.mRecordAy[lineIndex, itemIndex].WarriorHead.Refresh(tPlayerInfo.LeaderData.ID, tPlayerInfo.LeaderData.LV, tPlayerInfo.LeaderData.LimitLV, typeof(UI_PvP_Record).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
        this.mRecordAy[lineIndex, itemIndex].Label_Name.text = tPlayerInfo.Name;
        this.mRecordAy[lineIndex, itemIndex].Label_Lv.text = "LV " + tPlayerInfo.Level.ToString();
        // Any StateFlag outside 1 to 4 leaves the label's earlier text in place.
        switch ((UI_PvP_Record.ePvPresult)tPlayerInfo.StateFlag)
        {
        case UI_PvP_Record.ePvPresult.AttackWin:
            this.mRecordAy[lineIndex, itemIndex].Label_PvPResult.text = Singleton<GString>.Inst[60405u];
            break;
        case UI_PvP_Record.ePvPresult.AttackLose:
            this.mRecordAy[lineIndex, itemIndex].Label_PvPResult.text = Singleton<GString>.Inst[60406u];
            break;
        case UI_PvP_Record.ePvPresult.DefenceWin:
            this.mRecordAy[lineIndex, itemIndex].Label_PvPResult.text = Singleton<GString>.Inst[60407u];
            break;
        case UI_PvP_Record.ePvPresult.DefenceLose:
            this.mRecordAy[lineIndex, itemIndex].Label_PvPResult.text = Singleton<GString>.Inst[60408u];
            break;
        }
        // The time shown is the record's LoginTime formatted by TimeSys.
        this.mRecordAy[lineIndex, itemIndex].Label_PvPTime.text = Singleton<TimeSys>.Inst.GetTimeString(tPlayerInfo.LoginTime);
        return true;
    }
    public void UpdateShowView()
    {
        // Redraws from the first record; it is public so other code can refresh the list while the
        // panel is open.
        this.ItemController.UpdateTo(0, 0);
    }
}
