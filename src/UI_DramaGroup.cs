/*
 * Shows a scrollable grid of drama groups for one kind, lets the player open a group or switch to
 * the next kind, and can show an in-game web page on the first open. OnLoadComplete wires the
 * drag-item controller, which calls ItemController_OnInit to cache each cell's widgets and
 * ItemController_OnUpdate for each visible cell. OnOpenUI picks the kind, rebuilds mDramaGroupList
 * through UpdateDramaGroupList and scrolls the controller; OnUpdate then reads that list by data
 * index. The switch sprite's name records which kind the switch button leads to, and _webView
 * lasts until closing or pausing destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_DramaGroup : UI_Base
{
	/// <summary>
	/// Cached components of one grid cell, filled in ItemController_OnInit so later updates don't
	/// search the hierarchy again.
	/// </summary>
	public class DramaGroupItem
	{
		public UIWidget Widget_DramaGroup;
		public UIEventTrigger Trigger_DramaGroup;
		public UILabel Label_DramaGroupName;
        public UILabel Label_New;
        public UILabel Label_Bonus;
        public UILabel Label_Time;
        public UISprite Sprite_Icon;
	}

    public UISprite Sprite_Switch;
    public TweenPosition PositionTweener;
	public UIDragItemController ItemController;

	/// <summary>
	/// Same shape as the controller's item grid, indexed [line, index] by the controller's
	/// lineIndex and itemIndex.
	/// </summary>
	private DramaGroupItem[,] mDramaGroups;
	/// <summary>
	/// Group IDs for the current kind, sorted descending; the controller's data index points into
	/// this list.
	/// </summary>
	private List<ushort> mDramaGroupList = new List<ushort>();

	public DramaGroupItem[,] DramaGroups
	{
		get { return mDramaGroups; }
	}

    /// <summary>
    /// Kind shown last; it is reused when OnOpenUI gets no parameter and compared to decide whether
    /// to scroll back to the top.
    /// </summary>
    public EDramaGroup currentKind;

    /// <summary>
    /// Whether the web page still has to be shown; set once in OnOpenUI and cleared after the page
    /// is shown.
    /// </summary>
    private bool isFirst = true;
    /// <summary>
    /// Ensures isFirst is computed only on the first OnOpenUI of this instance.
    /// </summary>
    private bool url_First = true;

    private UniWebView _webView;

    public GameObject x_Mark;

	protected override void OnLoadComplete()
	{
        PositionTweener.duration = 0.3f;

		// Callbacks are assigned before Initialize so that the init callback can build
		// mDramaGroups.
		ItemController.OnInitializeEnd = ItemController_OnInit;
		ItemController.OnItemUpdate = ItemController_OnUpdate;
		ItemController.Initialize();

        // The close mark stays hidden until a web page is shown.
        x_Mark.SetActive(false);
	}

	private void ItemController_OnInit(GameObject[,] items)
	{
		mDramaGroups = new DramaGroupItem[items.GetLength(0), items.GetLength(1)];

		for (int line = 0; line < items.GetLength(0); ++line)
		{
			for (int index = 0; index < items.GetLength(1); ++index)
			{
				mDramaGroups[line, index] = new DramaGroupItem();
				mDramaGroups[line, index].Widget_DramaGroup = items[line, index].GetComponent<UIWidget>();
				mDramaGroups[line, index].Trigger_DramaGroup = items[line, index].GetComponent<UIEventTrigger>();
				// Each item needs the children Label_DramaGroupName, Label_New, Label_Bonus,
				// Label_Time and Sprite_Icon; if one is missing, FindChild returns null and
				// GetComponent throws.
				mDramaGroups[line, index].Label_DramaGroupName = items[line, index].transform.FindChild("Label_DramaGroupName").GetComponent<UILabel>();
                mDramaGroups[line, index].Label_New = items[line, index].transform.FindChild("Label_New").GetComponent<UILabel>();
                mDramaGroups[line, index].Label_Bonus = items[line, index].transform.FindChild("Label_Bonus").GetComponent<UILabel>();
                mDramaGroups[line, index].Label_Time = items[line, index].transform.FindChild("Label_Time").GetComponent<UILabel>();
                mDramaGroups[line, index].Sprite_Icon = items[line, index].transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
			}
		}
	}

	private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
	{
		// Returns false for slots with no data behind them: an index outside the list, or a group
		// missing from either table.
		if (dataIndex < 0 || dataIndex >= mDramaGroupList.Count)
			return false;
		if (GData.DramaGroupData.ContainsKey(mDramaGroupList[dataIndex]) == false)
			return false;
		if (GData.DramaGroupTable.ContainsKey(mDramaGroupList[dataIndex]) == false)
			return false;

        // A group counts as new when any of its dramas is open but its CompleteFlag is not yet set
        // in the role's ForeverFlag; dramas missing from DramaData are skipped.
        bool isNew = false;

        for (int i = 0; i < GData.DramaGroupTable[mDramaGroupList[dataIndex]].Count; i++)
        {
            if (GData.DramaData.ContainsKey(GData.DramaGroupTable[mDramaGroupList[dataIndex]][i]) == false)
                continue;

            if (Singleton<GRole>.Inst.Drama_IsOpen(GData.DramaGroupTable[mDramaGroupList[dataIndex]][i]))
            {
                if (GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.ForeverFlag, GData.DramaData[GData.DramaGroupTable[mDramaGroupList[dataIndex]][i]].CompleteFlag) == false)
                {
                    isNew = true;
                }
            }
        }

		TDramaGroupData data = GData.DramaGroupData[mDramaGroupList[dataIndex]];
		// The group ID is stored on the trigger so that Button_Drama_OnClick can read it back.
		mDramaGroups[lineIndex, itemIndex].Trigger_DramaGroup.TriggerInfo = data.ID;
		mDramaGroups[lineIndex, itemIndex].Label_DramaGroupName.text = Singleton<GString>.Inst[data.NameStringID];
        mDramaGroups[lineIndex, itemIndex].Label_New.gameObject.SetActive(isNew);
        mDramaGroups[lineIndex, itemIndex].Label_Bonus.text = GFunction.Get_Calendar_BonusString(data.DramaCalendarID, false);
        mDramaGroups[lineIndex, itemIndex].Label_Time.text = GFunction.Get_Calendar_TimeString(data.DramaCalendarID, Singleton<GRole>.Inst.RoleData.CardId);
        // Icon is zero-padded to two digits, so Icon 3 gives Battlefield_Building03.
        mDramaGroups[lineIndex, itemIndex].Sprite_Icon.spriteName = "Battlefield_Building" + data.Icon.ToString("00");

		return true;
	}

	protected override void OnOpenUI(object[] paramList)
	{
		UI_Previous uiPrevious = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
		if (uiPrevious != null)
			uiPrevious.Clear(string.Empty);

        // Without a parameter the previous kind is reopened; changeKind is computed before
        // currentKind is overwritten.
        EDramaGroup kind = (EDramaGroup)(paramList.Length >= 1 ? (int)paramList[0] : (int)currentKind);
        bool changeKind = currentKind != kind;
        currentKind = kind;
        switch (kind)
        {
            case EDramaGroup.Main:
                Title = 50038;
                Sprite_Switch.spriteName = "common_button11";
                break;
            // For the event kind the switch leads to tech only when at least one tech group is
            // available, and to PvP otherwise. This call fills mDramaGroupList with tech groups,
            // which is why the list is rebuilt for kind after the switch.
            case EDramaGroup.Event:
                Title = 50039;
                if (UpdateDramaGroupList(EDramaGroup.Tech) > 0)
                {
                    Sprite_Switch.spriteName = "common_button13";
                }
                else
                {
                    Sprite_Switch.spriteName = "common_button12";
                }
                break;
            case EDramaGroup.Tech:
                Title = 50040;
                Sprite_Switch.spriteName = "common_button12";
                break;
            // PvP hands over to the nation-choice UI and returns before the list, scroll position,
            // tween or base open run, but currentKind is already set to PvP.
            case EDramaGroup.PvP:
                MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP_ChooseNation>();
                return;
            default: break;
        }

		    UpdateDramaGroupList(kind);
		    ItemController.UpdateTo(changeKind ? 0 : ItemController.RootLine, 0);

			base.OnOpenUI(paramList);
			PositionTweener.PlayForward();

        // When TodayLoginAward is not -1 and the guide has ended, the login-award UI opens instead
        // and the web-page step is skipped for this open.
        if (Singleton<StoreSys>.Inst.TodayLoginAward != -1 && Singleton<GRole>.Inst.Guide_End ||
            Singleton<StoreSys>.Inst.TodayLoginAward != -1 && Singleton<GRole>.Inst.Guide_End && MonoSingleton<GProtocol>.Inst.LogingAwardChange)
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_LoginAward>();
            return;
		}

        if (url_First)
        {
            // True only when the configured entry's flag is not yet among the role's forever flags
            // and the entry's IsOpen is 1.
            isFirst = !Singleton<GRole>.Inst.ForeverFlag_Have(GData.OpenUrlInGameData[7].Flag) && GData.OpenUrlInGameData[7].IsOpen == 1;
            url_First = false;
        }

        // The page is shown once: a UniWebView is reused or added, a blank page is loaded, the
        // close mark appears, SendOpenUrl reports to the server, and then the configured URL
        // loads. Later opens destroy any leftover web view instead.
        if (Singleton<GRole>.Inst.Guide_EndForUrl)
        {
            if (isFirst)
            {
                _webView = GetComponent<UniWebView>();
                if (_webView == null)
                {
                    _webView = gameObject.AddComponent<UniWebView>();
                }

                LoadUrl("about:blank");

                x_Mark.SetActive(true);

                SendOpenUrl();

                LoadUrl(GData.OpenUrlInGameData[7].Url);

                isFirst = false;
            }
            else
            {
                if (_webView != null)
                {
                    Destroy(_webView);
                }
            }
        }
	}

	protected override void OnOpenTweenFinish()
	{
        // The guide advances only after the open tween has finished.
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.DramaGroupOpen);
	}

	/// <summary>
	/// Keeps a group of dramaKind if it has a DramaGroupTable entry, an open calendar window and at
	/// least one usable drama. Dramas are tried from last to first; a drama is usable when it is in
	/// DramaData, its RequireFlag is 0 or set in ForeverFlag, and Drama_IsOpen holds. The first
	/// usable drama adds the group once and ends the scan of that group.
	/// </summary>
	private int UpdateDramaGroupList(EDramaGroup dramaKind)
	{
		mDramaGroupList.Clear();

		foreach (var item in GData.DramaGroupData)
		{
			if (GData.DramaGroupTable.ContainsKey(item.Key) == false)
				continue;
			if (item.Value.Kind != dramaKind)
				continue;
            if (GFunction.Check_Calendar_OpenTime(item.Value.DramaCalendarID, Singleton<GRole>.Inst.RoleData.CardId) == false)
                continue;

			for (int i = GData.DramaGroupTable[item.Key].Count - 1; i >= 0; --i)
			{
				if (GData.DramaData.ContainsKey(GData.DramaGroupTable[item.Key][i]) == false)
					continue;
				if (GData.DramaData[GData.DramaGroupTable[item.Key][i]].RequireFlag > 0)
				{
					if (GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.ForeverFlag, GData.DramaData[GData.DramaGroupTable[item.Key][i]].RequireFlag) == false)
						continue;
				}
				if (Singleton<GRole>.Inst.Drama_IsOpen(GData.DramaGroupTable[item.Key][i]) == false)
					continue;
				
				mDramaGroupList.Add(item.Key);
				break;
			}
		}

		// Sorts descending by ID, so 3, 12, 7 becomes 12, 7, 3; the returned count is what the
		// Event case tests.
		mDramaGroupList.Sort((a, b) => {
			if (a > b)
				return -1;
			else if (a < b)
				return 1;
			return 0;
		});

		return mDramaGroupList.Count;
	}

	protected override bool OnCloseUI(object[] paramList)
	{
	    PositionTweener.PlayReverse();
        // Closing also removes the web view and hides the close mark.
        CloseUrlToGame();

	    return true;
	}
    public void Button_Drama_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);

		// Acts only on clicks that come through a UIEventTrigger, whose TriggerInfo was set to the
		// group ID in ItemController_OnUpdate; groups with no dramas are ignored.
		if (UIEventTrigger.current == null)
			return;

		ushort id = (ushort)UIEventTrigger.current.TriggerInfo;
		if (GData.DramaGroupTable.ContainsKey(id) == false)
			return;
		if (GData.DramaGroupTable[id].Count <= 0)
			return;

		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.DramaStart);
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Drama>(id);
	}

	public void Button_Switch_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);

        // The sprite name set in OnOpenUI picks the target: common_button11 leads to Event, 13 to
        // Tech, 12 to PvP and 10 to Main, and each reopens this UI with that kind as its
        // parameter.
        if (Sprite_Switch.spriteName == "common_button11")
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>(EDramaGroup.Event);
        }
        else if (Sprite_Switch.spriteName == "common_button13")
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>(EDramaGroup.Tech);
        }
        else if (Sprite_Switch.spriteName == "common_button12")
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>(EDramaGroup.PvP);
        }
        else if (Sprite_Switch.spriteName == "common_button10")
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>(EDramaGroup.Main);
        }
	}

    /// <summary>
    /// Insets come from the screen size by integer division, and the divisors double on a retina
    /// iOS device. For a 1920x1080 screen without retina: top 1080/8=135, bottom 1080/24=45, and
    /// left and right 1920/30=64.
    /// </summary>
    private void LoadUrl(string url, bool open = true)
    {
        //URL，设置该 WebView 加载时的 URL。

        int retinaScale = UniWebViewHelper.RunningOnRetinaIOS() ? 2 : 1;

        int B = Screen.height / (24 * retinaScale);
        int T = Screen.height / (8 * retinaScale);
        int L = Screen.width / (30 * retinaScale);
        int R = Screen.width / (30 * retinaScale);

        _webView.insets = new UniWebViewEdgeInsets(T, R, B, L);

        _webView.url = url;

        _webView.Load();

        //autoShowWhenLoadComplete， 当 WebView 完成加载时自动显示该 WebView。

        _webView.autoShowWhenLoadComplete = open;

        _webView.backButtonEnable = false;
    }

    /// <summary>
    /// Called on close and on pause; when there is no web view it only hides the mark.
    /// </summary>
    public void CloseUrlToGame()
    {
        x_Mark.SetActive(false);

        if (_webView != null)
        {
            Destroy(_webView);
        }
    }

    private void SendOpenUrl()
    {
        PacketData openUrlData = new PacketData();
        // Sends the configured entry's Flag, the same flag that OnOpenUI tests to decide isFirst.
        openUrlData.Push(GData.OpenUrlInGameData[7].Flag);
        MonoSingleton<GProtocol>.Inst.SendMsg(1, 14, openUrlData, false);
    }

    public void UpdateUI()
    {
        // Skipped until OnLoadComplete has wired the update callback; otherwise the list is
        // redrawn from the top.
        if (ItemController.OnItemUpdate == null)
            return;
        ItemController.UpdateTo(0, 0);
    }

    /// <summary>
    /// Unity calls this when the app pauses or resumes; only pausing closes the web page.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            CloseUrlToGame();
    }
}
