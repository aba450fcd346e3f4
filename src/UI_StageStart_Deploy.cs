/*
 * Shows the player's saved teams as entries in a drag-scrolled list before a stage starts, next to
 * an optional assist leader, and checks them against the stage's restrictions. OnLoadComplete
 * wires the drag controller's callbacks: OnInit caches each entry's widgets, OnUpdate fills an
 * entry from GRole.Deploys and recomputes the cost and restriction flags, and OnChange stores the
 * shown team in GRole.Deploy_LastIndex. OnOpenUI reads the stage ID and assist from its parameters
 * and fills the assist slot and its cost before asking the controller to show the last used team,
 * so each team's total includes the assist. The start button re-checks the current team and sends
 * the start request only when both the cost and the per-warrior checks pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_StageStart_Deploy : UI_Base
{
	/// <summary>
	/// Widget references for one list entry: four teammate slots, each matching a "TeamMate_N"
	/// child found in ItemController_OnInit, plus the entry's team number label and cost mask.
	/// </summary>
	private class DeployItem
	{
		public UIWarriorHead[] Warriors = new UIWarriorHead[4];

		public UILabel[] Label_PassiveSkill_Name = new UILabel[4];

		public UILabel[] Label_PassiveSkill_Explane = new UILabel[4];

		public UISprite[] Sprite_TeamMateMask = new UISprite[4];

		public UILabel Label_Team;

		public UISprite Sprite_Mask;
	}

	/// <summary>
	/// Stage ID from the first open parameter, or 0 when none was passed, in which case OnUpdate
	/// skips the cost restriction lookup.
	/// </summary>
	private ushort mDramaID;

	/// <summary>
	/// Assist player from the second open parameter, or null; a SaveIndex of 255 is also handled as
	/// no assist.
	/// </summary>
	private TPlayerInfo mAssistInfo;

	public UIScrollView ScrollView_Deploys;

	public UISprite Sprite_BG;

	public UISprite Sprite_Button_Achievement;

	public UIWarriorHead Warrior_Assist;

	public UILabel Label_PassiveSkill_Name_Assist;

	public UILabel Label_PassiveSkill_Explane_Assist;

	public UISprite Sprite_AssistMask;

	public TweenPosition PositionTweener;

	public UIDragItemController ItemController;

	private UI_StageStart_Deploy.DeployItem[,] Deploys;

	/// <summary>
	/// Cost of the assist leader, set in OnOpenUI before the list refresh so that OnUpdate adds it
	/// to each team's cost.
	/// </summary>
	private ushort aAssistCost;

	/// <summary>
	/// Running cost sum for the team being filled, reset at the start of each OnUpdate call.
	/// </summary>
	private ushort aDeployCost;

	/// <summary>
	/// Overwritten for each valid slot in OnUpdate, so it holds the result for the most recently
	/// checked slot; the start button redoes the per-warrior check itself.
	/// </summary>
	private bool mWarriorConform;

	/// <summary>
	/// Whether the team total passes the stage cost restriction; set by the latest OnUpdate call
	/// and read by Button_StartStage_OnClick.
	/// </summary>
	private bool mCostConform = true;

	/// <summary>
	/// Four placeholder warriors used in place of real save data while the guide is unfinished;
	/// rebuilt on each open by HK_Guide_FakeDate.
	/// </summary>
	private List<TWarriorSaveData> mFakeDate = new List<TWarriorSaveData>();

	protected override void OnLoadComplete()
	{
		this.PositionTweener.duration = 0.3f;
		// Callbacks are assigned before Initialize so they are in place when the controller starts
		// using them.
		this.ItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.ItemController_OnInit);
		this.ItemController.OnItemUpdate = new DragItemUpdateProc(this.ItemController_OnUpdate);
		this.ItemController.OnRootChange = new DragItemUpdateProc(this.ItemController_OnChange);
		this.ItemController.Initialize();
	}

	private void ItemController_OnInit(GameObject[,] items)
	{
		// Grid dimensions mirror the controller's item grid: the first index is the line and the
		// second the item, the same order OnUpdate receives them in.
		this.Deploys = new UI_StageStart_Deploy.DeployItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.Deploys[i, j] = new UI_StageStart_Deploy.DeployItem();
				for (int k = 0; k < 4; k++)
				{
					// Slot k reads child "TeamMate_" plus k+1, so the prefab must have TeamMate_1
					// to TeamMate_4, each with these four named children.
					this.Deploys[i, j].Warriors[k] = items[i, j].transform.FindChild("TeamMate_" + (k + 1).ToString()).FindChild("WarriorHead").GetComponent<UIWarriorHead>();
					this.Deploys[i, j].Label_PassiveSkill_Name[k] = items[i, j].transform.FindChild("TeamMate_" + (k + 1).ToString()).FindChild("Label_PassiveSkill_Name").GetComponent<UILabel>();
					this.Deploys[i, j].Label_PassiveSkill_Explane[k] = items[i, j].transform.FindChild("TeamMate_" + (k + 1).ToString()).FindChild("Label_PassiveSkill_Explane").GetComponent<UILabel>();
					this.Deploys[i, j].Sprite_TeamMateMask[k] = items[i, j].transform.FindChild("TeamMate_" + (k + 1).ToString()).FindChild("Sprite_TeamMateMask").GetComponent<UISprite>();
					// Team label and mask belong to the whole entry, so the same references are
					// assigned on every pass of k.
					this.Deploys[i, j].Label_Team = items[i, j].transform.FindChild("Sprite_Team").FindChild("Label_Team").GetComponent<UILabel>();
					this.Deploys[i, j].Sprite_Mask = items[i, j].transform.FindChild("Sprite_Team").FindChild("Sprite_Mask").GetComponent<UISprite>();
				}
			}
		}
	}

	/// <summary>
	/// Fills the widgets at (lineIndex, itemIndex) with team dataIndex; an index rejected by
	/// Check_Role_DeployIndex returns false and leaves the entry as it was.
	/// </summary>
	private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
	{
		if (!GFunction.Check_Role_DeployIndex(dataIndex))
		{
			return false;
		}
		this.aDeployCost = 0;
		this.mCostConform = true;
		this.mWarriorConform = false;
		for (int i = 0; i < 4; i++)
		{
			// Each slot is cleared first so an empty or unknown warrior shows a blank head and no
			// skill text.
			this.Deploys[lineIndex, itemIndex].Warriors[i].Refresh(0, 0, 0, typeof(UI_StageStart_Deploy).ToString(), false, false, false, false, false, EWarriorInfo.None, 0, false, false, false);
			this.Deploys[lineIndex, itemIndex].Label_PassiveSkill_Name[i].text = string.Empty;
			this.Deploys[lineIndex, itemIndex].Label_PassiveSkill_Explane[i].text = string.Empty;
			// While the guide UI is visible a slot is filled even if its saved index is invalid,
			// because the data then comes from mFakeDate.
			if (GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[dataIndex].WarriorIndex[i]) || MonoSingleton<UIMgr>.Inst.Visible<UI_Guide>())
			{
				TWarriorSaveData tWarriorSaveData = new TWarriorSaveData();
				// When Guide_End is false, slot i takes mFakeDate[i], whose four entries line up
				// with the four slots.
				if (Singleton<GRole>.Inst.Guide_End)
				{
					tWarriorSaveData = Singleton<GRole>.Inst.RoleData.Warriors[(int)Singleton<GRole>.Inst.Deploys[dataIndex].WarriorIndex[i]];
				}
				else
				{
					tWarriorSaveData = this.mFakeDate[i];
				}
				// A warrior with no WarriorData entry adds no cost and leaves its slot blank with
				// the mask unchanged.
				if (GData.WarriorData.ContainsKey(tWarriorSaveData.WarriorID))
				{
					TWarriorFightData tWarriorFightData = GFunction.Get_Warrior_FightData(tWarriorSaveData.WarriorID, tWarriorSaveData.LV, tWarriorSaveData.LimitLV);
					ushort num = GFunction.Get_Warrior_PassiveSkillID(tWarriorFightData.ID, tWarriorFightData.LV);
					// Example: warriors costing 10, 12 and 8 give aDeployCost 30.
					this.aDeployCost = (ushort)((int)this.aDeployCost + GData.WarriorData[tWarriorSaveData.WarriorID].Cost);
					this.Deploys[lineIndex, itemIndex].Warriors[i].Refresh(tWarriorFightData.ID, tWarriorFightData.LV, tWarriorFightData.LimitLV, typeof(UI_StageStart_Deploy).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
					this.Deploys[lineIndex, itemIndex].Label_PassiveSkill_Name[i].text = (GData.SkillData.ContainsKey(num) ? Singleton<GString>.Inst[GData.SkillData[num].Name] : string.Empty);
					this.Deploys[lineIndex, itemIndex].Label_PassiveSkill_Explane[i].text = (GData.SkillData.ContainsKey(num) ? Singleton<GString>.Inst[GData.SkillData[num].Explain] : string.Empty);
					// Checked with cost 0 so only the warrior ID is judged; the teammate mask
					// shows when the check fails.
					this.mWarriorConform = GFunction.Check_Restriction(this.mDramaID, 0, tWarriorSaveData.WarriorID);
					this.Deploys[lineIndex, itemIndex].Sprite_TeamMateMask[i].enabled = !this.mWarriorConform;
				}
			}
			else
			{
				// An empty slot never shows the mask.
				this.Deploys[lineIndex, itemIndex].Sprite_TeamMateMask[i].enabled = false;
			}
		}
		// Team number is shown 1-based: dataIndex 0 shows "1".
		this.Deploys[lineIndex, itemIndex].Label_Team.text = (dataIndex + 1).ToString();
		// Example: assist cost 15 plus team cost 30 gives 45, which is what the cost restriction
		// judges.
		int num2 = (int)(this.aAssistCost + this.aDeployCost);
		if (this.mDramaID != 0 && GData.DramaData.ContainsKey(this.mDramaID))
		{
			// Only run when the stage has a restriction of kind Cost; otherwise mCostConform stays
			// true from the reset above.
			for (int i = 0; i < GData.DramaData[this.mDramaID].Restrictions.Length; i++)
			{
				if (GData.DramaData[this.mDramaID].Restrictions[i].Kind == ERestrictionsKind.Cost)
				{
					this.mCostConform = GFunction.Check_Restriction(this.mDramaID, (ushort)num2, 0);
				}
			}
		}
		// The mask covers the whole entry when the total cost fails.
		if (this.mCostConform)
		{
			this.Deploys[lineIndex, itemIndex].Sprite_Mask.enabled = false;
		}
		else
		{
			this.Deploys[lineIndex, itemIndex].Sprite_Mask.enabled = !this.mCostConform;
		}
		return true;
	}

	/// <summary>
	/// Called when the shown root item changes; a valid index is stored so the start button and
	/// later reopens use that team.
	/// </summary>
	private bool ItemController_OnChange(int dataIndex, int lineIndex, int itemIndex)
	{
		if (!GFunction.Check_Role_DeployIndex(dataIndex))
		{
			return false;
		}
		Singleton<GRole>.Inst.Deploy_LastIndex = (byte)dataIndex;
		return true;
	}

	protected override void OnOpenUI(object[] paramList)
	{
		UI_Previous uI_Previous = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
		if (uI_Previous != null)
		{
			uI_Previous.Clear(typeof(UI_StageStart_Deploy).ToString());
		}
		// Expects a boxed ushort at [0] and a TPlayerInfo at [1]; any other type makes these casts
		// throw.
		this.mDramaID = ((paramList.Length < 1) ? (ushort)0 : ((ushort)paramList[0]));
		this.mAssistInfo = ((paramList.Length < 2) ? null : ((TPlayerInfo)paramList[1]));
		if (GData.DramaData.ContainsKey(this.mDramaID))
		{
			this.Title = (int)GData.DramaData[this.mDramaID].NameStringID;
		}
		// If the remembered team has no valid first warrior, fall back to team 0.
		if (!GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[(int)Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex[0]))
		{
			Singleton<GRole>.Inst.Deploy_LastIndex = 0;
		}
		// The assist slot is cleared first so opening without an assist does not keep the previous
		// one.
		this.Warrior_Assist.Refresh(0, 0, 0, typeof(UI_StageStart_Deploy).ToString(), false, false, false, false, false, EWarriorInfo.None, 0, false, false, false);
		this.Label_PassiveSkill_Name_Assist.text = string.Empty;
		this.Label_PassiveSkill_Explane_Assist.text = string.Empty;
		this.aAssistCost = 0;
		if (this.mAssistInfo != null && this.mAssistInfo.SaveIndex != 255)
		{
			ushort num = GFunction.Get_Warrior_PassiveSkillID(this.mAssistInfo.LeaderData.ID, this.mAssistInfo.LeaderData.LV);
			this.Warrior_Assist.Refresh(this.mAssistInfo.LeaderData.ID, this.mAssistInfo.LeaderData.LV, this.mAssistInfo.LeaderData.LimitLV, typeof(UI_StageStart_Deploy).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
			this.Label_PassiveSkill_Name_Assist.text = (GData.SkillData.ContainsKey(num) ? Singleton<GString>.Inst[GData.SkillData[num].Name] : string.Empty);
			this.Label_PassiveSkill_Explane_Assist.text = (GData.SkillData.ContainsKey(num) ? Singleton<GString>.Inst[GData.SkillData[num].Explain] : string.Empty);
			this.aAssistCost = GData.WarriorData[this.mAssistInfo.LeaderData.ID].Cost;
			// The assist is checked with its own cost and ID together; the mask shows when it
			// fails.
			this.Sprite_AssistMask.enabled = !GFunction.Check_Restriction(this.mDramaID, this.aAssistCost, this.mAssistInfo.LeaderData.ID);
		}
		else
		{
			this.Sprite_AssistMask.enabled = false;
		}
		// The achievement button is shown only if the stage has at least one achievement whose
		// condition is not None.
		bool active = false;
		// Like the title lookup above, this is skipped when mDramaID has no DramaData entry.
		for (int i = 0; GData.DramaData.ContainsKey(this.mDramaID) && i < GData.DramaData[this.mDramaID].Achievements.Length; i++)
		{
			if (GData.DramaData[this.mDramaID].Achievements[i].Kind != EAchievementCondition.None)
			{
				active = true;
				break;
			}
		}
		// Built before UpdateTo because OnUpdate reads it while the guide is unfinished.
		this.mFakeDate = this.HK_Guide_FakeDate();
		this.Sprite_Button_Achievement.transform.parent.gameObject.SetActive(active);
		// Runs after aAssistCost is set so every team total includes the assist.
		this.ItemController.UpdateTo(0, (int)Singleton<GRole>.Inst.Deploy_LastIndex);
		// Scrolling between teams stays disabled until the guide has ended.
		this.ScrollView_Deploys.enabled = Singleton<GRole>.Inst.Guide_End;
		base.OnOpenUI(paramList);
		this.PositionTweener.PlayForward();
	}

	/// <summary>
	/// The guide trigger fires only after the open tween has finished.
	/// </summary>
	protected override void OnOpenTweenFinish()
	{
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageDeployOpen);
	}

	protected override bool OnCloseUI(object[] paramList)
	{
		this.PositionTweener.PlayReverse();
		return true;
	}

	protected override void OnCloseTweenFinish()
	{
		// Textures loaded under this UI's type name are dropped once the close tween ends.
		Singleton<TextureManager>.Inst.Drop(typeof(UI_StageStart_Deploy).ToString());
	}

	/// <summary>
	/// Refuses to start once 400 or more owned warriors have WarriorData entries; otherwise
	/// re-checks each valid warrior of the current team and combines that with the stored cost
	/// flag.
	/// </summary>
	public void Button_StartStage_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		int num = 0;
		for (short num2 = 0; num2 < (short)Singleton<GRole>.Inst.RoleData.Warriors.Length; num2 += 1)
		{
			if (GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[(int)num2].WarriorID))
			{
				num++;
			}
		}
		if (num >= 400)
		{
			MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60497u]);
		}
		else
		{
			bool flag = true;
			for (int i = 0; i < Singleton<GRole>.Inst.Deploys[(int)Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex.Length; i++)
			{
				if (GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[(int)Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex[i]))
				{
					TWarriorSaveData tWarriorSaveData = Singleton<GRole>.Inst.RoleData.Warriors[(int)Singleton<GRole>.Inst.Deploys[(int)Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex[i]];
					// Combined with AND across all valid slots, so any one warrior failing blocks
					// the start.
					flag &= GFunction.Check_Restriction(this.mDramaID, 0, tWarriorSaveData.WarriorID);
				}
			}
			if (!this.mCostConform || !flag)
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[73u]);
			}
			else
			{
				Singleton<GRole>.Inst.SendStartStage(this.mDramaID, this.mAssistInfo);
			}
		}
	}

	public void Button_Achievement_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (!Singleton<GRole>.Inst.Deploy_Check())
		{
			return;
		}
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageAchieveStart);
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageStart_Achievement>(new object[]
		{
			this.mDramaID,
			this.mAssistInfo
		});
	}

	public void Button_Next_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// Clamped to 0 through 4, so there are five teams; pressing Next on team 4 stays on 4.
		Singleton<GRole>.Inst.Deploy_LastIndex = (byte)Mathf.Clamp((int)(Singleton<GRole>.Inst.Deploy_LastIndex + 1), 0, 4);
		this.ItemController.UpdateTo(0, (int)Singleton<GRole>.Inst.Deploy_LastIndex);
	}

	public void Button_Prev_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// The byte is widened to int before subtracting, so on team 0 the result is -1 and the
		// clamp keeps it at 0.
		Singleton<GRole>.Inst.Deploy_LastIndex = (byte)Mathf.Clamp((int)(Singleton<GRole>.Inst.Deploy_LastIndex - 1), 0, 4);
		this.ItemController.UpdateTo(0, (int)Singleton<GRole>.Inst.Deploy_LastIndex);
	}

	/// <summary>
	/// Builds the four guide slots in slot order: the first warrior of team 0, then three fixed IDs
	/// at level 70.
	/// </summary>
	private List<TWarriorSaveData> HK_Guide_FakeDate()
	{
		List<TWarriorSaveData> list = new List<TWarriorSaveData>();
		list.Add(Singleton<GRole>.Inst.RoleData.Warriors[(int)Singleton<GRole>.Inst.Deploys[0].WarriorIndex[0]]);
		TWarriorSaveData tWarriorSaveData = new TWarriorSaveData();
		tWarriorSaveData.WarriorID = 998;
		tWarriorSaveData.LV = 70;
		list.Add(tWarriorSaveData);
		TWarriorSaveData tWarriorSaveData2 = new TWarriorSaveData();
		tWarriorSaveData2.WarriorID = 997;
		tWarriorSaveData2.LV = 70;
		list.Add(tWarriorSaveData2);
		TWarriorSaveData tWarriorSaveData3 = new TWarriorSaveData();
		tWarriorSaveData3.WarriorID = 999;
		tWarriorSaveData3.LV = 70;
		list.Add(tWarriorSaveData3);
		return list;
	}
}
