/*
 * Shows the helper players the user can pick before a stage. On open it gathers the role's assist
 * entries and the friends whose last use is over an hour old, sorts them, and lets a drag
 * controller page through them, filling each visible cell through ItemController_OnUpdate.
 * mAssistList is the shared state: AddFriendToAssistList rebuilds it, UpdateSort reorders it and
 * may put a placeholder entry marked by SaveIndex 255 at its front, and the controller reads it by
 * index. Clicking a real entry opens a friend-info confirmation whose callback opens the deploy
 * screen, while the placeholder opens deploy directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class UI_Assist : UI_Base
{
    public UISprite Sprite_BG;
    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;

    /// <summary>
    /// Caches the widget references of one pooled cell so that updates do not search the hierarchy
    /// again.
    /// </summary>
    private class AssistItem
    {
        public UIEventTrigger Trigger_Assist;
        public UIWarriorHead WarriorHead;
        public UISprite Sprite_Title;
        public UISprite Sprite_Lock;
        public UILabel Label_Name;
        public UILabel Label_Lv;
        public UILabel Label_Title;
        public UILabel Label_FriendPoint;
        public UILabel Label_Rank;
        public UILabel Label_LoginTime;
        public UISprite Sprite_Mask;
    }

    /// <summary>
    /// mAssists is built in ItemController_OnInit, so cell updates depend on the controller having
    /// reported its item grid first.
    /// </summary>
    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;

        ItemController.OnInitializeEnd = ItemController_OnInit;
        ItemController.OnItemUpdate = ItemController_OnUpdate;
        ItemController.Initialize();
    }

    AssistItem[,] mAssists;

    void ItemController_OnInit(GameObject[,] items)
    {
        // The grid matches the controller's item layout; every item needs children with exactly
        // the names below, or the lookup for that widget fails.
        mAssists = new AssistItem[items.GetLength(0), items.GetLength(1)];
        for (int x = 0; x < items.GetLength(0); x++)
        {
            for (int y = 0; y < items.GetLength(1); y++)
            {
                mAssists[x, y] = new AssistItem();
                mAssists[x, y].Trigger_Assist = items[x, y].GetComponent<UIEventTrigger>();
                mAssists[x, y].WarriorHead = items[x, y].transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
                mAssists[x, y].Sprite_Title = items[x, y].transform.FindChild("Sprite_Title").GetComponent<UISprite>();
                mAssists[x, y].Sprite_Lock = items[x, y].transform.FindChild("Sprite_Lock").GetComponent<UISprite>();
                mAssists[x, y].Label_Name = items[x, y].transform.FindChild("Label_Name").GetComponent<UILabel>();
                mAssists[x, y].Label_Lv = items[x, y].transform.FindChild("Label_Lv").GetComponent<UILabel>();
                mAssists[x, y].Label_Title = items[x, y].transform.FindChild("Label_Title").GetComponent<UILabel>();
                mAssists[x, y].Label_FriendPoint = items[x, y].transform.FindChild("Label_FriendPoint").GetComponent<UILabel>();
                mAssists[x, y].Label_Rank = items[x, y].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                mAssists[x, y].Label_LoginTime = items[x, y].transform.FindChild("Label_LoginTime").GetComponent<UILabel>();
                mAssists[x, y].Sprite_Mask = items[x, y].transform.FindChild("Sprite_Mask").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Returns false when dataIndex lies outside mAssistList, which signals that no data exists for
    /// that slot; lineIndex and itemIndex pick the cached cell in mAssists.
    /// </summary>
    bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
    {
        if (dataIndex < 0 || dataIndex >= mAssistList.Count)
            return false;

        bool set = true;
        EWarriorInfo infoKind = EWarriorInfo.Lv;
        // The info label follows the sort key only for Power, Hp and Restore; Career, Element and
        // Star keep the level label, so sorting by Star still shows "LV".
        switch (mSortKind)
        {
            case EWarriorBagSort.Lv:
                break;

            case EWarriorBagSort.Power:
                infoKind = EWarriorInfo.Power;
                break;

            case EWarriorBagSort.Hp:
                infoKind = EWarriorInfo.Hp;
                break;

            case EWarriorBagSort.Restore:
                infoKind = EWarriorInfo.Restore;
                break;
        }

        bool isFriend = GRole.Inst.Friend_IsFriend(mAssistList[dataIndex].CardID);
        // SaveIndex 255 marks the placeholder entry inserted by AddNotChooseFriendAssisList.
        bool isNotChoose = mAssistList[dataIndex].SaveIndex == 255;
        bool canSelect = false;
        if (!isNotChoose)
        {
            mAssists[lineIndex, itemIndex].Trigger_Assist.TriggerInfo = mAssistList[dataIndex];
            mAssists[lineIndex, itemIndex].WarriorHead.gameObject.SetActive(true);
            UIWarriorHead wHead = mAssists[lineIndex, itemIndex].WarriorHead;
            wHead.Refresh(
                mAssistList[dataIndex].LeaderData.ID,
                mAssistList[dataIndex].LeaderData.LV,
                mAssistList[dataIndex].LeaderData.LimitLV,
                typeof(UI_Assist).ToString(),
                infoKind: infoKind);

            mAssists[lineIndex, itemIndex].Sprite_Title.spriteName = isFriend ? "Battlefield_Post02" : "Battlefield_Post01";
            // The lock marker is driven by Check_ByteFlag on StateFlag with 1, the same test as in
            // the placeholder branch.
            mAssists[lineIndex, itemIndex].Sprite_Lock.gameObject.SetActive(GFunction.Check_ByteFlag(mAssistList[dataIndex].StateFlag, 1));
            mAssists[lineIndex, itemIndex].Label_Name.text = mAssistList[dataIndex].Name = mAssistList[dataIndex].Name;
            mAssists[lineIndex, itemIndex].Label_Lv.text = "LV " + mAssistList[dataIndex].Level.ToString();
            mAssists[lineIndex, itemIndex].Label_Title.text = isFriend ? GColor.FormatColor(GColor.White, GString.Inst[60015u]) : GColor.FormatColor(GColor.Black, GString.Inst[60052u]);
            mAssists[lineIndex, itemIndex].Label_Title.effectStyle = isFriend ? UILabel.Effect.Outline : UILabel.Effect.None;
            mAssists[lineIndex, itemIndex].Label_Rank.text = string.Format(GString.Inst[60256u], GFunction.Get_PvP_Rank_TitleString(mAssistList[dataIndex].Score));
            mAssists[lineIndex, itemIndex].Label_LoginTime.text = TimeSys.Inst.GetPreLoginTime(mAssistList[dataIndex].LoginTime, GString.Inst[60100u]);
            // Unlike Refresh, this indexes the warrior table directly, so the leader's ID must be
            // present there. The restriction result only sets the mask and does not block the
            // click.
            byte cost = GData.WarriorData[mAssistList[dataIndex].LeaderData.ID].Cost;
            canSelect = GFunction.Check_Restriction(mDramaID, cost, mAssistList[dataIndex].LeaderData.ID);
            mAssists[lineIndex, itemIndex].Sprite_Mask.enabled = !canSelect;
        }
        else
        {
            mAssists[lineIndex, itemIndex].Trigger_Assist.TriggerInfo = mAssistList[dataIndex];
            mAssists[lineIndex, itemIndex].WarriorHead.gameObject.SetActive(false);

            mAssists[lineIndex, itemIndex].Sprite_Title.spriteName = string.Empty;
            mAssists[lineIndex, itemIndex].Sprite_Lock.gameObject.SetActive(GFunction.Check_ByteFlag(mAssistList[dataIndex].StateFlag, 1));
            mAssists[lineIndex, itemIndex].Label_Name.text = GString.Inst[120426u];
            mAssists[lineIndex, itemIndex].Label_Lv.text = string.Empty;
            mAssists[lineIndex, itemIndex].Label_Title.text = string.Empty;
            mAssists[lineIndex, itemIndex].Label_Title.effectStyle = UILabel.Effect.None;
            mAssists[lineIndex, itemIndex].Label_Rank.text = string.Empty;
            mAssists[lineIndex, itemIndex].Label_LoginTime.text = string.Empty;
            // The placeholder is never masked.
            mAssists[lineIndex, itemIndex].Sprite_Mask.enabled = false;
        }

        // && binds tighter than ||, so this reads (isFriend && flag 2) || isNotChoose. The point
        // text is blank for the placeholder and for friends that pass flag 2; otherwise it shows
        // the friend or stranger point amount.
        if (isFriend && GFunction.Check_ByteFlag(mAssistList[dataIndex].StateFlag, 2) || isNotChoose)
        {
            mAssists[lineIndex, itemIndex].Label_FriendPoint.text = string.Empty;
        }
        else
        {
            if (isFriend)
                mAssists[lineIndex, itemIndex].Label_FriendPoint.text = string.Format(GString.Inst[60257u], StoreSys.Inst.GetMoneyData(EMoney.UseFriendGivePoint));
            else
                mAssists[lineIndex, itemIndex].Label_FriendPoint.text = string.Format(GString.Inst[60257u], StoreSys.Inst.GetMoneyData(EMoney.UseStrangerGivePoint));
        }

        return set;
    }

    protected override void OnOpenUI(object[] paramList)
    {
        // The first parameter must be a boxed ushort drama ID, or the unboxing throws; with no
        // parameters the drama ID is 0.
        mDramaID = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;

        AddFriendToAssistList();
        CoroutineManager.StartCoroutineEx(UpdateSort(mSortKind));

        base.OnOpenUI(paramList);

        PositionTweener.PlayForward();
        // A choice whose confirmation never reached CheckCallback is still held, so reopening
        // shows that confirmation again.
        if (mChooseAssist != null)
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendInfo>(new object[] { EUIFriendInfo.AssistChoose, mChooseAssist, (CheckBoxCallback)CheckCallback });
        }
    }

    protected override void OnOpenTweenFinish()
    {
        GRole.Inst.NextGuide(EGuideTrigger.AssistOpen);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    protected override void OnCloseTweenFinish()
    {
        // The list is emptied only once the close tween has ended, and every texture requested
        // under this class name is released.
        mAssistList.Clear();
        TextureManager.Inst.Drop(typeof(UI_Assist).ToString());
    }

    List<TPlayerInfo> mAssistList = new List<TPlayerInfo>();
    EWarriorBagSort mSortKind = EWarriorBagSort.Lv;
    public EWarriorBagSort Sort { get { return mSortKind; } }

    /// <summary>
    /// The placeholder is removed before sorting so it does not take part in the sort. It is put
    /// back at the front only for Tech drama groups while the guide is hidden. The controller then
    /// rebinds from the top.
    /// </summary>
    public IEnumerator UpdateSort(EWarriorBagSort sortKind)
    {
        mSortKind = sortKind;

        if (mAssistList.Count > 0 && mAssistList[0].SaveIndex == 255)
            mAssistList.RemoveAt(0);

        GFunction.Sort_Friend_Info(ref mAssistList, mSortKind);

        if (!MonoSingleton<UIMgr>.Inst.Visible<UI_Guide>())
        {
            // mDramaID must exist in DramaData here, including the default 0.
            TDramaData drama = GData.DramaData[mDramaID];
            if (GData.DramaGroupData[drama.DramaGroupID].Kind == EDramaGroup.Tech)
                AddNotChooseFriendAssisList();
        }

        ItemController.UpdateTo(0, 0);

        yield return null;
    }

    TPlayerInfo mChooseAssist;
    ushort mDramaID;
    
    public void Button_Assist_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        if (UIEventTrigger.current == null)
            return;

        if (UIEventTrigger.current.TriggerInfo == null)
            return;

        mChooseAssist = (TPlayerInfo)UIEventTrigger.current.TriggerInfo;
        UI_Battle ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>() as UI_Battle;
        // A real player opens the confirmation and sets ChooseFriendWarrior; the placeholder
        // clears that flag, goes straight to deploy with the placeholder info, and drops the
        // choice.
        if (mChooseAssist.SaveIndex != 255)
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendInfo>(new object[] { EUIFriendInfo.AssistChoose, mChooseAssist, (CheckBoxCallback)CheckCallback });
            ui.ChooseFriendWarrior = true;
        }
        else
        {
            ui.ChooseFriendWarrior = false;
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageStart_Deploy>(new object[] { mDramaID, mChooseAssist });
            mChooseAssist = null;
        }
    }

    private void AddFriendToAssistList()
    {
        // Assist entries are copied in without any filter, and friends are appended after them.
        mAssistList.Clear();
        for (int i = 0; i < GRole.Inst.AssistList.Count; i++)
        {
            mAssistList.Add(GRole.Inst.AssistList[i]);
        }

        for (int i = 0; i < GRole.Inst.FriendList.Count; i++)
        {
            // UseTime is an OLE Automation date; a friend last used at 10:00 becomes eligible only
            // after 11:00 by TimeSys time.
            if (TimeSys.Inst.Now > DateTime.FromOADate(GRole.Inst.FriendList[i].UseTime).AddHours(1))
            {
                mAssistList.Add(GRole.Inst.FriendList[i]);
            }
        }
    }

    private void AddNotChooseFriendAssisList()
    {
        // Every field except SaveIndex keeps its default value.
        TPlayerInfo info = new TPlayerInfo();
        info.SaveIndex = 255;
        mAssistList.Insert(0, info);
    }

    private void CheckCallback(ECheckBoxResult result, object param)
    {
        // The choice is cleared on every result, and deploy opens only for a True result with a
        // non-null player parameter.
        mChooseAssist = null;
        if (result != ECheckBoxResult.True)
            return;

        if (param == null)
            return;

        GRole.Inst.NextGuide(EGuideTrigger.StageDeployStart);
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageStart_Deploy>(new object[] { mDramaID, (TPlayerInfo)param });
    }

    public void Button_Sort_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);
        // The sort dialog reads the current key from Sort when it opens.
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_Assist_Sort>();
    }
}
