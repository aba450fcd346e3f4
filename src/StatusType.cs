using UnityEngine;
using System;

/// <summary>
/// Who a status affects or clears; the comments give each target.
/// </summary>
public enum EStatusTarget
{
	Target,			//命中目標
	Self,			//施術者
	ClearTarget,	//消除對象(命中目標)
	ClearSelf,		//消除對象(施術者)
	Team,			//自身隊伍
	Enemy,			//敵方隊伍
	EnemyTeam,		//敵方兩人隊伍
	SelfTeamRandomlyOne	// 自身的隨機一人
};
/// <summary>
/// Status effect kinds.
/// </summary>
public enum EStatus
{
	Attribute,		//屬性增減
	ChangeElement,	//屬性變化
	HurtHP,			//血量減少
	CureHP,			//血量恢復
	CounterAttack,	//反間接
	HurtAttack,		//反直接
	StealHP,		//吸血
	StealFP, 		//偷色珠
	Shield, 		//護盾
	Radicular,		//封印(護盾上持續的技能)
	Seal,			//封印(此角色敵人)
	StatusImmune,   //免疫(此持續角色免疫所有負面與護盾)
	AddStatus,      //持續狀態(替換成另一個指定狀態)
	Rebound,       //反彈
	TransformShield,   //傷害值加護盾值
	AICastDelayImmune,
};
/// <summary>
/// When a status takes effect.
/// </summary>
public enum EStatusActiveTiming
{
	Always,         //永遠
	OnTurnRound,    //回合結束
	OnHurt,         //受到攻擊
	OnDead,         //陣亡
	OnAttack,       //(我方)對敵方攻擊
	OnBattleEnd,    //戰鬥結束
    OnAdd,          //狀態附加(附加的時候)
    OnAddHP,        //狀態附加(血)
    OnDecHP,        //狀態附加(血)
    OnAddFP,        //狀態附加(色珠)
    OnDecFP,        //狀態附加(色珠)
    OnAttackCombo,  //攻擊連擊數 
};
/// <summary>
/// A status ends after a number of rounds or after a number of triggers.
/// </summary>
public enum EStatusClearTiming
{
	AfterRounds,	//時限
	AfterTrigTimes,	//計次
};
/// <summary>
/// Add kinds run from 1 to 15. Dec_MaxHP is fixed at 51, so each Dec kind equals its Add kind plus
/// 50, e.g. Add_Power 3 gives Dec_Power 53. Keep both lists in the same order.
/// </summary>
public enum EAttribute
{
	None,
	Add_MaxHP,
	Add_MaxHP_Rate,
	Add_Power,
	Add_Power_Rate,
	Add_Restore,
	Add_Restore_Rate,
	Add_Defense,
	Add_Defense_Rate,
	Add_ComboHurt_Rate,
	Add_ComboCure_Rate,
	Add_FastAttack_Rate,
	Add_DoubleAttack_Rate,
	Add_Critical_Rate,
	Add_Dodge_Rate,
	Add_CostDownFP,
	Dec_MaxHP          = 51,
	Dec_MaxHP_Rate,
	Dec_Power,
	Dec_Power_Rate,
	Dec_Restore,
	Dec_Restore_Rate,
	Dec_Defense,
	Dec_Defense_Rate,
	Dec_ComboHurt_Rate,
	Dec_ComboCure_Rate,
	Dec_FastAttack_Rate,
	Dec_DoubleAttack_Rate,
	Dec_Critical_Rate,
	Dec_Dodge_Rate,
	Dec_CostDownFP,
};
