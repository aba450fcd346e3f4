/*
 * Shows the target rewards in a recycled scrolling grid, with a popup that filters them to all,
 * finished or unfinished targets. A filter choice rebuilds mALLTargetRewardList from
 * GData.TargetRewardData through JudgeSortStage. The item controller then calls
 * ItemController_OnUpdate to fill each visible slot from its data index into that list. Each slot
 * shows the reward, the condition, the current progress and a receive button, which is enabled
 * only when the GRole counters meet the target and the reward's forever flag is not yet held.
 * Clicking receive sends the reward ID and hides the button until RewardSuccess reports the
 * result, and holding a warrior head for 0.6 seconds opens that warrior's info screen.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UI_TargetReward : UI_Base
{
    /// <summary>
    /// Slides the panel in when it opens and reverses when it closes; OnLoadComplete sets the
    /// duration to 0.3 seconds.
    /// </summary>
    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;
    /// <summary>
    /// Filter popup root; Button_Filter_OnClick toggles it and each filter button hides it again.
    /// </summary>
    public GameObject Sort;
    public UILabel Label_ALL;
    public UILabel Label_Finish;
    public UILabel Button_Unfinished;
    public UIScrollView UIScrollViewItem;

    /// <summary>
    /// Cached child components for each pooled slot, indexed [line, item] to match the grid passed
    /// to ItemController_OnInit.
    /// </summary>
    private TargetRewardItem[,] mTargetRewardItemAy = null;
    /// <summary>
    /// Holds the components found under one pooled slot so per-update refreshes need no FindChild
    /// lookups.
    /// </summary>
    class TargetRewardItem
    {
        public UIEventTrigger EventTrigger;
        public UIWarriorHead WarriorHead;

        public UILabel Label_Reward;
        public UILabel Label_Condition;
        public UILabel Label_Button_Receive;
        public UILabel Label_NowTime;

        public UISprite Sprite_Reward;
        public UISprite Sprite_Finish;
        public UIButton Button_Receive;
        public UISprite Sprite_Receive;

    }

    /// <summary>
    /// Payload attached to a slot's receive button; Button_Receive_OnClick reads RewardID from it
    /// to build the request.
    /// </summary>
    class ItemIndexInfo
    {
        public int ItemIndex;
        public ushort RewardID;
        public ushort ForeverFlag;
    }

    /// <summary>
    /// Which subset of rewards mALLTargetRewardList holds; also decides which filter label
    /// UpdateSort highlights.
    /// </summary>
    public enum TargetRewardSort
    {
        All = 0,
        Finish,
        UnFinish,
    }

    #region Button Class Data
    /// <summary>
    /// Warrior head currently held down; while it is non-null, Update times the press and watches
    /// for drag movement.
    /// </summary>
    private UIEventTrigger mPressedWarrior = null;
    private DateTime mPressTime;
    /// <summary>
    /// World-space y of the pressed head at press time; a change larger than 0.05 in Update means
    /// the list was dragged.
    /// </summary>
    private float mPressedStartAxisY;
    private TTargetReward aWarrior = new TTargetReward();

    /// <summary>
    /// Set by Warrior_OnPress. When true, the next OnOpenUI keeps the current list and line instead
    /// of resetting to the All filter.
    /// </summary>
    public bool ResetView;
    /// <summary>
    /// Receive button hidden by the last click, kept so RewardSuccess can show it again if the
    /// claim fails.
    /// </summary>
    private GameObject mNowClickTemp;
    public TargetRewardSort mSort = TargetRewardSort.All;
    /// <summary>
    /// Rewards currently shown. Data indices from the item controller index into this list, so it
    /// must be rebuilt before any redraw.
    /// </summary>
    private List<TTargetReward> mALLTargetRewardList = new List<TTargetReward>();

    #endregion

    #region Overrides

    /// <summary>
    /// SortInitialize fills the reward list before the callbacks are hooked and the controller is
    /// initialized, so slot updates read a populated list.
    /// </summary>
    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.300f;
        SortInitialize();

        ItemController.OnInitializeEnd = ItemController_OnInit;
        ItemController.OnItemUpdate = ItemController_OnUpdate;
        ItemController.Initialize();
    }

    /// <summary>
    /// A reopen after a warrior-head press scrolls to the stored root line at index 0 and keeps the
    /// filter. Any other open resets to All and scrolls to the top.
    /// </summary>
    protected override void OnOpenUI(object[] paramList)
    {
        if (ResetView)
        {
            ItemController.UpdateTo((int)ItemController.RootLine, ResetView ? 0 : ItemController.RootIndex);
            ResetView = false;
        }
        else
        {
            mSort = TargetRewardSort.All;
            SortInitialize();
            ItemController.UpdateTo(0, 0);
            ResetView = false;
        }

        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    /// <summary>
    /// Releases textures registered under this class's name once the closing slide has finished.
    /// </summary>
    protected override void OnCloseTweenFinish()
    {
        Singleton<TextureManager>.Inst.Drop(typeof(UI_TargetReward).ToString());
    }

    #endregion
    #region ItemController

    /// <summary>
    /// Builds the slot cache with the same dimensions as the pooled grid; every slot object must
    /// contain each named child path, or the lookups fail.
    /// </summary>
    void ItemController_OnInit(GameObject[,] items)
    {
        mTargetRewardItemAy = new TargetRewardItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                mTargetRewardItemAy[i, j] = new TargetRewardItem();
                mTargetRewardItemAy[i, j].EventTrigger = items[i, j].GetComponent<UIEventTrigger>();
                mTargetRewardItemAy[i, j].WarriorHead = items[i, j].transform.transform.FindChild("WarriorHead").GetComponent<UIWarriorHead>();
                mTargetRewardItemAy[i, j].Label_Reward = items[i, j].transform.transform.FindChild("Label_Reward").GetComponent<UILabel>();
                mTargetRewardItemAy[i, j].Label_Condition = items[i, j].transform.transform.FindChild("Label_Condition").GetComponent<UILabel>();
                mTargetRewardItemAy[i, j].Label_NowTime = items[i, j].transform.transform.FindChild("Label_NowTime").GetComponent<UILabel>();
                mTargetRewardItemAy[i, j].Label_Button_Receive = items[i, j].transform.transform.FindChild("Button_Receive/Label").GetComponent<UILabel>();
                mTargetRewardItemAy[i, j].Sprite_Reward = items[i, j].transform.transform.FindChild("Sprite_Reward").GetComponent<UISprite>();
                mTargetRewardItemAy[i, j].Sprite_Finish = items[i, j].transform.transform.FindChild("Sprite_Finish").GetComponent<UISprite>();
                mTargetRewardItemAy[i, j].Button_Receive = items[i, j].transform.transform.FindChild("Button_Receive").GetComponent<UIButton>();
                mTargetRewardItemAy[i, j].Sprite_Receive = items[i, j].transform.transform.FindChild("Button_Receive/Background").GetComponent<UISprite>();

            }
        }
    }

    /// <summary>
    /// Fills the pooled slot at [lineIndex, itemIndex] with the reward at dataIndex, and returns
    /// false so the controller knows an index beyond the list has no data.
    /// </summary>
    bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
    {

        if (dataIndex < 0 || dataIndex >= mALLTargetRewardList.Count)
        {
            return false;
        }
        TTargetReward mTargetData = new TTargetReward();


        ItemIndexInfo mItemInfo = new ItemIndexInfo();

        if (dataIndex <= mALLTargetRewardList.Count)
        {
            mTargetData = mALLTargetRewardList[dataIndex];

            mTargetRewardItemAy[lineIndex, itemIndex].Label_Reward.text = CheckRewardString(mTargetData.AwardKind, mTargetData.AwardValue);
            mTargetRewardItemAy[lineIndex, itemIndex].Label_Condition.text = CheckConditionString(mTargetData.TargetKind, mTargetData.TargetValue);
            mTargetRewardItemAy[lineIndex, itemIndex].Label_NowTime.text = CheckNowTime(mTargetData.TargetKind);



        }

        // A warrior reward shows a warrior head built from AwardValue as the warrior ID; every
        // other kind shows a plain icon sprite.
        if (mTargetData.AwardKind != EAward.Warrior)
        {
            mTargetRewardItemAy[lineIndex, itemIndex].Sprite_Reward.gameObject.SetActive(true);
            mTargetRewardItemAy[lineIndex, itemIndex].WarriorHead.gameObject.SetActive(false);
            mTargetRewardItemAy[lineIndex, itemIndex].Sprite_Reward.spriteName = CheckRewardSpriteName(mTargetData.AwardKind);

        }
        else
        {
            mTargetRewardItemAy[lineIndex, itemIndex].WarriorHead.gameObject.SetActive(true);
            mTargetRewardItemAy[lineIndex, itemIndex].Sprite_Reward.gameObject.SetActive(false);
            mTargetRewardItemAy[lineIndex, itemIndex].WarriorHead.Refresh((ushort)mTargetData.AwardValue, 1, 1, typeof(UI_FriendGetGift).ToString());
        }

        mTargetRewardItemAy[lineIndex, itemIndex].Label_Button_Receive.text = Singleton<GString>.Inst[60449];

        // The button stays visible only while the reward's forever flag is not held, i.e. it has
        // not yet been received.
        bool Flag = Singleton<GRole>.Inst.ForeverFlag_Have(mTargetData.ForeverFlag) ? false : true;

        mTargetRewardItemAy[lineIndex, itemIndex].Button_Receive.gameObject.SetActive(Flag);
        // Uses the same finish check three times: it picks one of two button sprites, enables the
        // button and shows the finished mark. A visible but disabled button therefore means the
        // target is not reached.
        mTargetRewardItemAy[lineIndex, itemIndex].Sprite_Receive.spriteName = CheckConditionFinish(mTargetData.TargetKind, mTargetData.TargetValue) ? "common_BASE_16" : "common_BASE_17";
        mTargetRewardItemAy[lineIndex, itemIndex].Button_Receive.isEnabled = CheckConditionFinish(mTargetData.TargetKind, mTargetData.TargetValue);
        mTargetRewardItemAy[lineIndex, itemIndex].Sprite_Finish.gameObject.SetActive(CheckConditionFinish(mTargetData.TargetKind, mTargetData.TargetValue));

        mItemInfo.ItemIndex = dataIndex;
        mItemInfo.RewardID = mTargetData.ID;
        mItemInfo.ForeverFlag = mTargetData.ForeverFlag;
        // Attaches the reward ID so the click handler knows which reward this pooled button
        // currently shows.
        mTargetRewardItemAy[lineIndex, itemIndex].Button_Receive.ButtonInfo = mItemInfo;
        // Gives the warrior head the whole reward record, which Update reads on a long press.
        mTargetRewardItemAy[lineIndex, itemIndex].WarriorHead.GetComponent<UIEventTrigger>().TriggerInfo = mALLTargetRewardList[dataIndex];

        return true;
    }

    /// <summary>
    /// Sends the claim, remembers the clicked button and hides it at once so it cannot be clicked
    /// twice while the reply is pending.
    /// </summary>
    public void Button_Receive_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        if (UIButton.current == null)
        {
            return;
        }

        ItemIndexInfo mClickInfo = (ItemIndexInfo)UIButton.current.ButtonInfo;

        SendRewardReceive(mClickInfo.RewardID);

        mNowClickTemp = UIButton.current.gameObject;

        UIButton.current.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the filter popup and refreshes the label highlight to mark the current filter.
    /// </summary>
    public void Button_Filter_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        Sort.gameObject.SetActive(!Sort.gameObject.activeSelf);

        UpdateSort();
    }

    /// <summary>
    /// Each filter button sets mSort, rebuilds the list, redraws from the top, updates the labels
    /// and closes the popup, in that order. The list has to exist before UpdateUI redraws it.
    /// </summary>
    public void Button_ALL_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        mSort = TargetRewardSort.All;

        JudgeSortStage(mSort);
        UpdateUI();
        UpdateSort();

        Sort.gameObject.SetActive(false);
    }

    public void Button_Finished_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        mSort = TargetRewardSort.Finish;

        JudgeSortStage(mSort);
        UpdateUI();
        UpdateSort();

        Sort.gameObject.SetActive(false);
    }

    public void Button_Unfinished_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        mSort = TargetRewardSort.UnFinish;

        JudgeSortStage(mSort);
        UpdateUI();
        UpdateSort();

        Sort.gameObject.SetActive(false);
    }


    #endregion

    #region Press Methods

    /// <summary>
    /// Starts a long-press candidate on a warrior head; Update opens the info screen or cancels it.
    /// </summary>
    public void Warrior_OnPress()
    {
        if (UIEventTrigger.current == null)
        {
            return;
        }

        mPressedWarrior = UIEventTrigger.current;
        mPressTime = DateTime.Now;
        mPressedStartAxisY = UIEventTrigger.current.transform.position.y;

        ResetView = true;
    }

    public void Warrior_OnRelease()
    {
        mPressedWarrior = null;
    }

    #endregion
    #region CheckMethods

    /// <summary>
    /// Turns a condition kind into its localized description, formatted with the target value. Kind
    /// 13 uses a template without a value, and unknown kinds give an empty string.
    /// </summary>
    private string CheckConditionString(byte ConditionKind, UInt32 ConditionValue)
    {
        string TitleString = string.Empty;
        switch (ConditionKind)
        {
            case 1:
                TitleString = string.Format(Singleton<GString>.Inst[60419], ConditionValue);
                break;
            case 2:
                TitleString = string.Format(Singleton<GString>.Inst[60420], ConditionValue);
                break;
            case 3:
                TitleString = string.Format(Singleton<GString>.Inst[60421], ConditionValue);
                break;
            case 4:
                TitleString = string.Format(Singleton<GString>.Inst[60422], ConditionValue);
                break;
            case 5:
                TitleString = string.Format(Singleton<GString>.Inst[60423], ConditionValue);
                break;
            case 6:
                TitleString = string.Format(Singleton<GString>.Inst[60424], ConditionValue);
                break;
            case 7:
                TitleString = string.Format(Singleton<GString>.Inst[60425], ConditionValue);
                break;
            case 8:
                TitleString = string.Format(Singleton<GString>.Inst[60426], ConditionValue);
                break;
            case 9:
                TitleString = string.Format(Singleton<GString>.Inst[60435], ConditionValue);
                break;
            case 10:
                TitleString = string.Format(Singleton<GString>.Inst[60436], ConditionValue);
                break;
            case 11:
                TitleString = string.Format(Singleton<GString>.Inst[60437], ConditionValue);
                break;
            case 12:
                TitleString = string.Format(Singleton<GString>.Inst[60438], ConditionValue);
                break;
            case 13:
                TitleString = Singleton<GString>.Inst[60439];
                break;
            default:
                break;
        }

        return TitleString;
    }

    /// <summary>
    /// Builds the progress text for a condition kind from the matching GRole counter. For example,
    /// kind 2 with 7 friends formats string 60468 with 7. Kinds 1, 8, 13 and unknown kinds return
    /// an empty string.
    /// </summary>
    private string CheckNowTime(byte ConditionKind)
    {
        string TitleString = string.Empty;
        int Temp = 0;
        switch (ConditionKind)
        {
            case 1:

                break;
            case 2:

                Temp = Singleton<GRole>.Inst.FriendList.Count;
                TitleString = string.Format(Singleton<GString>.Inst[60468], Temp);

                break;
            case 3:

                Temp = Singleton<GRole>.Inst.RoleData.FriendLotteryCount;
                TitleString = string.Format(Singleton<GString>.Inst[60466], Temp);

                break;
            case 4:
                Temp = Singleton<GRole>.Inst.RoleData.CashLotteryCount;
                TitleString = string.Format(Singleton<GString>.Inst[60466], Temp);
                break;
            case 5:
                Temp = Singleton<GRole>.Inst.RoleData.Get4StarCount;
                TitleString = string.Format(Singleton<GString>.Inst[60467], Temp);
                break;
            case 6:
                Temp = Singleton<GRole>.Inst.RoleData.Get5StarCount;
                TitleString = string.Format(Singleton<GString>.Inst[60467], Temp);
                break;
            case 7:
                Temp = Singleton<GRole>.Inst.RoleData.Get6StarCount;
                TitleString = string.Format(Singleton<GString>.Inst[60467], Temp);
                break;
            case 8:

                break;
            case 9:
                Temp = Singleton<GRole>.Inst.RoleData.WarriorExpCount;
                TitleString = string.Format(Singleton<GString>.Inst[60466], Temp);
                break;
            case 10:
                Temp = Singleton<GRole>.Inst.RoleData.WarriorEvolutionCount;
                TitleString = string.Format(Singleton<GString>.Inst[60466], Temp);
                break;
            case 11:
                Temp = Singleton<GRole>.Inst.RoleData.PvPWinCount;
                TitleString = string.Format(Singleton<GString>.Inst[60466], Temp);
                break;
            case 12:
                Temp = Singleton<GRole>.Inst.RoleData.PvPCoinExchangeCount;
                TitleString = string.Format(Singleton<GString>.Inst[60466], Temp);
                break;
            case 13:
                break;

            default:
                break;
        }

        return TitleString;
    }

    /// <summary>
    /// Formats the localized reward text with the amount. For a warrior reward it passes the
    /// warrior's localized name, looked up through GData.WarriorData with AwardValue as the ID.
    /// Other kinds, such as WarriorSpace, give an empty string.
    /// </summary>
    private string CheckRewardString(EAward AwardKind, UInt32 AwardValue)
    {
        string RewardString = string.Empty;
        switch (AwardKind)
        {
            case EAward.Money:
                RewardString = string.Format(Singleton<GString>.Inst[60427], AwardValue);
                break;
            case EAward.PvPTicket:
                RewardString = string.Format(Singleton<GString>.Inst[60428], AwardValue);
                break;
            case EAward.Cash:
                RewardString = string.Format(Singleton<GString>.Inst[60429], AwardValue);
                break;
            case EAward.PvPCoin:
                RewardString = string.Format(Singleton<GString>.Inst[60430], AwardValue);
                break;
            case EAward.FriendCoin:
                RewardString = string.Format(Singleton<GString>.Inst[60431], AwardValue);
                break;
            case EAward.Energy:
                RewardString = string.Format(Singleton<GString>.Inst[60432], AwardValue);
                break;
            case EAward.Warrior:
                RewardString = string.Format(Singleton<GString>.Inst[60433], Singleton<GString>.Inst[GData.WarriorData[(ushort)AwardValue].Name]);
                break;
            default:
                break;
        }
        return RewardString;
    }

    /// <summary>
    /// Maps a reward kind to its icon sprite. Warrior has no entry because warrior rewards show a
    /// warrior head instead.
    /// </summary>
    private string CheckRewardSpriteName(EAward AwardKind)
    {
        string RewardSpriteName = string.Empty;
        switch (AwardKind)
        {
            case EAward.Money:
                RewardSpriteName = "other_Reward02";
                break;
            case EAward.PvPTicket:
                RewardSpriteName = "other_Reward01";
                break;
            case EAward.Cash:
                RewardSpriteName = "other_Reward04";
                break;
            case EAward.PvPCoin:
                RewardSpriteName = "other_Reward05";
                break;
            case EAward.FriendCoin:
                RewardSpriteName = "other_Reward03";
                break;
            case EAward.Energy:
                RewardSpriteName = "other_Reward08";
                break;
            case EAward.WarriorSpace:
                RewardSpriteName = "other_Reward11";
                break;
            default:
                break;
        }
        return RewardSpriteName;
    }

    /// <summary>
    /// Reports whether the player meets a target: kinds 1 to 12 compare a GRole counter against the
    /// value with &gt;=, kind 13 ignores the value and reads FBBinding, and unknown kinds are never
    /// finished.
    /// </summary>
    public bool CheckConditionFinish(byte ConditionKind, UInt32 ConditionValue)
    {
        bool Finish = false;
        switch (ConditionKind)
        {
            case 1:
                Finish = Singleton<GRole>.Inst.RoleData.Level >= ConditionValue;
                break;
            case 2:
                Finish = Singleton<GRole>.Inst.FriendList.Count >= ConditionValue;
                break;
            case 3:
                Finish = Singleton<GRole>.Inst.RoleData.FriendLotteryCount >= ConditionValue;
                break;
            case 4:
                Finish = Singleton<GRole>.Inst.RoleData.CashLotteryCount >= ConditionValue;
                break;
            case 5:
                Finish = Singleton<GRole>.Inst.RoleData.Get4StarCount >= ConditionValue;
                break;
            case 6:
                Finish = Singleton<GRole>.Inst.RoleData.Get5StarCount >= ConditionValue;
                break;
            case 7:
                Finish = Singleton<GRole>.Inst.RoleData.Get6StarCount >= ConditionValue;
                break;
            case 8:
                Finish = Singleton<GRole>.Inst.RoleData.WarriorLimitUpCount >= ConditionValue;
                break;
            case 9:
                Finish = Singleton<GRole>.Inst.RoleData.WarriorExpCount >= ConditionValue;
                break;
            case 10:
                Finish = Singleton<GRole>.Inst.RoleData.WarriorEvolutionCount >= ConditionValue;
                break;
            case 11:
                Finish = Singleton<GRole>.Inst.RoleData.PvPWinCount >= ConditionValue;
                break;
            case 12:
                Finish = Singleton<GRole>.Inst.RoleData.PvPCoinExchangeCount >= ConditionValue;
                break;
            case 13:
                Finish = Singleton<GRole>.Inst.RoleData.FBBinding;
                break;
            default:
                break;
        }


        return Finish;
    }
    #endregion
    #region List Methods
    /// <summary>
    /// Refills the list with every reward by walking keys 1 to Count, so the data must be keyed
    /// contiguously from 1; with Count 3 it reads keys 1, 2 and 3.
    /// </summary>
    private void ALLTargetList()
    {
        mALLTargetRewardList.Clear();
        for (int i = 1; i <= GData.TargetRewardData.Count; i++)
        {
            mALLTargetRewardList.Add(GData.TargetRewardData[(ushort)i]);
        }
    }

    /// <summary>
    /// Splits all rewards by the finish check. With true, the list becomes only the finished
    /// rewards, reordered by ListSort. With false, the finished ones are removed from the full
    /// list, which leaves the unfinished ones in data order.
    /// </summary>
    private void ChangeList(bool Whichone)
    {
        List<TTargetReward> mFinishdList = new List<TTargetReward>();
        List<TTargetReward> mUnFinishdList = new List<TTargetReward>();

        ALLTargetList();

        for (int i = 0; i < mALLTargetRewardList.Count; i++)
        {

            bool Flag = CheckConditionFinish(mALLTargetRewardList[i].TargetKind, mALLTargetRewardList[i].TargetValue);
            if (Flag)
            {
                mFinishdList.Add(mALLTargetRewardList[i]);
            }
            else
            {
                mUnFinishdList.Add(mALLTargetRewardList[i]);
            }
        }


        if (Whichone)
        {
            mFinishdList = ListSort(mFinishdList);
            mALLTargetRewardList = mFinishdList;


        }
        else
        {
            for (int i = 0; i < mFinishdList.Count; i++)
            {
                mALLTargetRewardList.Remove(mFinishdList[i]);
            }
        }
    }

    /// <summary>
    /// Stable partition of the finished rewards: not yet received first, then already received,
    /// each keeping its order. For example, [A received, B, C] becomes [B, C, A]. Reuses and
    /// returns the same list instance.
    /// </summary>
    private List<TTargetReward> ListSort(List<TTargetReward> mFinishdList)
    {
        List<TTargetReward> cannotReceiveReward = new List<TTargetReward>();
        List<TTargetReward> canReceiveReward = new List<TTargetReward>();

        for (int i = 0; i < mFinishdList.Count; i++)
        {
            bool Flag = Singleton<GRole>.Inst.ForeverFlag_Have(mFinishdList[i].ForeverFlag) ? false : true;
            if (Flag)
            {
                canReceiveReward.Add(mFinishdList[i]);
            }
            else
            {
                cannotReceiveReward.Add(mFinishdList[i]);
            }
        }

        mFinishdList.Clear();
        for (int i = 0; i < canReceiveReward.Count; i++)
        {
            mFinishdList.Add(canReceiveReward[i]);
        }
        for (int i = 0; i < cannotReceiveReward.Count; i++)
        {
            mFinishdList.Add(cannotReceiveReward[i]);
        }


        return mFinishdList;
    }


    #endregion

    /// <summary>
    /// Sends the reward ID as the only packet field; the reply reaches this UI through
    /// RewardSuccess.
    /// </summary>
    private void SendRewardReceive(ushort RewardID)
    {
        PacketData Packet = new PacketData();
        Packet.Push(RewardID);

        MonoSingleton<GProtocol>.Inst.SendMsg(1, 13, Packet, true);
    }
    /// <summary>
    /// Hides the filter popup and builds the list for the current mSort.
    /// </summary>
    private void SortInitialize()
    {
        Sort.gameObject.SetActive(false);
        JudgeSortStage(mSort);
    }

    #region Sort Methods
    /// <summary>
    /// Rebuilds the shown list for the given filter and updates scrolling to match its new length;
    /// it does not redraw the slots, which is done by UpdateUI.
    /// </summary>
    public void JudgeSortStage(TargetRewardSort Nowsort)
    {
        switch (Nowsort)
        {
            case TargetRewardSort.All:
                ALLTargetList();
                ListNotDraw();
                break;
            case TargetRewardSort.Finish:
                ChangeList(true);
                ListNotDraw();
                break;
            case TargetRewardSort.UnFinish:
                ChangeList(false);
                ListNotDraw();
                break;

            default:
                break;
        }
    }



    /// <summary>
    /// The active filter's label gets a yellow underlined format and the other two get plain text.
    /// </summary>
    private void UpdateSort()
    {
        string mFormat = GColor.FormatColor(GColor.Yellow, "[u]{0}[/u]");

        Label_ALL.text = mSort == TargetRewardSort.All ? string.Format(mFormat, Singleton<GString>.Inst[60441]) : Singleton<GString>.Inst[60441];
        Label_Finish.text = mSort == TargetRewardSort.Finish ? string.Format(mFormat, Singleton<GString>.Inst[60443]) : Singleton<GString>.Inst[60443];
        Button_Unfinished.text = mSort == TargetRewardSort.UnFinish ? string.Format(mFormat, Singleton<GString>.Inst[60442]) : Singleton<GString>.Inst[60442];
    }
    #endregion
    #region DataChange

    /// <summary>
    /// Turns off dragging when fewer than 4 rewards are shown, so 3 entries stay fixed and 4 or
    /// more can scroll.
    /// </summary>
    private void ListNotDraw()
    {
        if (mALLTargetRewardList.Count < 4)
        {
            UIScrollViewItem.enabled = false;
        }
        else
        {
            UIScrollViewItem.enabled = true;
        }
    }

    /// <summary>
    /// Counts the rewards that are finished but not yet received across all data, whatever the
    /// current filter and without touching the shown list. For example, 5 rewards with 3 finished
    /// and 1 received give 2.
    /// </summary>
    public int CheckReceive()
    {
        List<TTargetReward> mListData = new List<TTargetReward>();
        List<TTargetReward> mfinishdList = new List<TTargetReward>();

        int FreeNumber = 0;
        //Create List
        for (int i = 1; i <= GData.TargetRewardData.Count; i++)
        {
            mListData.Add(GData.TargetRewardData[(ushort)i]);
        }

        //set List finishd 
        for (int i = 0; i < mListData.Count; i++)
        {

            if (CheckConditionFinish(mListData[i].TargetKind, mListData[i].TargetValue))
            {
                mfinishdList.Add(mListData[i]);
            }

        }

        //count finished rewards not yet received
        for (int i = 0; i < mfinishdList.Count; i++)
        {

            bool Flag = Singleton<GRole>.Inst.ForeverFlag_Have(mfinishdList[i].ForeverFlag) ? false : true;

            if (Flag)
            {
                FreeNumber++;
            }

        }

        return FreeNumber;

    }
    #endregion
    /// <summary>
    /// Hides the clicked button for good on success and shows it again on failure so the player can
    /// retry. It expects a prior Button_Receive_OnClick to have stored mNowClickTemp.
    /// </summary>
    public void RewardSuccess(bool Success)
    {
        if (Success)
        {
            mNowClickTemp.SetActive(false);
            return;
        }

        mNowClickTemp.SetActive(true);
    }

    /// <summary>
    /// Skips the redraw until OnLoadComplete has hooked the update callback, otherwise it redraws
    /// from data index 0.
    /// </summary>
    public void UpdateUI()
    {
        if (null == ItemController.OnItemUpdate)
        {
            return;
        }

        ItemController.UpdateTo(0, 0);

    }
    /// <summary>
    /// Resolves a warrior-head press. Holding for 0.6 seconds opens the warrior info screen for the
    /// reward's AwardValue, and moving more than 0.05 in y first counts as a drag and cancels. Both
    /// paths clear the press, so each press acts at most once.
    /// </summary>
    void Update()
    {
        if (mPressedWarrior != null)
        {
            if ((DateTime.Now - mPressTime).TotalSeconds >= 0.6)
            {
                {
                    if (mPressedWarrior.TriggerInfo != null)
                    {
                        aWarrior = (TTargetReward)mPressedWarrior.TriggerInfo;
                    }

                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(GFunction.Get_Warrior_FightData((ushort)aWarrior.AwardValue, 1, 1));
                }
                Warrior_OnRelease();
            }
            else if (Mathf.Abs(mPressedWarrior.transform.position.y - mPressedStartAxisY) > 0.05f)
            {
                Warrior_OnRelease();
            }
        }
    }

}
