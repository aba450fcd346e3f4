/*
 * Plays the end-of-stage results as a timed sequence that FixedUpdate drives through EShowState.
 * First the PKP, money, cash and experience counters tick up from zero. Then the role experience
 * bar refills from its pre-stage value, gained warriors are revealed one by one, and the deployed
 * warriors' experience bars fill last. OnOpenUI reads the rewards from its parameters, rewinds
 * every shown value to its pre-reward amount and sets the state to PKP. Level-up effects report
 * back through ShowLevelUpEnd, which releases the warrior reveal, and mask clicks do nothing until
 * the state reaches End.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UI_StageEnd : UI_Base
{
	public UIPanel Panel;
	public UILabel Label_Stage_Name;
	/// <summary>
	/// Five award slots: a placeholder sprite shows each gained warrior's star rank until the
	/// reveal swaps it for the head at the same index.
	/// </summary>
	public UISprite[] Sprite_Award_Warrior = new UISprite[5];
	public UIWarriorHead[] WarriorHead_Award_Warrior = new UIWarriorHead[5];
	public UILabel Label_Award_PKP_Value;
	public UILabel Label_Award_Money_Value;
	public UILabel Label_Award_Cash_Value;
	public UILabel Label_Award_EXP_Value;
	public UILabel Label_LV_Value;
	public UILabel Label_EXP_Value;
	public UIProgressBar ProgressBar_EXP;
	public UISprite Sprite_Cost;
	public UILabel Label_Cost_Now;
	public UILabel Label_Cost_New;
	public UISprite Sprite_Energy;
	public UILabel Label_Energy_Now;
	public UILabel Label_Energy_New;
	/// <summary>
	/// Four deployed-warrior slots, indexed like the current deploy's WarriorIndex; the
	/// mShowWarrior arrays below hold each slot's animated level and experience bounds.
	/// </summary>
	public UIWarriorHead[] WarriorHead__Warrior_EXP = new UIWarriorHead[4];
	public UIProgressBar[] Sprite_Warrior_EXP = new UIProgressBar[4];
	public UILabel[] Label_EXP_Add = new UILabel[4];
	/// <summary>
	/// mLevelUpCount is how many deployed slots must finish filling; mLevelUpIndex counts those
	/// that have, and WarriorExp ends when the two are equal.
	/// </summary>
	int mLevelUpIndex = 0;
	int mLevelUpCount = 0;
	byte[] mShowWarriorLv = new byte[4];
	uint[] mShowWarriorExp = new uint[4];
	uint[] mShowWarriorMaxExp = new uint[4];
	uint[] mShowWarriorNextMaxExp = new uint[4];
	/// <summary>
	/// Set per slot in OnOpenUI and cleared once that slot's shown experience catches up, so each
	/// slot adds to mLevelUpIndex only once.
	/// </summary>
	bool[] LevelUpdate = new bool[4];
	public GameObject Clear;
	public UISprite Sprite_Clear;
	public GameObject FirstTime;
	public UISprite Sprite_FirstTime;
	public GameObject LevelUp;
	
	#region 展示状态
	enum EShowState
	{
		None = 0,
		PKP,
		Money,
		Cash,
		Exp,
		RoleExp,
		OpenWarrior,
		OpenWarriorInfo,
		ShowWarriorInfo,
		WarriorExp,
		End
	}
	#endregion
	
	EShowState mState = EShowState.None;		// 状态
	
	ushort mDramaID;		// 剧情ID
	TPlayerInfo mAssistInfo;		// 协助对象
	byte mGetPKP;		// 获得好友度
	byte mShowPKP;		// 显示好友度
	uint mGetMoney;		// 获得铜钱
	uint mShowMoney;		// 显示铜钱
	uint mGetCash;		// 获得绑定资金
	uint mShowCash;		// 显示绑定资金
	uint mGetExp;		// 获得经验
	uint mShowExp;		// 显示经验
	/// <summary>
	/// Divisor for every per-tick increment: a target of 1000 adds 50 per FixedUpdate and takes 20
	/// ticks; a target of 7 gives 7/20 = 0, which Mathf.Max raises to 1, so it takes 7 ticks.
	/// </summary>
	int mShowStep = 20;		// 展示步进
	
	ushort mShowRoleLv;		// 展示等级
	uint mShowRoleExp;		// 展示玩家经验值
	uint mShowRoleMaxExp;		// 展示玩家经验上限
	uint mShowRoleNextMaxExp;		// 展示玩家下一等级经验上限
	
	/// <summary>
	/// Compared against DateTime.Now, so the reveal delays are wall-clock time rather than tick
	/// counts.
	/// </summary>
	DateTime mNextWarriorTime;		// 开启武将等待时间
	/// <summary>
	/// Index into both mGetWarrior and the five award slots.
	/// </summary>
	int mOpenedIndex = 0;		// 开启的武将序号
	List<ushort> mGetWarrior;		// 获得的武将
	List<ushort> mGetAchieve;		// 达成的剧情成就
	
	/// <summary>
	/// True from a level-up until its effect's end callback runs; OpenWarrior waits on it.
	/// </summary>
	bool mLevelEffectPlaying = false;		// 升级特效播放状态
	
	#region 逐渐赋值
	/// <summary>
	/// Advances at most one state per fixed tick. Each counter state moves its shown value toward
	/// the target and switches to the next state on the tick after it arrives, so a zero reward
	/// costs only one tick.
	/// </summary>
	void FixedUpdate ()
	{
		switch (mState)
		{
		#region 好友度
		case EShowState.PKP:
			{
				if (mShowPKP < mGetPKP)
				{
					// The helper is given 0 and the target as bounds; the step comes from integer
					// division of the target.
					mShowPKP = GFunction.RoundToByte(mShowPKP + Mathf.Max(1, mGetPKP / mShowStep), 0, mGetPKP);
					Label_Award_PKP_Value.text = mShowPKP.ToString();
				}
				else
					mState = EShowState.Money;
			}
			break;
		#endregion
		#region 铜钱
		case EShowState.Money:
			{
				if (mShowMoney < mGetMoney)
				{
					mShowMoney = GFunction.RoundToUInt(mShowMoney + Mathf.Max(1, mGetMoney / mShowStep), 0, mGetMoney);
					Label_Award_Money_Value.text = mShowMoney.ToString();
				}
				else
					mState = EShowState.Cash;
			}
			break;
		#endregion
		#region 绑定资金
		case EShowState.Cash:
			{
				if (mShowCash < mGetCash)
				{
					mShowCash = GFunction.RoundToUInt(mShowCash + Mathf.Max(1, mGetCash / mShowStep), 0, mGetCash);
					Label_Award_Cash_Value.text = mShowCash.ToString();
				}
				else
					mState = EShowState.Exp;
			}
			break;
		#endregion
		#region 经验值
		case EShowState.Exp:
			{
				if (mShowExp < mGetExp)
				{
					mShowExp = GFunction.RoundToUInt(mShowExp + Mathf.Max(1, mGetExp / mShowStep), 0, mGetExp);
					Label_Award_EXP_Value.text = mShowExp.ToString();
				}
				else
				{
					mState = EShowState.RoleExp;
					Singleton<AudioMgr>.Inst.PlaySound(13);
				}
			}
			break;
		#endregion
		#region 玩家经验值
		case EShowState.RoleExp:
			{
				// Steps toward the role's current saved experience with the same step size as the
				// experience counter, starting from the rewound value set in OnOpenUI.
				if (mShowRoleExp < Singleton<GRole>.Inst.RoleData.Exp)
				{
					mShowRoleExp = GFunction.RoundToUInt(mShowRoleExp + Mathf.Max(1, mGetExp / mShowStep), 0, Singleton<GRole>.Inst.RoleData.Exp);
					// Crossing the next threshold recomputes the level and both bounds from the
					// total, so one step that skips several levels still lands on the right level.
					if (mShowRoleExp >= mShowRoleNextMaxExp)
					{
						mShowRoleLv = GFunction.Get_Role_Lv(mShowRoleExp);
						mShowRoleMaxExp = GFunction.Get_Role_Exp(mShowRoleLv);
						mShowRoleNextMaxExp = GFunction.Get_Role_NextExp(mShowRoleLv);
						
						Label_LV_Value.text = mShowRoleLv.ToString();
						mLevelEffectPlaying = true;
						EffectEndCallback endCallback = new EffectEndCallback(ShowLevelUpEnd);
						EffectController.PlayOnce("Effect_00088", 10, LevelUp.transform, Vector3.zero, 1f, endCallback);
					}
					
					Label_EXP_Value.text = Mathf.Max(mShowRoleExp - mShowRoleMaxExp, 0).ToString();
					// Fraction within the current level: with bounds 100 and 300 and 150 shown,
					// (150-100)/200 = 0.25. The denominator is at least 1, so equal bounds never
					// divide by zero.
					ProgressBar_EXP.value = Mathf.Max(mShowRoleExp - mShowRoleMaxExp, 0) / Mathf.Max(mShowRoleNextMaxExp - mShowRoleMaxExp, 1f);
				}
				else
				{
					mState = EShowState.OpenWarrior;
					// Set to now, so the first reveal can run on the next tick once no level
					// effect is playing.
					mNextWarriorTime = DateTime.Now;
				}
			}
			break;
		#endregion
		#region 武将开启
		case EShowState.OpenWarrior:
			{
				if (!mLevelEffectPlaying && mNextWarriorTime < DateTime.Now)
				{
					// Only five award slots exist, so warriors past the fifth in the list are
					// never revealed.
					if (mOpenedIndex >= 5)
					{
						mState = EShowState.WarriorExp;
						return;
					}
					
					if (mOpenedIndex >= mGetWarrior.Count)
					{
						mState = EShowState.WarriorExp;
						return;
					}
					
					bool bFirstWarrior = false;		// 是否是首次获得此武将
					// A warrior counts as first-time only when its index is valid, its ID has data
					// and bit 3 of its StateFlag is set.
					if (GFunction.Check_Role_WarriorIndex(mGetWarrior[mOpenedIndex]) && GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mGetWarrior[mOpenedIndex]].WarriorID) &&
						GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[mGetWarrior[mOpenedIndex]].StateFlag, 3))
					{
						bFirstWarrior = true;
					}
					
					Singleton<AudioMgr>.Inst.PlaySound(26);
					
					Sprite_Award_Warrior[mOpenedIndex].gameObject.SetActive(false);
					WarriorHead_Award_Warrior[mOpenedIndex].gameObject.SetActive(true);
					
					EffectController.PlayOnce("Effect_00059", 10, WarriorHead_Award_Warrior[mOpenedIndex].transform, Vector3.zero, 1f, null);
					
					// A first-time warrior keeps mOpenedIndex, so OpenWarriorInfo can show its
					// details after 0.5 s; otherwise the next slot opens after 1 s.
					if (bFirstWarrior)
					{
						mState = EShowState.OpenWarriorInfo;
						mNextWarriorTime = DateTime.Now.AddSeconds(0.5f);
					}
					else
					{
						mNextWarriorTime = DateTime.Now.AddSeconds(1.0f);
						mOpenedIndex++;
					}
				}
			}
			break;
		case EShowState.OpenWarriorInfo:
			{
				if (mNextWarriorTime < DateTime.Now)
				{
					if (mOpenedIndex >= 5)
					{
						mState = EShowState.WarriorExp;
						return;
					}
					
					if (mOpenedIndex >= mGetWarrior.Count)
					{
						mState = EShowState.WarriorExp;
						return;
					}
					
					// Opens the detail window with the revealed head's FightData; while it is up
					// this panel is nearly transparent and running effects are stopped.
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(WarriorHead_Award_Warrior[mOpenedIndex].FightData, (short)-1, true);
					Panel.alpha = 0.0001f;
					EffectController.BreakEffect(string.Empty);
					Sprite_Clear.gameObject.SetActive(true);
					Sprite_FirstTime.gameObject.SetActive(true);
					mState = EShowState.ShowWarriorInfo;
					mNextWarriorTime = DateTime.Now.AddSeconds(1.0f);
					// Advanced here rather than in OpenWarrior because the first-time path skips
					// that increment.
					mOpenedIndex++;
				}
			}
			break;
		case EShowState.ShowWarriorInfo:
			{
				if (mNextWarriorTime < DateTime.Now)
				{
					// Waits at least 1 s and then until the detail window is closed, before
					// restoring full alpha and resuming reveals after 0.5 s.
					if (!MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorInfo>())
					{
						Panel.alpha = 1.0f;
						mState = EShowState.OpenWarrior;
						mNextWarriorTime = DateTime.Now.AddSeconds(0.5f);
					}
				}
			}
			break;
		#endregion
		#region 玩家部署武将经验值
		case EShowState.WarriorExp:
			{
				// Checked before this tick's updates, so End comes one tick after the last slot
				// finishes; with no deployed warriors mLevelUpCount is 0 and End comes at once.
				if (mLevelUpIndex >= mLevelUpCount)
				{
					mState = EShowState.End;
				}
				for (int i = 0; i < 4; i++)
				{
					WarriorLevelUpdate(i);
				}
			}
			break;
		#endregion
		}
	}
	#endregion
	
	/// <summary>
	/// Experience each deployed warrior gained, set in OnOpenUI; it drives the "+n" labels, the
	/// rewind and the per-tick step.
	/// </summary>
	uint addGetExp;
	
	/// <summary>
	/// 刷新武将经验
	/// </summary>
	void WarriorLevelUpdate(int i)
	{
		// Reads the slot from the last used deploy, the same one OnOpenUI set up; empty or invalid
		// slots are skipped.
		byte deployIndex = Singleton<GRole>.Inst.Deploy_LastIndex;
		short warriorIndex = Singleton<GRole>.Inst.Deploys[deployIndex].WarriorIndex[i];
		if (!GFunction.Check_Role_WarriorIndex(warriorIndex)) return;
		
		TWarriorSaveData item = Singleton<GRole>.Inst.RoleData.Warriors[warriorIndex];
		ushort warriorID = item.WarriorID;
		TWarriorData data = GData.WarriorData[warriorID];
		
		if (mShowWarriorExp[i] < item.EXP)
		{
			Label_EXP_Add[i].gameObject.SetActive(true);
			mShowWarriorExp[i] = GFunction.RoundToUInt(mShowWarriorExp[i] + Mathf.Max(1, addGetExp / mShowStep), 0, item.EXP);
			// On crossing a threshold the level and bounds are recomputed from the total; a
			// warrior's lower bound is the previous level's value, unlike the role's.
			if (mShowWarriorExp[i] >= mShowWarriorNextMaxExp[i])
			{
				mShowWarriorLv[i] = (byte)GFunction.Get_Warrior_Lv(warriorID, mShowWarriorExp[i]);
				mShowWarriorMaxExp[i] = GFunction.Get_Warrior_Exp(warriorID, (byte)(mShowWarriorLv[i]-1));
				mShowWarriorNextMaxExp[i] = GFunction.Get_Warrior_Exp(warriorID, mShowWarriorLv[i]);
				
				byte limitLV = item.LimitLV;
				
				WarriorHead__Warrior_EXP[i].Refresh(warriorID, mShowWarriorLv[i], limitLV, typeof(UI_StageEnd).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
				EffectEndCallback endCallback = new EffectEndCallback(ShowLevelUpEnd);
				EffectController.PlayOnce("Effect_00089", 10, WarriorHead__Warrior_EXP[i].transform, Vector3.zero, 1f, endCallback);
			}
			
			float warriorPercent = Mathf.Max(mShowWarriorExp[i] - mShowWarriorMaxExp[i], 0) / Mathf.Max(mShowWarriorNextMaxExp[i] - mShowWarriorMaxExp[i], 1f);
			// A warrior at or above a positive MaxLV shows a full bar; a MaxLV of 0 applies no
			// cap.
			Sprite_Warrior_EXP[i].value = data.MaxLV > 0 && mShowWarriorLv[i] >= data.MaxLV ?  1f : warriorPercent;
		}
		else if (LevelUpdate[i])
		{
			// Runs on the first tick after catching up and counts this slot once toward the
			// WarriorExp exit.
			mLevelUpIndex++;
			LevelUpdate[i] = false;
		}
	}
	
	#region 显示界面
	/// <summary>
	/// paramList order: drama ID (ushort), assist info, first-time flag (bool), PKP (byte), money,
	/// cash and experience (uint), gained warrior indexes, achieved achievements
	/// (List&lt;ushort&gt;). Missing trailing entries fall back to zero, false, empty or null.
	/// Unboxing needs exactly these types, so a boxed int in place of a ushort throws.
	/// </summary>
	protected override void OnOpenUI(params object[] paramList)
	{
		mState = EShowState.PKP;
		mLevelEffectPlaying = false;
		
		mDramaID = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
		Label_Stage_Name.text = GData.DramaData.ContainsKey(mDramaID) ? Singleton<GString>.Inst[GData.DramaData[mDramaID].NameStringID] : string.Empty;
		mAssistInfo = paramList.Length >= 2 ? (TPlayerInfo)paramList[1] : null;
		FirstTime.gameObject.SetActive(paramList.Length >= 3 ? (bool)paramList[2] : false);
		mGetPKP = paramList.Length >= 4 ? (byte)paramList[3] : (byte)0;
		mShowPKP = 0;
		Label_Award_PKP_Value.text = mShowPKP.ToString();
		mGetMoney = paramList.Length >= 5 ? (uint)paramList[4] : 0;
		mShowMoney = 0;
		Label_Award_Money_Value.text = mShowMoney.ToString();
		mGetCash = paramList.Length >= 6 ? (uint)paramList[5] : 0;
		mShowCash = 0;
		Label_Award_Cash_Value.text = mShowCash.ToString();
		mGetExp = paramList.Length >= 7 ? (uint)paramList[6] : 0;
		mShowExp = 0;
		Label_Award_EXP_Value.text = mShowExp.ToString();
		// Rewinds to the experience held before this stage so the bar can refill; the level and
		// bounds are derived from that value.
		mShowRoleExp = Singleton<GRole>.Inst.RoleData.Exp - mGetExp;
		
		mShowRoleLv = GFunction.Get_Role_Lv(mShowRoleExp);
		mShowRoleMaxExp = GFunction.Get_Role_Exp(mShowRoleLv);
		mShowRoleNextMaxExp = GFunction.Get_Role_NextExp(mShowRoleLv);
		
		Label_LV_Value.text = mShowRoleLv.ToString();
		Label_EXP_Value.text = Mathf.Max(mShowRoleExp - mShowRoleMaxExp, 0).ToString();
		ProgressBar_EXP.value = Mathf.Max(mShowRoleExp - mShowRoleMaxExp, 0) / Mathf.Max(mShowRoleNextMaxExp - mShowRoleMaxExp, 1f);
		// The cost and energy rows show old and new caps only when the pre-reward level is below
		// the current level.
		bool bLevelUp = mShowRoleLv < Singleton<GRole>.Inst.RoleData.Level;
		Sprite_Cost.gameObject.SetActive(bLevelUp);
		Label_Cost_Now.text = GFunction.Get_Role_MaxCost(mShowRoleLv).ToString();
		Label_Cost_New.text = bLevelUp ? GFunction.Get_Role_MaxCost(Singleton<GRole>.Inst.RoleData.Level).ToString() : string.Empty;
		Sprite_Energy.gameObject.SetActive(bLevelUp);
		Label_Energy_Now.text = GFunction.Get_Role_MaxEN(mShowRoleLv).ToString();
		Label_Energy_New.text = bLevelUp ? GFunction.Get_Role_MaxEN(Singleton<GRole>.Inst.RoleData.Level).ToString() : string.Empty;
		
		
		mOpenedIndex = 0;
		mGetWarrior = paramList.Length >= 8 ? (List<ushort>)paramList[7] : new List<ushort>();
		// Every slot is hidden first, then filled only if it has a list entry, a valid warrior
		// index and warrior data. Heads are refreshed now but stay hidden until OpenWarrior
		// reveals them.
		for (int i = 0; i < 5; i++)
		{
			Sprite_Award_Warrior[i].gameObject.SetActive(false);
			Sprite_Award_Warrior[i].spriteName = string.Empty;
			WarriorHead_Award_Warrior[i].gameObject.SetActive(false);
			if (i >= mGetWarrior.Count) continue;
			if (!GFunction.Check_Role_WarriorIndex(mGetWarrior[i])) continue;
			if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mGetWarrior[i]].WarriorID)) continue;
				
			Sprite_Award_Warrior[i].gameObject.SetActive(true);
			Sprite_Award_Warrior[i].spriteName = GFunction.Get_AwardWarrior_Sprite(GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mGetWarrior[i]].WarriorID].Star);
			WarriorHead_Award_Warrior[i].Refresh(
				Singleton<GRole>.Inst.RoleData.Warriors[mGetWarrior[i]].WarriorID,
				Singleton<GRole>.Inst.RoleData.Warriors[mGetWarrior[i]].LV,
				Singleton<GRole>.Inst.RoleData.Warriors[mGetWarrior[i]].LimitLV,
				typeof(UI_StageEnd).ToString(),
				false, false, false, false, false );
		}
		
		bool haveStoreSpend = Singleton<TalkingDataSys>.Inst.PassStageSpendMoney != 0;
		// A nonzero stage spend cuts the warrior experience to 70% and truncates it: 100 becomes
		// 70.
		addGetExp = haveStoreSpend ? (uint)(GData.DramaData[mDramaID].GetWarriorExp * 0.7f) : GData.DramaData[mDramaID].GetWarriorExp;
		mLevelUpIndex = 0;
		mLevelUpCount = 0;
		byte deployIndex = Singleton<GRole>.Inst.Deploy_LastIndex;
		for (int i = 0; i < 4; i++)
		{
			WarriorHead__Warrior_EXP[i].gameObject.SetActive(false);
			Sprite_Warrior_EXP[i].gameObject.SetActive(false);
			Label_EXP_Add[i].text = "+"+addGetExp;
			Label_EXP_Add[i].gameObject.SetActive(false);
			
			if (GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[deployIndex].WarriorIndex[i]))
			{
				WarriorHead__Warrior_EXP[i].gameObject.SetActive(true);
				Sprite_Warrior_EXP[i].gameObject.SetActive(true);
				
				short warriorIndex = Singleton<GRole>.Inst.Deploys[deployIndex].WarriorIndex[i];
				TWarriorSaveData item = Singleton<GRole>.Inst.RoleData.Warriors[warriorIndex];
				ushort warriorID = item.WarriorID;
				TWarriorData data = GData.WarriorData[warriorID];
				
				// Rewound by the gained amount but not below zero: EXP 50 with 70 gained starts at
				// 0.
				mShowWarriorExp[i] = item.EXP - Math.Min(addGetExp, item.EXP);
				mShowWarriorLv[i] = (byte)GFunction.Get_Warrior_Lv(warriorID, mShowWarriorExp[i]);
				// Level minus one is clamped at 0 before the byte cast.
				mShowWarriorMaxExp[i] = GFunction.Get_Warrior_Exp(warriorID, (byte)Mathf.Max(mShowWarriorLv[i] - 1, 0));
				mShowWarriorNextMaxExp[i] = GFunction.Get_Warrior_Exp(warriorID, mShowWarriorLv[i]);
				
				byte limitLV = item.LimitLV;
				
				WarriorHead__Warrior_EXP[i].Refresh(warriorID, mShowWarriorLv[i], limitLV, typeof(UI_StageEnd).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
				float warriorPercent = Mathf.Max(mShowWarriorExp[i] - mShowWarriorMaxExp[i], 0) / Mathf.Max(mShowWarriorNextMaxExp[i] - mShowWarriorMaxExp[i], 1f);
				Sprite_Warrior_EXP[i].value = data.MaxLV > 0 && mShowWarriorLv[i] >= data.MaxLV ?  1f : warriorPercent;
				
				// Only slots with a valid warrior count toward the WarriorExp exit.
				mLevelUpCount++;
				LevelUpdate[i] = true;
			}
		}
		
		mGetAchieve = paramList.Length >= 9 ? (List<ushort>)paramList[8] : null;

		Sprite_Clear.gameObject.SetActive(false);
		Sprite_FirstTime.gameObject.SetActive(false);
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageEndOpen);
		
		base.OnOpenUI(paramList);
		
		EffectController.PlayOnce("Effect_00057", 10, Clear.transform, Vector3.zero, 1f, null);
		// activeInHierarchy also depends on the parents, so the first-time message needs the whole
		// hierarchy to be active.
		if (FirstTime.activeInHierarchy)
		{
			MonoSingleton<UIMgr>.Inst.AddCenterMsg(string.Format(Singleton<GString>.Inst[60017], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.DramaComplete)));
			EffectController.PlayOnce("Effect_00056", 10, FirstTime.transform, Vector3.zero, 1f, null);
		}
	}
	
	protected override bool OnCloseUI(params object[] paramList)
	{
		Singleton<TextureManager>.Inst.Drop(typeof(UI_StageEnd).ToString());
		EffectController.BreakEffect(string.Empty);
		return base.OnCloseUI(paramList);
	}
	#endregion
	
	public void Sprite_Mask_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		
		// The click sound always plays, but nothing else happens until the sequence reaches End.
		if (mState != EShowState.End) return;

		if (mGetAchieve != null && mGetAchieve.Count > 0)
		{
			// The achievement screen opens before this one closes and receives the same drama ID
			// and assist info.
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageAchieve>(mDramaID, mAssistInfo, mGetAchieve);
		}
		
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageEnd>();
	}
	
	/// <summary>
	/// End callback for both the role and the warrior level-up effects.
	/// </summary>
	void ShowLevelUpEnd()
	{
		mLevelEffectPlaying = false;
	}
}
