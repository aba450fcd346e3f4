/*
 * Lists cumulative top-up reward tiers from GData.PreferentialData in a scrolling list, each row
 * showing five rewards, the required total and a claim button. Every opening copies the tier table
 * into a list, writes the warning text about the amount still needed for the next tier, and
 * refreshes the rows. A row's button is enabled when the role's TotalSaveMoney reaches the tier's
 * TotalMoney and its AwardFlag is not yet set; clicking it sends that TotalMoney to claim the
 * tier. Up and down buttons move a clamped start index one row at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_StorePreferential : UI_Base
{
	public UILabel Label_Warn;

	public TweenPosition PositionTweener;
	public UIDragItemController ItemController;
	public UIPanel Panel_Drag;

	/// <summary>
	/// Rebuilt from GData.PreferentialData on load and on each open, in the dictionary's
	/// enumeration order; rows, claim checks and the warning all index into it.
	/// </summary>
	private List<TPreferentialData> mALLTPreferentialDataList = new List<TPreferentialData>();
	private PreferentialItem[,] mPreferentialItemAy;

	/// <summary>
	/// First row to show; the scroll callback and the up/down buttons keep it within 0..Count-3.
	/// </summary>
	private int ItemStartPosition;

	protected override void OnLoadComplete()
	{
		PositionTweener.duration = 0.3f;
		// Filled before Initialize so the row callbacks have data if Initialize invokes them.
		ALLPreferentialDataList();

		ItemController.OnInitializeEnd = ItemController_OnInit;
		ItemController.OnItemUpdate = ItemController_OnUpdate;
		ItemController.OnRootChange = ItemController_OnChange;

		ItemController.Initialize();
	}
	protected override void OnOpenUI(params object[] paramList)
	{
		ALLPreferentialDataList();
		ConsumeDeposit();
		UpdateUI();
		base.OnOpenUI(paramList);
		PositionTweener.PlayForward();
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		PositionTweener.PlayReverse();
		return true;
	}

	private void ItemController_OnInit(GameObject[,] items)
	{
		mPreferentialItemAy = new PreferentialItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				mPreferentialItemAy[i, j] = new PreferentialItem();
				// Each row has five reward slots named Sprite_Reward_1 to Sprite_Reward_5, each
				// holding an icon sprite and a head texture.
				for (int k = 0; k < 5; k++)
				{
					mPreferentialItemAy[i, j].Sprite_Reward[k] = items[i, j].transform.FindChild("Sprite_Reward_" + (k + 1).ToString()).GetComponent<UISprite>();
					mPreferentialItemAy[i, j].Sprite_Award[k] = mPreferentialItemAy[i, j].Sprite_Reward[k].transform.FindChild("Sprite_Award").GetComponent<UISprite>();
					mPreferentialItemAy[i, j].Texture_Head[k] = mPreferentialItemAy[i, j].Sprite_Reward[k].transform.FindChild("Texture_Head").GetComponent<UITexture>();
				}

				mPreferentialItemAy[i, j].Label_Money = items[i, j].transform.FindChild("Label_Money").GetComponent<UILabel>();
				mPreferentialItemAy[i, j].Label_Reward_Explane = items[i, j].transform.FindChild("Label_Reward_Explane").GetComponent<UILabel>();
				mPreferentialItemAy[i, j].Button_Receive = items[i, j].transform.FindChild("Button_Receive").GetComponent<UIButton>();
				mPreferentialItemAy[i, j].Sprite_Finish = items[i, j].transform.FindChild("Sprite_Finish").GetComponent<UISprite>();
			}
		}
	}

	private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
	{
		if (dataIndex < 0 || dataIndex >= mALLTPreferentialDataList.Count)
		{
			return false;
		}

		TPreferentialData tdata = mALLTPreferentialDataList[dataIndex];


		// Reads five rewards from each tier, matching the five cached slots.
		for (int i = 0; i < 5; i++)
		{
			TPreferential tPre = tdata.TpreferentialAy[i];
			mPreferentialItemAy[lineIndex, itemIndex].Sprite_Award[i].gameObject.SetActive(true);
			mPreferentialItemAy[lineIndex, itemIndex].Sprite_Award[i].spriteName = CheckRewardSpriteName(tPre.AwardKind);
			// Warrior rewards show the unit's big-head texture instead of an icon sprite.
			bool isWarrior = tPre.AwardKind == EAward.Warrior;
			mPreferentialItemAy[lineIndex, itemIndex].Sprite_Award[i].gameObject.SetActive(!isWarrior);
			mPreferentialItemAy[lineIndex, itemIndex].Texture_Head[i].gameObject.SetActive(isWarrior);
			if (isWarrior)
			{
				ushort unitSN = tPre.AwardID;
				string imgName = GFunction.Get_Warrior_BigHead(unitSN);
				// Textures are picked with this class's type name as the key.
				string mKeyName = typeof(UI_StorePreferential).ToString();
				Singleton<TextureManager>.Inst.Pick(imgName, mKeyName, mPreferentialItemAy[lineIndex, itemIndex].Texture_Head[i]);
			}
		}

		uint money = tdata.TotalMoney;
		mPreferentialItemAy[lineIndex, itemIndex].Label_Money.text = string.Format(Singleton<GString>.Inst[60506], money);
		mPreferentialItemAy[lineIndex, itemIndex].Label_Reward_Explane.text = Singleton<GString>.Inst[tdata.NameString];
		// A tier is claimable when the saved total reaches its threshold and its flag is not set;
		// a claimed tier shows the finish sprite and a disabled button. For example, a saved total
		// of 500 against a 500 tier enables the button until the flag is set.
		bool isCanReward = (Singleton<GRole>.Inst.RoleData.TotalSaveMoney >= money) ? true : false;
		bool isRewared = Singleton<GRole>.Inst.ForeverFlag_Have(tdata.AwardFlag);
		isCanReward = isRewared ? false : isCanReward;
		mPreferentialItemAy[lineIndex, itemIndex].Button_Receive.isEnabled = isCanReward;
		mPreferentialItemAy[lineIndex, itemIndex].Sprite_Finish.gameObject.SetActive(isRewared);
		// The tier's TotalMoney is stored on the button and is what Button_Receive_OnClick sends
		// to claim it.
		mPreferentialItemAy[lineIndex, itemIndex].Button_Receive.ButtonInfo = money;

		return true;
	}

	private bool ItemController_OnChange(int dataIndex, int lineIndex, int itemIndex)
	{
		if (dataIndex < 0 || dataIndex >= mALLTPreferentialDataList.Count)
		{
			return false;
		}

		// Example: with 10 tiers, a scroll to index 9 sets the start to 7, which leaves three rows
		// from the start.
		ItemStartPosition = Mathf.Clamp(dataIndex, 0, mALLTPreferentialDataList.Count - 3);

		return true;
	}

	public void Button_Receive_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// No claim is sent when no button is current.
		if (UIButton.current == null)
		{
			return;
		}
		SendGetAward((uint)UIButton.current.ButtonInfo);
	}

	public void Button_Up_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		ItemStartPosition = Mathf.Clamp(ItemStartPosition - 1, 0, mALLTPreferentialDataList.Count - 3);
		ItemController.UpdateTo(ItemStartPosition, 0);
	}

	public void Button_Down_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		ItemStartPosition = Mathf.Clamp(ItemStartPosition + 1, 0, mALLTPreferentialDataList.Count - 3);
		ItemController.UpdateTo(ItemStartPosition, 0);
	}

	private void SendGetAward(uint TotalMomey)
	{
		PacketData data = new PacketData();
		data.Push(TotalMomey);
		// Claim request 2/7 carries only the tier's total.
		MonoSingleton<GProtocol>.Inst.SendMsg(2, 7, data, true);
	}
	public void ConsumeDeposit()
	{
		int dDifference = 0;
		int count = 0;
		TPreferentialData mTPreference;
		// Walks tiers in list order and stops at the first whose TotalMoney exceeds the saved
		// total, or at the last tier. The uint difference is cast to int, so a reached tier yields
		// zero or a negative number: a saved total of 300 against a 1000 tier gives 700, and 1200
		// against it gives -200.
		do
		{
			uint tdata = mALLTPreferentialDataList[count].TotalMoney;
			dDifference = (int)(tdata - Singleton<GRole>.Inst.RoleData.TotalSaveMoney);
			mTPreference = mALLTPreferentialDataList[count];
			count += 1;
		} while (dDifference <= 0 && count < mALLTPreferentialDataList.Count);

		// If CheckTime fails on the tier where the walk stopped, the warning switches to a fixed
		// message instead of the amount. Mathf.Max shows 0 once every tier is reached.
		if (GFunction.CheckTime(mTPreference))
		{
			Label_Warn.text = string.Format(Singleton<GString>.Inst[60505], Mathf.Max(0, dDifference));
		}
		else
		{
			Label_Warn.text = Singleton<GString>.Inst[60513];
		}
	}
	public void UpdateUI()
	{
		// Skips the refresh until OnLoadComplete has assigned the row callback.
		if (ItemController.OnItemUpdate == null)
		{
			return;
		}

		ItemController.Refresh();
	}

	private void ALLPreferentialDataList()
	{
		// Cleared first so that repeated calls don't duplicate tiers.
		mALLTPreferentialDataList.Clear();
		foreach (TPreferentialData t in GData.PreferentialData.Values)
		{
			mALLTPreferentialDataList.Add(t);
		}
	}

	private string CheckRewardSpriteName(EAward AwardKind)
	{
		// Unlisted kinds, including Warrior, map to an empty sprite name.
		string AwardSpriteName = string.Empty;
		switch (AwardKind)
		{
			case EAward.FriendCoin:
				AwardSpriteName = "other_Reward03";
				break;

			case EAward.Cash:
				AwardSpriteName = "other_Reward04";
				break;
			case EAward.PvPTicket:
				AwardSpriteName = "other_Reward01";
				break;
			case EAward.Energy:
				AwardSpriteName = "other_Reward08";
				break;
			case EAward.Money:
				AwardSpriteName = "other_Reward02";
				break;
			case EAward.WarriorSpace:
				AwardSpriteName = "other_Reward11";
				break;
			case EAward.FriendSpace:
				AwardSpriteName = "other_Reward09";
				break;
			case EAward.PvPCoin:
				AwardSpriteName = "other_Reward05";
				break;
			case EAward.AwardData:
				AwardSpriteName = "other_Reward10";
				break;
			default:
				AwardSpriteName = string.Empty;
				break;
		}

		return AwardSpriteName;
	}

	public int CheckReceive()
	{
		// Counts tiers whose threshold is strictly below the saved total, then checks the claim
		// flag of that many entries from the start of the list; the result is the number of unset
		// flags.
		List<uint> Condition = new List<uint>();
		List<uint> ConditionList = new List<uint>();
		int showRedMum = 0;
		Condition.Clear();
		ConditionList.Clear();

		for (int i = 0; i < mALLTPreferentialDataList.Count; i++)
		{
			Condition.Add(mALLTPreferentialDataList[i].TotalMoney);
		}

		for (int i = 0; i < Condition.Count; i++)
		{
			uint tdata = Condition[i];
			if (Singleton<GRole>.Inst.RoleData.TotalSaveMoney > tdata)
			{
				ConditionList.Add(tdata);
			}
		}

		for (int i = 0; i < ConditionList.Count; i++)
		{
			bool isRewared = Singleton<GRole>.Inst.ForeverFlag_Have(mALLTPreferentialDataList[i].AwardFlag);
			if (!isRewared)
			{
				showRedMum = showRedMum + 1;
			}
		}

		return showRedMum;
	}

	/// <summary>
	/// One row's widgets; the three arrays hold the five reward slots.
	/// </summary>
	private class PreferentialItem
	{
		public UILabel Label_Money;
		public UILabel Label_Reward_Explane;
		public UIButton Button_Receive;
		public UISprite Sprite_Finish;
		public UISprite[] Sprite_Reward = new UISprite[5];
		public UISprite[] Sprite_Award = new UISprite[5];
		public UITexture[] Texture_Head = new UITexture[5];
	}
}
