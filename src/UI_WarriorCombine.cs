/*
 * Previews and requests the combining of a main warrior with chosen material warriors. OnOpenUI
 * takes the main warrior's bag index and the list of chosen indices. UpdateWarriorInfo then
 * computes the experience the materials would give, the resulting level and stat gains, the money
 * cost, and whether any material has three or more stars. Choosing materials opens UI_WarriorBag
 * in combine mode with this UI, and Button_Combine checks the cost, optionally asks for
 * confirmation and sends the combine message. PlaySuccessEffect then plays a result effect,
 * chained through PlayLevelUpEffect and EffectEnd, and refreshes the preview with the choice list
 * cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_WarriorCombine : UI_Base
{
	#region Prefab - Warrior/Effect
	
	public GameObject Warrior;
	public GameObject Effect;
	
	#endregion

	#region UIWarriorHead - WarriorHead
	
	public UIWarriorHead WarriorHead;
	
	#endregion
	
	#region UILabel - Character Info
	
	public UILabel Label_Hp;
	public UILabel Label_Hp_Add;
	public UILabel Label_Power;
	public UILabel Label_Power_Add;
	public UILabel Label_Restore;
	public UILabel Label_Restore_Add;
	public UILabel Label_Enhance;
	public UILabel Label_Max;
	
	#endregion
	
	#region UILabel - Info
	
	public UILabel Label_Exp_Title;
	public UILabel Label_Exp;
	public UILabel Label_Lv;
	public UILabel Label_Lv_Add;
	
	#endregion
	
	#region UIProgressBar
	
	public UIProgressBar ProgressBar_CombineExp;
	public UIProgressBar ProgressBar_NowExp;
	
	#endregion
	
	#region UILabel - Choose/Money
	
	public UILabel Label_GetExp;
	public UILabel Label_Money;
	
	#endregion
	
	#region UICombineWarriorHead - Choose
	
	/// <summary>
	/// Material slots. UpdateWarriorInfo fills one slot per chosen index and blanks the rest, so
	/// materials beyond the slot count are still counted in experience and cost but are not shown.
	/// </summary>
	public UIWarriorHead[] Warriors = new UIWarriorHead[5];
	
	#endregion
	
	#region UIButton - Combine
	
	public UIButton Button_Combine;
	public UISprite Sprite_Button_Combine;
	
	#endregion
	
	#region Variable
	
	/// <summary>
	/// Bag index of the main warrior, or -1 when none was passed.
	/// </summary>
	private short mBagIndex = -1;
	/// <summary>
	/// Bag indices of the material warriors. This is null when none were passed and after a
	/// successful combine.
	/// </summary>
	private List<short> mChooseList;
	/// <summary>
	/// Set in PlaySuccessEffect and consumed once by PlayLevelUpEffect.
	/// </summary>
	private bool mLevelUp;
	/// <summary>
	/// Level captured at the last refresh, used to detect a level-up after combining.
	/// </summary>
	private byte mOriginalLv;
	
	#endregion
	
	#region TweenAlpha
	
	public TweenAlpha[] AlphaTweener_Value;
	public TweenAlpha[] AlphaTweener_Add;
	
	#endregion
	
	#region TweenPosition
	
	public TweenPosition PositionTweener;
	
	#endregion
	
	protected override void OnLoadComplete()
	{
		PositionTweener.duration = 0.3f;
	}

	protected override void OnOpenUI( params object[] paramList )
	{
		// The first parameter must be a boxed short and the second a List<short>. Unboxing another
		// type, such as a boxed int, throws InvalidCastException.
		mBagIndex = (paramList.Length >= 1) ? (short)paramList[0] : (short)-1;
		mChooseList = (paramList.Length >= 2) ? (List<short>)paramList[1] : null;
		
		#region 清空前一個介面的手勢滑動
		UI_Previous up_UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>() as UI_Previous;
		if( up_UI != null )
		{	
			up_UI.Clear( typeof(UI_WarriorCombine).ToString() );
		}
		#endregion
		
		#region 角色背包屬性重置
		UI_WarriorBag wb_UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if( wb_UI != null )	{ wb_UI.ResetChoose = true; }
		#endregion
		
		// Passes true so the model is rebuilt for the newly passed index.
		UpdateWarriorInfo(true);
		base.OnOpenUI( paramList );
		
		PositionTweener.PlayForward();
	}
	
	private void UpdateWarriorInfo(bool updateModel)
	{
		// Reset on every refresh, and raised again only if a current material has three or more
		// stars.
		mWarning = false;
		
		#region 移除
		
		if( updateModel )
		{
			// Unity's Destroy takes effect at the end of the frame, so the children stay in place
			// during this loop and GetChild(i) reaches all of them.
			for (int i = 0; i < Warrior.transform.childCount; ++i)
				Destroy(Warrior.transform.GetChild(i).gameObject);
		}
		
		#endregion
		
		// With an invalid index or an unknown warrior ID, the method stops here after the old
		// model was removed. Every label, slot and the combine button then keep their previous
		// contents.
		if( !GFunction.Check_Role_WarriorIndex( mBagIndex ) ) { return; }
		if( !GData.WarriorData.ContainsKey( Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID ) ) { return; }
				
		TWarriorData mainWarriorData = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID];
		TWarriorFightData fightData = GFunction.Get_Warrior_FightData( Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID,
			Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV,
			Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV );
		
		if( updateModel )
			Singleton<WarriorMgr>.Inst.GetWarrior( mainWarriorData.LookID, new WarriorMgr.EndCallback( UpdateWarrior ), -1);
		
		mOriginalLv = fightData.LV;
		
		uint originalExp = Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].EXP;
		uint addExp = 0;
		
		if( mChooseList != null )
		{
			for( int i = 0; i < mChooseList.Count; ++i )
			{
				// Invalid or unknown material entries are skipped in the experience sum but still
				// count toward the money cost below.
				if( !GFunction.Check_Role_WarriorIndex( mChooseList[i] ) ) { continue; }
				if( !GData.WarriorData.ContainsKey( Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID ) ) { continue; }
				
				if( GData.WarriorData[ Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID ].Star >= 3 )
					mWarning = true;
				
				float _addExp = GFunction.Get_Warrior_Combine_Exp( Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID,
					Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LV );
				
				// A material of the same element gives a 1.5x bonus. For example, a material worth
				// 200 experience gives 300 to a main warrior of the same element and 200
				// otherwise, and each result is rounded before it is added.
				float _exprem = (GData.WarriorData[ Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID ].Element == GData.WarriorData[ Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID ].Element ) ? 1.5f : 1f;
				
				addExp += GFunction.RoundToUInt( _addExp * _exprem );
			}
		}
		
		// The level gain is the level reached by the combined total minus the stored level, never
		// below zero. For example, a stored level of 10 with a total that reaches level 12 gives
		// lv_add 2, so the preview fight data is built for level 12.
		int lv_add = Mathf.Max( 0, GFunction.Get_Warrior_Lv( Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID, originalExp + addExp ) - (int)Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV );
		TWarriorFightData combineFightData = GFunction.Get_Warrior_FightData( fightData.ID, (byte)((int)fightData.LV + lv_add), fightData.LimitLV );
		
		WarriorHead.Refresh( fightData.ID, fightData.LV, fightData.LimitLV, typeof(UI_WarriorCombine).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false );
		
		bool shine = false;
		
		#region Character Info
		uint hp = GFunction.Get_Warrior_HP( fightData );
		uint hp_add = GFunction.Get_Warrior_HP( combineFightData );
		Label_Hp.text = hp.ToString();
		Label_Hp_Add.text = "+" + (hp_add - hp).ToString();
		// shine becomes true when any of the three stats rises in the preview.
		shine = shine || ( hp_add - hp > 0 );
		
		uint power = GFunction.Get_Warrior_Power( fightData );
		uint power_add = GFunction.Get_Warrior_Power( combineFightData );
		Label_Power.text = power.ToString();
		Label_Power_Add.text = "+" + (power_add - power).ToString();
		shine = shine || ( power_add - power > 0 );
		
		uint restore = GFunction.Get_Warrior_Restore( fightData );
		uint restore_add = GFunction.Get_Warrior_Restore( combineFightData );
		Label_Restore.text = restore.ToString();
		Label_Restore_Add.text = "+" + (restore_add - restore).ToString();
		shine = shine || ( restore_add - restore > 0 );
		
		Label_Lv.text = "LV " + fightData.LV.ToString();
		// The preview level is capped at the warrior's MaxLV.
		Label_Lv_Add.text = "LV " + Mathf.Min( combineFightData.LV, mainWarriorData.MaxLV ).ToString();
		
		UpdateAlphaTweener( shine );
		#endregion
		
		#region Info
		Label_Enhance.text = fightData.LimitLV.ToString() + "/" + mainWarriorData.MaxLimitLV.ToString();
		
		if( fightData.LV < mainWarriorData.MaxLV )
		{
			// The requirement for the current level is clamped to at least 1, so the ratios below
			// never divide by zero. For example, a requirement of 500, a current value of 200 and
			// a gain of 400 give a combined bar of 1, a current bar of 0.4 and a label of 300.
			float _exp = Mathf.Max(1, GFunction.Get_Warrior_Exp( Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID, Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV ));
			ProgressBar_CombineExp.gameObject.SetActive( true );
			ProgressBar_CombineExp.value = Mathf.Min( 1, (float)(originalExp + addExp) / _exp );
			ProgressBar_NowExp.gameObject.SetActive( true );
			ProgressBar_NowExp.value = Mathf.Min( 1, (float)originalExp / _exp );
			Label_Exp_Title.gameObject.SetActive( true );
			Label_Exp.gameObject.SetActive( true );
			Label_Exp.text = Mathf.Max( 0, _exp - (float)originalExp ).ToString();
			Label_Max.gameObject.SetActive( false );
		}
		else
		{
			ProgressBar_CombineExp.gameObject.SetActive( false );
			ProgressBar_NowExp.gameObject.SetActive( false );
			Label_Exp_Title.gameObject.SetActive( false );
			Label_Exp.gameObject.SetActive( false );
			Label_Max.gameObject.SetActive( true );
		}
		#endregion
		
		#region Choose/Money
		Label_GetExp.text = addExp.ToString();
		
		// The cost is 100 per material per main warrior level, so level 12 with three materials
		// costs 3600. The label turns red when the cost exceeds the role's money.
		long combineMoney = 100 * fightData.LV * ((mChooseList != null) ? mChooseList.Count : 0);
		Label_Money.text = ( combineMoney > Singleton<GRole>.Inst.RoleData.Money ) ? GColor.FormatColor( GColor.Red, combineMoney.ToString() ) : GColor.FormatColor( GColor.White, combineMoney.ToString() );
		
		Singleton<TalkingDataSys>.Inst.WarrriorCombineMoney = (uint)combineMoney;
		#endregion
		
		#region Warriors
		for( int i=0; i<Warriors.Length; ++i )
		{
			// Slots beyond the list, or slots holding an out-of-range index, are refreshed with ID
			// 0 so they appear empty.
			if( mChooseList == null || i >= mChooseList.Count )
			{
				Warriors[i].Refresh( 0, 0, 0, typeof(UI_WarriorCombine).ToString(), false, false, false, false, false, EWarriorInfo.None, 0, false, false, false );				
			}
			else if( mChooseList[i] < 0 || mChooseList[i] >= Singleton<GRole>.Inst.RoleData.Warriors.Length )
			{
				Warriors[i].Refresh( 0, 0, 0, typeof(UI_WarriorCombine).ToString(), false, false, false, false, false, EWarriorInfo.None, 0, false, false, false );
			}
			else
			{
				Warriors[i].Refresh(
					Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID,
					Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LV, 
					Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LimitLV,
					typeof(UI_WarriorCombine).ToString(), false, false, false, false, false, EWarriorInfo.None, 0, false, false, false );
			}
		}
		#endregion
		
		// CheckCanCombine repeats the list, index and money checks.
		Button_Combine.isEnabled = CheckCanCombine();
	}
	private void UpdateWarrior( GameObject warrior, int index )
	{
		if (warrior == null)
			return;
		
		#region 檢查有無超過可參戰數量
		// Rechecked because the model arrives later, when mBagIndex is read again for the
		// evolution lookup below.
		if( !GFunction.Check_Role_WarriorIndex( mBagIndex ) ) return;
		if( !GData.WarriorData.ContainsKey( Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID ) ) return;
		#endregion
		
		// The loaded object is cloned, parented under the Warrior holder at its origin, and scaled
		// by 1.6.
		Transform warriorTransform = ((GameObject)Instantiate(warrior)).transform;
		warriorTransform.parent = Warrior.transform;
		warriorTransform.localPosition = Vector3.zero;
		warriorTransform.localScale = Vector3.one * 1.6f;
		
		RoleController rc = warriorTransform.GetComponent<RoleController>();
		
		rc.StageWalk = false;
		// Evolution is taken from the main warrior's static data.
		rc.Evolution = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID].Evolution;
	}
	
	private void UpdateAlphaTweener( bool shine )
	{
		if( AlphaTweener_Value != null )
		{
			for( int i=0; i<AlphaTweener_Value.Length; ++i )
			{
				// With a stat gain, the value tweeners target 0 and the gain tweeners target 1.
				// Without a gain the targets are reversed, so the gain labels target full
				// transparency.
				AlphaTweener_Value[i].to = shine ? 0f : 1f;
			}
		}
		
		if( AlphaTweener_Add != null )
		{
			for( int i=0; i<AlphaTweener_Add.Length; ++i )
			{
				AlphaTweener_Add[i].to = shine ? 1f : 0f;
			}
		}
	}
	
	protected override void OnOpenTweenFinish()
	{	
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorCombineOpen);
	}
	
	protected override bool OnCloseUI( params object[] paramList )
	{
		// Stops the effects started by PlaySuccessEffect and PlayLevelUpEffect so none of them
		// outlive the panel.
		PositionTweener.PlayReverse();
		
		// 角色合成特效移除
		EffectController.BreakEffect( "Effect_00036" );
		EffectController.BreakEffect( "Effect_00037" );
		EffectController.BreakEffect( "Effect_00038" );
		EffectController.BreakEffect( "Effect_00039" );
		
		return true;
	}
	
	protected override void OnCloseTweenFinish()
	{
		// Releases the textures registered under this UI's type name, which is the same key passed
		// to the warrior heads.
		Singleton<TextureManager>.Inst.Drop( typeof(UI_WarriorCombine).ToString() );
		
		for (int i = 0; i < Warrior.transform.childCount; ++i)
			Destroy(Warrior.transform.GetChild(i).gameObject);
		
		Singleton<WarriorMgr>.Inst.CheckUnload( false );
	}
	
	public void PlaySuccessEffect(byte kind)
	{
		// kind 1 and kind 2 select their own effects, and any other value uses the default. Each
		// effect calls PlayLevelUpEffect when it ends.
		switch( kind )
		{
		case 1: EffectController.PlayOnce( "Effect_00037", 10, Effect.transform, Vector3.zero, 1, new EffectEndCallback( PlayLevelUpEffect ) ); break;
		case 2: EffectController.PlayOnce( "Effect_00038", 10, Effect.transform, Vector3.zero, 1, new EffectEndCallback( PlayLevelUpEffect ) ); break;
		default: EffectController.PlayOnce( "Effect_00036", 10, Effect.transform, Vector3.zero, 1, new EffectEndCallback( PlayLevelUpEffect ) ); break;
		}
		
		// The list is dropped, so the following refresh shows empty slots, zero cost and a
		// disabled combine button.
		if( mChooseList != null ) { mChooseList.Clear(); mChooseList = null; }
		
		// Compares the level from the last refresh with the stored level now, so a level-up is
		// seen only if the role data was updated before this call.
		mLevelUp = GFunction.Check_Role_WarriorIndex( mBagIndex ) ? mOriginalLv < Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV : false;
		
		// Passes false to keep the current model instead of reloading it.
		UpdateWarriorInfo(false);
		Singleton<AudioMgr>.Inst.PlaySound( 10 );
	}
	
	public void PlayLevelUpEffect()
	{
		// Without a level-up the chain ends at once. Otherwise the flag is cleared first, so a
		// repeated call does not replay the effect.
		if( !mLevelUp )
		{
			EffectEnd();
			return;
		}
			
		mLevelUp = false;
		
		EffectController.PlayOnce( "Effect_00039", 10, Effect.transform, Vector3.zero, 1, new EffectEndCallback( EffectEnd ) );
	}
	
	public void EffectEnd()
	{
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorCombineDone);
	}
	
	#region Event Function
	
	public void WarriorHead_OnClick()
	{
		// An active Max label means the warrior is at its maximum level, so material selection is
		// blocked.
		if( Label_Max.gameObject.activeInHierarchy == true ) { return; }
		
		Singleton<AudioMgr>.Inst.PlaySound(19);
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagStart);
		
		UI_WarriorBag wb_UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if( wb_UI != null )
		{
			wb_UI.ResetView = true;
			wb_UI.ResetChoose = true;
		}
		
		// Opens the bag in combine mode, passing this UI, the main warrior's index, the value 5
		// and the current list.
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorBag>( EWarriorBag.Combine, this, mBagIndex, 5, mChooseList );
	}
	
	private bool CheckCanCombine()
	{
		// 是否有被消耗的
		if (mChooseList == null) return false;
		// A missing or empty selection cannot combine.
		if (mChooseList.Count == 0) return false;
		
		#region 檢查有無超過可參戰數量
		if( !GFunction.Check_Role_WarriorIndex( mBagIndex ) ) return false;
		if( !GData.WarriorData.ContainsKey( Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID ) ) return false;
		#endregion
		
		// 錢夠嗎
		if (100 * Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV * mChooseList.Count > Singleton<GRole>.Inst.RoleData.Money) return false;
		
		// This is reached only when there are materials, a valid main warrior and enough money for
		// 100 per material per level.
		return true;
	}
	
	/// <summary>
	/// Set by UpdateWarriorInfo when any chosen material has three or more stars.
	/// </summary>
	bool mWarning = false;
	
	public void Button_Combine_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		
		if (!CheckCanCombine())
			return;
		
		// Such materials trigger a confirmation box first. Otherwise the callback runs directly
		// with a True result.
		if( mWarning == true )
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>( Singleton<GString>.Inst[60264], string.Empty, Singleton<GString>.Inst[60265], Singleton<GString>.Inst[60009], Singleton<GString>.Inst[60010], string.Empty, new CheckBoxCallback( ChackCallback ) );
		else
			ChackCallback( ECheckBoxResult.True, null );
	}
	
	public void ChackCallback( ECheckBoxResult result, System.Object param )
	{
		// The close also runs on the direct call, where no box was opened.
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
		if( result != ECheckBoxResult.True ) return;
		
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorCombineAccept);
		
		// The payload is the main index as a short, the material count as a byte, and then each
		// material index as a short.
		PacketData packet = new PacketData();
		packet.Push( mBagIndex );
		packet.Push( (byte)mChooseList.Count );
		for (int i = 0; i < mChooseList.Count; ++i)
			packet.Push( mChooseList[i] );
		MonoSingleton<GProtocol>.Inst.SendMsg( 3, 1, packet, true );
	}
	
	public void Warrior_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);

		#region 檢查有無超過可參戰數量
		if( !GFunction.Check_Role_WarriorIndex( mBagIndex ) ) return;
		if( !GData.WarriorData.ContainsKey( Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID ) ) return;
		#endregion
		
		// Opens the info view with the fight data for the main warrior's current level and limit
		// level.
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(
			GFunction.Get_Warrior_FightData( Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID,
			Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV,
			Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV ),
			mBagIndex);
	}
	#endregion
}
