/*
 * Shared game enums and delegates: background screens, load kinds and states, disconnect causes,
 * award, money-use and role-data kinds, and login, mail, drama, draw, expedition, achievement,
 * restriction and store kinds. Every enum uses implicit values from zero, so an unassigned field
 * holds its first member, which for many of them is None.
 */
using UnityEngine;
using System.Security.Cryptography;

public enum EBackground
{
                                    None,
                                    Login,
                                    CreateRole,
                                    Normal,
                                    LoginAward,
                                    WarriorBag,
                                    WarriorInfo,
                                    BuyWarrior,
                                    Url,
                                    WarriorExpedition,
};
public enum ELoadType
{
	Resource,
	Asset,
};
public enum ELoadState
{
	/// <summary>
	/// New is zero, so a default ELoadState reads as New.
	/// </summary>
	New,
	Loading,
	Ok,
};
public enum EDisconnectCause
{
    /// <summary>
    /// DC_LoginFail is zero, so a default-initialized cause reads as a login failure.
    /// </summary>
    DC_LoginFail,           //登入失敗
    DC_ReLogin,             //被踢下線
    DC_Logout,              //玩家登出
    DC_Disconnect,          //斷線
    DC_Maintain,            //伺服器維護
    DC_GMKick,              //GM踢人
    DC_Ban,                 //您已被禁止登入
    DC_Version,             //您的版本過舊
    DC_AttackServer,        //伺服器遭受攻擊
    DC_DoubleLogin,         //您的帳號目前正在使用中。
    DC_AFKPlayer,           //您已經閒置太久
    DC_DataVersion,         //您的資料由於伺服器更新已超過還原時間
};
/// <summary>
/// PacketData is passed by ref, so any change a handler makes to the parameter, including
/// reassigning it, reaches the caller's variable.
/// </summary>
public delegate void ProtocolProc(ref PacketData data);

public enum EAward
{
    None,
    Warrior,
    Money,
    FightPoint,
    HealthPoint,
    PvPTicket,
    Dice,
    Enemy,
    FriendCoin,
    Cash,
    PvPCoin,
    Energy,
    WarriorSpace,
    FriendSpace,
    AwardData,
};
public enum EMoney
{
    None,
    StageContinue,
    Power,
    WarriorSpace,
    FriendSpace,
    CashBuyWarrior,
    FriendPointBuyWarrior,
    PvPRefresh,
    BuyWarriorGiveSoul,
    UseFriendGivePoint,
    UseStrangerGivePoint,
    DramaComplete,
    /// <summary>
    /// The three login award entries hold adjacent values: 12, 13 and 14.
    /// </summary>
    LoginAward_Day,
    LoginAward_50Day,
    LoginAward_100Day,
    RemoteDice,
    SPLottery,
    /// <summary>
    /// Ten-time variants sit apart from their single forms: CashBuyWarrior is 5 and
    /// CashBuyWarrior_10Time is 17.
    /// </summary>
    CashBuyWarrior_10Time,
    SPLottery_10Time,
    DragonLottery,
    DragonLottery_10Time,
    WarriorExpedition_OneHour,
};
public enum ERoleData
{
    None,
    /// <summary>
    /// Values run in declaration order, from Name at 1 to Store_Preferential at 31.
    /// </summary>
    Name,
    Exp,
    Lv,
    Money,
    Cash,
    Energy,
    EnergyRestoreTime,
    ForeverFlag,
    Warrior_AllowNumber,
    Friend_Coin,
    Friend_AllowNumber,
    PKTicket,
    PvP_Nation,
    PvP_Score,
    PvP_WinCount,
    PvP_LoseCount,
    PvP_Coin,
    PvP_Rank,
    StageFreeRemoteDice,
    Friend_LotteryCount,
    Cash_LotteryCount,
    Warrior_Get4StarCount,
    Warrior_Get5StarCount,
    Warrior_Get6StarCount,
    Warrior_LimitUpCount,
    Warrior_ExpCount,
    Warrior_EvolutionCount,
    PvPWinCount,
    PvP_CoinExchangeCount,
    FB_Binding,
    Store_Preferential,
};
public enum ELoginKind
{
    Rigister,
    Account,
    Facebook,
};
public enum EMailKind
{
    Reparation,
    LoginAward,
    PVPAward,
    RankAward,
    Money,
    CB,
    Event,
    Preferential,
};
public enum EDramaGroup
{
    Main,
    Event,
    Tech,
    PvP,
};
public enum EDrawImageKind
{
    None,
    Cash,
    FriendPoint,
    WarriorSoul,
    SPLottery,
    DragonLottery,
};
public enum EExpeditionKind
{
    None,
    City,
    Township,
    Village,
};
public enum EAchievementCondition
{
    None,
    Stage_Clear,
    Stage_NoEnemy,
    /// <summary>
    /// Most conditions come in GT/LE pairs with adjacent values; for example, Stage_Step_GT is 3
    /// and Stage_Step_LE is 4.
    /// </summary>
    Stage_Step_GT,
    Stage_Step_LE,
    Stage_Kill_GT,
    Stage_Kill_LE,
    HP_Percent_GT,
    HP_Percent_LE,
    HP_Value_GT,
    HP_Value_LE,
    MaxHP_Value_LE,
    Element_Leader_EQ,
    Element_Warrior_EQ,
    Element_Team_EQ,
    Element_Team_NA,
    Money_GT,
    Boss_Round_GT,
    Boss_Round_LE,
    Star_Leader_LE,
    Star_Team_LE,
    Battle_Skill_GT,
    Battle_Skill_LE,
    Cost_Team_GT,
    Cost_Team_LE,
};
public enum ERestrictionsKind
{
    None,
    Cost,
    Start,
    Element,
    Career,
    Symbol,
    LimitedCareer,
    LimitedWarrior,
};
public enum EStoreAvtive
{
    None,
    Once,
    LimitedTime,
};
public enum EStoreCard
{
    /// <summary>
    /// Number is zero, so it is the card kind that a default value holds.
    /// </summary>
    Number,
    YuLong,
    MyCard,
    NineCard,
};
public delegate void StoreBuyCashCallback();
