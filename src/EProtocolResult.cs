/*
 * Result codes for protocol replies. Success is 0 and every member after it is an error, so any
 * nonzero value means failure. All values are implicit, so inserting or reordering a member shifts
 * every later code.
 */
using UnityEngine;
public enum EProtocolResult
{
	/// <summary>
	/// Success comes first and takes the value 0, which is also what a default EProtocolResult
	/// holds.
	/// </summary>
	Success,
	
	ERR_Fail,
	ERR_Money,
	ERR_Cash,
	ERR_Energy,
	ERR_FriendCoin,
	ERR_PvPCoin,
	ERR_WarriorSpace,
	ERR_FriendSapce,
	ERR_WarriorID,
	ERR_WarriorIndex,
	ERR_WarriorEvolution,
	ERR_WarriorLimitLV,
	ERR_WarriorLock,
	ERR_WarriorInDeploy,
	ERR_NoHaveWarrior,
	ERR_NoLeader,
	ERR_WarriorLv,
	ERR_Cost,
	ERR_StageID,
	ERR_DramaID,
	ERR_DeployIndex,
	ERR_Deploy,
	ERR_Flag,
	
	/// <summary>
	/// The numbering has no gap at the blank line: ERR_Flag is 23 and ERR_InBattle is 24, and the
	/// last member, Err_PvPBattle, is 67.
	/// </summary>
	ERR_InBattle,
	ERR_Energy_Full,
	ERR_Warrior_Full,
	ERR_Friend_Full,
	ERR_Friend_ManID,
	ERR_Friend_AlreadyFriend,
	ERR_Friend_AlreadyInvite,
	ERR_Friend_SelfFriendFull,
	ERR_Friend_OtherFriendFull,
	ERR_Friend_SelfInviteFull,
	ERR_Friend_OtherInviteFull,
	ERR_HaveNation,
	ERR_Nation,
	ERR_Update,
	ERR_Friend_AlreadyBeInvite,
	ERR_Friend_ApplySelf,
	ERR_PvPTicket,
	ERR_Gift_FriendOverGetLimit,
	ERR_Gift_MeOverGiveLimit,
	ERR_Gift_Null,
	ERR_Login_Wait,
	ERR_Login_HaveAccount,
	ERR_Login_RegistFirst,
	ERR_Login_IllegalName,
	ERR_Login_AlreadyCreate,
	ERR_Login_AlreadyCreate2,
	ERR_Login_RegistFirst2,
	ERR_Illegal_Account,
	ERR_SystemBusy,
	ERR_Maintenance,
	ERR_StageNotOpen,
	ERR_PvPNotOpen,
	ERR_PeopleFull,
	ERR_PassWordErr,
	ERR_FBAlreadyBound,
	ERR_FBAlreadyBoundOtherID,
	ERR_FBnotLogin,
	ERR_LockAccount,
	ERR_EnergerFull,
	ERR_CardError,
	ERR_HaveSaved,
	ERR_CardErrMiss,
	ERR_Submittal,
	Err_PvPBattle,
	
};
