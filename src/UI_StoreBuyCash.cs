/*
 * Shows the cash store panel, which offers gem packs from GData.StoreData in a draggable grid and
 * also an account/password form for card top-ups. OnLoadComplete wires the grid controller, whose
 * per-cell callbacks fill cached StoreItem widgets from the store row at each data index. Opening
 * always shows the account/password form. SetMyCard and SetStore switch to the pack grid, and the
 * MyCard hint's visibility later decides which purchase path BuyItem takes. The callback passed on
 * open runs once, either when a purchase finishes or after the close tween ends.
 */
using UnityEngine;

public class UI_StoreBuyCash : UI_Base
{
	public TweenPosition PositionTweener;
	public UIDragItemController ItemController;
	public UIPanel Panel_Drag;
	public GameObject mMyCardHint;
	public GameObject Sprite_Mask;
	public GameObject StoreDragObj;

	public GameObject TypeAccPwd;
	public UIInput mInput_Acc;
	public UILabel mLabel_Acc;
	public UIInput mInput_Pwd;
	public UILabel mLabel_Pwd;
	public UILabel mLabel_Acc_Title;
	public UILabel mLabel_Pwd_Title;

	/// <summary>
	/// Chooses the card type for the account/password form; it starts as MyCard and keeps its value
	/// across openings, since nothing resets it on open.
	/// </summary>
	private EStoreCard mSelectCard = EStoreCard.MyCard;

	/// <summary>
	/// Cached widgets of each grid cell, indexed [line, item] like the controller's GameObject
	/// grid; built once in InitItemController.
	/// </summary>
	private StoreItem[,] mStoreItemAy;

	/// <summary>
	/// Runs at most once per opening, because both BuyCashFinished and OnCloseTweenFinish clear it
	/// after calling it.
	/// </summary>
	private StoreBuyCashCallback mCallback;

	protected override void OnLoadComplete()
	{
		PositionTweener.duration = 0.3f;
		// The callbacks are assigned before Initialize so they are already set if Initialize
		// invokes them.
		ItemController.OnInitializeEnd = InitItemController;
		ItemController.OnItemUpdate = UpdateItemController;

		ItemController.Initialize();
	}

	protected override void OnOpenUI(params object[] paramList)
	{
		// The optional first parameter is the callback; without parameters it is null.
		mCallback = paramList.Length >= 1 ? (StoreBuyCashCallback)paramList[0] : null;
		UpdateShowView();
		base.OnOpenUI(paramList);
		PositionTweener.PlayForward();
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		PositionTweener.PlayReverse();
		return true;
	}

	protected override void OnCloseTweenFinish()
	{
		// Setting HavePrevious here makes the next UpdateShowView hide Sprite_Mask.
		HavePrevious = true;
		if (mCallback != null)
		{
			mCallback();
			mCallback = null;
		}
	}

	private void InitItemController(GameObject[,] items)
	{
		// The cache takes the grid's two dimensions, so the lineIndex and itemIndex passed to
		// UpdateItemController index it directly.
		mStoreItemAy = new StoreItem[items.GetLength(0), items.GetLength(1)];

		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				mStoreItemAy[i, j] = new StoreItem();
				mStoreItemAy[i, j].EventTrigger = items[i, j].GetComponent<UIEventTrigger>();
				mStoreItemAy[i, j].Label_Gem = items[i, j].transform.FindChild("Label_Gem").GetComponent<UILabel>();
				mStoreItemAy[i, j].Label_Price = items[i, j].transform.FindChild("Label_Price").GetComponent<UILabel>();
				mStoreItemAy[i, j].Label_GemGiveFront = items[i, j].transform.FindChild("Label_GemGiveFront").GetComponent<UILabel>();
				mStoreItemAy[i, j].Label_GemGiveBack = items[i, j].transform.FindChild("Label_GemGiveBack").GetComponent<UILabel>();
				mStoreItemAy[i, j].Label_Multiple = items[i, j].transform.FindChild("Label_Multiple").GetComponent<UILabel>();
				mStoreItemAy[i, j].Sprite_Gem = items[i, j].transform.FindChild("Sprite_Gem").GetComponent<UISprite>();
				mStoreItemAy[i, j].Sprite_Light = items[i, j].transform.FindChild("Sprite_Gem").GetComponent<UISprite>();
				mStoreItemAy[i, j].Sprite_LightAdd = items[i, j].transform.FindChild("Sprite_LightAdd").GetComponent<UISprite>();
				mStoreItemAy[i, j].Sprite_GiveLabel = items[i, j].transform.FindChild("Sprite_GiveLabel").GetComponent<UISprite>();
				mStoreItemAy[i, j].Sprite_Active = items[i, j].transform.FindChild("Sprite_Active").GetComponent<UISprite>();
			}
		}
	}

	private bool UpdateItemController(int dataIndex, int lineIndex, int itemIndex)
	{
		// Returns false for positions past the last store row, so the cell gets no pack data.
		if (!CheckValidData(dataIndex))
		{
			return false;
		}

		SetGemSprite(dataIndex, lineIndex, itemIndex);
		SetGemNum(dataIndex, lineIndex, itemIndex);
		SetGiveGemNum(dataIndex, lineIndex, itemIndex);
		// The highlight, the active badge and the multiplier label all follow the same
		// CheckStoreIsInActive test on the pack's stone count.
		mStoreItemAy[lineIndex, itemIndex].Sprite_LightAdd.gameObject.SetActive(GFunction.CheckStoreIsInActive(GetStoneNum(dataIndex)));
		SetPrice(dataIndex, lineIndex, itemIndex);
		mStoreItemAy[lineIndex, itemIndex].Sprite_Active.gameObject.SetActive(GFunction.CheckStoreIsInActive(GetStoneNum(dataIndex)));
		if (GFunction.CheckStoreIsInActive(GetStoneNum(dataIndex)))
		{
			// An active pack without an active sprite name keeps its badge hidden.
			if (string.IsNullOrEmpty(GFunction.GetStoreActiveSpriteName(GetStoneNum(dataIndex))))
			{
				mStoreItemAy[lineIndex, itemIndex].Sprite_Active.gameObject.SetActive(false);
			}
			else
			{
				mStoreItemAy[lineIndex, itemIndex].Sprite_Active.gameObject.SetActive(true);
				mStoreItemAy[lineIndex, itemIndex].Sprite_Active.spriteName = GFunction.GetStoreActiveSpriteName(GetStoneNum(dataIndex));
			}
		}
		mStoreItemAy[lineIndex, itemIndex].Label_Multiple.gameObject.SetActive(GFunction.CheckStoreIsInActive(GetStoneNum(dataIndex)));

		if (GFunction.CheckStoreIsInActive(GetStoneNum(dataIndex)))
		{
			mStoreItemAy[lineIndex, itemIndex].Label_Multiple.text = GFunction.GetStoreMultipleNum(GetStoneNum(dataIndex));
			// Fractional multiplier text gets a smaller font: "1.5" shows at size 30 and "2" at
			// size 40.
			bool MultipleMultiple = mStoreItemAy[lineIndex, itemIndex].Label_Multiple.text.Contains(".");
			if (MultipleMultiple)
			{
				mStoreItemAy[lineIndex, itemIndex].Label_Multiple.fontSize = 30;
			}
			else
			{
				mStoreItemAy[lineIndex, itemIndex].Label_Multiple.fontSize = 40;
			}
		}
		// Storing the data index on the trigger lets Item_Onclick know which pack was tapped.
		mStoreItemAy[lineIndex, itemIndex].EventTrigger.TriggerInfo = dataIndex;

		return true;
	}

	public void UpdateShowView()
	{
		// The mask is shown only while HavePrevious is false, that is, before the first close
		// tween has finished.
		Sprite_Mask.SetActive(!HavePrevious);

		SetHKMyCard();
	}

	public void SetHKMyCard()
	{
		// Hides the pack grid and hint and shows the account/password form, labelled for the
		// currently selected card type.
		mMyCardHint.SetActive(false);
		StoreDragObj.SetActive(false);

		TypeAccPwd.SetActive(true);
		switch (mSelectCard)
		{
			case EStoreCard.MyCard:
				mLabel_Acc.text = Singleton<GString>.Inst[60445];
				mLabel_Pwd.text = Singleton<GString>.Inst[60446];
				break;
			case EStoreCard.NineCard:
				mLabel_Acc.text = Singleton<GString>.Inst[60447];
				mLabel_Pwd.text = Singleton<GString>.Inst[60448];
				break;
		}
	}

	public void SetMyCard()
	{
		mMyCardHint.SetActive(true);
		StoreDragObj.SetActive(true);

		TypeAccPwd.SetActive(false);
		// The top anchor and the position/clip pair move together. localPosition and clipOffset
		// shift by equal and opposite amounts (142 and -142) so clipped content stays in place,
		// and SetStore's values (-190 and 252) differ from these by the same 110.
		Panel_Drag.SetAnchor(gameObject, 0, 150, 0, -300);
		Panel_Drag.transform.localPosition = new Vector3(0, 142f, 0);
		Panel_Drag.clipOffset = new Vector2(0f, -142f);
		// Each mode switch scrolls back to the first pack.
		ItemController.UpdateTo(0, 0);
	}

	public void SetStore()
	{
		// Unlike SetMyCard, the hint stays hidden here, so BuyItem takes the product-purchase
		// path.
		mMyCardHint.SetActive(false);
		StoreDragObj.SetActive(true);

		TypeAccPwd.SetActive(false);
		Panel_Drag.SetAnchor(gameObject, 0, 150, 0, -190);
		Panel_Drag.clipOffset = new Vector2(0f, -252f);
		Panel_Drag.transform.localPosition = new Vector3(0, 252f, 0);
		ItemController.UpdateTo(0, 0);
	}

	/// <summary>
	/// One entry per store row (GData.StoreData, in table order).
	/// </summary>
	private bool CheckValidData(int dataIndex)
	{
		return dataIndex >= 0 && dataIndex < GData.StoreData.Count;
	}

	/// <summary>
	/// Packs are numbered from 1 in table order: the first pack shows Store_gem_01.
	/// </summary>
	private void SetGemSprite(int dataIndex, int lineIndex, int itemIndex)
	{
		// {0:00} pads to two digits, so the twelfth pack shows Store_gem_12.
		mStoreItemAy[lineIndex, itemIndex].Sprite_Gem.spriteName = string.Format("Store_gem_{0:00}", dataIndex + 1);
	}

	private void SetPrice(int dataIndex, int lineIndex, int itemIndex)
	{
		mStoreItemAy[lineIndex, itemIndex].Label_Price.text = GetPrice(dataIndex);
	}

	private void SetGemNum(int dataIndex, int lineIndex, int itemIndex)
	{
		mStoreItemAy[lineIndex, itemIndex].Label_Gem.text = GetStoneNum(dataIndex).ToString();
	}

	private void SetGiveGemNum(int dataIndex, int lineIndex, int itemIndex)
	{
		int frontGive = 0;
		int backGive = 0;

		if (backGive > 0)
		{
			mStoreItemAy[lineIndex, itemIndex].Sprite_GiveLabel.gameObject.SetActive(true);
			mStoreItemAy[lineIndex, itemIndex].Label_GemGiveFront.text = string.Format(Singleton<GString>.Inst[60470], frontGive);
			mStoreItemAy[lineIndex, itemIndex].Label_GemGiveBack.text = string.Format(Singleton<GString>.Inst[60470], backGive);
		}
		else
		{
			mStoreItemAy[lineIndex, itemIndex].Sprite_GiveLabel.gameObject.SetActive(false);
			mStoreItemAy[lineIndex, itemIndex].Label_GemGiveFront.text = string.Empty;
			mStoreItemAy[lineIndex, itemIndex].Label_GemGiveBack.text = string.Empty;
		}
	}

	/// <summary>
	/// The StoneNum (gems in the pack) of the store row at this position; 0 past the last row.
	/// </summary>
	private ushort GetStoneNum(int dataIndex)
	{
		// Walks Values counting positions, so dataIndex 2 yields the third row's StoneNum. The
		// cost is linear, and UpdateItemController calls it several times per cell.
		int index = 0;
		foreach (TStoreData data in GData.StoreData.Values)
		{
			if (index == dataIndex)
			{
				return data.StoneNum;
			}
			index++;
		}
		return 0;
	}

	/// <summary>
	/// The pack's price is the text of its store row (StrNo); empty when the row is missing.
	/// </summary>
	private string GetPrice(int dataIndex)
	{
		// The stone count is then used as the dictionary key to reach the row's StrNo; past the
		// last row that key is 0.
		ushort stoneNum = GetStoneNum(dataIndex);
		if (!GData.StoreData.ContainsKey(stoneNum))
		{
			return string.Empty;
		}
		return Singleton<GString>.Inst[GData.StoreData[stoneNum].StrNo];
	}

	public void BuyCashFinished()
	{
		// Runs the open-time callback once when a purchase completes, so OnCloseTweenFinish will
		// not run it again.
		if (mCallback != null)
		{
			mCallback();
			mCallback = null;
		}
	}

	#region UI_Click
	public void Mask_OnClick()
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_StoreBuyCash>();
	}

	public void Item_Onclick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// The click sound plays even when the tapped cell carries no data index and nothing is
		// bought.
		if (UIEventTrigger.current.TriggerInfo == null)
		{
			return;
		}
		BuyItem((int)UIEventTrigger.current.TriggerInfo);

	}

	private void BuyItem(int index)
	{
		// Nothing is bought unless StoreSys.EnableSavePoint allows it.
		if (!Singleton<StoreSys>.Inst.EnableSavePoint())
		{
			return;
		}
		// The MyCard hint is shown only in the MyCard mode (SetMyCard); in the store mode (SetStore)
		// the pack is bought through Google billing, whose product list follows the same order.
		if (mMyCardHint.activeSelf)
		{
			ushort stoneNum = GetStoneNum(index);
			// The MyCard path passes the pack's price text, a description formatted with its stone
			// count, and the stone count itself.
			Singleton<StoreFacade>.Inst.PurchaseMyCard(GetPrice(index), string.Format(Singleton<GString>.Inst[60429], stoneNum), stoneNum);
		}
		else
		{
			Singleton<StoreFacade>.Inst.PurchaseProduct(index);
		}
	}

	public void MyCard_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// Switching card type clears both inputs so that a value typed for one card type is not
		// sent as the other; the label IDs match those SetHKMyCard uses.
		mSelectCard = EStoreCard.MyCard;
		mLabel_Acc_Title.text = Singleton<GString>.Inst[60445];
		mInput_Acc.defaultText = Singleton<GString>.Inst[60445];
		mInput_Acc.value = string.Empty;
		mLabel_Acc.text = Singleton<GString>.Inst[60445];

		mLabel_Pwd_Title.text = Singleton<GString>.Inst[60446];
		mInput_Pwd.value = string.Empty;
		mInput_Pwd.defaultText = Singleton<GString>.Inst[60446];
		mLabel_Pwd.text = Singleton<GString>.Inst[60446];
	}

	public void NineCard_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// Same steps as MyCard_OnClick, using the NineCard string IDs.
		mSelectCard = EStoreCard.NineCard;
		mLabel_Acc_Title.text = Singleton<GString>.Inst[60447];
		mInput_Acc.defaultText = Singleton<GString>.Inst[60447];
		mInput_Acc.value = string.Empty;
		mLabel_Acc.text = Singleton<GString>.Inst[60447];
		
		mLabel_Pwd_Title.text = Singleton<GString>.Inst[60448];
		mInput_Pwd.value = string.Empty;
		mInput_Pwd.defaultText = Singleton<GString>.Inst[60448];
		mLabel_Pwd.text = Singleton<GString>.Inst[60448];

	}

	public void SavePoint_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (!InputIsValid())
		{
			return;
		}
		SendSavePoint();
	}


	private bool InputIsValid()
	{
		// Empty fields fail silently; only the MyCard length check shows a message.
		if (string.IsNullOrEmpty(mInput_Acc.value) || string.IsNullOrEmpty(mInput_Pwd.value))
		{
			return false;
		}

		if (mSelectCard == EStoreCard.MyCard)
		{
			// MyCard needs at least 16 characters in each field, while NineCard only needs both
			// fields to be non-empty.
			if (mInput_Acc.value.Length < 16 || mInput_Pwd.value.Length < 16)
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[63]);
				return false;
			}
		}
		return true;
	}

	private void SendSavePoint()
	{
		PacketData data = new PacketData();
		// The packet layout is the order of the Push calls: card type as a byte, then account,
		// then password, sent as message 2/1.
		data.Push((byte)mSelectCard);
		data.Push(mInput_Acc.value);
		data.Push(mInput_Pwd.value);
		MonoSingleton<GProtocol>.Inst.SendMsg(2, 1, data, true);
	}
	#endregion

	/// <summary>
	/// One grid cell's widgets, filled in InitItemController and reused as the cell shows different
	/// packs.
	/// </summary>
	private class StoreItem
	{
		public UIEventTrigger EventTrigger;
		public UILabel Label_Gem;
		public UILabel Label_Price;
		public UILabel Label_GemGiveFront;
		public UILabel Label_GemGiveBack;
		public UILabel Label_Multiple;
		public UISprite Sprite_Gem;
		public UISprite Sprite_Light;
		public UISprite Sprite_LightAdd;
		public UISprite Sprite_GiveLabel;
		public UISprite Sprite_Active;
		public UISprite Sprite_ActiveHint;
	}
}
