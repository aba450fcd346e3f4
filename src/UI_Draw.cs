/*
 * Builds the lottery menu: cash, friend-point, soul, dragon and a time-limited special lottery
 * button, each with a caption and an image taken from UIDrawCtrlData. OnOpenUI first diverts to
 * the result screen while results are pending. Otherwise it sets the special lottery window, fills
 * every button's DrawItem, updates the count badges and plays the open tween. The Use methods open
 * a confirm box whose callback makes the purchase through StoreSys, except soul, which opens the
 * exchange UI.
 */
using System;
using System.Globalization;
using UnityEngine;

public class UI_Draw : UI_Base
{
	/// <summary>
	/// View data for one button; because it is a struct, it is passed by ref so that assigned
	/// fields stay in the field.
	/// </summary>
	public struct DrawItem
    {
        public EDrawImageKind DrawKind;
        public UISprite Sprite_ImageShow;
        public UILabel Label_Caption;
    }

    public TweenPosition PositionTweener;
    public UIWidget Widget_Money;
    public UISprite Sprite_FriendCoinHint, Sprite_PvPCoinHint;
    public UILabel Label_FriendCoinHint, Label_PvPCoinHint;

    public GameObject SPLotteryButton;
    public UILabel Label_SPLotteryOpenTime;

	private DrawItem CashDrawItem, FriendDrawItem, SoulDrawItem, DragonDrawItem, SPLotteryDrawItem;

	public GameObject CashButton;
	public GameObject FriendButton;
	public GameObject SoulButton;
	public GameObject DragonButton;

	protected override void OnLoadComplete()
	{
        PositionTweener.duration = 0.3f;
	}

	protected override void OnOpenUI(object[] paramList)
	{
		UI_Previous uiPrevious = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
		if (uiPrevious != null)
			uiPrevious.Clear(string.Empty);

		// Pending results come first: the result UI opens and this menu is neither refreshed nor
		// shown.
		if (Singleton<StoreSys>.Inst.WarriorIndexList.Count > 0)
		{
            Singleton<GRole>.Inst.NextGuide(EGuideTrigger.LotteryResult);
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_LotteryResult>();
			return;
		}

        SetSPLottery();

        SetUIDrawShowControl();

	    SetHintLabel();

	    // If SubmittalsVersionData has entry 3, the dragon button is hidden and the special
	    // lottery button moves into its place.
	    DragonButton.SetActive(!GData.SubmittalsVersionData.ContainsKey(3));
	    if (GData.SubmittalsVersionData.ContainsKey(3))
	    {
	        SPLotteryButton.transform.localPosition = DragonButton.transform.localPosition;
	    }

		base.OnOpenUI(paramList);
		PositionTweener.PlayForward();
	}

	protected override void OnOpenTweenFinish()
	{
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.DrawOpen);
	}

	protected override bool OnCloseUI(object[] paramList)
	{
	    PositionTweener.PlayReverse();

	    return true;
	}

	public void UseMoney()
	{
        // The message shows the single and ten-draw cash prices, and the callback makes the
        // purchase.
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, string.Format(Singleton<GString>.Inst[60179], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.CashBuyWarrior), Singleton<StoreSys>.Inst.GetMoneyData(EMoney.CashBuyWarrior_10Time)), Singleton<GString>.Inst[60182], string.Format(Singleton<GString>.Inst[60183], 10), Singleton<GString>.Inst[60002], new CheckBoxCallback(Singleton<StoreSys>.Inst.CashBuyWarrior));
	}

    public void UseFriendPoint()
    {
	    // c is the largest number of draws the friend coins allow. Above 1, a multi-draw option
	    // labeled with c is offered; otherwise the arguments shift, so string 60002 takes that
	    // slot and an empty string follows it.
	    var c = Singleton<StoreSys>.Inst.GetMaxNumFriendBuyWarrior();
        if (c > 1)
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, string.Format(Singleton<GString>.Inst[60180], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendPointBuyWarrior)) + string.Format(Singleton<GString>.Inst[60181], Singleton<GRole>.Inst.RoleData.Friend_Coin), Singleton<GString>.Inst[60182], string.Format(Singleton<GString>.Inst[60183], c), Singleton<GString>.Inst[60002], new CheckBoxCallback(Singleton<StoreSys>.Inst.FriendPointBuyWarrior));
        }
        else
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, string.Format(Singleton<GString>.Inst[60180], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendPointBuyWarrior)) + string.Format(Singleton<GString>.Inst[60181], Singleton<GRole>.Inst.RoleData.Friend_Coin), Singleton<GString>.Inst[60182], Singleton<GString>.Inst[60002], string.Empty, new CheckBoxCallback(Singleton<StoreSys>.Inst.FriendPointBuyWarrior));
        }
	}

    public void UseSoul()
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_SoulExchange>();
	}

    public void UseSPLottery()
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, string.Format(Singleton<GString>.Inst[60179], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.SPLottery), Singleton<StoreSys>.Inst.GetMoneyData(EMoney.SPLottery_10Time)), Singleton<GString>.Inst[60182], string.Format(Singleton<GString>.Inst[60183], 10), Singleton<GString>.Inst[60002], new CheckBoxCallback(Singleton<StoreSys>.Inst.SPLotteryBuyWarrior));
    }

    public void UseDragonLottery()
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, string.Format(Singleton<GString>.Inst[60179], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.DragonLottery), Singleton<StoreSys>.Inst.GetMoneyData(EMoney.DragonLottery_10Time)), Singleton<GString>.Inst[60182], string.Format(Singleton<GString>.Inst[60183], 10), Singleton<GString>.Inst[60002], new CheckBoxCallback(Singleton<StoreSys>.Inst.LotteryBuyDragon));
    }

    public void SetHintLabel()
    {
        int count = 0;
        // Integer division gives how many friend draws the coins cover, so 250 coins at a price of
        // 100 give 2; a count over 99 shows 99+, and zero or less hides the badge.
        count = Singleton<GRole>.Inst.RoleData.Friend_Coin / Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendPointBuyWarrior);
        if(count <= 0)
        {
            Sprite_FriendCoinHint.gameObject.SetActive(false);
            Label_FriendCoinHint.gameObject.SetActive(false);
        }
        else if(count > 99)
        {
            Sprite_FriendCoinHint.gameObject.SetActive(true);
            Label_FriendCoinHint.gameObject.SetActive(true);
            Label_FriendCoinHint.text = "99+";
        }
        else
        {
            Sprite_FriendCoinHint.gameObject.SetActive(true);
            Label_FriendCoinHint.gameObject.SetActive(true);
            Label_FriendCoinHint.text = count.ToString();
        }
        

        // The second badge shows the number of soul exchanges available, with the same thresholds.
        count = Singleton<StoreSys>.Inst.GetSoulExchangeNum();
        if(count <= 0)
        {
            Sprite_PvPCoinHint.gameObject.SetActive(false);
            Label_PvPCoinHint.gameObject.SetActive(false);
        }
        else if (count > 99)
        {
            Sprite_PvPCoinHint.gameObject.SetActive(true);
            Label_PvPCoinHint.gameObject.SetActive(true);
            Label_PvPCoinHint.text = "99+";
        }
        else
        {
            Sprite_PvPCoinHint.gameObject.SetActive(true);
            Label_PvPCoinHint.gameObject.SetActive(true);
            Label_PvPCoinHint.text = count.ToString();
        }   
    }

    private void SetSPLottery()
    {
        if(GData.SPLotteryData.Count <= 0)
        {
            SPLotteryButton.gameObject.SetActive(false);
            return;
        }

        // Keys are read as 1 to Count. The first entry whose window contains TimeSys now shows the
        // button and stops the loop, while each entry that misses hides it, so with no match the
        // button stays hidden.
        for(byte i = 1; i <= GData.SPLotteryData.Count; ++i)
        {
            var Open_Year = GData.SPLotteryData[i].Open_Year;
            var Open_Month = GData.SPLotteryData[i].Open_Month;
            var Open_Day = GData.SPLotteryData[i].Open_Day;
            // Dates are at midnight, and the window runs through the whole last day; invalid
            // table dates throw.
            DateTime Open_Time = new DateTime(Open_Year, Open_Month, Open_Day, 0, 0, 0);

            var Over_Year = GData.SPLotteryData[i].Over_Year;
            var Over_Month = GData.SPLotteryData[i].Over_Month;
            var Over_Day = GData.SPLotteryData[i].Over_Day;
            DateTime Over_Time = new DateTime(Over_Year, Over_Month, Over_Day, 0, 0, 0);

            if (Open_Time <= Singleton<TimeSys>.Inst.Now && Singleton<TimeSys>.Inst.Now < Over_Time.AddDays(1))
            {
                SPLotteryButton.gameObject.SetActive(true);
                // String 60416, followed by both dates in the zh-tw culture's short date pattern,
                // joined by ~.
                Label_SPLotteryOpenTime.text = Singleton<GString>.Inst[60416] + Open_Time.ToString("d", System.Globalization.CultureInfo.CreateSpecificCulture("zh-tw")) + "~" + Over_Time.ToString("d", System.Globalization.CultureInfo.CreateSpecificCulture("zh-tw"));
                break;
            }
            else
            {
                SPLotteryButton.gameObject.SetActive(false);
            }
        }
    }

	private void SetUIDrawShowControl()
	{
		// Order matters: kinds are set first because later steps use them as UIDrawCtrlData keys,
		// and components must be found before captions and sprites are set. This runs on every
		// open, so the components are looked up again each time.
		setDrawItemKind();
        SetDrawItem();
		SetDrawStringAndShowSprite(ref CashDrawItem);
		SetDrawStringAndShowSprite(ref FriendDrawItem);
		SetDrawStringAndShowSprite(ref SoulDrawItem);
		SetDrawStringAndShowSprite(ref DragonDrawItem);
        SetDrawStringAndShowSprite(ref SPLotteryDrawItem);
	}

	private void setDrawItemKind()
	{
		CashDrawItem.DrawKind = EDrawImageKind.Cash;
		FriendDrawItem.DrawKind = EDrawImageKind.FriendPoint;
		SoulDrawItem.DrawKind = EDrawImageKind.WarriorSoul;
        DragonDrawItem.DrawKind = EDrawImageKind.DragonLottery;
        SPLotteryDrawItem.DrawKind = EDrawImageKind.SPLottery;
	}

	private void SetDrawItem()
	{
        GetDrawItemComponent(ref CashButton, ref CashDrawItem);
        GetDrawItemComponent(ref FriendButton, ref FriendDrawItem);
        GetDrawItemComponent(ref SoulButton, ref SoulDrawItem);
        GetDrawItemComponent(ref DragonButton, ref DragonDrawItem);
        GetDrawItemComponent(ref SPLotteryButton, ref SPLotteryDrawItem);
	}

	private void SetDrawStringAndShowSprite(ref DrawItem DrawItem)
	{
        // The caption's string ID comes from the table row keyed by the button's kind.
        uint index = (uint)GData.UIDrawCtrlData[(uint)DrawItem.DrawKind].StringNum;
        DrawItem.Label_Caption.text = Singleton<GString>.Inst[index];
        DrawItem.Sprite_ImageShow.spriteName = Get_SpriteName(DrawItem.DrawKind);
	}

    private void GetDrawItemComponent(ref GameObject Item, ref DrawItem DrawItem)
    {
        // Each button needs the children Label_Title and Sprite_Show; ref on DrawItem makes these
        // assignments land in the field rather than in a copy.
        DrawItem.Label_Caption = Item.transform.FindChild("Label_Title").GetComponent<UILabel>();
        DrawItem.Sprite_ImageShow = Item.transform.FindChild("Sprite_Show").GetComponent<UISprite>();
    }

    private string Get_SpriteName(EDrawImageKind EDrawImageKind)
    {
        // ImageFirst 5 with ImageSecond 2 gives Card_Button_05_2; only the first part is
        // zero-padded.
        var SpriteName = "Card_Button_{0}_{1}";
        SpriteName = string.Format(SpriteName, GData.UIDrawCtrlData[(uint)EDrawImageKind].ImageFirst.ToString("00"), GData.UIDrawCtrlData[(uint)EDrawImageKind].ImageSecond);
        return SpriteName;
    }
}
