/*
 * Drives a scrollable warrior list that serves several modes picked when the UI opens: plain
 * viewing, deploy, combine, evolution, enhance, sell and expedition. UpdateWarriorData rebuilds
 * one entry per role warrior with known data; UpdateWarriorBag sorts those entries, filters them
 * into the displayed list and tells the drag controller to redraw, which calls
 * ItemController_OnUpdate to bind each visible head to its entry. Clicks either toggle the warrior
 * in a working deploy or expedition slot array, or add it to or remove it from a choose list, then
 * call UpdateFunctionInfo to redraw the slots and summary label. Button_Function_OnClick sends the
 * working slots to the server or opens the follow-up UI with the choose list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_WarriorBag : UI_Base
{
	public UILabel Label_Function;

	public UIButton Button_Function;

	public UISprite Sprite_Button_Function;

	public GameObject Deploy;

	/// <summary>
	/// Four slot heads shared by Deploy and Expedition mode; UpdateFunctionInfo redraws them and
	/// stores the slot's warrior index (a short) in each slot's trigger.
	/// </summary>
	public UIWarriorHead[] Deploys = new UIWarriorHead[4];

	public GameObject Info;

	public UIDragItemController ItemController;

	public TweenPosition PositionTweener;

	/// <summary>
	/// Grid of heads built by ItemController_OnInit from the controller's item objects, indexed
	/// [line, item] as the controller reports them.
	/// </summary>
	private UIWarriorHead[,] mWarriors;

	private UI_Base mSenderUI;

	/// <summary>
	/// One entry per role warrior whose WarriorID has data; it keeps the active sort order and is
	/// what slot clicks and SendWatched search.
	/// </summary>
	private List<TWarriorBagData> mWarriorDataList = new List<TWarriorBagData>();

	/// <summary>
	/// Filtered subset of mWarriorDataList in the same order; dataIndex from the controller indexes
	/// this list.
	/// </summary>
	private List<TWarriorBagData> mSortedWarriorDataList = new List<TWarriorBagData>();

	/// <summary>
	/// Chosen by the first OnOpenUI parameter, or None if no parameters are given; it selects the
	/// branch in nearly every method below.
	/// </summary>
	public EWarriorBag FunctionKind;

	/// <summary>
	/// When true, the next OnOpenUI in Deploy mode copies the role's current deploy into
	/// mTempDeploy; OnOpenUI always clears it afterwards.
	/// </summary>
	public bool UpdateDeploy;

	/// <summary>
	/// When true, the next OnOpenUI takes its choose list from the fifth parameter (or null);
	/// OnOpenUI always clears it afterwards, so without it the previous list carries over.
	/// </summary>
	public bool ResetChoose;

	public bool ResetView;

	/// <summary>
	/// Starting value 255 is tested with Check_ByteFlag against each warrior's career in
	/// UpdateWarriorBag; UpdateFilter replaces it.
	/// </summary>
	private byte mCareerFilter = (byte)255;

	private byte mElementFilter = (byte)255;

	/// <summary>
	/// Upper bound on a warrior's Cost: entries whose Cost exceeds this are left out of the
	/// displayed list.
	/// </summary>
	private float mCostFilter = 50f;

	/// <summary>
	/// Role warrior index of the target for Combine and Enhance, from the third OnOpenUI parameter;
	/// -1 when none was passed.
	/// </summary>
	private short mBagIndex = -1;

	/// <summary>
	/// Most entries ChooseWarrior may add to mChooseList; at 0 no new pick can be added, though
	/// existing picks can still be removed.
	/// </summary>
	private int mCanChoose;

	/// <summary>
	/// Role warrior indices picked in Combine, Enhance or Sell mode; its order gives the 1-based
	/// number shown on each picked head.
	/// </summary>
	private List<short> mChooseList;

	/// <summary>
	/// Working deploy: four role warrior indices, where -1 marks an empty slot. Only
	/// Button_Function_OnClick sends it to the server.
	/// </summary>
	private short[] mTempDeploy = new short[4];

	/// <summary>
	/// Working expedition slots: -1 is an open slot to fill and -2 is a slot past
	/// ExpeditionWarriorNum that cannot be filled; other values are role warrior indices.
	/// </summary>
	public short[] mTempExpedition = new short[4];

	/// <summary>
	/// Number of expedition slots set to -1 on open; with 3, slot index 3 starts as -2.
	/// </summary>
	public int ExpeditionWarriorNum = 3;

	/// <summary>
	/// Head currently held down; non-null only between Warrior_OnPress and Warrior_OnRelease, and
	/// polled by Update for a long press.
	/// </summary>
	private UIEventTrigger mPressedWarrior;

	private DateTime mPressTime;

	private float mPressedStartAxisY;

	public byte ExpeditionKind;

	public UIWarriorHead[,] Warriors
	{
		get { return mWarriors; }
	}

	public byte CareerFilter
	{
		get { return mCareerFilter; }
	}

	public byte ElementFilter
	{
		get { return mElementFilter; }
	}

	public float CostFilter
	{
		get { return mCostFilter; }
	}

	/// <summary>
	/// Pairs a role warrior index with its save data and derived fight attributes, cost and star,
	/// which the sort and filter code read, plus the head it is currently bound to.
	/// </summary>
	private class TWarriorBagData
	{
		public short Index;

		public TWarriorSaveData SaveData;

		public TWarriorFightAttribute Attribute;

		public UIWarriorHead WarriorHead;

		public byte Cost;

		public byte Star;

		/// <summary>
		/// Redraws the bound head, if any; leader and in-use marks show only outside Deploy and
		/// None, the evolution mark only in Evolution mode, and count is the 1-based slot or pick
		/// number, or -1.
		/// </summary>
		public void Update(EWarriorBag functionKind, EWarriorInfo infoKind, int count)
		{
			if (WarriorHead == null) return;
			WarriorHead.Refresh(SaveData.WarriorID, SaveData.LV, SaveData.LimitLV, typeof(UI_WarriorBag).ToString(), functionKind != EWarriorBag.Deploy && functionKind != EWarriorBag.None && Singleton<GRole>.Inst.Warrior_IsLeader(Index), functionKind != EWarriorBag.Deploy && functionKind != EWarriorBag.None && Singleton<GRole>.Inst.Warrior_IsUsing(Index), functionKind == EWarriorBag.Evolution && UI_WarriorEvolution.CheckCanEvolution(Index), GFunction.Check_ByteFlag(SaveData.StateFlag, 1), GFunction.Check_ByteFlag(SaveData.StateFlag, 2), infoKind, count, false, false, GFunction.Check_ByteFlag(SaveData.StateFlag, 4));
		}
	}

	/// <summary>
	/// Long-press detection: a held head opens its warrior info after 0.6 seconds, but if its world
	/// Y moves more than 0.05 from where the press began (for example while the list scrolls) the
	/// press is dropped with no info shown.
	/// </summary>
	private void Update()
	{
		if (mPressedWarrior != null)
		{
			if ((DateTime.Now - mPressTime).TotalSeconds >= 0.6f)
			{
				// Slot heads in the deploy row hold a short index rather than a bag entry, so only
				// heads whose trigger holds an entry reach the cast below.
				if (mPressedWarrior.TriggerInfo != null)
				{
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(((TWarriorBagData)mPressedWarrior.TriggerInfo).SaveData.FightData, ((TWarriorBagData)mPressedWarrior.TriggerInfo).Index);
				}
				Warrior_OnRelease();
			}
			else if (Mathf.Abs(mPressedWarrior.transform.position.y - mPressedStartAxisY) > 0.05f)
			{
				Warrior_OnRelease();
			}
		}
	}

	protected override void OnLoadComplete()
	{
		// Both delegates are set before Initialize so the controller's init callback can build
		// mWarriors before any item update needs it.
		PositionTweener.duration = 0.3f;
		ItemController.OnInitializeEnd = new DragItemControllerInitEnd(ItemController_OnInit);
		ItemController.OnItemUpdate = new DragItemUpdateProc(ItemController_OnUpdate);
		ItemController.Initialize();
	}

	private void ItemController_OnInit(GameObject[,] items)
	{
		// The grid takes its size from the controller's item array, so mWarriors always matches
		// what ItemController_OnUpdate receives as line and item indices.
		mWarriors = new UIWarriorHead[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				mWarriors[i, j] = items[i, j].GetComponent<UIWarriorHead>();
			}
		}
	}

	private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
	{
		// Out-of-range data indices, such as cells past the end of a short filtered list, return
		// false without touching the head.
		if (dataIndex < 0 || dataIndex >= mSortedWarriorDataList.Count) return false;

		if (!GData.WarriorData.ContainsKey(mSortedWarriorDataList[dataIndex].SaveData.WarriorID)) return false;

		TWarriorData warriorData = GData.WarriorData[mSortedWarriorDataList[dataIndex].SaveData.WarriorID];

		// -1 means the warrior has no slot or pick; otherwise it becomes the 1-based number drawn
		// on the head.
		int deployIndex = -1;
		switch (FunctionKind)
		{
			case EWarriorBag.Deploy:
				// In Deploy mode the number is the warrior's position in mTempDeploy; for example,
				// a warrior at slot 2 shows 3.
				for (int i = 0; i < 4; i++)
				{
					if (mTempDeploy[i] == mSortedWarriorDataList[dataIndex].Index)
					{
						deployIndex = i + 1;
						break;
					}
				}
				break;
			case EWarriorBag.Combine:
			case EWarriorBag.Enhance:
			case EWarriorBag.Sell:
				if (mChooseList != null)
				{
					// IndexOf gives -1 when the warrior is not picked, so only found entries are
					// shifted to 1-based.
					deployIndex = mChooseList.IndexOf(mSortedWarriorDataList[dataIndex].Index);
					if (deployIndex >= 0)
					{
						deployIndex++;
					}
				}
				break;
			case EWarriorBag.Expedition:
				for (int i = 0; i < 4; i++)
				{
					if (mTempExpedition[i] == mSortedWarriorDataList[dataIndex].Index)
					{
						deployIndex = i + 1;
						break;
					}
				}
				break;
		}
		// Cells are reused while scrolling, so the entry is rebound to this head and the head's
		// trigger is pointed at the entry, which is what clicks and presses read back.
		mSortedWarriorDataList[dataIndex].WarriorHead = mWarriors[lineIndex, itemIndex];
		mWarriors[lineIndex, itemIndex].GetComponent<UIEventTrigger>().TriggerInfo = mSortedWarriorDataList[dataIndex];
		// An exception while refreshing is logged rather than thrown, so the enabled state below
		// is still set and the cell still reports true.
		try
		{
			mSortedWarriorDataList[dataIndex].Update(FunctionKind, Get_InfoKind(), deployIndex);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
		// In lists opened from UI_Warrior every warrior is shown, and ChooseCheck only greys out
		// the ones that cannot be picked.
		mWarriors[lineIndex, itemIndex].SetEnable(ChooseCheck(mSortedWarriorDataList[dataIndex], warriorData));
		return true;
	}

	protected override void OnOpenUI(object[] paramList)
	{
		// Parameters by position: kind, sender UI, target bag index, choose limit and, only when
		// ResetChoose is set, the choose list; missing ones fall back to defaults.
		FunctionKind = paramList.Length >= 1 ? (EWarriorBag)paramList[0] : EWarriorBag.None;
		mSenderUI = paramList.Length >= 2 ? (UI_Base)paramList[1] : null;
		mBagIndex = paramList.Length >= 3 ? (short)paramList[2] : (short)-1;
		mCanChoose = paramList.Length >= 4 ? (int)paramList[3] : 0;
		if (ResetChoose)
		{
			mChooseList = paramList.Length >= 5 ? (List<short>)paramList[4] : null;
		}
		ResetChoose = false;

		switch (FunctionKind)
		{
			case EWarriorBag.Deploy:
				Title = 60054;
				if (UpdateDeploy)
				{
					for (int i = 0; i < 4; i++)
					{
						mTempDeploy[i] = Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex[i];
					}
				}
				break;
			case EWarriorBag.Combine:
				Title = 60055;
				break;
			case EWarriorBag.Evolution:
				Title = 60056;
				break;
			case EWarriorBag.Enhance:
				Title = 60057;
				break;
			case EWarriorBag.Sell:
				Title = 60058;
				break;
			case EWarriorBag.None:
				Title = 60059;
				break;
			case EWarriorBag.Expedition:
				Title = 120563;
				// Slots below ExpeditionWarriorNum are opened as -1 and the rest are closed as -2,
				// so every open resets the expedition choice; with 3, slots become -1, -1, -1, -2.
				for (int i = 0; i < 4; i++)
				{
					if (i < ExpeditionWarriorNum)
					{
						mTempExpedition[i] = -1;
					}
					else
					{
						mTempExpedition[i] = -2;
					}
				}
				break;
		}

		// The rebuild runs before the base open and the show tween, and UpdateDeploy is cleared
		// only after mTempDeploy was copied above.
		CoroutineManager.StartCoroutineEx(UpdateWarriorData());
		UpdateDeploy = false;

		base.OnOpenUI(paramList);

		PositionTweener.PlayForward();
	}

	protected override void OnOpenTweenFinish()
	{
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagOpen);
	}

	protected override void OnCloseTweenFinish()
	{
		// Textures requested under this class's name (the name the heads pass to Refresh) are
		// dropped once the close tween has finished.
		Singleton<TextureManager>.Inst.Drop(typeof(UI_WarriorBag).ToString());
		SendWatched();
	}
	
	/// <summary>
	/// For each listed warrior where state flag 1 is set, clears that flag in the role data and
	/// sends the indices to the server as a count followed by one ushort per index; nothing is sent
	/// when no flag is set.
	/// </summary>
	private void SendWatched()
	{
		List<ushort> newList = new List<ushort>();
		for (int i = 0; i < mWarriorDataList.Count; i++)
		{
			if (!GFunction.Check_ByteFlag(mWarriorDataList[i].SaveData.StateFlag, 1)) continue;

			// Guards the role array write below, since the index comes from the cached entry.
			if (mWarriorDataList[i].Index < 0 || mWarriorDataList[i].Index >= Singleton<GRole>.Inst.RoleData.Warriors.Length) continue;

			GFunction.Set_ByteFlag(ref Singleton<GRole>.Inst.RoleData.Warriors[mWarriorDataList[i].Index].StateFlag, 1, false);

			newList.Add((ushort)mWarriorDataList[i].Index);
		}

		if (newList.Count == 0) return;

		PacketData packet = new PacketData();
		packet.Push((ushort)newList.Count);
		for (int i = 0; i < newList.Count; i++)
		{
			packet.Push(newList[i]);
		}

		MonoSingleton<GProtocol>.Inst.SendMsg(3, 8, packet, false);
	}

	/// <summary>
	/// Has no yield before its end, so the whole rebuild runs during the coroutine's first step.
	/// With clearChoose the current picks are emptied before the list is rebuilt.
	/// </summary>
	public IEnumerator UpdateWarriorData(bool clearChoose = false)
	{
		if (clearChoose)
		{
			if (mChooseList != null)
			{
				mChooseList.Clear();
			}
		}

		mWarriorDataList.Clear();
		for (short i = 0; i < Singleton<GRole>.Inst.RoleData.Warriors.Length; i++)
		{
			// Warriors whose WarriorID has no data are skipped, so the list can be shorter than
			// the role's warrior array.
			if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[i].WarriorID)) continue;

			TWarriorBagData warriorBagData = new TWarriorBagData();
			warriorBagData.Index = i;
			warriorBagData.SaveData = Singleton<GRole>.Inst.RoleData.Warriors[i];
			// Attributes are computed once here from ID, level and limit level; sorting and
			// filtering read these cached values until the next rebuild.
			warriorBagData.Attribute = GFunction.Get_Warrior_FightAttr(GFunction.Get_Warrior_FightData(Singleton<GRole>.Inst.RoleData.Warriors[i].WarriorID, Singleton<GRole>.Inst.RoleData.Warriors[i].LV, Singleton<GRole>.Inst.RoleData.Warriors[i].LimitLV), null);
			warriorBagData.Cost = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[i].WarriorID].Cost;
			warriorBagData.Star = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[i].WarriorID].Star;
			mWarriorDataList.Add(warriorBagData);
		}

		UpdateWarriorBag();
		yield break;
	}

	public void UpdateSort(EWarriorBagSort sortKind)
	{
		// Choosing the sort already in use does nothing; a new choice is stored in the role's game
		// setting, so it also drives Get_InfoKind.
		if (Singleton<GRole>.Inst.GameSetting.WarriorSort == sortKind) return;
		Singleton<GRole>.Inst.GameSetting.WarriorSort = sortKind;
		UpdateWarriorBag();
	}

	public void UpdateFilter(byte careerFilter, byte elementFilter, float costFilter)
	{
		mCareerFilter = careerFilter;
		mElementFilter = elementFilter;
		mCostFilter = costFilter;
		UpdateWarriorBag();
	}

	public void UpdateWarriorBag()
	{
		UpdateFunctionInfo();

		switch (Singleton<GRole>.Inst.GameSetting.WarriorSort)
		{
			case EWarriorBagSort.Time:
				mWarriorDataList.Sort(Sort_Warrior_Time);
				break;
			case EWarriorBagSort.Lock:
				mWarriorDataList.Sort(Sort_Warrior_Lock);
				break;
			case EWarriorBagSort.Lv:
				mWarriorDataList.Sort(Sort_Warrior_Level);
				break;
			case EWarriorBagSort.Career:
				mWarriorDataList.Sort(Sort_Warrior_Career);
				break;
			case EWarriorBagSort.Element:
				mWarriorDataList.Sort(Sort_Warrior_Element);
				break;
			case EWarriorBagSort.Star:
				mWarriorDataList.Sort(Sort_Warrior_Star);
				break;
			case EWarriorBagSort.Power:
				mWarriorDataList.Sort(Sort_Warrior_Power);
				break;
			case EWarriorBagSort.Hp:
				mWarriorDataList.Sort(Sort_Warrior_Hp);
				break;
			case EWarriorBagSort.Restore:
				mWarriorDataList.Sort(Sort_Warrior_Restore);
				break;
			case EWarriorBagSort.Cost:
				mWarriorDataList.Sort(Sort_Warrior_Cost);
				break;
		}

		mSortedWarriorDataList.Clear();
		for (int i = 0; i < mWarriorDataList.Count; i++)
		{
			// Career and element filters are tested with Check_ByteFlag, each using the warrior's
			// attribute value cast to int.
			if (!GFunction.Check_ByteFlag(mCareerFilter, (int)mWarriorDataList[i].Attribute.Career)) continue;

			if (!GFunction.Check_ByteFlag(mElementFilter, (int)mWarriorDataList[i].Attribute.Element)) continue;

			if (mCostFilter < (int)mWarriorDataList[i].Cost) continue;

			if (!GData.WarriorData.ContainsKey(mWarriorDataList[i].SaveData.WarriorID)) return;

			// Outside UI_Warrior only pickable warriors are listed at all, while inside UI_Warrior
			// everything is listed and ItemController_OnUpdate greys out the rest.
			if (mSenderUI != MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>() && !ChooseCheck(mWarriorDataList[i], GData.WarriorData[mWarriorDataList[i].SaveData.WarriorID])) continue;

			mSortedWarriorDataList.Add(mWarriorDataList[i]);
		}

		ItemController.UpdateTo(ResetView ? 0 : ItemController.RootLine, 0);
		ResetView = false;
	}

	/// <summary>
	/// Shows either the four-slot row (Deploy and Expedition) or the info label with a mode
	/// summary. Every mode that is not handled, or whose pick list is empty or whose target is
	/// invalid, falls through to the count label and a hidden function button.
	/// </summary>
	public void UpdateFunctionInfo()
	{
		switch (FunctionKind)
		{
			case EWarriorBag.Deploy:
				Info.SetActive(false);
				Deploy.SetActive(true);
				int costNum = 0;
				for (int i = 0; i < 4; i++)
				{
					// Slot triggers are cleared first so an empty or unknown slot never keeps a
					// warrior index from an earlier draw.
					UIEventTrigger trigger = Deploys[i].GetComponent<UIEventTrigger>();
					if (trigger != null)
					{
						trigger.TriggerInfo = null;
					}

					if (!GFunction.Check_Role_WarriorIndex(mTempDeploy[i]))
					{
						Deploys[i].Refresh(0, 0, 0, typeof(UI_WarriorBag).ToString(), false, false, false, false, false);
					}
					else if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].WarriorID))
					{
						Deploys[i].Refresh(0, 0, 0, typeof(UI_WarriorBag).ToString(), false, false, false, false, false);
					}
					else
					{
						// Only valid slots with known data add to the cost total; e.g. slots
						// costing 5 and 8 with two empty ones give COST:13 over the level's
						// maximum.
						costNum += GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].WarriorID].Cost;
						
						Deploys[i].Refresh(Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].WarriorID, Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].LV, Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].LimitLV, typeof(UI_WarriorBag).ToString(), false, false, false, false, false);
						
						if (trigger != null)
						{
							trigger.TriggerInfo = mTempDeploy[i];
						}
					}
				}
				// The cost line is shown through UI_Previous only when that UI is found; otherwise
				// nothing displays it.
				UI_Previous ui = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
				if (ui != null)
				{
					ui.UpdateMessage(string.Format("COST:{0}/{1}", costNum, GFunction.Get_Role_MaxCost(Singleton<GRole>.Inst.RoleData.Level)));
				}
				Button_Function.gameObject.SetActive(true);
				return;
			case EWarriorBag.Combine:
				Deploy.SetActive(false);
				Info.SetActive(true);
				if (mChooseList != null && mChooseList.Count != 0)
				{
					if (!GFunction.Check_Role_WarriorIndex(mBagIndex)) break;
					if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID)) break;
					// Picks whose warrior now has state flag 2 or 4 are dropped before the totals
					// are computed.
					RefreshChooseList();
					uint warrior_NumToExp = 0;
					for (int i = 0; i < mChooseList.Count; i++)
					{
						if (!GFunction.Check_Role_WarriorIndex(mChooseList[i])) continue;
						if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID)) continue;
						float baseExp = GFunction.Get_Warrior_Combine_Exp(Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID, Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LV);
						// Same element as the target gives 1.5 times the base exp; e.g. base 200
						// with a matching element adds 300, without a match 200.
						float warrior_NumToExp_B = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID].Element == GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID].Element ? 1.5f : 1f;
						warrior_NumToExp += GFunction.RoundToUInt(baseExp * warrior_NumToExp_B, 0u, 4294967295u);
					}
					// The first figure is 100 times the target's level times the pick count; a
					// level 5 target with 3 picks shows 1500.
					Label_Function.text = Singleton<GString>.Inst[60045u] + ": " + 100 * (int)Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV * mChooseList.Count + "\n" + Singleton<GString>.Inst[60043u] + ": " + warrior_NumToExp;
					Button_Function.gameObject.SetActive(true);
					return;
				}
				break;
			case EWarriorBag.Enhance:
				Deploy.SetActive(false);
				Info.SetActive(true);
				if (mChooseList != null && mChooseList.Count != 0)
				{
					if (!GFunction.Check_Role_WarriorIndex(mBagIndex)) break;
					if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID)) break;
					RefreshChooseList();
					// Cost is the target's LimitUpMoney times the number of picks, whatever the
					// picks are.
					Label_Function.text = Singleton<GString>.Inst[60045u] + ": " + (GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID].LimitUpMoney * mChooseList.Count).ToString();
					Button_Function.gameObject.SetActive(true);
					return;
				}
				break;
			case EWarriorBag.Sell:
				Deploy.SetActive(false);
				Info.SetActive(true);
				if (mChooseList != null && mChooseList.Count != 0)
				{
					uint gold_AddMoney = 0u;
					for (int i = 0; i < mChooseList.Count; i++)
					{
						if (!GFunction.Check_Role_WarriorIndex(mChooseList[i])) continue;
						if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID)) continue;
						// Each pick adds its SellMoney times its level; e.g. SellMoney 50 at level
						// 4 adds 200.
						gold_AddMoney += GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID].SellMoney * (uint)Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LV;
					}
					Label_Function.text = Singleton<GString>.Inst[60044u] + ": " + gold_AddMoney;
					Button_Function.gameObject.SetActive(true);
					return;
				}
				break;
			case EWarriorBag.Expedition:
				Info.SetActive(false);
				Deploy.SetActive(true);
				for (int i = 0; i < 4; i++)
				{
					UIEventTrigger trigger = Deploys[i].GetComponent<UIEventTrigger>();
					if (trigger != null)
					{
						trigger.TriggerInfo = null;
					}

					// An open slot (-1) is drawn empty; a closed slot (-2) is drawn with ID 65535
					// so it looks different from an open one.
					if (!GFunction.Check_Role_WarriorIndex(mTempExpedition[i]) && mTempExpedition[i] == -1)
					{
						Deploys[i].Refresh(0, 0, 0, typeof(UI_WarriorBag).ToString(), false, false, false, false, false);
					}
					else if(mTempExpedition[i] == -2)
					{
						Deploys[i].Refresh(65535, 0, 0, typeof(UI_WarriorBag).ToString(), false, false, false, false, false);
					}
					else if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mTempExpedition[i]].WarriorID))
					{
						Deploys[i].Refresh(0, 0, 0, typeof(UI_WarriorBag).ToString(), false, false, false, false, false);
					}
					else
					{
						Deploys[i].Refresh(Singleton<GRole>.Inst.RoleData.Warriors[mTempExpedition[i]].WarriorID, Singleton<GRole>.Inst.RoleData.Warriors[mTempExpedition[i]].LV, Singleton<GRole>.Inst.RoleData.Warriors[mTempExpedition[i]].LimitLV, typeof(UI_WarriorBag).ToString(), false, false, false, false, false);

						if (trigger != null)
						{
							trigger.TriggerInfo = mTempExpedition[i];
						}
					}
				}
				Button_Function.gameObject.SetActive(true);
				return;
		}
		Label_Function.text = string.Format(Singleton<GString>.Inst[60085u], mWarriorDataList.Count, Singleton<GRole>.Inst.RoleData.Warrior_AllowNumber);
		Button_Function.gameObject.SetActive(false);
		Deploy.SetActive(false);
		Info.SetActive(true);
	}

	public void UpdateUI()
	{
		// OnItemUpdate is only set in OnLoadComplete, so calls before loading completes do
		// nothing.
		if (ItemController.OnItemUpdate == null) return;
		ItemController.UpdateTo(0, 0);
	}

	protected override bool OnCloseUI(object[] paramList)
	{
		PositionTweener.PlayReverse();
		return true;
	}

	public void Button_Sort_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorBag_Sort>();
	}

	public void Button_Function_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		switch (FunctionKind)
		{
			case EWarriorBag.Deploy:
				// Slot 0 must hold a warrior; without it the click only logs a warning and nothing
				// is sent.
				if (mTempDeploy[0] == -1)
				{
					Debug.LogWarning("No Leader");
					break;
				}
				int num = 0;
				byte deployNum = 0;
				for (int i = 0; i < 4; i++)
				{
					if (GFunction.Check_Role_WarriorIndex(mTempDeploy[i]) && GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].WarriorID))
					{
						num += GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].WarriorID].Cost;
						deployNum ++;
					}
				}
				// The cost limit is checked again here using the same level maximum that
				// ClickDeployWarrior enforces when adding.
				if (num > GFunction.Get_Role_MaxCost(Singleton<GRole>.Inst.RoleData.Level))
				{
					Debug.LogWarning("Over Cost");
					break;
				}
				Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorDeployStart);
				PacketData packet_Deploy = new PacketData();
				// Packet layout: deploy index, count of valid slots, then each slot value that is
				// not -1.
				packet_Deploy.Push(Singleton<GRole>.Inst.Deploy_LastIndex);
				packet_Deploy.Push(deployNum);
				for (int i = 0; i < 4; i++)
				{
					if (mTempDeploy[i] != -1)
					{
						packet_Deploy.Push(mTempDeploy[i]);
					}
				}
				MonoSingleton<GProtocol>.Inst.SendMsg(3, 4, packet_Deploy, true);
				break;
			case EWarriorBag.Combine:
				Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorCombineStart);
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorCombine>(mBagIndex, mChooseList);
				break;
			case EWarriorBag.Enhance:
				Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEnhanceStart);
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorEnhance>(mBagIndex, mChooseList);
				break;
			case EWarriorBag.Sell:
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorSell>(mChooseList);
				break;
			case EWarriorBag.Expedition:
				// Every open slot (-1) must be filled; any one left shows message 120566 and
				// nothing is sent. Closed slots (-2) are allowed.
				for (int i = 0; i < mTempExpedition.Length; i++)
				{
					if (mTempExpedition[i] == -1)
					{
						MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[120566u]);
						return;
					}
				}
				PacketData packet_Expedition = new PacketData();
                // Packet layout: expedition kind, slot count, then each slot value that is neither
                // -1 nor -2.
                packet_Expedition.Push(ExpeditionKind);
                packet_Expedition.Push((byte)ExpeditionWarriorNum);
				for (int i = 0; i < 4; i++)
				{
					if (mTempExpedition[i] != -1 && mTempExpedition[i] != -2)
					{
						packet_Expedition.Push(mTempExpedition[i]);
					}
				}
				MonoSingleton<GProtocol>.Inst.SendMsg(3, 9, packet_Expedition, true);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Presses on heads with no bound data are ignored; the press start time and Y position are
	/// kept for Update's long-press check.
	/// </summary>
	public void Warrior_OnPress()
	{
		if (UIEventTrigger.current.TriggerInfo == null)
		{
			return;
		}
		mPressedWarrior = UIEventTrigger.current;
		mPressTime = DateTime.Now;
		mPressedStartAxisY = UIEventTrigger.current.transform.position.y;
	}

	public void Warrior_OnRelease()
	{
		mPressedWarrior = null;
	}

	public void Warrior_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (UIEventTrigger.current.TriggerInfo == null) return;

		// Entries bound in ItemController_OnUpdate are read back from the clicked head's trigger.
		TWarriorBagData warriorBagData = (TWarriorBagData)UIEventTrigger.current.TriggerInfo;
		if (!GData.WarriorData.ContainsKey(warriorBagData.SaveData.WarriorID)) return;

		TWarriorData warriorData = GData.WarriorData[warriorBagData.SaveData.WarriorID];
		switch (FunctionKind)
		{
			case EWarriorBag.None:
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(GFunction.Get_Warrior_FightData(warriorBagData.SaveData.WarriorID, warriorBagData.SaveData.LV, warriorBagData.SaveData.LimitLV), warriorBagData.Index);
				break;
			case EWarriorBag.Deploy:
				// Opened from UI_Warrior, Deploy and Expedition clicks do nothing; only lists
				// opened from elsewhere edit the slots.
				if (mSenderUI == MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>()) break;
				ClickDeployWarrior(warriorBagData, warriorData);
				
				break;
			case EWarriorBag.Combine:
				if (!ChooseCheck(warriorBagData, warriorData)) return;

				// From UI_Warrior a click selects a target in UI_WarriorSelect; from elsewhere it
				// toggles the warrior as a material pick.
				if (mSenderUI == MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>())
				{
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorSelect>(FunctionKind, warriorBagData.Index);
				}
				else
				{
					Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagSelect);
					ChooseWarrior(warriorBagData);
				}
				break;
			case EWarriorBag.Evolution:
				if (!ChooseCheck(warriorBagData, warriorData)) return;

				if (mSenderUI == MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>())
				{
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorSelect>(FunctionKind, warriorBagData.Index);
				}
				break;
			case EWarriorBag.Enhance:
				if (!ChooseCheck(warriorBagData, warriorData)) return;

				if (mSenderUI == MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>())
				{
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorSelect>(FunctionKind, warriorBagData.Index);
				}
				else
				{
					ChooseWarrior(warriorBagData);
				}
				break;
			case EWarriorBag.Sell:
				if (!ChooseCheck(warriorBagData, warriorData)) return;

				// Sell picks are toggled only when opened from UI_Warrior; from any other sender
				// the click does nothing.
				if (mSenderUI == MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>())
				{
					ChooseWarrior(warriorBagData);
				}
				break;
			case EWarriorBag.Expedition:
				if (mSenderUI == MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>()) break;
				ClickExpeditionWarrior(warriorBagData, warriorData);
				break;
		}
	}

	/// <summary>
	/// Toggles the warrior in mTempDeploy: if already slotted it is cleared to -1, otherwise it
	/// takes the first empty slot if adding its cost stays within the level maximum. If every slot
	/// is full nothing changes. Example: slots [3, -1, -1, -1] and a click on warrior 7 fill slot
	/// 1, and the head shows 2.
	/// </summary>
	private void ClickDeployWarrior(TWarriorBagData aWarrior, TWarriorData aWarriorData)
	{
		EWarriorInfo infoKind = Get_InfoKind();
		int nullIndex = -1;
		int index = -1;
		// The scan records the first empty slot while looking for the warrior, and stops as soon
		// as the warrior is found.
		for (int i = 0; i < 4; i++)
		{
			if (mTempDeploy[i] == -1)
			{
				if (nullIndex == -1)
				{
					nullIndex = i;
				}
				continue;
			}

			if (mTempDeploy[i] == aWarrior.Index)
			{
				index = i;
				break;
			}
		}

		if (index == -1)
		{
			if (nullIndex != -1)
			{
				int costNum = 0;
				for (int i = 0; i < 4; i++)
				{
					if (GFunction.Check_Role_WarriorIndex(mTempDeploy[i]) && GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].WarriorID))
					{
						costNum += GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mTempDeploy[i]].WarriorID].Cost;
					}
				}
				// On failure the cost error is shown and the method returns before the head and
				// summary are redrawn.
				if (aWarriorData.Cost + costNum > GFunction.Get_Role_MaxCost(Singleton<GRole>.Inst.RoleData.Level))
				{
					MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_Cost);
					return;
				}

				mTempDeploy[nullIndex] = aWarrior.Index;

				Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagSelect);
			}
		}
		else
		{
			mTempDeploy[index] = -1;
		}

		// The head shows the new slot number only when the warrior was just placed; removal or no
		// change passes -1.
		aWarrior.Update(FunctionKind, infoKind, index == -1 && nullIndex != -1 ? nullIndex + 1 : -1);

		UpdateFunctionInfo();
	}

	/// <summary>
	/// Slot heads hold a role warrior index in their trigger; clicking one finds the matching bag
	/// entry and runs the same toggle as clicking it in the list, which empties that slot.
	/// </summary>
	public void DeployWarrior_OnClick()
	{
		if (UIEventTrigger.current == null) return;
		if (UIEventTrigger.current.TriggerInfo == null) return;
		short warriorIndex = (short)UIEventTrigger.current.TriggerInfo;
		if (!GFunction.Check_Role_WarriorIndex(warriorIndex)) return;

		for (int i = 0; i < mWarriorDataList.Count; i++)
		{
			if (mWarriorDataList[i].Index != warriorIndex) continue;

			if (!GData.WarriorData.ContainsKey(mWarriorDataList[i].SaveData.WarriorID)) continue;

			if (FunctionKind == EWarriorBag.Deploy)
			{
				ClickDeployWarrior(mWarriorDataList[i], GData.WarriorData[mWarriorDataList[i].SaveData.WarriorID]);
			}
			else if (FunctionKind == EWarriorBag.Expedition)
			{
				ClickExpeditionWarrior(mWarriorDataList[i], GData.WarriorData[mWarriorDataList[i].SaveData.WarriorID]);
			}
			break;
		}
	}

	/// <summary>
	/// Toggles the warrior in mTempExpedition the same way ClickDeployWarrior does, but with no
	/// cost check: it takes the first -1 slot or, if already present, clears its slot back to -1.
	/// Closed -2 slots are skipped by the search, so they are never filled.
	/// </summary>
	private void ClickExpeditionWarrior(TWarriorBagData aWarrior, TWarriorData aWarriorData)
	{
		EWarriorInfo infoKind = Get_InfoKind();
		int nullIndex = -1;
		int index = -1;
		for (int i = 0; i < 4; i++)
		{
			if (mTempExpedition[i] == -1)
			{
				if (nullIndex == -1)
				{
					nullIndex = i;
				}
				continue;
			}

			if (mTempExpedition[i] == aWarrior.Index)
			{
				index = i;
				break;
			}
		}

		if (index == -1)
		{
			if (nullIndex != -1)
			{
                int chooseNum = 0;
                for (int i = 0; i < mTempExpedition.Length; i++)
				{
					if (mTempExpedition[i] == -1)
					{
                        chooseNum ++;
					}
				}
                if(chooseNum <= 0) return;

				mTempExpedition[nullIndex] = aWarrior.Index;
			}
		}
		else
		{
			if (mTempExpedition[index] == -2)
            {
                mTempExpedition[index] = -2;
            }
            else
            {
                mTempExpedition[index] = -1;
            }
		}

		aWarrior.Update(FunctionKind, infoKind, index == -1 && nullIndex != -1 ? nullIndex + 1 : -1);

		UpdateFunctionInfo();
	}

	public void ExpeditionWarrior_OnClick()
	{
		if (UIEventTrigger.current == null) return;
		if (UIEventTrigger.current.TriggerInfo == null) return;
		short warriorIndex = (short)UIEventTrigger.current.TriggerInfo;
		if (!GFunction.Check_Role_WarriorIndex(warriorIndex)) return;

		for (int i = 0; i < mWarriorDataList.Count; i++)
		{
			if (mWarriorDataList[i].Index != warriorIndex) continue;
			
			if (!GData.WarriorData.ContainsKey(mWarriorDataList[i].SaveData.WarriorID)) continue;
		}
	}

	/// <summary>
	/// Decides whether a warrior can be picked in the current mode, with one rule set when opened
	/// from UI_Warrior (choosing a target) and another otherwise (choosing material, or working
	/// with the slots).
	/// </summary>
	private bool ChooseCheck(TWarriorBagData warriorBagData, TWarriorData warriorData)
	{
		if (mSenderUI == MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>())
		{
			switch (FunctionKind)
			{
				case EWarriorBag.Deploy:
					break;
				case EWarriorBag.Combine:
					// A target already at MaxLV is refused for Combine.
					if (warriorBagData.SaveData.LV >= warriorData.MaxLV)
					{
						return false;
					}
					break;
				case EWarriorBag.Evolution:
					if (!GData.WarriorData.ContainsKey(warriorData.UpgradeWarriorID)) return false;
					// Evolution needs data for both the upgrade result and the first required
					// warrior.
					if (!GData.WarriorData.ContainsKey(warriorData.UpgradeRequireAy[0].WarriorID)) return false;
					break;
				case EWarriorBag.Enhance:
					// An Enhance target needs a nonzero MaxLimitLV and must not have reached it.
					if (warriorData.MaxLimitLV == 0)
					{
						return false;
					}
					if (warriorBagData.SaveData.LimitLV >= warriorData.MaxLimitLV)
					{
						return false;
					}
					break;
				case EWarriorBag.Sell:
					if (GFunction.Check_ByteFlag(warriorBagData.SaveData.StateFlag, 2))
					{
						return false;
					}
					if (GFunction.Check_ByteFlag(warriorBagData.SaveData.StateFlag, 4))
					{
						return false;
					}
					if (Singleton<GRole>.Inst.Warrior_IsUsing(warriorBagData.Index))
					{
						return false;
					}
					break;
                case EWarriorBag.Expedition:
                    if(GFunction.Check_ByteFlag(warriorBagData.SaveData.StateFlag, 4))
                    {
                        return false;
                    }
                    break;
			}
		}
		else
		{
			switch (FunctionKind)
			{
				case EWarriorBag.Deploy:
					break;
				case EWarriorBag.Combine:
					// Combine material must not have state flag 2, must not be in use and must not
					// be the target itself.
					if (GFunction.Check_ByteFlag(warriorBagData.SaveData.StateFlag, 2))
					{
						return false;
					}
					if (Singleton<GRole>.Inst.Warrior_IsUsing(warriorBagData.Index))
					{
						return false;
					}
					if (warriorBagData.Index == mBagIndex)
					{
						return false;
					}
					break;
				case EWarriorBag.Evolution:
					break;
				case EWarriorBag.Enhance:
					if (GFunction.Check_ByteFlag(warriorBagData.SaveData.StateFlag, 2))
					{
						return false;
					}
					if (Singleton<GRole>.Inst.Warrior_IsUsing(warriorBagData.Index))
					{
						return false;
					}
					if (warriorBagData.Index == mBagIndex)
					{
						return false;
					}
					// Enhance material must either be of kind Enhance or share the target's
					// WarriorID; e.g. a non-Enhance warrior with a different ID is refused.
					if (warriorData.Kind != EWarrior.Enhance && warriorBagData.SaveData.WarriorID != Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID)
					{
						return false;
					}
					break;
				case EWarriorBag.Sell:
					if (GFunction.Check_ByteFlag(warriorBagData.SaveData.StateFlag, 2))
					{
						return false;
					}
					if (Singleton<GRole>.Inst.Warrior_IsUsing(warriorBagData.Index))
					{
						return false;
					}
					// Warriors with SellMoney 0 cannot be picked for sale.
					if (warriorData.SellMoney == 0)
					{
						return false;
					}
					break;
                case EWarriorBag.Expedition:
                    if(GFunction.Check_ByteFlag(warriorBagData.SaveData.StateFlag, 4))
                    {
                        return false;
                    }
                    break;
			}
		}

		return true;
	}

	/// <summary>
	/// Toggles the warrior in mChooseList, creating the list on first use; adding is refused
	/// silently once mCanChoose picks are held. Afterwards the visible heads and the summary are
	/// redrawn so pick numbers and totals match.
	/// </summary>
	private void ChooseWarrior(TWarriorBagData warriorBagData)
	{
		if (mChooseList == null)
		{
			mChooseList = new List<short>();
		}

		if (mChooseList.Contains(warriorBagData.Index))
		{
			mChooseList.Remove(warriorBagData.Index);
		}
		else
		{
			if (mChooseList.Count >= mCanChoose)
			{
				return;
			}
			mChooseList.Add(warriorBagData.Index);
		}

		ItemController.Refresh();

		UpdateFunctionInfo();
	}

	/// <summary>
	/// Drops from mChooseList every listed warrior whose current role data has state flag 2 or 4,
	/// reading the flags from the role's warrior array rather than from the bag entry.
	/// </summary>
	private void RefreshChooseList()
	{
		for (int i = 0; i < mWarriorDataList.Count; i++)
		{
			bool flag1 = GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[mWarriorDataList[i].Index].StateFlag, 2);
			bool flag2 = GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[mWarriorDataList[i].Index].StateFlag, 4);
			if (flag1 || flag2)
			{
				for (int j = 0; j < mChooseList.Count; j++)
				{
					if (mChooseList.Contains(mWarriorDataList[i].Index))
					{
						mChooseList.Remove(mWarriorDataList[i].Index);
					}
				}
			}
		}
	}

	/// <summary>
	/// Picks the stat shown on each head from the stored sort setting; Time and Cost both show
	/// Cost, and any sort not matched shows Lv.
	/// </summary>
	private EWarriorInfo Get_InfoKind()
	{
		switch (Singleton<GRole>.Inst.GameSetting.WarriorSort)
		{
			case EWarriorBagSort.Power:
				return EWarriorInfo.Power;
			case EWarriorBagSort.Hp:
				return EWarriorInfo.Hp;
			case EWarriorBagSort.Restore:
				return EWarriorInfo.Restore;
			case EWarriorBagSort.Time:
			case EWarriorBagSort.Cost:
				return EWarriorInfo.Cost;
			default:
				return EWarriorInfo.Lv;
		}
	}

	/// <summary>
	/// Newer GetDateTime values come first; equal times fall to Sort_Exlusive.
	/// </summary>
	private int Sort_Warrior_Time(TWarriorBagData a, TWarriorBagData b)
	{
		if (a.SaveData.GetDateTime > b.SaveData.GetDateTime)
		{
			return -1;
		}
		else if (a.SaveData.GetDateTime < b.SaveData.GetDateTime)
		{
			return 1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Time);
	}

	private int Sort_Warrior_Lock(TWarriorBagData a, TWarriorBagData b)
	{
		// Entries with state flag 2 sort before those without.
		byte lockFlag1 = GFunction.Check_ByteFlag(a.SaveData.StateFlag, 2) ? (byte)1 : (byte)0;
		byte lockFlag2 = GFunction.Check_ByteFlag(b.SaveData.StateFlag, 2) ? (byte)1 : (byte)0;
		if (lockFlag1 > lockFlag2)
		{
			return -1;
		}
		else if (lockFlag1 < lockFlag2)
		{
			return 1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Lock);
	}

	private int Sort_Warrior_Level(TWarriorBagData a, TWarriorBagData b)
	{
		if (a.SaveData.LV > b.SaveData.LV)
		{
			return -1;
		}
		else if (a.SaveData.LV < b.SaveData.LV)
		{
			return 1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Lv);
	}

	private int Sort_Warrior_Career(TWarriorBagData a, TWarriorBagData b)
	{
		// Career and Element sort ascending, unlike the other primary keys, which all sort
		// descending.
		if (a.Attribute.Career > b.Attribute.Career)
		{
			return 1;
		}
		else if (a.Attribute.Career < b.Attribute.Career)
		{
			return -1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Career);
	}

	private int Sort_Warrior_Element(TWarriorBagData a, TWarriorBagData b)
	{
		if (a.Attribute.Element > b.Attribute.Element)
		{
			return 1;
		}
		else if (a.Attribute.Element < b.Attribute.Element)
		{
			return -1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Element);
	}

	private int Sort_Warrior_Star(TWarriorBagData a, TWarriorBagData b)
	{
		if (a.Star > b.Star)
		{
			return -1;
		}
		else if (a.Star < b.Star)
		{
			return 1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Star);
	}

	private int Sort_Warrior_Power(TWarriorBagData a, TWarriorBagData b)
	{
		if (a.Attribute.Power > b.Attribute.Power)
		{
			return -1;
		}
		else if (a.Attribute.Power < b.Attribute.Power)
		{
			return 1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Power);
	}

	private int Sort_Warrior_Hp(TWarriorBagData a, TWarriorBagData b)
	{
		if (a.Attribute.MaxHP > b.Attribute.MaxHP)
		{
			return -1;
		}
		else if (a.Attribute.MaxHP < b.Attribute.MaxHP)
		{
			return 1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Hp);
	}

	private int Sort_Warrior_Restore(TWarriorBagData a, TWarriorBagData b)
	{
		if (a.Attribute.Restore > b.Attribute.Restore)
		{
			return -1;
		}
		else if (a.Attribute.Restore < b.Attribute.Restore)
		{
			return 1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Restore);
	}

	private int Sort_Warrior_Cost(TWarriorBagData a, TWarriorBagData b)
	{
		if (a.Cost > b.Cost)
		{
			return -1;
		}
		else if (a.Cost < b.Cost)
		{
			return 1;
		}
		return Sort_Exlusive(a, b, EWarriorBagSort.Cost);
	}

	/// <summary>
	/// Shared tie-break chain, skipping the key that was already the primary one: element
	/// ascending, star descending, career ascending, WarriorID descending, then level descending.
	/// Example: two level 10 warriors under the Lv sort with elements 1 and 2 put element 1 first.
	/// Returns 0 only when every compared key matches, and List.Sort may then place those entries
	/// in any order.
	/// </summary>
	private int Sort_Exlusive(TWarriorBagData a, TWarriorBagData b, EWarriorBagSort kind)
	{
		if (kind != EWarriorBagSort.Element)
		{
			if (a.Attribute.Element > b.Attribute.Element)
			{
				return 1;
			}
			else if (a.Attribute.Element < b.Attribute.Element)
			{
				return -1;
			}
		}
		if (kind != EWarriorBagSort.Star)
		{
			if (a.Star > b.Star)
			{
				return -1;
			}
			else if (a.Star < b.Star)
			{
				return 1;
			}
		}
		if (kind != EWarriorBagSort.Career)
		{
			if (a.Attribute.Career > b.Attribute.Career)
			{
				return 1;
			}
			else if (a.Attribute.Career < b.Attribute.Career)
			{
				return -1;
			}
		}
		if (kind != EWarriorBagSort.ID)
		{
			if (a.SaveData.WarriorID > b.SaveData.WarriorID)
			{
				return -1;
			}
			else if (a.SaveData.WarriorID < b.SaveData.WarriorID)
			{
				return 1;
			}
		}
		if (kind != EWarriorBagSort.Lv)
		{
			if (a.SaveData.LV > b.SaveData.LV)
			{
				return -1;
			}
			else if (a.SaveData.LV < b.SaveData.LV)
			{
				return 1;
			}
		}
		return 0;
	}
}
