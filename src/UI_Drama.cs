using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the dramas of one drama group (parameter 0, the group id). An open drama starts through
/// UI_Assist after the energy check; a completed one can also be swept for its awards.
/// </summary>
public class UI_Drama : UI_Base
{
	public class DramaItem
	{
		public UIWidget Widget_Drama;
		public UIEventTrigger Trigger_Drama;
		public UILabel Label_DramaName;
		public UILabel Label_Energy;
		public UILabel Label_New;
		public UISprite Sprite_Lock;
		public UISprite Sprite_Complete;
		public UIButton Button_Sweep;
	}

	public TweenPosition PositionTweener;
	public UIDragItemController ItemController;
	public UILabel Label_DramaGroupName;
	public UILabel Label_Energy;

	/// <summary>
	/// Sized by the item controller's grid of reusable rows; stays null until ItemController_OnInit
	/// runs.
	/// </summary>
	private DramaItem[,] mDramas;
	private List<ushort> mDramaList = new List<ushort>();
	private ushort mDramaGroupID;

	public DramaItem[,] Dramas
	{
		get { return mDramas; }
	}

	protected override void OnLoadComplete()
	{
		PositionTweener.duration = 0.3f;

		// Callbacks must be set before Initialize, which is what builds the grid and calls
		// ItemController_OnInit.
		ItemController.OnInitializeEnd = ItemController_OnInit;
		ItemController.OnItemUpdate = ItemController_OnUpdate;
		ItemController.Initialize();
	}

	private void ItemController_OnInit(GameObject[,] items)
	{
		mDramas = new DramaItem[items.GetLength(0), items.GetLength(1)];

		for (int line = 0; line < items.GetLength(0); ++line)
		{
			for (int index = 0; index < items.GetLength(1); ++index)
			{
				mDramas[line, index] = new DramaItem();
				mDramas[line, index].Widget_Drama = items[line, index].GetComponent<UIWidget>();
				mDramas[line, index].Trigger_Drama = items[line, index].GetComponent<UIEventTrigger>();
				mDramas[line, index].Label_DramaName = items[line, index].transform.FindChild("Label_DramaName").GetComponent<UILabel>();
				mDramas[line, index].Label_Energy = items[line, index].transform.FindChild("Label_Energy").GetComponent<UILabel>();
				mDramas[line, index].Label_New = items[line, index].transform.FindChild("Label_New").GetComponent<UILabel>();
				mDramas[line, index].Sprite_Lock = items[line, index].transform.FindChild("Sprite_Lock").GetComponent<UISprite>();
				mDramas[line, index].Sprite_Complete = items[line, index].transform.FindChild("Sprite_Complete").GetComponent<UISprite>();
				mDramas[line, index].Button_Sweep = items[line, index].transform.FindChild("Button_Sweep").GetComponent<UIButton>();
			}
		}
	}

	/// <summary>
	/// Fills one pooled cell from mDramaList: a locked drama shows its lock, an open one its "new"
	/// mark until completed, and a completed one its mark and the sweep button.
	/// </summary>
	private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
	{
		if (dataIndex < 0 || dataIndex >= mDramaList.Count)
			return false;
		if (GData.DramaData.ContainsKey(mDramaList[dataIndex]) == false)
			return false;

		TDramaData data = GData.DramaData[mDramaList[dataIndex]];
		bool isOpen = Singleton<GRole>.Inst.Drama_IsOpen(data.ID);
		bool isComplete = GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.ForeverFlag, data.CompleteFlag);

		mDramas[lineIndex, itemIndex].Trigger_Drama.TriggerInfo = data.ID;
		mDramas[lineIndex, itemIndex].Button_Sweep.ButtonInfo = data.ID;
		mDramas[lineIndex, itemIndex].Label_DramaName.text = Singleton<GString>.Inst[data.NameStringID];
		mDramas[lineIndex, itemIndex].Label_Energy.text = data.CostEnergy.ToString();
		mDramas[lineIndex, itemIndex].Label_New.gameObject.SetActive(isOpen && !isComplete);
		mDramas[lineIndex, itemIndex].Sprite_Lock.gameObject.SetActive(!isOpen);
		mDramas[lineIndex, itemIndex].Sprite_Complete.gameObject.SetActive(isComplete);
		mDramas[lineIndex, itemIndex].Button_Sweep.gameObject.SetActive(isOpen && isComplete);

		return true;
	}

	protected override void OnOpenUI(object[] paramList)
	{
		// With no parameter the screen reopens on the group it last showed.
		ushort groupID = paramList.Length >= 1 ? (ushort)paramList[0] : mDramaGroupID;
		bool changeGroup = mDramaGroupID != groupID;
		mDramaGroupID = groupID;

		Label_DramaGroupName.text = GData.DramaGroupData.ContainsKey(mDramaGroupID) ? Singleton<GString>.Inst[GData.DramaGroupData[mDramaGroupID].NameStringID] : string.Empty;
		UpdateEnergy();

		UpdateDramaList();
		// A new group scrolls to the top; reopening the same group keeps the current scroll line.
		ItemController.UpdateTo(changeGroup ? 0 : ItemController.RootLine, 0);

		base.OnOpenUI(paramList);
		PositionTweener.PlayForward();
	}

	protected override void OnOpenTweenFinish()
	{
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.DramaOpen);
	}

	protected override bool OnCloseUI(object[] paramList)
	{
		PositionTweener.PlayReverse();
		return true;
	}

	/// <summary>
	/// Rebuilds mDramaList with the group's dramas whose required flag, if any, is set; dramas
	/// still closed by their forbid flag, calendar or secret condition stay listed as locked.
	/// Sorted by ID, highest first, like the group list.
	/// </summary>
	private void UpdateDramaList()
	{
		mDramaList.Clear();

		if (GData.DramaGroupTable.ContainsKey(mDramaGroupID) == false)
			return;

		for (int i = 0; i < GData.DramaGroupTable[mDramaGroupID].Count; i++)
		{
			ushort dramaID = GData.DramaGroupTable[mDramaGroupID][i];
			if (GData.DramaData.ContainsKey(dramaID) == false)
				continue;
			if (GData.DramaData[dramaID].RequireFlag > 0 &&
			    GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.ForeverFlag, GData.DramaData[dramaID].RequireFlag) == false)
				continue;

			mDramaList.Add(dramaID);
		}

		mDramaList.Sort((a, b) => {
			if (a > b)
				return -1;
			else if (a < b)
				return 1;
			return 0;
		});
	}

	/// <summary>
	/// Called by GProtocol when the role's energy changes while this screen is up.
	/// </summary>
	public void UpdateEnergy()
	{
		Label_Energy.text = string.Format("{0}/{1}", Singleton<GRole>.Inst.RoleData.Energy, GFunction.Get_Role_MaxEN(Singleton<GRole>.Inst.RoleData.Level));
	}


	/// <summary>
	/// An open drama with enough energy goes on to the helper choice; without energy the refill
	/// offer opens instead.
	/// </summary>
	public void Button_Drama_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);

		if (UIEventTrigger.current == null)
			return;

		ushort id = (ushort)UIEventTrigger.current.TriggerInfo;
		if (GData.DramaData.ContainsKey(id) == false)
			return;
		if (Singleton<GRole>.Inst.Drama_IsOpen(id) == false)
			return;
		if (Singleton<StoreSys>.Inst.CheckNeedBuyPower(GData.DramaData[id].CostEnergy))
			return;

		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AssistStart);
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Assist>(id);
	}

	/// <summary>
	/// Sweeps a completed drama: the server clears it at once for its energy cost and answers 4/5
	/// with the awards.
	/// </summary>
	public void Button_Sweep_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);

		if (UIButton.current == null || UIButton.current.ButtonInfo == null)
			return;

		ushort id = (ushort)UIButton.current.ButtonInfo;
		if (GData.DramaData.ContainsKey(id) == false)
			return;
		if (Singleton<GRole>.Inst.Drama_IsOpen(id) == false)
			return;
		if (GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.ForeverFlag, GData.DramaData[id].CompleteFlag) == false)
			return;
		if (Singleton<StoreSys>.Inst.CheckNeedBuyPower(GData.DramaData[id].CostEnergy))
			return;

		PacketData packet = new PacketData();
		packet.Push(id);
		MonoSingleton<GProtocol>.Inst.SendMsg(4, 5, packet, true);
	}
}
