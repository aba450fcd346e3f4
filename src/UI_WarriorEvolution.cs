/*
 * Runs the warrior evolution panel for one warrior, chosen by the bag index passed when the panel
 * opens. It shows the warrior's current stats, a level-1 preview of the warrior it evolves into,
 * the silver cost, and up to five required warriors with how many usable copies the player owns.
 * UpdateWarriorInfo fills all labels and heads from GData and the role's warrior list. It also
 * asks WarriorMgr for a model, which arrives later through the UpdateWarrior callback. The static
 * CheckCanEvolution sets the button's enabled state and is checked again before the evolution
 * request is sent. mBagIndex is the state these methods share.
 */
using UnityEngine;

public class UI_WarriorEvolution : UI_Base
{
	/// <summary>
	/// Values 0 to 4 are used directly as indexes into UpgradeRequireAy, one per requirement head
	/// press handler.
	/// </summary>
	public enum eWarriorHead{
		One = 0,
		Two,
		Three,
		Four,
		Five
	}
	public GameObject Warrior;
	public GameObject Effect;
	public UIWarriorHead WarriorHead;
	public UILabel	Label_Hp;						// LabelHp
	public UILabel	Label_Power;        			// Label力量
	public UILabel	Label_Restore;        			// Label怒气回复
	public UILabel	Label_Enhance;					// Label提升字段
	public UIWarriorHead EvoWarriorHead;
	public UILabel	Label_EvoHp;        			// LabelHp
	public UILabel	Label_EvoPower;        			// Label力量
	public UILabel	Label_EvoRestore;        		// Label怒气回复
	public UILabel	Label_EvoEnhance;				// Label提升字段
	public UILabel	Label_Money;					// 升级所需银币
	/// <summary>
	/// Both arrays are read at indexes 0 to 4 in step with UpgradeRequireAy, so all five entries
	/// must be assigned in the inspector.
	/// </summary>
	public UIWarriorHead[] Warriors = new UIWarriorHead[5];//进化要求武将
	public UILabel[] Label_WarriorsHave = new UILabel[5];//玩家现有武将
	public UIButton Button_Evolution;
	public UISprite Sprite_Button_Evolution;
	
	/// <summary>
	/// Set to -1 when OnOpenUI receives no parameter; methods that read the role's warrior list
	/// pass it through Check_Role_WarriorIndex first.
	/// </summary>
	private short mBagIndex = -1;
	
	public TweenPosition PositionTweener;
	public GameObject Hint;
	public UILabel 	Label_HintName;
	public UILabel 	Label_HintStageLeft;
	public UILabel 	Label_HintStageRight;
	protected override void OnLoadComplete()
	{
		// This duration applies to both the slide-in on open and the PlayReverse on close.
		PositionTweener.duration = 0.3f;
	}
	protected override void OnOpenUI(params object[] paramList)
	{
		// The first parameter must be a boxed short; unboxing a boxed int straight to short throws
		// InvalidCastException.
		mBagIndex = (paramList.Length >= 1)? (short)paramList[0]:(short)-1;
		//更新武将信息
		UpdateWarriorInfo();

		Hint.SetActive(false);
		base.OnOpenUI(paramList);
		
		// Slides the panel in; OnCloseUI plays the same tween in reverse.
		PositionTweener.PlayForward();
	}
	
	//根据mBagIndex更新武将信息
	private void UpdateWarriorInfo()
	{
		//清空
		for(int i = 0; i < Warrior.transform.childCount; ++i)
		{
			// Unity's Destroy takes effect at the end of the frame, so childCount stays the same
			// during this loop and every child is visited.
			Destroy(Warrior.transform.GetChild(i).gameObject);
		}
		//验证
		if(!GFunction.Check_Role_WarriorIndex(mBagIndex))
			return;
		// Guards the dictionary lookup below, which would throw on an ID missing from the table.
		if(!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
			return;
		
		// 武将基础资料
		TWarriorData tWarriorData = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID];
		//武将战斗数据
		TWarriorFightData tWarriorFightData = GFunction.Get_Warrior_FightData(
		Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID, 
		Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV,
		Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV);
		
		//设置武将
		Singleton<WarriorMgr>.Inst.GetWarrior(tWarriorData.LookID, UpdateWarrior, -1);
		// The type name passed here is the same key given to TextureManager.Drop when the panel
		// finishes closing.
		WarriorHead.Refresh(
			tWarriorFightData.ID,
			tWarriorFightData.LV, 
			tWarriorFightData.LimitLV,
			this.GetType().ToString(),
			false, false, false, false, false,
			EWarriorInfo.Lv, 0, false, false, false);

		Label_Hp.text = GFunction.Get_Warrior_HP(tWarriorFightData).ToString();
		Label_Power.text = GFunction.Get_Warrior_Power(tWarriorFightData).ToString();
		Label_Restore.text = GFunction.Get_Warrior_Restore(tWarriorFightData).ToString();

		// Shows current limit level over the table maximum, e.g. LimitLV 3 with MaxLimitLV 5 gives
		// "3/5".
		Label_Enhance.text = tWarriorFightData.LimitLV.ToString() + "/" + tWarriorData.MaxLimitLV.ToString();
		
		// Red only when the cost exceeds the player's money. Cost 5000 with money 4000 is red, and
		// an equal amount is white. This matches the Money < UpgradeMoney test in
		// CheckCanEvolution.
		Label_Money.text = (tWarriorData.UpgradeMoney > Singleton<GRole>.Inst.RoleData.Money)?
			GColor.FormatColor(GColor.Red, tWarriorData.UpgradeMoney.ToString()):
			GColor.FormatColor(GColor.White, tWarriorData.UpgradeMoney.ToString());

		// Records the cost on TalkingDataSys.
		Singleton<TalkingDataSys>.Inst.WarrriorEvolutionMoney = tWarriorData.UpgradeMoney;


		// With no valid upgrade target, a TWarriorData(true) placeholder is used and fight data is
		// fetched with 65535, 0, 0, the same arguments used for empty requirement heads. Otherwise
		// the target is previewed at level 1 and keeps the current LimitLV.
		TWarriorData tTargetWarriorData = GData.WarriorData.ContainsKey(tWarriorData.UpgradeWarriorID)?
		GData.WarriorData[tWarriorData.UpgradeWarriorID]:
		new TWarriorData(true);// 武将基础资料
		//武将战斗数据
		TWarriorFightData tTargetWarriorFightData = GData.WarriorData.ContainsKey(tWarriorData.UpgradeWarriorID)?
		GFunction.Get_Warrior_FightData(
		tTargetWarriorData.ID, 
		1,
		tWarriorFightData.LimitLV):
		GFunction.Get_Warrior_FightData(65535, 0, 0);
		EvoWarriorHead.Refresh(
			tTargetWarriorFightData.ID,
			tTargetWarriorFightData.LV, 
			tTargetWarriorFightData.LimitLV,
			this.GetType().ToString(),
			false, false, false, false, false,
			EWarriorInfo.Lv, 0, false, false, false);
		
		
		// Each evolved-stat label falls back to "---" when the upgrade target ID is not in the
		// table.
		Label_EvoHp.text =  GData.WarriorData.ContainsKey(tWarriorData.UpgradeWarriorID)? 
			GFunction.Get_Warrior_HP(tTargetWarriorFightData).ToString():
			"---";
		Label_EvoPower.text =  GData.WarriorData.ContainsKey(tWarriorData.UpgradeWarriorID)? 
			GFunction.Get_Warrior_Power(tTargetWarriorFightData).ToString():
			"---";
		Label_EvoRestore.text = GData.WarriorData.ContainsKey(tWarriorData.UpgradeWarriorID)? 
			GFunction.Get_Warrior_Restore(tTargetWarriorFightData).ToString():
			"---";
		// Pairs the current warrior's LimitLV with the target's MaxLimitLV.
		Label_EvoEnhance.text = GData.WarriorData.ContainsKey(tWarriorData.UpgradeWarriorID)? 
			tWarriorFightData.LimitLV.ToString() + "/" + tTargetWarriorData.MaxLimitLV.ToString():
			"---";
		//进化要求武将
		for(int i = 0; i < 5; ++i)
		{
			// A requirement slot whose ID is not in the table shows an empty head and hides its
			// count label.
			if(!GData.WarriorData.ContainsKey(tWarriorData.UpgradeRequireAy[i].WarriorID))
			{
				Label_WarriorsHave[i].gameObject.SetActive(false);
				Warriors[i].Refresh(65535, 0, 0, 
					this.GetType().ToString(),
					false, false, false, false, false,
					EWarriorInfo.None, 0, false, false, false);
			}
			else{
				Label_WarriorsHave[i].gameObject.SetActive(true);
				Warriors[i].Refresh(
					tWarriorData.UpgradeRequireAy[i].WarriorID, 
					1,
					0,
					this.GetType().ToString(),
					false, false, false, false, false,
					EWarriorInfo.None, 0, false, false, false);
				
				// Counts owned copies of the required ID, skipping those flagged Disable and those
				// Warrior_IsUsing reports in use. The same loop appears in CheckCanEvolution, so
				// both must change together.
				int count = 0;
				for(short s=0; s< Singleton<GRole>.Inst.RoleData.Warriors.Length; ++s)
				{
					//判断id相同
					if(Singleton<GRole>.Inst.RoleData.Warriors[s].WarriorID != tWarriorData.UpgradeRequireAy[i].WarriorID )
						continue;
					//判断废弃位
					if(GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[s].StateFlag, EWarriorFlag.Disable))
						continue;
					//判断正在使用
					if(Singleton<GRole>.Inst.Warrior_IsUsing(s))
						continue;
					++ count;
				}
				Label_WarriorsHave[i].text = string.Format(
					Singleton<GString>.Inst[60263],
					count);
				
				// 变色
				Label_WarriorsHave[i].color = (count < tWarriorData.UpgradeRequireAy[i].Num) ? GColor.Red : GColor.Black;
			
			}
			
		}
		// Uses the same rules that Button_Evolution_OnClick checks again before sending.
		Button_Evolution.isEnabled = CheckCanEvolution(mBagIndex);

	}
	
	//设置武将属性
	private void UpdateWarrior(GameObject warrior , int index)
	{
		//验证
		if(!GFunction.Check_Role_WarriorIndex(mBagIndex))
			return;
		if(!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
			return;
		// Runs as the WarriorMgr.GetWarrior callback, so it repeats the index checks. It then
		// places a copy of the model under Warrior at the origin, scaled by 1.6.
		Transform t =(Instantiate(warrior) as GameObject).transform;
		t.parent = Warrior.transform;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one*1.6f;
		RoleController tRoleController = t.GetComponent<RoleController>();
		// Turns off stage walking and passes the table's Evolution value for the current warrior
		// to the controller.
		tRoleController.StageWalk = false;
		tRoleController.Evolution = GData.WarriorData[
			Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID].Evolution;	
	}
	protected override void OnOpenTweenFinish()
	{
		// Advances the guide once the panel has finished sliding in.
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEvolutionOpen);
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		PositionTweener.PlayReverse();
		// Stops the success effect if it is still playing while the panel closes.
		EffectController.BreakEffect("Effect_00040");
		return true;
	}
	
	protected override void OnCloseTweenFinish()
	{
		//释放贴图
		Singleton<TextureManager>.Inst.Drop(GetType().ToString());
		
		//清空
		for(int i = 0; i < Warrior.transform.childCount; ++i)
		{
			// Removes the displayed model before CheckUnload runs, using the deferred-destroy loop
			// from UpdateWarriorInfo.
			Destroy(Warrior.transform.GetChild(i).gameObject);
		}
		//清理武将
		Singleton<WarriorMgr>.Inst.CheckUnload(false);
			
	}
	public void PlaySuccessEffect(){
		// EffectEnd is passed as the end callback, so the completion guide step follows the
		// effect.
		EffectEndCallback EndCallback = new EffectEndCallback(EffectEnd);
		EffectController.PlayOnce("Effect_00040",10, Effect.transform , Vector3.zero,1.0f,EndCallback);

		// Refreshes from current role data so the panel shows the warrior as it now stands.
		UpdateWarriorInfo();
		Singleton<AudioMgr>.Inst.PlaySound(SoundId.PassSuccess);
	}
	public void EffectEnd(){
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEvolutionDone);
	}

	//验证进化需求
	public static bool CheckCanEvolution(short bagIndex)
	{
		//验证
		if(!GFunction.Check_Role_WarriorIndex(bagIndex))
			return false;
		// Any failed lookup or requirement returns false, so callers can use this as the button's
		// enabled state.
		if(!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[bagIndex].WarriorID))
			return false;
		
		// 武将基础资料
		TWarriorData tWarriorData =  GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[bagIndex].WarriorID];
		
		
		//判断银币够不够
		if(Singleton<GRole>.Inst.RoleData.Money < tWarriorData.UpgradeMoney)
		{
			// Money equal to the cost passes.
			return false;
		}
		//判断等级达到MaxLV
		if(Singleton<GRole>.Inst.RoleData.Warriors[bagIndex].LV < tWarriorData.MaxLV)
		{
			// Only a warrior at or above the table's MaxLV may evolve.
			return false;
		}

		//武将数量足够
		bool hasRequire = false;
		// The hasRequire test sits inside the loop. If slot 0's ID is not in the table, the method
		// returns false at i = 0. Once a valid slot has been seen, later missing slots are
		// skipped. For example, a valid slot 0 and empty slots 1 to 4 need only slot 0's count.
		for(int i = 0; i < 5; ++i)
		{
			//判断配置表是否存在该武将
			if(GData.WarriorData.ContainsKey(tWarriorData.UpgradeRequireAy[i].WarriorID))
			{
				hasRequire = true;
				int count = 0;
				for(short s=0; s< Singleton<GRole>.Inst.RoleData.Warriors.Length; ++s)
				{
					//判断id相同
					if(Singleton<GRole>.Inst.RoleData.Warriors[s].WarriorID != tWarriorData.UpgradeRequireAy[i].WarriorID )
						continue;
					//判断废弃位
					if(GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[s].StateFlag, EWarriorFlag.Disable))
						continue;
					//判断正在使用
					if(Singleton<GRole>.Inst.Warrior_IsUsing(s))
						continue;
					++ count;
				}
				if(count < tWarriorData.UpgradeRequireAy[i].Num)
				{
					return false;
				}
			}
			//第一个要求武将不存在则不能进化
			if(!hasRequire)
			{
				return false;
			}

		}
		return true;
	}

	/// <summary>
	/// Evolution is re-checked here because role data may have changed since the button was
	/// enabled.
	/// </summary>
	public void Button_Evolution_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(SoundId.Button_SpriteButtonClick);
		if(!CheckCanEvolution(mBagIndex))
			return;

		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEvolutionAccept);
		PacketData packetData = new PacketData();
		// The packet carries only the bag index; the server side works out the requirements.
		packetData.Push(mBagIndex);
		
		MonoSingleton<GProtocol>.Inst.SendMsg(
			3, 
			2, 
			packetData,
			true);
	}
	
	//warrior
	public void Warrior_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(SoundId.Button_SpriteButtonClick);
		Singleton<AudioMgr>.Inst.PlaySound(SoundId.Button_SpriteButtonClick);
		//验证
		if(!GFunction.Check_Role_WarriorIndex(mBagIndex))
			return;
		// Opens the info panel with the current warrior's real level and limit level.
		if(!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
			return;
		
		//进化前信息
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(
			GFunction.Get_Warrior_FightData(
				Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID,
				Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV,
				Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV)
			);
		
	}
	//EvoWarrior
	public void EvoWarrior_OnClick()
	{
		//验证
		if(!GFunction.Check_Role_WarriorIndex(mBagIndex))
			return;
		// Returns early when there is no upgrade target. Otherwise it opens info for the target at
		// level 1 with the current LimitLV, matching the preview head.
		if(!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
			return;
		//决定之后的武将
		if(!GData.WarriorData.ContainsKey( 
			GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID].UpgradeWarriorID))
			return;
		
		//进化后信息
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(
			GFunction.Get_Warrior_FightData(
			GData.WarriorData[
			Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID].UpgradeWarriorID,
			1,
			Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV));
	}
	
	
	/// <summary>
	/// Each of the five press handlers maps its head to the matching requirement slot.
	/// </summary>
	public void UIWarriorHead_1_OnPress()
	{
		UIWarriorHeadOnPress(eWarriorHead.One);
	}

	public void UIWarriorHead_2_OnPress()
	{
		UIWarriorHeadOnPress(eWarriorHead.Two);
	}

	public void UIWarriorHead_3_OnPress()
	{
		UIWarriorHeadOnPress(eWarriorHead.Three);
	}

	public void UIWarriorHead_4_OnPress()
	{
		UIWarriorHeadOnPress(eWarriorHead.Four);
	}

	public void UIWarriorHead_5_OnPress()
	{
		UIWarriorHeadOnPress(eWarriorHead.Five);
	}

	public void UIWarriorHeadOnPress(eWarriorHead warriorHead)
	{
		//验证
		if(!GFunction.Check_Role_WarriorIndex(mBagIndex))
			return;
		if(!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
			return;
		TWarriorData tWarriorData =  GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID];
		// A press on an empty requirement slot shows no hint.
		if(!GData.WarriorData.ContainsKey(tWarriorData.UpgradeRequireAy[(int)warriorHead].WarriorID))
			return;
		TWarriorData tTargetData = GData.WarriorData[tWarriorData.UpgradeRequireAy[(int)warriorHead].WarriorID];
		Label_HintName.text = Singleton<GString>.Inst[tTargetData.Name];
		// Both hint labels are rebuilt from empty on every press.
		Label_HintStageLeft.text = string.Empty;
		Label_HintStageRight.text = string.Empty;
		// Reading stops at the first 0 entry. Indexes 0 to 3 go to the left label and later ones
		// to the right. A newline comes before each entry except index 0 and the array's final
		// index.
		for(int i = 0; i < tTargetData.UpgradeRequireInfoAy.Length; ++i)
		{
			if(tTargetData.UpgradeRequireInfoAy[i] == 0)
				break;
			if((i+1) < tTargetData.UpgradeRequireInfoAy.Length && i != 0)
			{
				if(i < 4)
				{
					Label_HintStageLeft.text += "\n";
				}
				else{
					Label_HintStageRight.text += "\n";
				}
			}

			if(i < 4)
			{
				Label_HintStageLeft.text += Singleton<GString>.Inst[tTargetData.UpgradeRequireInfoAy[i]];
			}
			else{
				Label_HintStageRight.text += Singleton<GString>.Inst[tTargetData.UpgradeRequireInfoAy[i]];
			}
		}

		
		//打开Hint
		Hint.SetActive(true);
	}

	public void UIWarriorHead_Release()
	{
		// Hides the hint on release; OnOpenUI also hides it.
		Hint.SetActive(false);
	}
}
