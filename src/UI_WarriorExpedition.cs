/*
 * Shows the three expedition destinations (city, township, village): each one's warrior slots, its
 * running countdown and its fight or gift icon, and handles dispatch, paid early finish and
 * collection. On open it reads the role's expedition kind, end time and dispatched warriors, then
 * Initialize binds each destination's child widgets into a TWarriorExpedition struct. The
 * Show/Sprite/Clear helpers then paint those structs. Update ticks the active destination's timer
 * each frame and repaints once when the countdown ends. The buttons check config, level and
 * expedition state before opening the warrior bag or sending a request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_WarriorExpedition : UI_Base
{
    public GameObject                  City;                                 //城頁籤
    public GameObject                  Township;                             //鎮頁籤
    public GameObject                  Village;                              //村頁籤
    public TWarriorExpedition          TWarriorExpedition_City;              //城頁籤自定義struct
    public TWarriorExpedition          TWarriorExpedition_Township;          //鎮頁籤自定義struct
    public TWarriorExpedition          TWarriorExpedition_Village;           //村頁籤自定義struct
    public UILabel                     Label_Explain;                        //上方文字
    /// <summary>
    /// Loaded from the role's ExpeditionTime on open and in CheckCanHarvest. Update, the icon logic
    /// and CalculateMoney all measure against it.
    /// </summary>
    public DateTime                    TimeEnd      = new DateTime();        //結束時間  
    //派遣時目前武將清單
    public List<short>                 WarriorExpeditionList = new List<short>();
    //判斷現在時間是否到了結束時間
    private bool TimeCountdown;
    //目前派遣數量
    private short NowExpeditionNum;
    //只設定一次
    private bool mSetOneTime = false;
    //移動
    public TweenPosition               PositionTweener;

    /// <summary>
    /// Repaints only the timer label of the destination named by the role's ExpeditionKind. The
    /// other two labels keep the empty text set by ClearTimeLabel.
    /// </summary>
    private void Update()
    {
        //當到了結束時間停
        TimeSpan time = TimeEnd - Singleton<TimeSys>.Inst.Now;
        //參考現在的時間離結束時間差多少判斷是否為False
        TimeCountdown = Singleton<TimeSys>.Inst.Now < TimeEnd;
        
        //如果時間還沒到
        if (TimeCountdown && Singleton<GRole>.Inst.RoleData.ExpeditionKind != (int)EExpeditionKind.None)
        {
            // Arms the single repaint in the else-if branch, which runs on the first frame after
            // the countdown ends or the expedition kind becomes None.
            mSetOneTime = true;
            if (Singleton<GRole>.Inst.RoleData.ExpeditionKind == (int)EExpeditionKind.City)
            {
                // Hours and minutes are not zero-padded, so a remaining 1 h 5 m 7 s shows as
                // 1:5:07.
                TWarriorExpedition_City.Label_Time.text = string.Format("{0}:{1}:{2}", time.Hours, time.Minutes, time.Seconds.ToString("00"));
            }
            else if (Singleton<GRole>.Inst.RoleData.ExpeditionKind == (int)EExpeditionKind.Township)
            {
                TWarriorExpedition_Township.Label_Time.text = string.Format("{0}:{1}:{2}", time.Hours, time.Minutes, time.Seconds.ToString("00"));
            }
            else if (Singleton<GRole>.Inst.RoleData.ExpeditionKind == (int)EExpeditionKind.Village)
            {
                TWarriorExpedition_Village.Label_Time.text = string.Format("{0}:{1}:{2}", time.Hours, time.Minutes, time.Seconds.ToString("00"));
            }
        }
        else if (mSetOneTime)
        { //設定一次就好
            //清除TimeLabel
            ClearTimeLabel();
            //武將派遣圖示
            WarriorExpeditionsSpriteControl();
            // Reset so the clear and icon swap are not repeated every frame after the end time.
            mSetOneTime = false;
        }
    }

    #region 初始化
    protected override void OnLoadComplete()
    {
        // Binds the widget structs as soon as the prefab loads; OnOpenUI binds them again on every
        // open.
        Initialize();
        PositionTweener.duration = 0.3f;
    }
    #endregion

    #region 啟動
    protected override void OnOpenUI(object[] paramList)
    {
        UI_Previous UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>() as UI_Previous;
        // Removes any entry this UI has under the UI_Previous key for its type.
        if (UI != null) UI.Clear(typeof(UI_WarriorExpedition).ToString());
        //設定現在Expedition數量
        NowExpeditionNum = SetNowExpeditionNum();
        WarriorExpeditionList = paramList.Length >= 1 ? ((List<short>)paramList[0]) : new List<short>();
        // If the caller passed no usable list and an expedition is active, rebuild the list by
        // scanning the role's warriors in index order. Each warrior whose StateFlag passes
        // Check_ByteFlag with 4 is added, and the scan stops once NowExpeditionNum entries are
        // found. Example: a township expedition stops after 3 matches.
        if (WarriorExpeditionList.Count == (int)EExpeditionKind.None)
        {
            if (Singleton<GRole>.Inst.RoleData.ExpeditionKind != (int)EExpeditionKind.None)
            {
                for (int i = 0; i < Singleton<GRole>.Inst.RoleData.Warriors.Length; ++i)
                {
                    if (WarriorExpeditionList.Count == NowExpeditionNum)
                        break;
                    if (GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[i].StateFlag, 4))
                        WarriorExpeditionList.Add((short)i);
                }
            }
        }

        Label_Explain.text = Singleton<GString>.Inst[120559]; //上方文字
        // Set before the icon step, because SetWarriorExpeditionsSprite decides between the fight
        // and gift icons by comparing the current time with TimeEnd.
        TimeEnd = new DateTime(GFunction.Get_DateTime_Tick(Singleton<GRole>.Inst.RoleData.ExpeditionTime));
        // Must come before WarriorHeadShowControl, which reads the LimitLv and WarriorHead arrays
        // that Initialize fills in.
        Initialize();
        //武將派遣圖示
        WarriorHeadShowControl();
        //武將派遣圖示
        WarriorExpeditionsSpriteControl();
        //清除TimeLabel
        ClearTimeLabel();
        base.OnOpenUI(paramList);

        // The open slide plays after base.OnOpenUI; OnCloseUI plays the same tween in reverse.
        PositionTweener.PlayForward();
    }
    #endregion

    #region 關閉
    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        // Returning true lets the close go ahead while the reverse tween plays; textures are
        // released in OnCloseTweenFinish.
        return true;
    }

    protected override void OnCloseTweenFinish()
    {
        // Frees the textures registered under this UI's type name once the slide-out has finished.
        Singleton<TextureManager>.Inst.Drop(typeof(UI_WarriorExpedition).ToString());
    }
    #endregion

    #region 公用函數
    /// <summary>
    /// 區分與初始化Ｉｎｆｏ
    /// </summary>
    private void Initialize()
    {
        // Must run first: ClassifyItem switches on each struct's EExpeditionKind to pick the
        // config entry and head count.
        SetExpeditionKind();

        // Passed by ref because TWarriorExpedition is a struct. Without ref, the filled copy would
        // be lost and the fields would keep null widgets.
        ClassifyItem(ref City, ref TWarriorExpedition_City);
        ClassifyItem(ref Township, ref TWarriorExpedition_Township);
        ClassifyItem(ref Village, ref TWarriorExpedition_Village);

        // A destination with no config entry is hidden. Its ClassifyItem call above leaves its
        // LimitLv unset but still collects its components.
        if (!GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.City)) 
        {
            City.gameObject.SetActive(false);
        }

        if (!GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.Township))
        {
            Township.gameObject.SetActive(false);          
        }
        if (!GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.Village))
        {
            Village.gameObject.SetActive(false);        
        }
    }

    private void SetExpeditionKind()
    {
        TWarriorExpedition_City.EExpeditionKind = EExpeditionKind.City;
        TWarriorExpedition_Township.EExpeditionKind = EExpeditionKind.Township;
        TWarriorExpedition_Village.EExpeditionKind = EExpeditionKind.Village;
    }

    private void ClassifyItem(ref GameObject ExpeditionGameObject, ref TWarriorExpedition ExpeditionItem)
    {
        // Copies the level requirement from config when an entry exists, then binds widgets with
        // that destination's head count: city 4, township 3, village 2. These match
        // SetNowExpeditionNum.
        switch (ExpeditionItem.EExpeditionKind)
        {
            case EExpeditionKind.City:
                if (GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.City))
                    ExpeditionItem.LimitLv = GData.WarriorExpeditionData[(byte)EExpeditionKind.City].LimitLv;
                //取得各Object並設定成組織
                GetItemConponent(ref ExpeditionGameObject, ref ExpeditionItem, 4);
                break;
            case EExpeditionKind.Township:
                if (GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.Township))
                    ExpeditionItem.LimitLv = GData.WarriorExpeditionData[(byte)EExpeditionKind.Township].LimitLv;
                GetItemConponent(ref ExpeditionGameObject, ref ExpeditionItem, 3);
                break;
            case EExpeditionKind.Village:
                if (GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.Village))
                    ExpeditionItem.LimitLv = GData.WarriorExpeditionData[(byte)EExpeditionKind.Village].LimitLv;
                GetItemConponent(ref ExpeditionGameObject, ref ExpeditionItem, 2);
                break;
        }
    }

    /// <summary>
    /// Looks up each widget by exact child name under the destination object. A child that is not
    /// found makes the GetComponent call on the null result throw.
    /// </summary>
    private void GetItemConponent(ref GameObject ExpeditionGameObject, ref TWarriorExpedition ExpeditionItem, int WrriorHeadSize)
    {
        ExpeditionItem.Label_Title = ExpeditionGameObject.transform.FindChild("Label_Title").GetComponent<UILabel>();
        ExpeditionItem.Sprite_Background = ExpeditionGameObject.transform.FindChild("Sprte_Background").GetComponent<UISprite>();
        ExpeditionItem.Label_Time = ExpeditionGameObject.transform.FindChild("Label_Time").GetComponent<UILabel>();
        ExpeditionItem.Sprite_Background = ExpeditionGameObject.transform.FindChild("Sprte_Background").GetComponent<UISprite>();
        ExpeditionItem.Sprite_Gift = ExpeditionGameObject.transform.FindChild("Sprite_Gift").GetComponent<UISprite>();
        ExpeditionItem.Sprite_Fight = ExpeditionGameObject.transform.FindChild("Sprite_Fight").GetComponent<UISprite>();
        ExpeditionItem.WarriorHeadShow = ExpeditionGameObject.transform.FindChild("WarriorHeadShow").GetComponent<UIWarriorHead>();
        //取得出征武將數量
        ExpeditionItem.WarriorHead = new UIWarriorHead[WrriorHeadSize];
        //出征武將頭像數
        for (int i = 0; i < ExpeditionItem.WarriorHead.Length; i++)
        {
            // Names run from 1, so a head count of 3 looks up WarriorHead_1, WarriorHead_2 and
            // WarriorHead_3.
            string WarriroHeadName = string.Format("WarriorHead_{0}", (i + 1));
            ExpeditionItem.WarriorHead[i] = ExpeditionGameObject.transform.FindChild(WarriroHeadName).GetComponent<UIWarriorHead>();
            // Clears each slot to an empty head before SetWarriorHeadShow decides what it shows.
            ExpeditionItem.WarriorHead[i].Refresh((int)EExpeditionKind.None, (int)EExpeditionKind.None, (int)EExpeditionKind.None, typeof(UI_WarriorExpedition).ToString(), false, false, false, false, false);
        }
    }

    /// <summary> 
    /// 計算花費 
    /// </summary> 
    public int CalculateMoney()
    {
        TimeSpan curTime = (TimeEnd - Singleton<TimeSys>.Inst.Now);
        // Partial hours are rounded up, so 1 h 20 m left (1.33 h) is charged as 2 hours times the
        // per-hour price.
        ushort hour = (ushort)Math.Ceiling(curTime.TotalHours);
        int Money = Singleton<StoreSys>.Inst.GetMoneyData(EMoney.WarriorExpedition_OneHour);
        int SetMoney = hour * Money;
        return SetMoney;
    }

    /// <summary> 
    /// 派遣武將 
    /// </summary> 
    private void WarriorHeadShowControl()
    {
        // Each destination is handled on its own against the role's single ExpeditionKind, so at
        // most one can match the active branch.
        SetWarriorHeadShow(ref TWarriorExpedition_City);
        SetWarriorHeadShow(ref TWarriorExpedition_Township);
        SetWarriorHeadShow(ref TWarriorExpedition_Village);
    }

    /// <summary>
    /// 設定WarriorHeadShow
    /// </summary>
    private void SetWarriorHeadShow(ref TWarriorExpedition WhichOne)
    {
        //如果沒有派遣
        if (Singleton<GRole>.Inst.RoleData.ExpeditionKind == (int)EExpeditionKind.None
            && WhichOne.LimitLv <= Singleton<GRole>.Inst.RoleData.Level)
        {
            WhichOne.WarriorHeadShow.gameObject.SetActive(true);
            WhichOne.WarriorHeadShow.Refresh((int)EExpeditionKind.None, (int)EExpeditionKind.None, (int)EExpeditionKind.None, typeof(UI_WarriorExpedition).ToString(), false, false, false, false, false);
            for (int i = 0; i < WhichOne.WarriorHead.Length; ++i)
            {
                WhichOne.WarriorHead[i].gameObject.SetActive(false);
            }
        }//如果是目前派遣所以設定武將頭像
        else if ((int)WhichOne.EExpeditionKind == Singleton<GRole>.Inst.RoleData.ExpeditionKind)
        {
            WhichOne.WarriorHeadShow.gameObject.SetActive(false);
            for (int i = 0; i < WhichOne.WarriorHead.Length; i++)
            {
                WhichOne.WarriorHead[i].gameObject.SetActive(true);
                //當List長度大於WarriorExpeditionList.Count 設定為空圖示
                if (i <= WarriorExpeditionList.Count - 1)
                {
                    //明確只有派遣時才會設定選中第一個
                    WhichOne.WarriorHead[i].Refresh(Singleton<GRole>.Inst.RoleData.Warriors[WarriorExpeditionList[i]].WarriorID, 1, (int)EExpeditionKind.None, typeof(UI_WarriorExpedition).ToString(), false, false, false, false, false);
                }
                else
                {
                    //當沒有人派遣
                    WhichOne.WarriorHeadShow.Refresh((int)EExpeditionKind.None, (int)EExpeditionKind.None, (int)EExpeditionKind.None, typeof(UI_WarriorExpedition).ToString(), false, false, false, false, false);
                }
            }
        }//其他設定為鎖
        else
        {
            // This overload passes extra trailing arguments, ending with true, that the other
            // Refresh calls here leave out. The slot heads are hidden.
            WhichOne.WarriorHeadShow.Refresh((int)EExpeditionKind.None, (int)EExpeditionKind.None, (int)EExpeditionKind.None, typeof(UI_WarriorExpedition).ToString(), false, false, false, false, false, EWarriorInfo.None, 0, false, true);
            for (int i = 0; i < WhichOne.WarriorHead.Length; ++i)
            {
                WhichOne.WarriorHead[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary> 
    /// 武將派遣圖示
    /// </summary> 
    private void WarriorExpeditionsSpriteControl()
    {
        SetWarriorExpeditionsSprite(ref TWarriorExpedition_City);
        SetWarriorExpeditionsSprite(ref TWarriorExpedition_Township);
        SetWarriorExpeditionsSprite(ref TWarriorExpedition_Village);
    }

    /// <summary>
    /// 設定武將派遣圖示
    /// </summary>
    private void SetWarriorExpeditionsSprite(ref TWarriorExpedition WhichOne)
    {
        // 目前派遣
        if ((int)WhichOne.EExpeditionKind == Singleton<GRole>.Inst.RoleData.ExpeditionKind)
        {
            if (Singleton<TimeSys>.Inst.Now < TimeEnd)
            {
                WhichOne.Sprite_Fight.gameObject.SetActive(true);
                WhichOne.Sprite_Gift.gameObject.SetActive(false);
            }
            else
            {
                WhichOne.Sprite_Fight.gameObject.SetActive(false);
                WhichOne.Sprite_Gift.gameObject.SetActive(true);
            }
        }
        else
        {
            WhichOne.Sprite_Fight.gameObject.SetActive(false);
            WhichOne.Sprite_Gift.gameObject.SetActive(false);
        }
    }

    private void ClearTimeLabel()
    { 
        SetWarriorExpeditionsTimeLabel(ref TWarriorExpedition_City);
        SetWarriorExpeditionsTimeLabel(ref TWarriorExpedition_Township);
        SetWarriorExpeditionsTimeLabel(ref TWarriorExpedition_Village);
    }

    private void SetWarriorExpeditionsTimeLabel(ref TWarriorExpedition WhichOne) 
    {
        // Overwrites all three labels. Update then refills only the active one on its next
        // counting frame.
        WhichOne.Label_Time.text = ClearTimeLabelString();
    }

    private string ClearTimeLabelString()
    {
        // Either branch yields an empty string.
        if (Singleton<GRole>.Inst.RoleData.ExpeditionKind == (int)EExpeditionKind.None)
        {
            return string.Empty;
        }
        return string.Empty;
    }

    /// <summary>
    /// Repaints heads, icons and labels from the current fields. It does not reload TimeEnd or
    /// WarriorExpeditionList, so those must already hold the new state.
    /// </summary>
    public void UpdateUI_WarriorExpedition() 
    {
        //派遣武將
        WarriorHeadShowControl();
        //武將派遣圖示
        WarriorExpeditionsSpriteControl();
        //Clear Time_Label Text
        ClearTimeLabel();
    }

    private short SetNowExpeditionNum() 
    {
        switch ((EExpeditionKind)Singleton<GRole>.Inst.RoleData.ExpeditionKind) 
        {
            case EExpeditionKind.City:
                return 4;
            case EExpeditionKind.Township:
                return 3;
            case EExpeditionKind.Village:
                return 2;
            default:
                return 0;
        }
    }
    #endregion

    #region 按鈕觸發
    #region 派遣武將
    /// <summary>
    /// 城鎮
    /// </summary>
    public void Button_City_OnClick()
    {
        // The ContainsKey guard must come first, since the level check below indexes the same
        // entry directly. The handler then shows the level message, ignores the click while any
        // expedition is running, and finally opens the bag for picking warriors.
        if (!GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.City)) 
        {
            return;
        }

        //如果等級不到顯示錯誤訊息
        if (Singleton<GRole>.Inst.RoleData.Level < GData.WarriorExpeditionData[(byte)EExpeditionKind.City].LimitLv)
        {
            // Format string 120595 receives the destination's LimitLv as its argument.
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(string.Format(Singleton<GString>.Inst[120595], GData.WarriorExpeditionData[(byte)EExpeditionKind.City].LimitLv));
            return;
        }

        if (Singleton<GRole>.Inst.RoleData.ExpeditionKind != (int)EExpeditionKind.None)
        {
            return;
        }

        //打開武將背包(EWarriorBag.Expedition)
        UI_WarriorBag UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
        // The slot count and kind are preset only on a bag instance that already exists. OpenUI
        // still receives this UI, so the bag can refer back to it.
        if (UI != null)
        {
            UI.ExpeditionWarriorNum = TWarriorExpeditionWarriorHeadSize.CITE_SIZE;
            UI.ExpeditionKind = (int)EExpeditionKind.City;
        }
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.Expedition, this);
    }
    /// <summary>
    /// 鎮
    /// </summary>
    public void Button_Township_OnClick()
    {
        // Same checks and flow as the city button, using the township entry and TOWNSHIP_SIZE.
        if (!GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.Township))
        {
            return;
        }

        //如果等級不到顯示錯誤訊息
        if (Singleton<GRole>.Inst.RoleData.Level < GData.WarriorExpeditionData[(byte)EExpeditionKind.Township].LimitLv)
        {
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(string.Format(Singleton<GString>.Inst[120595], GData.WarriorExpeditionData[(byte)EExpeditionKind.Township].LimitLv));
            return;
        }

        if (Singleton<GRole>.Inst.RoleData.ExpeditionKind != (int)EExpeditionKind.None)
        {
            return;
        }

        //打開武將背包(EWarriorBag.Expedition)
        UI_WarriorBag UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
        if (UI != null)
        {
            UI.ExpeditionWarriorNum = TWarriorExpeditionWarriorHeadSize.TOWNSHIP_SIZE;
            UI.ExpeditionKind = (int)EExpeditionKind.Township;
        }
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.Expedition, this);
    }
    /// <summary>
    /// 村
    /// </summary>
    public void Button_Village_OnClick()
    {
        // Same checks and flow as the city button, using the village entry and VILLAGE_SIZE.
        if (!GData.WarriorExpeditionData.ContainsKey((byte)EExpeditionKind.Village))
        {
            return;
        }

        //如果等級不到顯示錯誤訊息
        if (Singleton<GRole>.Inst.RoleData.Level < GData.WarriorExpeditionData[(byte)EExpeditionKind.Village].LimitLv)
        {
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(string.Format(Singleton<GString>.Inst[120595], GData.WarriorExpeditionData[(byte)EExpeditionKind.Village].LimitLv));
            return;
        }

        if (Singleton<GRole>.Inst.RoleData.ExpeditionKind != (int)EExpeditionKind.None)
        {
            return;
        }

        //打開武將背包(EWarriorBag.Expedition)
        UI_WarriorBag UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
        if (UI != null)
        {
            UI.ExpeditionWarriorNum = TWarriorExpeditionWarriorHeadSize.VILLAGE_SIZE;
            UI.ExpeditionKind = (int)EExpeditionKind.Village;
        }
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.Expedition, this);
    }
    #endregion

    /// <summary>
    /// 快速完成按鈕
    /// </summary>
    public void Button_Rapid_Harvest_OnClick()
    {
        // The cost prompt appears only while the countdown is running. After the end time the
        // harvest button is the path.
        if (TimeCountdown) // 時間還沒到
        {
            //顯示快速完成時間花費
            int SetMoney = CalculateMoney();

            // Format string 120560 receives the computed cost. CheckBuyRapidHarvest receives the
            // answer.
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>("", "", string.Format(Singleton<GString>.Inst[120560], SetMoney), Singleton<GString>.Inst[60009], Singleton<GString>.Inst[60010], "", new CheckBoxCallback(CheckBuyRapidHarvest));
        }
    }
    /// <summary>
    /// 快速完成確認
    /// </summary>
    public void CheckBuyRapidHarvest(ECheckBoxResult result, object param)
    {
        // The dialog is closed before the result is read, so it goes away on both confirm and
        // cancel.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        // Cost is computed again at confirm time, since time has passed while the dialog was open
        // and the rounded hour count may have dropped.
        int SetMoney = CalculateMoney();
        if (result != ECheckBoxResult.True)
        {
            return;
        }
        // 檢查是否需要儲值
        if (Singleton<GRole>.Inst.RoleData.ExpeditionKind != (int)EExpeditionKind.None 
         && Singleton<StoreSys>.Inst.CheckNeedBuyCash(SetMoney, Singleton<GString>.Inst[60290]))
            return;  
        PacketData packet = new PacketData();
        // The cost is sent as a ushort.
        packet.Push((ushort)SetMoney);
        MonoSingleton<GProtocol>.Inst.SendMsg(2, 8, packet, true);
    }

    /// <summary>
    /// 點選收取
    /// </summary>
    public void Button_Harvest_OnClick()
    {
        // Collection is ignored until the countdown has ended and only while an expedition exists.
        // The request carries an empty packet.
        if (TimeCountdown) // 時間還沒到
        {
            return;
        }
        if (Singleton<GRole>.Inst.RoleData.ExpeditionKind == (int)EExpeditionKind.None)
        {
            return;
        }

        PacketData packet = new PacketData();
        MonoSingleton<GProtocol>.Inst.SendMsg((int)ECommand.Warrior, (int)WarriorSubCommand.ExpeditionCalcuLate, packet, true);
    }



    #endregion

    #region 其他函數
    /// <summary>
    /// 檢查派遣可以收尺嗎
    /// </summary>
    public int CheckCanHarvest()
    {
        int CanHarvestNum = 0;
        // Reloads TimeEnd from role data as a side effect, so this method can run without the UI
        // having been opened.
        TimeEnd = new DateTime(GFunction.Get_DateTime_Tick(Singleton<GRole>.Inst.RoleData.ExpeditionTime));
        // Returns 1 when an expedition has passed its end time, otherwise 0.
        if (Singleton<TimeSys>.Inst.Now > TimeEnd && Singleton<GRole>.Inst.RoleData.ExpeditionKind != (int)EExpeditionKind.None)
        {
            ++CanHarvestNum;
        }
        return CanHarvestNum;
    }
    #endregion
    #region 自定義struct
    /// <summary>
    /// A value type holding one destination's bound widgets and settings. Every helper takes it by
    /// ref so that writes reach the field.
    /// </summary>
    public struct TWarriorExpedition
    {
        public EExpeditionKind  EExpeditionKind;       // 派遣種類
        public ushort           LimitLv;               // 派遣開放等級
        public UILabel          Label_Title;           // 目標標題文字
        public UISprite         Sprite_Background;     // 目標配色
        public UILabel          Label_Time;            // 目標時間文字
        public UISprite         Sprite_Gift;           // 獲得禮物圖示
        public UISprite         Sprite_Fight;          // 派遣中圖示
        public UIWarriorHead    WarriorHeadShow;       // 單純秀武將圖ＩＴＥＭ
        public UIWarriorHead[]  WarriorHead;           // 派遣武將圖資料
       
    } 
    #endregion
}
