using UnityEngine;

/// <summary>
/// Skill kinds; the comments give each effect.
/// </summary>
public enum ESkill
{
	Passive,		//技能類型 - 被動
	Normal,			//技能類型 - 一般攻擊
	Restore,		//技能類型 - 回復
	Cheat,			//技能類型 - 特殊
	Shuffle,		//技能類型 - 色珠洗牌
	Escape,			//技能類型 - 逃跑
	NoTurnRound,	//技能類型 - 不換人直接下一輪
	BonusEXP,		//技能類型 - 戰鬥中額外增加EXP
	BonusMoney,		//技能類型 - 戰鬥中額外增加魔將選牌成本點數
	BonusAward,		//技能類型 - 戰鬥中額外增加可抽籤次數
	AddStatus,		//技能類型 - 新增狀態
	ComboAttack,    //技能類型 - 指定消磨色珠Combo結算(不計算其他Combo)
	ShuffleWeak,    //技能類型 - 色珠虛擬後重拍
	ClearAllStatus, //技能類型 - 清除所有雙方狀態(負面)
	AddAICastDelay,
};
/// <summary>
/// Targets on the friendly side use 0 to 4. Enemy is fixed at 11, so enemy targets run from 11 to
/// 14 and can be told apart by range.
/// </summary>
public enum ESkillTarget
{
	Self,				//自己
	Friendly,			//己方單體
	AllFriendly,		//己方全滅
	FriendlyRandom2,	//己方隨機2
	FriendlyRandom3,	//己方隨機3
	Enemy             = 11,	//對方單體
	AllEnemy,			//對方全滅
	EnemyRandom2,		//對方隨機2
	EnemyRandom3,		//對方隨機3
};
/// <summary>
/// Conditions a skill needs before it can be cast.
/// </summary>
public enum ESkillCondition
{
	None,				//無
	HPR_Current_LE,	//條件HP - 血量比
	HPR_Current_GT,	//條件HP - 血量比
	FP_Current_LE,			//條件FP - 點數
	FP_Current_GT,			//條件FP - 點數
	Status_EQ,			//條件狀態 - 等於狀態LV
	FriendlyWarrior_EQ,
	EnemyWarrior_EQ,
	HP_Current_GT,		//條件HP - 血量值(hotfix target = enemy)
};
/// <summary>
/// How a skill cost is measured: a fixed value, or based on the current or maximum amount.
/// </summary>
public enum ESkillCost
{
	Value,     
	Current,   
	Max,       
};
/// <summary>
/// How skill damage is worked out: normal, from current or maximum HP, or a fixed HP or FP value.
/// </summary>
public enum ESkillHurt
{
	Normal,    
	CurrentHP, 
	MaxHP,     
	ValueHP,   
	ValueFP,   
};
