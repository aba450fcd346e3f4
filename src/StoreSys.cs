/*
 * Runs store purchases and a few related player tallies. Purchase flows begin in dialog callbacks
 * such as CashBuyWarrior or CheckBuyPower and go through WarriorChecKAndBuy or ChecKAndBuy. These
 * read prices from GData.MoneyData via GetMoneyData and check the role's currency and capacity
 * limits. When a check fails they open a confirmation or top-up dialog; otherwise they send a
 * request through GProtocol. Helpers such as CheckNeedBuyCash return true after opening a dialog,
 * which tells the caller to stop. Other members keep queued mail deletions, failed gift sends, a
 * save-point click latch and the PvP coin exchange rate for the current server time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreSys : Singleton<StoreSys>
{
    private enum BuyKind
    {
        Power = 0,
        WarriorBag = 1,
        FriendBag = 2
    }

    public enum WarriorBuyKind
    {
        None,
        Cash,
        FriendPoint,
        SPLottery,
        DragonLottery
    }

    public byte[] TodayGiftAy = new byte[4];
    public List<ushort> WarriorIndexList = new List<ushort>();
    /// <summary>
    /// Card IDs whose gift send failed; ProtocolCompeleteSendGift removes the matching entries from
    /// GRole.HaveSendGiftList.
    /// </summary>
    public List<uint> FailCardIDList = new List<uint>();
    private int mGiveGiftCount;
    private int mProtocolSucessCount;
    private int mProtocolFailCount;
    /// <summary>
    /// Set by WarriorChecKAndBuy just before the request is sent, together with the price entry
    /// below, to record what the pending purchase used.
    /// </summary>
    public StoreSys.WarriorBuyKind mWarriorBuyKind;
    public EMoney mWarriorBuyMoneyKind;
    /// <summary>
    /// Exchange entry IDs, filled once by SoulExchangeInit in the enumeration order of
    /// GData.ExchangeData.Values.
    /// </summary>
    private List<byte> mExchangeIndexList = new List<byte>();
    private bool mSoulIsInit;
    /// <summary>
    /// Mail save indexes queued for removal; DeleteMail applies them and empties the queue.
    /// </summary>
    public List<byte> DeleteMailList = new List<byte>();
    private bool mSavePointClick;
    public int TodayLoginAward = -1;
    public List<int> OpenLoginAwardList = new List<int>();
    public bool HaveSavePointSucess = false;
    public bool HaveGetSavePoint = false;
    public string ip;

    public int ProtocolSucessCount
    {
        get
        {
            return this.mProtocolSucessCount;
        }
        set
        {
            this.mProtocolSucessCount = value;
        }
    }

    public int ProtocolFailCount
    {
        get
        {
            return this.mProtocolFailCount;
        }
        set
        {
            this.mProtocolFailCount = value;
        }
    }

    public int GiveGiftCount
    {
        get
        {
            return this.mGiveGiftCount;
        }
        set
        {
            this.mGiveGiftCount = value;
        }
    }

    /// <summary>
    /// Resets the three gift counters, then removes the local sent-gift entry for every card in
    /// FailCardIDList and empties that list.
    /// </summary>
    public void ProtocolCompeleteSendGift()
    {
        this.ProtocolSucessCount = 0;
        this.ProtocolFailCount = 0;
        this.GiveGiftCount = 0;
        if (0 >= this.FailCardIDList.Count)
        {
            return;
        }
        for (int i = 0; i < this.FailCardIDList.Count; i++)
        {
            int index = Singleton<GRole>.Inst.Friend_HaveSendGiftIndex(this.FailCardIDList[i]);
            // A negative index means the card has no sent-gift entry, so it is skipped.
            if (index >= 0)
            {
                Singleton<GRole>.Inst.HaveSendGiftList.RemoveAt(index);
            }
        }
        this.FailCardIDList.Clear();
    }

    /// <summary>
    /// Returns how many exchanges the role's PvP coins cover at the rate in force now. Each entry's
    /// start date acts as the end of the previous entry's window. If the server time falls within
    /// [previous start, current start], the previous entry's rate applies; if the walk reaches the
    /// last entry without a match, the last rate applies. Example: two entries with PVPCoin 100 and
    /// 80, and a server time between their starts, give 250 / 100 = 2 for 250 coins by integer
    /// division. An empty list returns 0.
    /// </summary>
    public int GetSoulExchangeNum()
    {
        this.SoulExchangeInit();
        TExchangeData preData = new TExchangeData();
        TExchangeData tExchangeData = new TExchangeData();
        bool flag = false;
        for (int i = 0; i < this.mExchangeIndexList.Count; i++)
        {
            flag = false;
            tExchangeData = GData.ExchangeData[this.mExchangeIndexList[i]];
            // A single entry's rate applies with no time check.
            if (i == 0 && this.mExchangeIndexList.Count != 1)
            {
                preData = tExchangeData;
            }
            else if (i == 0 && this.mExchangeIndexList.Count == 1)
            {
                return Singleton<GRole>.Inst.RoleData.PvP_Coin / tExchangeData.PVPCoin;
            }
            else
            {
                flag = this.CheckActiveTime(preData, tExchangeData);
                // At the final entry with no window matched, the last entry's own rate is used.
                if (i + 1 >= this.mExchangeIndexList.Count && !flag)
                {
                    return Singleton<GRole>.Inst.RoleData.PvP_Coin / tExchangeData.PVPCoin;
                }
                if (!flag)
                {
                    preData = tExchangeData;
                }
                else
                {
                    return Singleton<GRole>.Inst.RoleData.PvP_Coin / preData.PVPCoin;
                }
            }
        }
        return 0;
    }

    private bool CheckActiveTime(TExchangeData preData, TExchangeData curData)
    {
        // Both window ends are midnight of a start date and both comparisons are inclusive. A
        // server time exactly at the next entry's start therefore still matches the earlier rate.
        DateTime dateTime = DateTime.FromOADate(Singleton<TimeSys>.Inst.ServerTime);
        DateTime dateTime2 = new DateTime((int)preData.StartYear, (int)preData.StartMonth, (int)preData.StartDay, 0, 0, 0);
        DateTime dateTime3 = new DateTime((int)curData.StartYear, (int)curData.StartMonth, (int)curData.StartDay, 0, 0, 0);
        return dateTime2 <= dateTime && dateTime <= dateTime3;
    }

    public void SoulExchangeInit()
    {
        // Nothing in this class clears mSoulIsInit, so the list keeps the ExchangeData entries
        // present at the first call.
        if (this.mSoulIsInit)
        {
            return;
        }
        this.mSoulIsInit = true;
        this.mExchangeIndexList.Clear();
        foreach (TExchangeData current in GData.ExchangeData.Values)
        {
            this.mExchangeIndexList.Add(current.ID);
        }
    }

    public List<byte> ExchangeIndexList
    {
        get
        {
            return this.mExchangeIndexList;
        }
    }

    /// <summary>
    /// Each save index is mapped to its current position in MailList just before removal, so
    /// positions shifted by earlier removals in the loop are accounted for.
    /// </summary>
    public void DeleteMail()
    {
        for (int i = 0; i < this.DeleteMailList.Count; i++)
        {
            byte saveIndex = this.DeleteMailList[i];
            int index = Singleton<GRole>.Inst.Friend_MailIndex(saveIndex);
            Singleton<GRole>.Inst.MailList.RemoveAt(index);
        }
        this.DeleteMailList.Clear();
    }

    /// <summary>
    /// Returns the position of saveIndex in the deletion queue, or -1 when it is not queued.
    /// </summary>
    public int FindDeleteMailIndex(byte saveIndex)
    {
        if (null == this.DeleteMailList)
        {
            return -1;
        }
        int result = this.DeleteMailList.FindIndex(delegate(byte index)
            {
                return index == saveIndex;
            });
        return result;
    }

    public int GetUnreadLetterNum()
    {
        int num = 0;
        for (int i = 0; i < Singleton<GRole>.Inst.MailList.Count; i++)
        {
            // A mail counts as unread while its State is false.
            if (!Singleton<GRole>.Inst.MailList[i].State)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Prices are keyed by the EMoney value as a byte. A missing entry gives 0, which lets the cash
    /// and friend-coin checks in this class pass.
    /// </summary>
    public int GetMoneyData(EMoney moneyKind)
    {
        if (GData.MoneyData.ContainsKey((byte)moneyKind))
        {
            return (int)GData.MoneyData[(byte)moneyKind].Value;
        }
        return 0;
    }

    /// <summary>
    /// Returns true only on the first call since start or since the last OverSavePoint, so repeated
    /// clicks are refused until the flow ends.
    /// </summary>
    public bool EnableSavePoint()
    {
        if (!this.mSavePointClick)
        {
            this.mSavePointClick = true;
            return true;
        }
        return false;
    }

    public void OverSavePoint()
    {
        this.mSavePointClick = false;
    }

    /// <summary>
    /// Validates and sends a warrior purchase, first checking that the bag has room for one more
    /// warrior. For Cash, SPLottery and DragonLottery, a count of 10 uses the bundled ten-time
    /// price. Any other count uses the single price times num, checked against Cash; for example, a
    /// single price of 30 with num 3 checks 90. FriendPoint compares price times num against
    /// Friend_Coin and shows a message when short. Any failed check returns without sending.
    /// </summary>
    private void WarriorChecKAndBuy(StoreSys.WarriorBuyKind kind, int num)
    {
        if (this.CheckNeedBuyWarriorBag(1))
        {
            return;
        }
        switch (kind)
        {
            case StoreSys.WarriorBuyKind.Cash:
                if (num == 10)
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.CashBuyWarrior_10Time), Singleton<GString>.Inst[60176u], null))
                    {
                        return;
                    }
                    this.mWarriorBuyKind = StoreSys.WarriorBuyKind.Cash;
                    this.mWarriorBuyMoneyKind = EMoney.CashBuyWarrior_10Time;
                }
                else
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.CashBuyWarrior) * num, Singleton<GString>.Inst[60176u], null))
                    {
                        return;
                    }
                    this.mWarriorBuyKind = StoreSys.WarriorBuyKind.Cash;
                    this.mWarriorBuyMoneyKind = EMoney.CashBuyWarrior;
                }
                break;
            case StoreSys.WarriorBuyKind.FriendPoint:
                if (Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendPointBuyWarrior) * num > (int)Singleton<GRole>.Inst.RoleData.Friend_Coin)
                {
                    MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60178u]);
                    return;
                }
                this.mWarriorBuyKind = StoreSys.WarriorBuyKind.FriendPoint;
                this.mWarriorBuyMoneyKind = EMoney.FriendPointBuyWarrior;
                break;
            case StoreSys.WarriorBuyKind.SPLottery:
                if (num == 10)
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.SPLottery_10Time), Singleton<GString>.Inst[60176u], null))
                    {
                        return;
                    }
                    this.mWarriorBuyKind = StoreSys.WarriorBuyKind.SPLottery;
                    this.mWarriorBuyMoneyKind = EMoney.SPLottery_10Time;
                }
                else
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.SPLottery) * num, Singleton<GString>.Inst[60176u], null))
                    {
                        return;
                    }
                    this.mWarriorBuyKind = StoreSys.WarriorBuyKind.SPLottery;
                    this.mWarriorBuyMoneyKind = EMoney.SPLottery;
                }
                break;
            case StoreSys.WarriorBuyKind.DragonLottery:
                if (num == 10)
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.DragonLottery_10Time), Singleton<GString>.Inst[60176u], null))
                    {
                        return;
                    }
                    this.mWarriorBuyKind = StoreSys.WarriorBuyKind.DragonLottery;
                    this.mWarriorBuyMoneyKind = EMoney.DragonLottery_10Time;
                }
                else
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.DragonLottery) * num, Singleton<GString>.Inst[60176u], null))
                    {
                        return;
                    }
                    this.mWarriorBuyKind = StoreSys.WarriorBuyKind.DragonLottery;
                    this.mWarriorBuyMoneyKind = EMoney.DragonLottery;
                }
                break;
        }
        // Reached only after the kind's checks passed and the pending kind fields were recorded.
        this.SendBuyWarrior(kind, num);
    }

    /// <summary>
    /// Handles the answer to the top-up dialog from CheckNeedBuyCash, whose last argument arrives
    /// here as param. Any answer but True runs the optional callback and stops. True opens
    /// UI_StoreBuyCash and passes the callback on.
    /// </summary>
    private void MoneySelect(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        StoreBuyCashCallback storeBuyCashCallback = (param != null) ? ((StoreBuyCashCallback)param) : null;
        if (result != ECheckBoxResult.True)
        {
            if (storeBuyCashCallback != null)
            {
                storeBuyCashCallback();
            }
            return;
        }
        UI_StoreBuyCash uI_StoreBuyCash = (UI_StoreBuyCash)MonoSingleton<UIMgr>.Inst.GetUI<UI_StoreBuyCash>();
        if (uI_StoreBuyCash != null)
        {
            // HavePrevious is true exactly when no callback was supplied.
            uI_StoreBuyCash.HavePrevious = (storeBuyCashCallback == null);
        }
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_StoreBuyCash>(new object[]
		{
			storeBuyCashCallback
		});
    }

    private void FrienCoinSelect(ECheckBoxResult result, object mParm)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
    }

    /// <summary>
    /// For each item the cash price is checked before the capacity rule, so a player short of cash
    /// sees the top-up dialog even at the cap. Energy must be below the level's maximum, warrior
    /// space below 500 and friend space below 100.
    /// </summary>
    private void ChecKAndBuy(StoreSys.BuyKind kind)
    {
        switch (kind)
        {
            case StoreSys.BuyKind.Power:
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.Power), Singleton<GString>.Inst[60322u], null))
                    {
                        return;
                    }
                    if ((int)Singleton<GRole>.Inst.RoleData.Energy >= GFunction.Get_Role_MaxEN(Singleton<GRole>.Inst.RoleData.Level))
                    {
                        MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60297u]);
                        return;
                    }
                    this.SendBuyPower();
                    return;
                }
            case StoreSys.BuyKind.WarriorBag:
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.WarriorSpace), Singleton<GString>.Inst[60323u], null))
                    {
                        return;
                    }
                    if ((int)Singleton<GRole>.Inst.RoleData.Warrior_AllowNumber >= 500)
                    {
                        MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60292u]);
                        return;
                    }
                    this.SendBuyWarriorSpace();
                    return;
                }
            case StoreSys.BuyKind.FriendBag:
                {
                    if (this.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendSpace), Singleton<GString>.Inst[60324u], null))
                    {
                        return;
                    }
                    if ((int)Singleton<GRole>.Inst.RoleData.Friend_AllowNumber >= 100)
                    {
                        MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60172u]);
                        return;
                    }
                    this.SendBuyFriendSpace();
                    return;
                }
            default:
                return;
        }
    }
    //-----请求需要花费元宝购买------//
    private void SendBuyPower()
    {
        MonoSingleton<GProtocol>.Inst.SendMsg(2, 2, new PacketData(), true);
    }
    //-----请求需要花费元宝开启召唤背包-----//
    private void SendBuyWarriorSpace()
    {
        MonoSingleton<GProtocol>.Inst.SendMsg(2, 3, new PacketData(), true);
    }
    //-----请求需要花费元宝开启友情卡背包-----//
    private void SendBuyFriendSpace()
    {
        MonoSingleton<GProtocol>.Inst.SendMsg(2, 4, new PacketData(), true);
    }
    //-----请求购买召唤球-----//
    private void SendBuyWarrior(StoreSys.WarriorBuyKind kind, int num)
    {
        // Kind and count are pushed as single bytes, in that order. Callers in this class pass
        // counts from 1 to 10, which fit.
        PacketData packetData = new PacketData();
        packetData.Push((byte)kind);
        packetData.Push((byte)num);
        MonoSingleton<GProtocol>.Inst.SendMsg(2, 5, packetData, true);
    }

    /// <summary>
    /// Handles the answer to the cash summon dialog. True buys one, False buys ten, and any other
    /// result only closes the dialog. NextGuide with FishStart is called whatever the answer.
    /// </summary>
    public void CashBuyWarrior(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.FishStart);
        switch (result)
        {
            case ECheckBoxResult.True:
                this.WarriorChecKAndBuy(StoreSys.WarriorBuyKind.Cash, 1);
                break;
            case ECheckBoxResult.False:
                this.WarriorChecKAndBuy(StoreSys.WarriorBuyKind.Cash, 10);
                break;
        }
    }

    /// <summary>
    /// False buys as many as the friend coins afford, capped at 10. For example, 450 coins at a
    /// price of 100 give 4. A result of 1 or less buys nothing.
    /// </summary>
    public void FriendPointBuyWarrior(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        int maxNumFriendBuyWarrior = this.GetMaxNumFriendBuyWarrior();
        switch (result)
        {
            case ECheckBoxResult.True:
                this.WarriorChecKAndBuy(StoreSys.WarriorBuyKind.FriendPoint, 1);
                break;
            case ECheckBoxResult.False:
                if (maxNumFriendBuyWarrior <= 1)
                {
                    return;
                }
                this.WarriorChecKAndBuy(StoreSys.WarriorBuyKind.FriendPoint, maxNumFriendBuyWarrior);
                break;
        }
    }

    public void SPLotteryBuyWarrior(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.FishStart);
        switch (result)
        {
            case ECheckBoxResult.True:
                this.WarriorChecKAndBuy(StoreSys.WarriorBuyKind.SPLottery, 1);
                break;
            case ECheckBoxResult.False:
                this.WarriorChecKAndBuy(StoreSys.WarriorBuyKind.SPLottery, 10);
                break;
        }
    }

    public void LotteryBuyDragon(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        switch (result)
        {
            case ECheckBoxResult.True:
                this.WarriorChecKAndBuy(StoreSys.WarriorBuyKind.DragonLottery, 1);
                break;
            case ECheckBoxResult.False:
                this.WarriorChecKAndBuy(StoreSys.WarriorBuyKind.DragonLottery, 10);
                break;
        }
    }

    /// <summary>
    /// Confirmation handler for the dialogs opened by BuyPower and CheckNeedBuyPower; only True
    /// continues to the checks in ChecKAndBuy.
    /// </summary>
    public void CheckBuyPower(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        if (result != ECheckBoxResult.True)
        {
            return;
        }
        this.ChecKAndBuy(StoreSys.BuyKind.Power);
    }

    public void CheckBuyWarriorBag(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        if (result != ECheckBoxResult.True)
        {
            return;
        }
        this.ChecKAndBuy(StoreSys.BuyKind.WarriorBag);
    }

    public void CheckBuyFriendBag(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        if (result != ECheckBoxResult.True)
        {
            return;
        }
        this.ChecKAndBuy(StoreSys.BuyKind.FriendBag);
    }

    /// <summary>
    /// Returns true when the role's Cash is below cost, after replacing any open check box with a
    /// top-up prompt showing Str; callers treat true as a signal to stop. Both sides are compared
    /// as unsigned 64-bit values. The optional callback reaches MoneySelect as its param.
    /// </summary>
    public bool CheckNeedBuyCash(int cost, string Str, StoreBuyCashCallback callback = null)
    {
        if ((ulong)Singleton<GRole>.Inst.RoleData.Cash < (ulong)((long)cost))
        {
            MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
			{
				string.Empty,
				string.Empty,
				Str,
				Singleton<GString>.Inst[60177u],
				Singleton<GString>.Inst[60002u],
				string.Empty,
				new CheckBoxCallback(this.MoneySelect),
				callback
			});
            return true;
        }
        return false;
    }

    public void BuyPower(int cost)
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
		{
			string.Empty,
			string.Empty,
			string.Format(Singleton<GString>.Inst[60163u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.Power)),
			Singleton<GString>.Inst[60009u],
			Singleton<GString>.Inst[60010u],
			string.Empty,
			new CheckBoxCallback(this.CheckBuyPower)
		});
    }

    /// <summary>
    /// Returns true and offers an energy purchase when Energy is below cost; false lets the caller
    /// continue.
    /// </summary>
    public bool CheckNeedBuyPower(int cost)
    {
        if ((int)Singleton<GRole>.Inst.RoleData.Energy < cost)
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
			{
				string.Empty,
				string.Empty,
				string.Format(Singleton<GString>.Inst[60163u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.Power)),
				Singleton<GString>.Inst[60009u],
				Singleton<GString>.Inst[60010u],
				string.Empty,
				new CheckBoxCallback(this.CheckBuyPower)
			});
            return true;
        }
        return false;
    }

    public void OpenWarriorSpaceFullCheckBox()
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
		{
			string.Format(Singleton<GString>.Inst[60167u], Singleton<GRole>.Inst.RoleData.Warrior_AllowNumber),
			string.Empty,
			string.Format(Singleton<GString>.Inst[60162u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.WarriorSpace)),
			Singleton<GString>.Inst[60009u],
			Singleton<GString>.Inst[60010u],
			string.Empty,
			new CheckBoxCallback(this.CheckBuyWarriorBag)
		});
    }

    /// <summary>
    /// Counts only warriors whose WarriorID exists in GData.WarriorData, so slots holding unknown
    /// IDs take no space. Example: with 48 counted and 49 allowed, num 1 gives 49, which fits,
    /// while num 2 gives 50 and opens the expand dialog.
    /// </summary>
    public bool CheckNeedBuyWarriorBag(int num)
    {
        int num2 = 0;
        for (int i = 0; i < Singleton<GRole>.Inst.RoleData.Warriors.Length; i++)
        {
            if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[i].WarriorID))
            {
                continue;
            }
            num2++;
        }
        num += num2;
        if (num > (int)Singleton<GRole>.Inst.RoleData.Warrior_AllowNumber)
        {
            this.OpenWarriorSpaceFullCheckBox();
            return true;
        }
        return false;
    }

    public void OpenFriendSpaceFullCheckBox()
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
		{
			string.Format(Singleton<GString>.Inst[60171u], Singleton<GRole>.Inst.RoleData.Friend_AllowNumber),
			string.Empty,
			string.Format(Singleton<GString>.Inst[60164u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendSpace)),
			Singleton<GString>.Inst[60009u],
			Singleton<GString>.Inst[60010u],
			string.Empty,
			new CheckBoxCallback(this.CheckBuyFriendBag)
		});
    }

    /// <summary>
    /// Same rule for friends, counting every FriendList entry against Friend_AllowNumber.
    /// </summary>
    public bool CheckNeedBuyFriendBag(int num)
    {
        if (Singleton<GRole>.Inst.FriendList.Count + num > (int)Singleton<GRole>.Inst.RoleData.Friend_AllowNumber)
        {
            this.OpenFriendSpaceFullCheckBox();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Integer division of friend coins by the single friend-point price, capped at 10.
    /// </summary>
    public int GetMaxNumFriendBuyWarrior()
    {
        int num = (int)(Singleton<GRole>.Inst.RoleData.Friend_Coin / Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendPointBuyWarrior));
        if (num > 10)
        {
            num = 10;
        }
        return num;
    }
}
