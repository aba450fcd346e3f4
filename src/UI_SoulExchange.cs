/*
 * Shows the current soul exchange offer, a warrior sold for PvP coin over a date range, and buys
 * it. On open, UpdateUI initialises StoreSys's exchange state and writes the PvP coin balance into
 * UI_Previous. It then chooses the current entry with GetExChangeDataInProcess, which also stores
 * the entry's ID in mCurExchangeID for the click handlers. WarriorMgr loads the warrior model and
 * hands it to UpdateWarrior, which reruns the selection and places a clone under Warrior. Those
 * clones are destroyed when the close tween ends. A purchase goes through a UI_CheckBox
 * confirmation, a coin check and a bag check before packet (2, 6) is sent.
 */
using UnityEngine;
using System;

public partial class UI_SoulExchange : UI_Base
{

    //Public
    public TweenPosition PositionTweener;
    public UILabel Label_ActivityTime;            //活動時間
    public UILabel Lablel_Price;
    public GameObject Warrior;
    
    //Private
    private byte mCurExchangeID = 0;
    /// <summary>
    /// The RoleController of the most recently placed clone. It is overwritten each time
    /// UpdateWarrior runs.
    /// </summary>
    private RoleController mRoleController;

    /// <summary>
    /// Hides the 3D warrior whenever another UI is on top. This is rechecked every physics step.
    /// </summary>
    void FixedUpdate()
    {
        Warrior.SetActive(MonoSingleton<UIMgr>.Inst.TopUIVisible ? false : true);
    }

    //Start
    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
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

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so childCount stays the same during the
    /// loop and every child is visited by index. Models are then released through
    /// CheckUnload(false).
    /// </summary>
    protected override void OnCloseTweenFinish()
    {
        //刪除勇者
        for (int i = 0; i < Warrior.transform.childCount; i++)
            Destroy(Warrior.transform.GetChild(i).gameObject);

        Singleton<WarriorMgr>.Inst.CheckUnload(false);
    }

    //初始化
    private void Init()
    {
        Singleton<StoreSys>.Inst.SoulExchangeInit();
    }
	
	//取得目前進行中的兌換資訊
	public void UpdateSouleExchange()
    {
        // The defaults stand if no entry is chosen. new DateTime() is DateTime.MinValue, warriorID
        // is 0, and mCurExchangeID keeps its previous value.
        uint titleNo = 0;           //tb_exchange Key
        ushort warriorID = 0;       //可購買者
        DateTime startDate = new DateTime();     //開始時間
        DateTime endDate = new DateTime();       //結束時間
        ushort pvpCoin = 0;  

        GetExChangeDataInProcess(ref titleNo, ref warriorID, ref startDate, ref endDate, ref pvpCoin);

        // Dates are built as year/month/day with no zero padding.
        string strStartTime = startDate.Year.ToString() + "/" + startDate.Month.ToString() + "/" + startDate.Day.ToString();
        string strEndTime   = endDate.Year.ToString()   + "/" + endDate.Month.ToString()   + "/" + endDate.Day.ToString(); 

        // A default end date means the chosen entry has no successor, so the label ends in " ~ "
        // with no end.
        if (endDate.Date == new DateTime().Date)
        {
            Label_ActivityTime.text = strStartTime + " ~ ";
        }
        else
        {
            Label_ActivityTime.text = strStartTime + " ~ " + strEndTime;
        }
        Lablel_Price.text = string.Format(Singleton<GString>.Inst[60116], pvpCoin.ToString());

        // An unknown warrior ID leaves the labels set but loads no model.
        if (!GData.WarriorData.ContainsKey(warriorID))
        {
            return;
        }
		// The model is requested by LookID, and UpdateWarrior receives the loaded object.
		Singleton<WarriorMgr>.Inst.GetWarrior(GData.WarriorData[warriorID].LookID, UpdateWarrior);
    }

    /// <summary>
    /// Only the loaded object is passed in, so the selection is run again to find the warrior's
    /// evolution. The index argument is not used.
    /// </summary>
    private void UpdateWarrior(GameObject warrior, int index)
    {
        uint titleNo = 0;           //tb_exchange Key
        ushort warriorID = 0;       //可購買者
        DateTime startDate = new DateTime();     //開始時間
        DateTime endDate = new DateTime();       //結束時間
        ushort pvpCoin = 0;  

        GetExChangeDataInProcess(ref titleNo, ref warriorID, ref startDate, ref endDate, ref pvpCoin);

        if (!GData.WarriorData.ContainsKey(warriorID))
        {
            return;
        }

        // The clone is parented under Warrior, centred and scaled by 1.6. Its controller is then
        // set to layer 10 with stage walking off.
        Transform weaponTransform = ((GameObject)Instantiate(warrior)).transform;
        weaponTransform.parent = Warrior.transform;
        weaponTransform.localPosition = Vector3.zero;
        weaponTransform.localScale = Vector3.one * 1.6f;

        mRoleController = weaponTransform.GetComponent<RoleController>();
        mRoleController.Layer = 10;
        mRoleController.StageWalk = false;
        mRoleController.Evolution = GData.WarriorData[warriorID].Evolution;
    }

    //取得進行中的兌換方案給定
    public void GetExChangeDataInProcess(ref uint titleNo, ref ushort warriorID, ref DateTime startDate, ref DateTime endDate, ref ushort pvpCoin)
    {
        //上一筆資訊
        TExchangeData tBeforExchange = new TExchangeData();
        //下一筆資訊
        TExchangeData tNextExchange = new TExchangeData();

        bool bBeforeExchange = false;
        bool bNextExchange = false;

        // Walks ExchangeIndexList in list order, keeping the previous entry. With a single entry,
        // that entry is chosen with no end date. Otherwise each later entry is compared with the
        // one before it. If the later one has not started, the earlier one is chosen and ends on
        // the later one's start day. If the later one has started and is last, it is chosen with
        // no end date. For example, entries starting on days 1, 10 and 20 with the server on day
        // 12 pick the day-10 entry, ending on day 20. An empty list leaves every ref value
        // untouched.
        for (int i = 0; i < Singleton<StoreSys>.Inst.ExchangeIndexList.Count; i++)
        {
            bBeforeExchange = false;
            bNextExchange = false;

            tNextExchange = GData.ExchangeData[Singleton<StoreSys>.Inst.ExchangeIndexList[i]];
            if (i == 0 && Singleton<StoreSys>.Inst.ExchangeIndexList.Count != 1)        //資料不只一筆
            {
                tBeforExchange = tNextExchange;
                continue;
            }
            else if (i == 0 && Singleton<StoreSys>.Inst.ExchangeIndexList.Count == 1)   //資料裡面只有一筆
            {
                SetActivity(ref titleNo,
                            ref warriorID,
                            ref startDate,
                            ref endDate,
                            ref pvpCoin,
                            tNextExchange);
                break;
            }

            //檢查資料
            bBeforeExchange = CheckInActive(tBeforExchange);
            bNextExchange = CheckInActive(tNextExchange);

            // Both halves require bNextExchange to be false, so this branch is taken whenever the
            // later entry has not yet started.
            if ((!bBeforeExchange && !bNextExchange) || (bBeforeExchange && !bNextExchange))
            {
                SetActivity(ref titleNo, ref warriorID, ref startDate, ref endDate, ref pvpCoin, tBeforExchange, tNextExchange);
                break;
            }
            else if (i + 1 >= Singleton<StoreSys>.Inst.ExchangeIndexList.Count)
            {
                SetActivity(ref titleNo, ref warriorID, ref startDate, ref endDate, ref pvpCoin, tNextExchange);
                break;
            }
            else
            {
                tBeforExchange = tNextExchange;
            }
        }
    }

    /// <summary>
    /// Takes the exchange's title, warrior, start date and price, with no end date, and makes it the
    /// entry Exchange_OnClick buys.
    /// </summary>
    private void SetActivity(ref uint titleNo, ref ushort warriorID, ref DateTime startDate, ref DateTime endDate, ref ushort pvpCoin, TExchangeData data)
    {
        titleNo = data.TitleNo;
        warriorID = data.WarriorID;
        startDate = new DateTime(data.StartYear, data.StartMonth, data.StartDay);
        // A default end date is the open-ended marker that UpdateSouleExchange tests for.
        endDate = new DateTime();
        pvpCoin = data.PVPCoin;
        // This side effect is how the selection reaches Warrior_OnClick and Exchange_OnClick.
        mCurExchangeID = data.ID;
    }

    /// <summary>
    /// Same as above for data, ending on the start day of the exchange that follows it.
    /// </summary>
    private void SetActivity(ref uint titleNo, ref ushort warriorID, ref DateTime startDate, ref DateTime endDate, ref ushort pvpCoin, TExchangeData data, TExchangeData next)
    {
        SetActivity(ref titleNo, ref warriorID, ref startDate, ref endDate, ref pvpCoin, data);
        // The end date is only the next entry's start day, with no time of day.
        endDate = new DateTime(next.StartYear, next.StartMonth, next.StartDay);
    }

    /// <summary>
    /// 檢查資料是否進行中
    /// </summary>
    private bool CheckInActive(TExchangeData Data)
    {
        // ServerTime is read as an OLE Automation date. The start is midnight of the start day,
        // and a start equal to the present counts as not yet active.
        DateTime dPresentTime = DateTime.FromOADate(Singleton<TimeSys>.Inst.ServerTime);
        DateTime dStartTime = new DateTime(Data.StartYear, Data.StartMonth, Data.StartDay, 0, 0, 0);

        if (dStartTime >= dPresentTime)
        {
            return false;
        }

        return true;
    }

    #region UIEvent

    public void Warrior_OnClick()
    {
        //Sound
        Singleton<AudioMgr>.Inst.PlaySound(19);

        // Guards the lookup, because mCurExchangeID may still be 0 or hold an ID that is not in
        // the table. Opens the warrior info panel with fight data for the offer's warrior.
        if (!GData.ExchangeData.ContainsKey(mCurExchangeID))
        {
            return;
        }

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(GFunction.Get_Warrior_FightData(GData.ExchangeData[mCurExchangeID].WarriorID, 1, 0));
    }

    public void Exchange_OnClick()
    {
        //Sound
        Singleton<AudioMgr>.Inst.PlaySound(19);

        // 0 is the initial value, before any entry has been chosen.
        if (mCurExchangeID == 0) return;

        // The confirmation shows the price from string 60065. SoulBuyWarrior receives the result.
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty,
                                                      string.Empty,
                                                      string.Format(Singleton<GString>.Inst[60065], GData.ExchangeData[mCurExchangeID].PVPCoin),
                                                      Singleton<GString>.Inst[60001],
                                                      Singleton<GString>.Inst[60002],
                                                      string.Empty,
                                                      new CheckBoxCallback(SoulBuyWarrior));
    }

    public void SoulBuyWarrior(ECheckBoxResult result, object param)
    {
        // The dialog is closed for every result. Only True goes on to the checks.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();

        if (result != ECheckBoxResult.True) return;

        SoulExchangeCheck();
    }

    /// <summary>
    /// 靈魂兌換檢查
    /// </summary>
    void SoulExchangeCheck()
    {
        // The ID is checked again, since this runs later, from the dialog callback.
        if (mCurExchangeID == 0) return;

        if (!GData.ExchangeData.ContainsKey(mCurExchangeID)) return;

        //PVP COIN END
        if (GData.ExchangeData[mCurExchangeID].PVPCoin > Singleton<GRole>.Inst.RoleData.PvP_Coin)
        {
            // 您剩餘的PVP幣數量不足
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60325]);
            // Only a price strictly above the balance is refused, so an exact balance can buy.
            return;
        }

        // A true result from the bag check for one warrior stops the purchase here.
        if (Singleton<StoreSys>.Inst.CheckNeedBuyWarriorBag(1)) return;

        //ALL DONE
        SendSoulExchange();
    }

    /// <summary>
    ///  靈魂兌換封包 2，6
    /// </summary>
    void SendSoulExchange()
    {
        // The packet carries only the exchange ID and is sent as message (2, 6).
        PacketData packet = new PacketData();
        packet.Push(mCurExchangeID);
        MonoSingleton<GProtocol>.Inst.SendMsg(2, 6, packet);
    }

    #endregion
    
    #region PublicFunction

    //靈魂交換UI
    public void UpdateSoulLabel()
    {
        // Writes the PvP coin balance into UI_Previous's message using string 60267. This is
        // skipped if that UI isn't loaded.
        UI_Previous previous = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
        if (previous != null)
        {
            previous.UpdateMessage(string.Format(Singleton<GString>.Inst[60267], Singleton<GRole>.Inst.RoleData.PvP_Coin.ToString()));
        }
    }

    public void UpdateUI()
    {
        // Init runs first, so StoreSys's exchange state is set up before UpdateSouleExchange reads
        // ExchangeIndexList.
        Init();
        UpdateSoulLabel();
        UpdateSouleExchange();
    }

    #endregion
}
