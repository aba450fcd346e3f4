/*
 * Store menu panel that slides in with a tween and opens purchase dialogs for cash, power, warrior
 * space, friend space and preferential gifts. Capacity purchases are refused with a message once
 * the current limit reaches its cap, 400 warriors or 100 friends; otherwise a confirm dialog opens
 * with a StoreSys check method as its callback. Opening also refreshes a badge from the
 * preferential gifts UI's claimable count.
 */
using UnityEngine;

public class UI_Store : UI_Base
{
	public UISprite Sprite_MyCard;

	public GameObject ItemCashObj;

	public TweenPosition PositionTweener;

	public UILabel Label_GiftHint;

	protected override void OnLoadComplete()
	{
		this.PositionTweener.duration = 0.3f;
	}

	protected override void OnOpenUI(object[] paramList)
	{
		UI_Previous uI_Previous = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
		if (uI_Previous != null)
		{
			uI_Previous.Clear(string.Empty);
		}
		this.Sprite_MyCard.gameObject.SetActive(false);
		// The cash item is hidden whenever SubmittalsVersionData has key 2.
		this.ItemCashObj.SetActive(!GData.SubmittalsVersionData.ContainsKey(2));
		this.SetHintLabel();
		base.OnOpenUI(paramList);
		this.PositionTweener.PlayForward();
	}

	protected override bool OnCloseUI(object[] paramList)
	{
		this.PositionTweener.PlayReverse();
		return true;
	}

	public void BuyMoney_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_StoreBuyCash>(new object[0]);
	}

	public void BuyPower_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// Dialog arguments are positional; the price from GetMoneyData is formatted into the third
		// string and the callback is handed to the dialog.
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
		{
			string.Empty,
			string.Empty,
			string.Format(Singleton<GString>.Inst[60165u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.Power)),
			Singleton<GString>.Inst[60009u],
			Singleton<GString>.Inst[60010u],
			string.Empty,
			new CheckBoxCallback(Singleton<StoreSys>.Inst.CheckBuyPower)
		});
	}

	public void BuyWarriorBag_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// At a limit of 400 or more only a message is shown and no dialog opens.
		if ((int)Singleton<GRole>.Inst.RoleData.Warrior_AllowNumber >= 400)
		{
			MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60292u]);
		}
		else
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
			{
				string.Empty,
				string.Format(Singleton<GString>.Inst[60167u], Singleton<GRole>.Inst.RoleData.Warrior_AllowNumber),
				string.Format(Singleton<GString>.Inst[60166u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.WarriorSpace)),
				Singleton<GString>.Inst[60009u],
				Singleton<GString>.Inst[60010u],
				string.Empty,
				new CheckBoxCallback(Singleton<StoreSys>.Inst.CheckBuyWarriorBag)
			});
		}
	}

	public void BuyFriendSpace_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if ((int)Singleton<GRole>.Inst.RoleData.Friend_AllowNumber >= 100)
		{
			MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60172u]);
		}
		else
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
			{
				string.Empty,
				string.Format(Singleton<GString>.Inst[60171u], Singleton<GRole>.Inst.RoleData.Friend_AllowNumber),
				string.Format(Singleton<GString>.Inst[60170u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendSpace)),
				Singleton<GString>.Inst[60009u],
				Singleton<GString>.Inst[60010u],
				string.Empty,
				new CheckBoxCallback(Singleton<StoreSys>.Inst.CheckBuyFriendBag)
			});
		}
	}

	public void BuyPreferentialGifts_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_StorePreferential>(new object[0]);
	}

	/// <summary>
	/// Badge shows the count from CheckReceive, hidden at 0 or below; above 99 the text is capped,
	/// so 150 shows "99+" and 7 shows "7".
	/// </summary>
	public void SetHintLabel()
	{
		UI_StorePreferential uI_StorePreferential = (UI_StorePreferential)MonoSingleton<UIMgr>.Inst.GetUI<UI_StorePreferential>();
		int num = uI_StorePreferential.CheckReceive();
		this.Label_GiftHint.gameObject.SetActive(num > 0);
		if (num > 99)
		{
			this.Label_GiftHint.text = "99+";
		}
		else
		{
			this.Label_GiftHint.text = num.ToString();
		}
	}
}
