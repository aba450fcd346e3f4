/*
 * Dispatches server messages to handlers and sends requests, linking ClientSocket to the role
 * data, store and UI singletons. Init gives ClientSocket CommandProc as its callback and fills a
 * 256-by-256 table of handlers keyed by message and sub number. CommandProc closes the matching
 * waiting mask, then runs the handler or logs the missing pair. Each handler reads PacketData
 * fields in wire order, updates GRole or StoreSys, and mostly refreshes panels only when they are
 * visible. SendMsg queues requests, and Send connects, logs in once per connection and drains the
 * queue only after the login reply sets mLogined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using WelbeTec.PacketHandler;
using UnityEngine;

public class GProtocol : MonoSingleton<GProtocol>
{
	/// <summary>
	/// Set to true by Protocol_001_254 and read by Protocol_001_253, which opens the login award
	/// panel only while it is true; no code in this class sets it back to false.
	/// </summary>
	public bool LogingAwardChange;
	/// <summary>
	/// Send clears this at the start of each attempt that gets past the network check, and sets it
	/// to true only when mClientSocket.Connect fails.
	/// </summary>
	public bool SeverRepair;
	/// <summary>
	/// Held from SendLogin until a failed login reply or ClearLoginData empties it. Send builds a
	/// login packet only while both this and mPassword are non-empty.
	/// </summary>
	private string mAccount = string.Empty;
	/// <summary>
	/// True once the login packet for the current connection has been accepted by the socket. Send
	/// resets it whenever the socket is unavailable or disconnected, so every new connection logs
	/// in again.
	/// </summary>
	private bool mLoginSended;
	/// <summary>
	/// Set to true only by a successful Protocol_001_001 reply. While it is false, Send keeps
	/// queued messages waiting and retries every three seconds.
	/// </summary>
	private bool mLogined;
	/// <summary>
	/// Pushed into the login packet as a single byte, so its enum value is what the server sees.
	/// </summary>
	private ELoginKind mLoginKind;
	private string mPassword = string.Empty;
	private ClientSocket mClientSocket;
	/// <summary>
	/// Outgoing messages waiting to be sent. A message stays at the head until the socket accepts
	/// it, so a failed send is retried in the same order; RestartGame empties it.
	/// </summary>
	private Queue<TNetMsg> mMessageQueue = new Queue<TNetMsg>();
	/// <summary>
	/// Indexed as [MsgNo, SubNo]; the 256 entries per axis cover every byte value. A null entry
	/// means no handler, which CommandProc logs as a warning.
	/// </summary>
	private ProtocolProc[, ] mProtocolProc = new ProtocolProc[256, 256];
	
	
	/// <summary>
	/// Handles the login reply. On success the wire order is: result byte, store account string,
	/// one more string, a newborn byte, then, only for an existing role (newborn 0), a DBID byte
	/// and TRoleData. Setting mLogined here is what lets Send start draining queued messages.
	/// </summary>
	private void Protocol_001_001(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				mLogined = true;
				Singleton<GRole>.Inst.GameSetting.StoreAccount = data.GetString();
				// The value is dropped, but the read must stay: it advances the packet past this
				// string so the newborn byte that follows is read from the right position.
				data.GetString();
				// A login kind of zero is replaced with Account; any other kind is kept. Example:
				// SendLogin stored kind 0, so Account is what gets written into GameSetting below.
				mLoginKind = (int)mLoginKind == 0 ? ELoginKind.Account : mLoginKind;
				byte isNewBorn = data.GetByte();
				if (isNewBorn == 0)
				{
					// These reads happen only for an existing role; for a new role the packet ends
					// after the newborn byte, so the flag must be checked before reading further.
					Singleton<GRole>.Inst.DBID = data.GetByte();
					Singleton<GRole>.Inst.RoleData = data.GetType<TRoleData>(true);
					Singleton<GRole>.Inst.UpdateDeploys();
					Singleton<GRole>.Inst.Energy_Requested = false;
					Singleton<GRole>.Inst.ResetGuideStep();
				}
				// When none of the three login screens is showing, for example when Send logs in
				// again after a reconnect, the method stops here: role data has been refreshed,
				// but no screen changes and GameSetting is not written.
				if (MonoSingleton<UIMgr>.Inst.Visible<UI_Welcome>() == false &&
				    MonoSingleton<UIMgr>.Inst.Visible<UI_Login>() == false &&
				    MonoSingleton<UIMgr>.Inst.Visible<UI_CreateRole>() == false)
				{
					return;
				}
				if (isNewBorn == 0)
				{
					// Resets the drama group panel to its main tab before UI_Main opens, so an
					// existing role lands on the main story list.
					var m_uidramagroup = MonoSingleton<UIMgr>.Inst.GetUI<UI_DramaGroup>() as UI_DramaGroup;
					if (m_uidramagroup != null)
					{
						m_uidramagroup.currentKind = EDramaGroup.Main;
					}
					
					Singleton<GCMSys>.Inst.InitGCMSys();
					MonoSingleton<UIMgr>.Inst.CloseUI<UI_CreateRole>();
					MonoSingleton<UIMgr>.Inst.CloseUI<UI_Welcome>();
					MonoSingleton<UIMgr>.Inst.CloseUI<UI_Login>();
					// The argument array carries the background kind and the type name of
					// UI_DramaGroup, which UI_Main receives when it opens.
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_Main>(new object[] { EBackground.Normal, typeof(UI_DramaGroup).ToString() });
				}
				else
				{
					MonoSingleton<UIMgr>.Inst.CloseUI<UI_Welcome>();
					MonoSingleton<UIMgr>.Inst.CloseUI<UI_Login>();
					// A new role is sent to role creation. The check stops the create-role panel
					// from being opened again while it, or the story panel, is already showing.
					if (MonoSingleton<UIMgr>.Inst.Visible<UI_CreateRole>() == false &&
					    MonoSingleton<UIMgr>.Inst.Visible<UI_Story>() == false)
					{
						MonoSingleton<UIMgr>.Inst.OpenUI<UI_CreateRole>();
					}
				}
				break;
			}
			default:
				// On failure the credentials are emptied and the kind reset to Rigister. Because
				// Send logs in only with a non-empty account and password, the rejected
				// credentials are not sent again automatically.
				mAccount = string.Empty;
				mPassword = string.Empty;
				mLoginKind = ELoginKind.Rigister;
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
		// Only reached on failure, or on success from a login screen. Keeps whatever
		// credentials are current (the password for this run only); after a failure they are empty.
		Singleton<GRole>.Inst.GameSetting.Account = mAccount;
		Singleton<GRole>.Inst.GameSetting.PassWord = mPassword;
		Singleton<GRole>.Inst.GameSetting.LoginKind = mLoginKind;
		if (processResult == EProtocolResult.Success)
		{
			Singleton<TalkingDataSys>.Inst.InitRole();
		}
	}
	
	/// <summary>
	/// Generic acknowledgement: success needs no client action, and any other result is shown
	/// through AddErrorMsg.
	/// </summary>
	private void Protocol_001_002(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Server disconnect notice. RestartGame runs before the cause byte is read, so the session,
	/// queue, credentials and UI are torn down whatever the cause. Only DC_Version, DC_DoubleLogin
	/// and DC_DataVersion add a notice through RMS; the other listed causes and unlisted values do
	/// nothing more.
	/// </summary>
	private void Protocol_001_003(ref PacketData data)
	{
		RestartGame();
		var disconnectCause = (EDisconnectCause)data.GetByte();
		switch (disconnectCause)
		{
			case EDisconnectCause.DC_LoginFail:
				break;
			case EDisconnectCause.DC_ReLogin:
				break;
			case EDisconnectCause.DC_Logout:
				break;
			case EDisconnectCause.DC_Disconnect:
				break;
			case EDisconnectCause.DC_Maintain:
				break;
			case EDisconnectCause.DC_GMKick:
				break;
			case EDisconnectCause.DC_Ban:
				break;
			case EDisconnectCause.DC_Version:
				Singleton<RMS>.Inst.GameVersionError();
				break;
			case EDisconnectCause.DC_AttackServer:
				break;
			case EDisconnectCause.DC_DoubleLogin:
				Singleton<RMS>.Inst.DoubleLogin();
				break;
			case EDisconnectCause.DC_AFKPlayer:
				break;
			case EDisconnectCause.DC_DataVersion:
				Singleton<RMS>.Inst.DataVersionError();
				break;
		}
	}
	
	/// <summary>
	/// On success shows the fixed center message from the string table; otherwise shows the error
	/// for the result code.
	/// </summary>
	private void Protocol_001_004(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60356]);
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Stores the server time as a double in TimeSys, then refreshes the draw hint on a visible
	/// UI_Main and the notification schedule.
	/// </summary>
	private void Protocol_001_006(ref PacketData data)
	{
		Singleton<TimeSys>.Inst.ServerTime = data.GetDouble();
		
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateDrawHint();
		}
		Singleton<NotificationsSys>.Inst.UpdateNotificationTime();
	}
	
	/// <summary>
	/// Only a guide state of 0xFF is applied; any other value returns without changing the guide
	/// step. When it is applied, the guide overlay is closed and the drama group panel is opened if
	/// it is not already visible.
	/// </summary>
	private void Protocol_001_007(ref PacketData data)
	{
		var guideState = data.GetByte();
		if (guideState != 0xFF)
		{
			return;
		}
		Singleton<GRole>.Inst.GuideStep = guideState;
		
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_Guide>();
		if (!MonoSingleton<UIMgr>.Inst.Visible<UI_DramaGroup>())
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>();
		}
	}
	
	/// <summary>
	/// On success clears and closes the edit box that held the input; on failure the box stays open
	/// with its text so the user can correct it.
	/// </summary>
	private void Protocol_001_008(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var mUiEditBox = MonoSingleton<UIMgr>.Inst.GetUI<UI_EditBox>() as UI_EditBox;
				if (mUiEditBox != null)
				{
					mUiEditBox.ClearInput();
				}
				MonoSingleton<UIMgr>.Inst.CloseUI<UI_EditBox>();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Stores the PvP push setting from a single bool and redraws the settings panel if it is
	/// visible.
	/// </summary>
	private void Protocol_001_010(ref PacketData data)
	{
		Singleton<GRole>.Inst.GameSetting.EnablePvPPush = data.GetBool();
		
		var mUiSetting = MonoSingleton<UIMgr>.Inst.GetUI<UI_Setting>() as UI_Setting;
		if (mUiSetting != null && mUiSetting.Visible)
		{
			mUiSetting.UpdateSetting();
		}
	}
	
	/// <summary>
	/// Reward claim reply. The target reward panel is looked up once before the switch and used in
	/// every branch, and every branch ends in UIRewardUpDate so the reward hints on UI_Main and
	/// UI_Other are refreshed whatever the result.
	/// </summary>
	private void Protocol_001_013(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		var mUItarget = MonoSingleton<UIMgr>.Inst.GetUI<UI_TargetReward>() as UI_TargetReward;
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60451]);
				if (mUItarget != null)
				{
					mUItarget.RewardSuccess(true);
				}
				// Re-sorts and redraws the panel using its current sort setting after a successful
				// claim.
				mUItarget.JudgeSortStage(mUItarget.mSort);
				mUItarget.UpdateUI();
				break;
			}
			case EProtocolResult.ERR_Flag:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60479]);
				if (mUItarget != null)
				{
					mUItarget.RewardSuccess(false);
				}
				break;
			}
			// A full warrior space gets the error message plus the store prompt for expanding
			// space, and the claim is marked as failed on the panel.
			case EProtocolResult.ERR_WarriorSpace:
			{
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				Singleton<StoreSys>.Inst.OpenWarriorSpaceFullCheckBox();
				if (mUItarget != null)
				{
					mUItarget.RewardSuccess(false);
				}
				break;
			}
			default:
			{
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				if (mUItarget != null)
				{
					mUItarget.RewardSuccess(false);
				}
				break;
			}
		}
		UIRewardUpDate();
	}
	
	/// <summary>
	/// Name check reply for role creation: on success the create-role panel is told through
	/// LegitimateName that the name was accepted; on failure the error for the result code is
	/// shown.
	/// </summary>
	private void Protocol_001_015(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		var mUiCreateRole = MonoSingleton<UIMgr>.Inst.GetUI<UI_CreateRole>() as UI_CreateRole;
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				mUiCreateRole.LegitimateName();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Shows a center message taken from the string table by the uint id in the packet; an id of
	/// zero shows nothing.
	/// </summary>
	private void Protocol_001_250(ref PacketData data)
	{
		var kind = data.GetUInt();
		if (kind == 0)
		{
			return;
		}
		MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[kind]);
	}
	
	/// <summary>
	/// Reads exactly nine TLoginAwardInfo records into slots 0 to 8 of RoleData.LoginAward, so that
	/// array must hold at least nine entries.
	/// </summary>
	private void Protocol_001_251(ref PacketData data)
	{
		for (var i = 0; i < 9; i++)
		{
			var awardData = data.GetType<TLoginAwardInfo>();
			Singleton<GRole>.Inst.RoleData.LoginAward[i] = awardData;
		}
	}
	
	/// <summary>
	/// Drops the current connection, then registers the address string and ushort port from the
	/// packet with the socket's server list. The next Send finds the socket disconnected, calls
	/// Connect and logs in again because mLoginSended is reset there.
	/// </summary>
	private void Protocol_001_252(ref PacketData data)
	{
		mClientSocket.Disconnect();
		var ip = data.GetString();
		var port = data.GetUShort();
		mClientSocket.AddDataToSeverList(ip, port);
	}
	
	/// <summary>
	/// On success stores today's login award byte, reports it to TalkingDataSys, and opens the
	/// award panel only when LogingAwardChange is set and neither the stage nor the battle panel is
	/// visible.
	/// </summary>
	private void Protocol_001_253(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				Singleton<StoreSys>.Inst.TodayLoginAward = data.GetByte();
				Singleton<TalkingDataSys>.Inst.GetLoginAward((byte)Singleton<StoreSys>.Inst.TodayLoginAward);
				if (LogingAwardChange &&
				    MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>().Visible == false &&
				    MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>().Visible == false)
				{
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_LoginAward>();
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	/// <summary>
	/// Replaces RoleData.ForeverFlag with the byte array in the packet, marks the login award as
	/// not yet taken, increments LoginCount, sets LogingAwardChange so a later Protocol_001_253 may
	/// open the award panel, and empties HaveSendGiftList.
	/// </summary>
	private void Protocol_001_254(ref PacketData data)
	{
		var forverFlag = new byte[2000];
		forverFlag = data.GetType<byte[]>(true);
		Singleton<GRole>.Inst.RoleData.ForeverFlag = forverFlag;
		Singleton<GRole>.Inst.RoleData.IsGetLoginAward = false;
		Singleton<GRole>.Inst.RoleData.LoginCount++;
		LogingAwardChange = true;
		Singleton<GRole>.Inst.HaveSendGiftList.Clear();
		// Only a visible soul exchange panel is redrawn.
		if (MonoSingleton<UIMgr>.Inst.GetUI<UI_SoulExchange>().Visible == true)
		{
			var mUiSoulExchange = MonoSingleton<UIMgr>.Inst.GetUI<UI_SoulExchange>() as UI_SoulExchange;
			mUiSoulExchange.UpdateUI();
		}
	}
	
	/// <summary>
	/// Updates one role field per message: a kind byte, then one value whose type depends on the
	/// kind. An unlisted kind reads nothing more and refreshes nothing. The flags record which
	/// panels need refreshing so each refresh runs at most once after the switch.
	/// </summary>
	private void Protocol_001_255(ref PacketData data)
	{
		var updateStore = false;
		var updateWarriorSpace = false;
		var updateReward = false;
		var updatePvPRank = false;
		var updatePrivilege = false;
		
		var kind = (ERoleData)data.GetByte();
		switch (kind)
		{
			case ERoleData.Name:
				Singleton<GRole>.Inst.RoleData.Name = data.GetString();
				updateStore = true;
				break;
			case ERoleData.Exp:
				Singleton<GRole>.Inst.RoleData.Exp = data.GetUInt();
				updateStore = true;
				break;
			// Besides storing the energy, redraws a visible drama panel and reschedules
			// notifications.
			case ERoleData.Energy:
				Singleton<GRole>.Inst.RoleData.Energy = data.GetUShort();
				updateStore = true;
				var stage = MonoSingleton<UIMgr>.Inst.GetUI<UI_Drama>() as UI_Drama;
				if (stage != null && stage.Visible)
				{
					stage.UpdateEnergy();
				}
				Singleton<NotificationsSys>.Inst.UpdateNotificationTime();
				break;
			case ERoleData.EnergyRestoreTime:
				double energyRestoreTime = data.GetDouble();
				// The server time is converted to ticks by GFunction.Get_DateTime_Tick and 360
				// seconds are added. Example: a decoded time of 12:00:00 gives a next restore time
				// of 12:06:00. Energy_Requested is cleared at the same time.
				Singleton<GRole>.Inst.Energy_NextRestoreTime =
					new System.DateTime(GFunction.Get_DateTime_Tick(energyRestoreTime)).AddSeconds(360);
				Singleton<GRole>.Inst.Energy_Requested = false;
				updateStore = true;
				break;
			case ERoleData.ForeverFlag:
				// The flag index is read before the bool, matching the wire order; the bool then
				// sets or clears that entry of ForeverFlag through GFunction.Set_ByteFlag, and the
				// index is passed to TalkingDataSys for its achievement check.
				ushort foreverFlagIndex = data.GetUShort();
				GFunction.Set_ByteFlag(ref Singleton<GRole>.Inst.RoleData.ForeverFlag, foreverFlagIndex, data.GetBool());
				Singleton<TalkingDataSys>.Inst.CheckAchievement(foreverFlagIndex);
				break;
			case ERoleData.Warrior_AllowNumber:
				Singleton<GRole>.Inst.RoleData.Warrior_AllowNumber = data.GetUShort();
				break;
			case ERoleData.Cash:
				Singleton<GRole>.Inst.RoleData.Cash = data.GetUInt();
				// A cash update ends a pending save-point purchase: the pending flag is cleared
				// and the waiting panel closed. HaveGetSavePoint is latched to true on the first
				// cash update and never cleared here.
				if (Singleton<StoreSys>.Inst.HaveSavePointSucess)
				{
					Singleton<StoreSys>.Inst.HaveSavePointSucess = false;
					MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>();
				}
				if (!Singleton<StoreSys>.Inst.HaveGetSavePoint)
				{
					Singleton<StoreSys>.Inst.HaveGetSavePoint = true;
				}
				updateStore = true;
				break;
			// A level change refreshes both the main info and the target reward hints, and tells
			// TalkingDataSys to record the new level.
			case ERoleData.Lv:
				Singleton<GRole>.Inst.RoleData.Level = data.GetUShort();
				Singleton<TalkingDataSys>.Inst.SetLv();
				updateStore = true;
				updateReward = true;
				break;
			case ERoleData.Money:
				Singleton<GRole>.Inst.RoleData.Money = data.GetUInt();
				updateStore = true;
				updateReward = true;
				break;
			case ERoleData.Friend_Coin:
				Singleton<GRole>.Inst.RoleData.Friend_Coin = data.GetUShort();
				updateStore = true;
				updateWarriorSpace = true;
				break;
			case ERoleData.Friend_AllowNumber:
				Singleton<GRole>.Inst.RoleData.Friend_AllowNumber = data.GetByte();
				break;
			case ERoleData.PKTicket:
				Singleton<GRole>.Inst.RoleData.PvP_Ticket = data.GetUShort();
				updateStore = true;
				break;
			case ERoleData.PvP_Nation:
				Singleton<GRole>.Inst.RoleData.PvP_Nation = (ENation)data.GetByte();
				break;
			case ERoleData.PvP_Score:
				Singleton<GRole>.Inst.RoleData.PvP_Score = data.GetUShort();
				break;
			case ERoleData.PvP_WinCount:
				Singleton<GRole>.Inst.RoleData.PvP_WinCount = data.GetUShort();
				break;
			case ERoleData.PvP_LoseCount:
				Singleton<GRole>.Inst.RoleData.PvP_LoseCount = data.GetUShort();
				break;
			case ERoleData.PvP_Coin:
				Singleton<GRole>.Inst.RoleData.PvP_Coin = data.GetUShort();
				updateStore = true;
				updateWarriorSpace = true;
				break;
			case ERoleData.PvP_Rank:
				// The rank is stored on GRole itself rather than in RoleData, and only the rank
				// panel is refreshed for it.
				updatePvPRank = true;
				Singleton<GRole>.Inst.PvP_Rank = data.GetUInt();
				break;
			case ERoleData.StageFreeRemoteDice:
				Singleton<GRole>.Inst.RoleData.StageFreeRemoteDice = data.GetByte();
				break;
			case ERoleData.Friend_LotteryCount:
				Singleton<GRole>.Inst.RoleData.FriendLotteryCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.Cash_LotteryCount:
				Singleton<GRole>.Inst.RoleData.CashLotteryCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.Warrior_Get4StarCount:
				Singleton<GRole>.Inst.RoleData.Get4StarCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.Warrior_Get5StarCount:
				Singleton<GRole>.Inst.RoleData.Get5StarCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.Warrior_Get6StarCount:
				Singleton<GRole>.Inst.RoleData.Get6StarCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.Warrior_LimitUpCount:
				Singleton<GRole>.Inst.RoleData.WarriorLimitUpCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.Warrior_ExpCount:
				Singleton<GRole>.Inst.RoleData.WarriorExpCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.Warrior_EvolutionCount:
				Singleton<GRole>.Inst.RoleData.WarriorEvolutionCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.PvPWinCount:
				Singleton<GRole>.Inst.RoleData.PvPWinCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.PvP_CoinExchangeCount:
				Singleton<GRole>.Inst.RoleData.PvPCoinExchangeCount = data.GetUShort();
				updateReward = true;
				break;
			case ERoleData.FB_Binding:
				Singleton<GRole>.Inst.RoleData.FBBinding = data.GetBool();
				updateReward = true;
				break;
			// The received uint is stored as TotalSaveMoney and triggers only the store hint
			// refresh on UI_Main.
			case ERoleData.Store_Preferential:
				Singleton<GRole>.Inst.RoleData.TotalSaveMoney = data.GetUInt();
				updatePrivilege = true;
				break;
		}
		
		// UI_Main is fetched once and each flagged refresh runs on it, and only while it is
		// visible. Example: a Lv update sets updateStore and updateReward, so UpdateInfo runs here
		// and UIRewardUpDate runs below.
		if (updateStore || updateWarriorSpace || updatePrivilege)
		{
			var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
			if (ui != null && ui.Visible)
			{
				if (updateStore)
				{
					ui.UpdateInfo();
				}
				if (updateWarriorSpace)
				{
					ui.UpdateDrawHint();
				}
				if (updatePrivilege)
				{
					ui.UpdateStoreHint();
				}
			}
		}
		
		if (updateReward)
		{
			UIRewardUpDate();
		}
		
		if (updatePvPRank)
		{
			var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_PvP_Rank>() as UI_PvP_Rank;
			if (ui != null && ui.Visible)
			{
				ui.UpdateItemController();
			}
		}
	}
	
	/// <summary>
	/// Store card redemption reply: the card kind byte comes before the result byte. On success any
	/// kind other than Number shows a different center message, and no edit box is touched.
	/// </summary>
	private void Protocol_002_001(ref PacketData data)
	{
		EStoreCard eStoreCard = (EStoreCard)data.GetByte();
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
				switch (eStoreCard)
				{
					case EStoreCard.Number: // kind 0: the gift-card code UI_Other.GiftCard_Callback sends (save points send MyCard/NineCard)
					{
						var mUiEditBox = MonoSingleton<UIMgr>.Inst.GetUI<UI_EditBox>() as UI_EditBox;
						if (mUiEditBox != null)
						{
							mUiEditBox.ClearInput();
						}
						MonoSingleton<UIMgr>.Inst.CloseUI<UI_EditBox>();
						MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60469]);
						break;
					}
					default:
						MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60373]);
						break;
				}
				break;
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// On success shows a center message and reports one purchase to TalkingDataSys, priced with
	/// StoreSys.GetMoneyData for EMoney.Power.
	/// </summary>
	private void Protocol_002_002(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60297]);
				Singleton<TalkingDataSys>.Inst.PurchaseItem("士氣", 1,
					Singleton<StoreSys>.Inst.GetMoneyData(EMoney.Power));
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Space purchase: the same string id as the next handler, priced with EMoney.WarriorSpace for
	/// analytics.
	/// </summary>
	private void Protocol_002_003(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60168]);
				Singleton<TalkingDataSys>.Inst.PurchaseItem("武將空間", 1,
					Singleton<StoreSys>.Inst.GetMoneyData(EMoney.WarriorSpace));
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Priced with EMoney.FriendSpace for analytics.
	/// </summary>
	private void Protocol_002_004(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60168]);
				Singleton<TalkingDataSys>.Inst.PurchaseItem("戰友空間", 1,
					Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendSpace));
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Warrior draw reply: a count byte, then that many ushort indices, which replace
	/// StoreSys.WarriorIndexList. UI_Main is closed with the UI_BuyWarrior type name as its
	/// argument.
	/// </summary>
	private void Protocol_002_005(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var AmountCount = data.GetByte();
				Singleton<StoreSys>.Inst.WarriorIndexList.Clear();
				for (var i = 0; i < AmountCount; i++)
				{
					var WarriorIndex = data.GetUShort();
					Singleton<StoreSys>.Inst.WarriorIndexList.Add(WarriorIndex);
				}
				MonoSingleton<UIMgr>.Inst.CloseUI<UI_Main>(new object[] { typeof(UI_BuyWarrior).ToString() });
				// Purchases paid with friend points are not reported. For other purchases the soul
				// reported is the count times GetMoneyData(EMoney.BuyWarriorGiveSoul). Example: 10
				// draws with a value of 5 report 50 souls.
				if (Singleton<StoreSys>.Inst.mWarriorBuyKind != StoreSys.WarriorBuyKind.FriendPoint)
				{
					Singleton<TalkingDataSys>.Inst.PurchaseItem("抽武將", AmountCount,
						Singleton<StoreSys>.Inst.GetMoneyData(Singleton<StoreSys>.Inst.mWarriorBuyMoneyKind));
					Singleton<TalkingDataSys>.Inst.GetSoul((uint)(AmountCount * Singleton<StoreSys>.Inst.GetMoneyData(EMoney.BuyWarriorGiveSoul)), "抽武將取得武魂");
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// On success shows a center message, updates the soul label on a visible exchange panel and
	/// reports the exchange to TalkingDataSys.
	/// </summary>
	private void Protocol_002_006(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60326]);
				var mUiSoulExchange = MonoSingleton<UIMgr>.Inst.GetUI<UI_SoulExchange>() as UI_SoulExchange;
				if (mUiSoulExchange != null && mUiSoulExchange.Visible)
				{
					mUiSoulExchange.UpdateSoulLabel();
				}
				Singleton<TalkingDataSys>.Inst.SoulExchangeSucess();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Store preferential reply: on success refreshes the store hint on UI_Main and redraws the
	/// preferential panel, each only if visible.
	/// </summary>
	private void Protocol_002_007(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
				if (ui != null && ui.Visible)
				{
					ui.UpdateStoreHint();
				}
				
				var ui1 = MonoSingleton<UIMgr>.Inst.GetUI<UI_StorePreferential>() as UI_StorePreferential;
				if (ui1 != null && ui1.Visible)
				{
					ui1.UpdateUI();
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Acknowledgement only: success needs no client action.
	/// </summary>
	private void Protocol_002_008(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Combine reply: a type byte, a short warrior index, then TWarriorSaveData for that slot. An
	/// index rejected by Check_Role_WarriorIndex returns before the save data is read, which also
	/// skips the effect and the analytics call.
	/// </summary>
	private void Protocol_003_001(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var combineType = data.GetByte();
				var combineIndex = data.GetShort();
				if (!GFunction.Check_Role_WarriorIndex(combineIndex))
				{
					return;
				}
				Singleton<GRole>.Inst.RoleData.Warriors[combineIndex] = data.GetType<TWarriorSaveData>();
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorCombine>() as UI_WarriorCombine;
				if (ui != null && ui.Visible)
				{
					ui.PlaySuccessEffect(combineType);
				}
				Singleton<TalkingDataSys>.Inst.CombieWarriorSucessed();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Evolution reply: the new save data replaces the slot, then the CollectionBook flag for the
	/// resulting WarriorID is set, so the collection shows the evolved warrior.
	/// </summary>
	private void Protocol_003_002(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var evoluteIndex = data.GetShort();
				if (!GFunction.Check_Role_WarriorIndex(evoluteIndex))
				{
					return;
				}
				Singleton<GRole>.Inst.RoleData.Warriors[evoluteIndex] = data.GetType<TWarriorSaveData>();
				GFunction.Set_ByteFlag(ref Singleton<GRole>.Inst.RoleData.CollectionBook,
					Singleton<GRole>.Inst.RoleData.Warriors[evoluteIndex].WarriorID,
					true);
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorEvolution>() as UI_WarriorEvolution;
				if (ui != null && ui.Visible)
				{
					ui.PlaySuccessEffect();
				}
				Singleton<TalkingDataSys>.Inst.EvolutionWarriorSucessed();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Enhance reply. Within a success result, type 0 means the limit was raised: the index and the
	/// new LimitLV byte follow and the success effect plays. Any other type plays the fail effect
	/// and reads nothing more. TalkingDataSys is told in both cases.
	/// </summary>
	private void Protocol_003_003(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		UI_WarriorEnhance ui = null;
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var enhanceType = data.GetByte();
				if (enhanceType == 0)
				{
					var enhanceIndex = data.GetShort();
					if (!GFunction.Check_Role_WarriorIndex(enhanceIndex))
					{
						return;
					}
					Singleton<GRole>.Inst.RoleData.Warriors[enhanceIndex].LimitLV = data.GetByte();
					ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorEnhance>() as UI_WarriorEnhance;
					if (ui != null && ui.Visible)
					{
						ui.PlaySuccessEffect();
					}
				}
				else
				{
					ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorEnhance>() as UI_WarriorEnhance;
					if (ui != null && ui.Visible)
					{
						ui.PlayFailEffect();
					}
				}
				Singleton<TalkingDataSys>.Inst.EnhanceWarriorSucessed();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Deploy change reply. The use index is clamped to 0..4, so a received 7 becomes 4;
	/// Deploy_LastIndex follows it.
	/// </summary>
	private void Protocol_003_004(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				Singleton<GRole>.Inst.RoleData.Deploy_UseIndex =
					(byte)Mathf.Clamp(data.GetByte(), 0, 4);
				Singleton<GRole>.Inst.Deploy_LastIndex = Singleton<GRole>.Inst.RoleData.Deploy_UseIndex;
				var warriorCount = data.GetByte();
				// Slots below the count are filled from the packet and the rest are set to -1.
				// Example: five slots and a count of 3 read three shorts into slots 0 to 2 and set
				// slots 3 and 4 to -1.
				for (var j = 0;
					j < Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex.Length;
					++j)
				{
					Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex[j] =
						j < warriorCount ? data.GetShort() : (short)-1;
				}
				
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
				// The deploy panel is opened only when the warrior bag is visible in its deploy
				// mode, so the user returns to the deploy view they came from.
				if (ui != null && ui.Visible && ui.FunctionKind == EWarriorBag.Deploy)
				{
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorDeploy>();
				}
				
				var ui1 = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
				if (ui1 != null && ui1.Visible)
				{
					ui1.UpdateWarriorHead();
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	private void Protocol_003_005(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorSell>();
				Singleton<TalkingDataSys>.Inst.WarriorSellSucessed();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Same clamped deploy index as Protocol_003_004, without a slot list; only the warrior heads
	/// on UI_Main are redrawn.
	/// </summary>
	private void Protocol_003_006(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				Singleton<GRole>.Inst.RoleData.Deploy_UseIndex =
					(byte)Mathf.Clamp(data.GetByte(), 0, 4);
				Singleton<GRole>.Inst.Deploy_LastIndex = Singleton<GRole>.Inst.RoleData.Deploy_UseIndex;
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
				if (ui != null && ui.Visible)
				{
					ui.UpdateWarriorHead();
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Expedition start reply: the packet carries only the expedition kind and time. The warriors
	/// sent are taken from UI_WarriorBag.mTempExpedition, skipping entries -1 and -2; each one gets
	/// StateFlag flag 4 set and is passed to the expedition panel.
	/// </summary>
	private void Protocol_003_009(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				Singleton<GRole>.Inst.RoleData.ExpeditionKind = data.GetByte();
				Singleton<GRole>.Inst.RoleData.ExpeditionTime = data.GetDouble();
				var ExpeditionList = new List<short>();
				var mUIWarriorBag = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
				for (var i = 0; i < mUIWarriorBag.mTempExpedition.Length; i++)
				{
					if (mUIWarriorBag.mTempExpedition[i] != -1 && mUIWarriorBag.mTempExpedition[i] != -2)
					{
						GFunction.Set_ByteFlag(ref Singleton<GRole>.Inst.RoleData.Warriors[mUIWarriorBag.mTempExpedition[i]].
							StateFlag,
							4,
							true);
						ExpeditionList.Add(mUIWarriorBag.mTempExpedition[i]);
					}
				}
				if (mUIWarriorBag != null && mUIWarriorBag.Visible &&
				    mUIWarriorBag.FunctionKind == EWarriorBag.Expedition)
				{
					MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorExpedition>(new object[] { ExpeditionList });
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Expedition end reply: clears the kind and time, reads a count byte followed by that many
	/// pairs of an award kind byte and a uint amount, then clears StateFlag flag 4 on every
	/// warrior.
	/// </summary>
	private void Protocol_003_010(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				Singleton<GRole>.Inst.RoleData.ExpeditionKind = 0;
				Singleton<GRole>.Inst.RoleData.ExpeditionTime = 0;
				var AwardData = new List<TWarriorExpeditionAwardData>();
				var mUIWarriorExpedition =
					MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorExpedition>() as UI_WarriorExpedition;
				var getAwardcount = data.GetByte();
				for (var i = 0; i < getAwardcount; i++)
				{
					var temp = new TWarriorExpeditionAwardData();
					temp.Kind = (EAward)data.GetByte();
					temp.Num = data.GetUInt();
					AwardData.Add(temp);
				}
				
				for (var L = 0; L < Singleton<GRole>.Inst.RoleData.Warriors.Length; L++)
				{
					if (GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[L].StateFlag,
						4))
					{
						GFunction.Set_ByteFlag(ref Singleton<GRole>.Inst.RoleData.Warriors[L].StateFlag,
							4,
							false);
					}
				}
				mUIWarriorExpedition.UpdateUI_WarriorExpedition();
				// The collected awards are handed to the expedition info panel as its only
				// argument.
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorExpeditionInfo>(new object[] { AwardData });
				
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
				if (ui != null && ui.Visible)
				{
					ui.UpdateWarriorExpedition();
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Batch warrior update: a count byte, then per warrior a short index followed by
	/// TWarriorSaveData. A count of zero returns at once; entries whose index fails
	/// Check_Role_WarriorIndex are not stored.
	/// </summary>
	private void Protocol_003_252(ref PacketData data)
	{
		var warriorCount = data.GetByte();
		if (warriorCount == 0)
		{
			return;
		}
		for (var i = 0; i < warriorCount; i++)
		{
			var warriorIndex = data.GetShort();
			if (!GFunction.Check_Role_WarriorIndex(warriorIndex))
			{
				continue;
			}
			Singleton<GRole>.Inst.RoleData.Warriors[warriorIndex] = data.GetType<TWarriorSaveData>();
		}
	}
	
	/// <summary>
	/// Lock state update: a short index, then the new StateFlag byte; a visible warrior info panel
	/// redraws its lock icon.
	/// </summary>
	private void Protocol_003_253(ref PacketData data)
	{
		var warriorIndex = data.GetShort();
		if (!GFunction.Check_Role_WarriorIndex(warriorIndex))
		{
			return;
		}
		Singleton<GRole>.Inst.RoleData.Warriors[warriorIndex].StateFlag = data.GetByte();
		
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorInfo>() as UI_WarriorInfo;
		if (ui != null && ui.Visible)
		{
			ui.UpdateLock();
		}
	}
	
	/// <summary>
	/// Warrior removal: each listed slot is cleared in place. The bag panel, if visible, reloads
	/// its data through a coroutine.
	/// </summary>
	private void Protocol_003_254(ref PacketData data)
	{
		var warriorCount = data.GetByte();
		if (warriorCount == 0)
		{
			return;
		}
		for (var i = 0; i < warriorCount; i++)
		{
			var warriorIndex = data.GetShort();
			if (!GFunction.Check_Role_WarriorIndex(warriorIndex))
			{
				continue;
			}
			Singleton<GRole>.Inst.RoleData.Warriors[warriorIndex].Clear();
		}
		
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if (ui != null && ui.Visible)
		{
			CoroutineManager.StartCoroutineEx(ui.UpdateWarriorData(true));
		}
	}
	
	/// <summary>
	/// Warrior addition: like Protocol_003_252, but each stored warrior's ID is also flagged in
	/// CollectionBook, and a visible bag panel reloads through a coroutine.
	/// </summary>
	private void Protocol_003_255(ref PacketData data)
	{
		var warriorCount = data.GetByte();
		if (warriorCount == 0)
		{
			return;
		}
		for (var i = 0; i < warriorCount; i++)
		{
			var warriorIndex = data.GetShort();
			if (!GFunction.Check_Role_WarriorIndex(warriorIndex))
			{
				continue;
			}
			Singleton<GRole>.Inst.RoleData.Warriors[warriorIndex] = data.GetType<TWarriorSaveData>();
			
			GFunction.Set_ByteFlag(ref Singleton<GRole>.Inst.RoleData.CollectionBook,
				Singleton<GRole>.Inst.RoleData.Warriors[warriorIndex].WarriorID,
				true);
		}
		
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if (ui != null && ui.Visible)
		{
			CoroutineManager.StartCoroutineEx(ui.UpdateWarriorData(true));
		}
	}
	
	/// <summary>
	/// Stage start reply. While the stage or battle panel is visible the whole message is ignored,
	/// before even the result byte is read. On success the battle waiting mask opens, then a
	/// first-play byte and TStageTemporary follow.
	/// </summary>
	private void Protocol_004_001(ref PacketData data)
	{
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Stage>() == true ||
		    MonoSingleton<UIMgr>.Inst.Visible<UI_Battle>() == true)
		{
			return;
		}
		
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_Waiting>(new object[] { EUIWaiting.Battle });
				var firstPlay = data.GetByte();
				var temporary = data.GetType<TStageTemporary>(true);
				var dramaChange = false;
				if (firstPlay == 0 || // Not First Play
				    temporary.CardID != Singleton<GRole>.Inst.GameSetting.StageTemporary.CardID || // Role Change
				    temporary.DramaID != Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID) // DramaID Change
				{
					// Every argument except the last is -1, false or null, and the received
					// TStageTemporary is passed last; dramaChange records that this path ran, and
					// StartStage receives it.
					Singleton<GRole>.Inst.GameSetting.SetStageTemporary(-1, -1, -1, -1, -1, -1, -1L, false, -1, -1L, -1, -1, -1, -1, -1, null, temporary);
					dramaChange = true;
					if (firstPlay == 0)
					{
						Singleton<TalkingDataSys>.Inst.BeginDrama(temporary.DramaID);
					}
				}
				CoroutineManager.StartCoroutineEx(Singleton<StageMgr>.Inst.StartStage(dramaChange));
				break;
			}
			case EProtocolResult.ERR_WarriorSpace:
			{
				Singleton<StoreSys>.Inst.OpenWarriorSpaceFullCheckBox();
				break;
			}
			default:
			{
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
			}
		}
	}
	
	/// <summary>
	/// Revive reply: on success tells the running battle through Revive_ProtocolCallback and
	/// reports one purchase priced with EMoney.StageContinue.
	/// </summary>
	private void Protocol_004_002(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				Singleton<StageMgr>.Inst.Battle.Revive_ProtocolCallback();
				Singleton<TalkingDataSys>.Inst.PurchaseItem("關卡復活", 1,
					Singleton<StoreSys>.Inst.GetMoneyData(EMoney.StageContinue));
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Stage clear. The stage is ended before the packet is read. The wire order is: stage id,
	/// assist index byte, first-complete bool, soul byte, money, award begin and end uints, then
	/// two lists, each a count byte followed by that many ushorts.
	/// </summary>
	private void Protocol_004_003(ref PacketData data)
	{
		Singleton<StageMgr>.Inst.EndStage(EController.Computer, true);
		ushort stageID = data.GetUShort();
		var assistIndex = data.GetByte();
		// The assist index is a byte, so only the upper bound matters; an index past the end of
		// AssistList passes null to UI_StageEnd.
		TPlayerInfo assistInfo = assistIndex >= 0 && assistIndex < Singleton<GRole>.Inst.AssistList.Count ? Singleton<GRole>.Inst.AssistList[assistIndex] : null;
		
		var firstComplete = data.GetBool();
		var soul = data.GetByte();
		var money = data.GetUInt();
		var awardBegin = data.GetUInt();
		var awardEnd = data.GetUInt();
		var triggerList = new List<ushort>();
		var triggerCount = data.GetByte();
		for (var i = 0; i < triggerCount; i++)
		{
			triggerList.Add(data.GetUShort());
		}
		List<ushort> shortValueList = new List<ushort>();
		var shortValueCount = data.GetByte();
		for (var i = 0; i < shortValueCount; i++)
		{
			shortValueList.Add(data.GetUShort());
		}
		// UI_StageEnd takes these nine values by position, so their order here must match what the
		// panel expects.
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageEnd>(new object[] { stageID, assistInfo, firstComplete, soul, money, awardBegin, awardEnd, triggerList, shortValueList });
		Singleton<TalkingDataSys>.Inst.CompeleteDrama(stageID);
		Singleton<TalkingDataSys>.Inst.GetReward(awardEnd, "關卡取得");
		Singleton<TalkingDataSys>.Inst.GetMoney(money, "關卡取得金幣");
		Singleton<TalkingDataSys>.Inst.GetSoul(soul, "關卡取得武魂");
		if (firstComplete)
		{
			// A first clear is reported as an extra reward whose amount comes from
			// GetMoneyData(EMoney.DramaComplete), not from the packet.
			Singleton<TalkingDataSys>.Inst.GetReward((uint)Singleton<StoreSys>.Inst.GetMoneyData(EMoney.DramaComplete), "初次完成關卡");
		}
	}
	
	/// <summary>
	/// Stage failure: a reason byte of 0 ends the stage with EController.Player and any other value
	/// with EController.Computer; the battle waiting mask is then closed.
	/// </summary>
	private void Protocol_004_004(ref PacketData data)
	{
		Singleton<TalkingDataSys>.Inst.FailedDrama(Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID);
		Singleton<StageMgr>.Inst.EndStage(data.GetByte() == 0 ? EController.Player : EController.Computer, true);
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>(new object[] { EUIWaiting.Battle });
	}
	
	/// <summary>
	/// Sweep result: the same layout as a stage clear without the assist index, first-complete flag
	/// and second list.
	/// </summary>
	private void Protocol_004_005(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var stageID = data.GetUShort();
				var soul = data.GetByte();
				var money = data.GetUInt();
				var awardBegin = data.GetUInt();
				var awardEnd = data.GetUInt();
				var triggerCount = data.GetByte();
				var triggerList = new List<ushort>();
				for (var i = 0; i < triggerCount; i++)
				{
					triggerList.Add(data.GetUShort());
				}
				// Null, false and null fill the assist, first-complete and second-list positions,
				// so UI_StageEnd gets the same nine-slot argument shape as after a normal clear.
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageEnd>(new object[] { stageID, null, false, soul, money, awardBegin, awardEnd, triggerList, null });
				Singleton<TalkingDataSys>.Inst.GetReward(awardEnd, "掃蕩取得");
				Singleton<TalkingDataSys>.Inst.GetMoney(money, "掃蕩取得金幣");
				Singleton<TalkingDataSys>.Inst.GetSoul(soul, "掃蕩取得武魂");
				Singleton<TalkingDataSys>.Inst.PassStageSucessed();
				Singleton<TalkingDataSys>.Inst.UseRaids();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Remote dice reply: the rolled byte is read and applied only while the stage panel is
	/// visible.
	/// </summary>
	private void Protocol_004_006(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var mUiStage = MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>() as UI_Stage;
				if (mUiStage != null && mUiStage.Visible)
				{
					mUiStage.RemoteDiceMove(data.GetByte());
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	private void Protocol_004_101(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP>();
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// PvP battle start. It is ignored while the battle panel is visible. On success the wire order
	/// is: own fighter count and TWarriorFightData records, the enemy's TPlayerInfo, stored in
	/// PvP_EnemyInfo, then the enemy fighter count and records.
	/// </summary>
	private void Protocol_004_102(ref PacketData data)
	{
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Battle>() == true)
		{
			return;
		}
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.CloseUI<UI_Main>();
				var mySkillInfo = new TWarriorFightData[data.GetByte()];
				for (var i = 0; i < mySkillInfo.Length; i++)
				{
					mySkillInfo[i] = data.GetType<TWarriorFightData>();
				}
				Singleton<GRole>.Inst.PvP_EnemyInfo = data.GetType<TPlayerInfo>();
				var enemySkillInfo = new TWarriorFightData[data.GetByte()];
				for (var i = 0; i < enemySkillInfo.Length; i++)
				{
					enemySkillInfo[i] = data.GetType<TWarriorFightData>();
				}
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP_BattleStart>(new object[] { mySkillInfo, enemySkillInfo });
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// PvP battle end. The stage is ended as EController.OtherPlayer before reading a win bool and
	/// four bytes. The old-info index looks up PvP_EnemyList and gives null when it is past the
	/// end.
	/// </summary>
	private void Protocol_004_103(ref PacketData data)
	{
		Singleton<StageMgr>.Inst.EndStage(EController.OtherPlayer, true);
		var win = data.GetBool();
		var oldInfoIndex = data.GetByte();
		TPlayerInfo oldInfo = oldInfoIndex >= 0 && oldInfoIndex < Singleton<GRole>.Inst.PvP_EnemyList.Count ? Singleton<GRole>.Inst.PvP_EnemyList[oldInfoIndex] : null;
		var nowRank = data.GetByte();
		var pointChange = data.GetByte();
		var nationChange = data.GetByte();
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP_BattleEnd>(new object[] { win, oldInfo, nowRank, pointChange, nationChange });
	}
	
	/// <summary>
	/// Reads one uint per element of PvP_NationExp, so the packet must carry exactly as many values
	/// as that array has entries.
	/// </summary>
	private void Protocol_004_104(ref PacketData data)
	{
		for (var i = 0; i < Singleton<GRole>.Inst.PvP_NationExp.Length; i++)
		{
			Singleton<GRole>.Inst.PvP_NationExp[i] = data.GetUInt();
		}
	}
	
	/// <summary>
	/// The packet is decompressed before anything is read. On success the refresh count is stored
	/// and PvP_EnemyList is rebuilt from a count byte and TPlayerInfo records, skipping nulls.
	/// </summary>
	private void Protocol_004_105(ref PacketData data)
	{
		data.DeCompress();
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				Singleton<GRole>.Inst.RoleData.PvP_RefreshCount = data.GetByte();
				var amount = data.GetByte();
				Singleton<GRole>.Inst.PvP_EnemyList.Clear();
				for (var i = 0; i < amount; i++)
				{
					var enemy = data.GetType<TPlayerInfo>();
					if (enemy == null)
					{
						continue;
					}
					Singleton<GRole>.Inst.PvP_EnemyList.Add(enemy);
				}
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_PvP_ChooseEnemy>() as UI_PvP_ChooseEnemy;
				if (ui.Visible)
				{
					ui.UpdateEnemy();
				}
				// A refresh count of zero is not reported; any other count reports one purchase
				// priced with EMoney.PvPRefresh.
				if (Singleton<GRole>.Inst.RoleData.PvP_RefreshCount != 0)
				{
					Singleton<TalkingDataSys>.Inst.PurchaseItem("PVP刷新對手", 1,
						Singleton<StoreSys>.Inst.GetMoneyData(EMoney.PvPRefresh));
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Rank list reply: decompressed, then PvP_RankList is rebuilt, skipping null entries. A result
	/// other than Success has no branch, so it shows no message.
	/// </summary>
	private void Protocol_004_106(ref PacketData data)
	{
		data.DeCompress();
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var amount = data.GetByte();
				Singleton<GRole>.Inst.PvP_RankList.Clear();
				for (var i = 0; i < amount; i++)
				{
					var enemy = data.GetType<TPlayerInfo>();
					if (enemy == null)
					{
						continue;
					}
					Singleton<GRole>.Inst.PvP_RankList.Add(enemy);
				}
				if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_Rank>())
				{
					var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_PvP_Rank>() as UI_PvP_Rank;
					if (ui != null)
					{
						ui.UpdateItemController();
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Unlike the other list handlers, this one appends to the existing PvP_RecordList instead of
	/// clearing it first.
	/// </summary>
	private void Protocol_004_107(ref PacketData data)
	{
		data.DeCompress();
		var amount = data.GetByte();
		for (var i = 0; i < amount; i++)
		{
			TPlayerInfo playerInfo = data.GetType<TPlayerInfo>();
			if (playerInfo == null)
			{
				continue;
			}
			Singleton<GRole>.Inst.PvP_RecordList.Add(playerInfo);
		}
		// Records are sorted newest first by LoginTime, then capped at 50. Example: with 60
		// records, 10 are removed starting at index 50.
		Singleton<GRole>.Inst.PvP_RecordList.Sort(delegate(TPlayerInfo x, TPlayerInfo y) { return y.LoginTime.CompareTo(x.LoginTime); });
		if (Singleton<GRole>.Inst.PvP_RecordList.Count > 50)
		{
			var removeCount = Singleton<GRole>.Inst.PvP_RecordList.Count - 50;
			var removeIndex = 50;
			Singleton<GRole>.Inst.PvP_RecordList.RemoveRange(removeIndex, removeCount);
		}
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_PvP_Record>() as UI_PvP_Record;
		if (ui != null && ui.Visible)
		{
			ui.UpdateShowView();
		}
	}
	
	/// <summary>
	/// Delegates the whole PvP reset to GRole.PvP_Reset; the packet is not read.
	/// </summary>
	private void Protocol_004_255(ref PacketData data)
	{
		Singleton<GRole>.Inst.PvP_Reset();
	}
	
	/// <summary>
	/// Friend search reply: on success the found player is passed to
	/// UI_FriendSearch.AskAddWarriorFriend; a null TPlayerInfo ends the handler quietly.
	/// </summary>
	private void Protocol_005_001(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var playerInfo = data.GetType<TPlayerInfo>();
				if (playerInfo == null)
				{
					break;
				}
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendSearch>() as UI_FriendSearch;
				if (ui != null)
				{
					ui.AskAddWarriorFriend(playerInfo);
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	private void Protocol_005_002(ref PacketData data)
	{
		// The guide advances on the AddFriendDone trigger before the result is read, so it moves
		// on even when the request failed.
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AddFriendDone);
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var playerInfo = data.GetType<TPlayerInfo>();
				if (playerInfo == null)
				{
					break;
				}
				// The new entry is added and the list is sorted again, so the newest LoginTime
				// stays first.
				Singleton<GRole>.Inst.ApplyFriendList.Add(playerInfo);
				SortApplyFriendList();
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60312]);
				var ui  = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendApply>() as UI_FriendApply;
				if (ui != null && ui.Visible)
				{
					ui.UpdateUI();
				}
				var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
				if (mUiMain != null && mUiMain.Visible)
				{
					mUiMain.UpdateFriendHint();
				}
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Removes a friend application by card id. Friend_GetApplyIndex gives a negative index when
	/// the id is not in the list, and then nothing is removed.
	/// </summary>
	private void Protocol_005_003(ref PacketData data)
	{
		var playerCardID = data.GetUInt();
		var playerIndex = Singleton<GRole>.Inst.Friend_GetApplyIndex(playerCardID);
		if (playerIndex >= 0)
		{
			Singleton<GRole>.Inst.ApplyFriendList.RemoveAt(playerIndex);
		}
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendApply>() as UI_FriendApply;
		if (ui != null && ui.Visible)
		{
			ui.UpdateUI();
		}
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}
	}
	
	/// <summary>
	/// After any result the target reward hints are refreshed through UIRewardUpDate.
	/// </summary>
	private void Protocol_005_004(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60313]);
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
		UIRewardUpDate();
	}
	
	/// <summary>
	/// Same as Protocol_005_003 but for CheckFriendList, located through Friend_GetCheckIndex.
	/// </summary>
	private void Protocol_005_005(ref PacketData data)
	{
		var playerCardID = data.GetUInt();
		var playerIndex = Singleton<GRole>.Inst.Friend_GetCheckIndex(playerCardID);
		if (playerIndex >= 0)
		{
			Singleton<GRole>.Inst.CheckFriendList.RemoveAt(playerIndex);
		}
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendApply>() as UI_FriendApply;
		if (ui != null && ui.Visible)
		{
			ui.UpdateUI();
		}
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}
	}
	
	/// <summary>
	/// As in Protocol_005_004, UIRewardUpDate runs whatever the result.
	/// </summary>
	private void Protocol_005_006(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60314]);
				break;
			}
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
		UIRewardUpDate();
	}
	
	/// <summary>
	/// On success the gift panel, if visible, recalculates its gift space and redraws; failures are
	/// ignored without a message.
	/// </summary>
	private void Protocol_005_008(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendGetGift>() as UI_FriendGetGift;
				if (ui != null && ui.Visible)
				{
					ui.SetGiftSpace();
					ui.UpdateUI();
				}
				break;
			}
			default:
				break;
		}
	}
	
	/// <summary>
	/// One reply arrives per gift sent. Successes and failures are counted in StoreSys, and a
	/// failure also records the card id read after the result byte.
	/// </summary>
	private void Protocol_005_009(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				Singleton<StoreSys>.Inst.ProtocolSucessCount++;
				break;
			}
			default:
				Singleton<StoreSys>.Inst.FailCardIDList.Add(data.GetUInt());
				Singleton<StoreSys>.Inst.ProtocolFailCount++;
				break;
		}
		// The batch is complete when both counts add up to GiveGiftCount. Example: 3 gifts sent, 2
		// successes and 1 failure make 3, so the failure notice shows, TalkingDataSys gets 2, and
		// ProtocolCompeleteSendGift runs.
		if (Singleton<StoreSys>.Inst.GiveGiftCount ==
		    Singleton<StoreSys>.Inst.ProtocolSucessCount + Singleton<StoreSys>.Inst.ProtocolFailCount)
		{
			if (Singleton<StoreSys>.Inst.ProtocolFailCount > 0)
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60114]);
			}
			Singleton<TalkingDataSys>.Inst.SendGiftSucessed(Singleton<StoreSys>.Inst.ProtocolSucessCount);
			Singleton<StoreSys>.Inst.ProtocolCompeleteSendGift();
			var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendGiveGift>() as UI_FriendGiveGift;
			if (ui != null && ui.Visible)
			{
				ui.UpdateUI();
			}
		}
	}
	
	/// <summary>
	/// Gift collection reply: a kind byte, then the result. Kind 1 collects all gifts and kind 2
	/// collects one; any other kind reads nothing more and only refreshes the panels below.
	/// </summary>
	private void Protocol_005_010(ref PacketData data)
	{
		var kind = data.GetByte();
		var processResult = (EProtocolResult)data.GetByte();
		int index = 0;
		byte item = 0;
		UI_FriendGetGift ui;
		UI_Main ui1;
		switch (kind)
		{
			case 1:
			{
				switch (processResult)
				{
					case EProtocolResult.Success:
					{
						// Collecting all gifts successfully empties GiveMeGiftList.
						Singleton<GRole>.Inst.GiveMeGiftList.Clear();
						break;
					}
					default:
					{
						// On failure the packet lists gift bytes. GiveMeGiftList is rebuilt from
						// just the listed gifts that Friend_GiveMeGiftIndex finds, and ids not in
						// the list are dropped.
						var tempList = new List<TFriendGiveMeGift>();
						var itemList = data.GetByte();
						for (var i = 0; i < itemList; i++)
						{
							item = data.GetByte();
							index = Singleton<GRole>.Inst.Friend_GiveMeGiftIndex(item);
							if (index != -1)
							{
								tempList.Add(Singleton<GRole>.Inst.GiveMeGiftList[index]);
							}
						}
						Singleton<TalkingDataSys>.Inst.GetAllGiftSucessed(tempList);
						Singleton<GRole>.Inst.GiveMeGiftList = tempList;
						MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
						break;
					}
				}
				break;
			}
			case 2:
			{
				switch (processResult)
				{
					// Every branch for kind 2 reads the gift byte so the reader ends in the same
					// place; only success removes that gift from GiveMeGiftList.
					case EProtocolResult.Success:
						item = data.GetByte();
						Singleton<TalkingDataSys>.Inst.GetGiftSucessed(item);
						index = Singleton<GRole>.Inst.Friend_GiveMeGiftIndex(item);
						if (index != -1)
						{
							Singleton<GRole>.Inst.GiveMeGiftList.RemoveAt(index);
						}
						break;
					case EProtocolResult.ERR_WarriorSpace:
						item = data.GetByte();
						Singleton<StoreSys>.Inst.OpenWarriorSpaceFullCheckBox();
						break;
					default:
						item = data.GetByte();
						MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
						break;
				}
				break;
			}
		}
		
		ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendGetGift>() as UI_FriendGetGift;
		if (ui != null && ui.Visible)
		{
			ui.UpdateUI();
		}
		ui1 = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (ui1 != null && ui1.Visible)
		{
			ui1.UpdateFriendHint();
		}
	}
	
	/// <summary>
	/// Mail claim reply: on success the mail with the returned byte id is marked read through
	/// State, if Friend_MailIndex finds it.
	/// </summary>
	private void Protocol_005_011(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		switch (processResult)
		{
			case EProtocolResult.Success:
			{
				var item = data.GetByte();
				var index = Singleton<GRole>.Inst.Friend_MailIndex(item);
				if (index >= 0)
				{
					Singleton<GRole>.Inst.MailList[index].State = true;
				}
				var uimailBox = MonoSingleton<UIMgr>.Inst.GetUI<UI_MailBox>() as UI_MailBox;
				if (uimailBox != null && uimailBox.Visible)
				{
					uimailBox.UpdateNowView();
				}
				var umain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
				if (umain != null && umain.Visible)
				{
					umain.UpdateFriendHint();
				}
				Singleton<TalkingDataSys>.Inst.GetMail(item);
				break;
			}
			// A full warrior space opens the store prompt for expanding space instead of showing
			// an error message.
			case EProtocolResult.ERR_WarriorSpace:
				Singleton<StoreSys>.Inst.OpenWarriorSpaceFullCheckBox();
				break;
			default:
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
	}
	
	/// <summary>
	/// Mail deletion reply. On failure the bytes that follow name mails to take out of
	/// DeleteMailList before DeleteMail runs, and StoreSys.FindDeleteMailIndex gives -1 for a byte
	/// it cannot find.
	/// </summary>
	private void Protocol_005_012(ref PacketData data)
	{
		var processResult = (EProtocolResult)data.GetByte();
		byte tempIndex = 0;
		var index = 0;
		switch (processResult)
		{
			case EProtocolResult.Success:
				Singleton<StoreSys>.Inst.DeleteMail();
				break;
			default:
				for (var i = 0; i < Singleton<StoreSys>.Inst.DeleteMailList.Count; i++)
				{
					tempIndex = data.GetByte();
					index = Singleton<StoreSys>.Inst.FindDeleteMailIndex(tempIndex);
					if (index != -1)
					{
						Singleton<StoreSys>.Inst.DeleteMailList.RemoveAt(index);
					}
				}
				Singleton<StoreSys>.Inst.DeleteMail();
				MonoSingleton<UIMgr>.Inst.AddErrorMsg(processResult);
				break;
		}
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_MailBox>() as UI_MailBox;
		if (ui != null && ui.Visible)
		{
			ui.UpdateUI();
		}
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}
	}
	
	/// <summary>
	/// The mail list is decompressed, and mails whose SaveIndex Friend_IsHaveMail already knows are
	/// skipped, so repeated deliveries do not duplicate them.
	/// </summary>
	private void Protocol_005_248(ref PacketData data)
	{
		data.DeCompress();
		var amount = data.GetByte();
		for (var i = 0; i < amount; i++)
		{
			var mailData = data.GetType<TMailInfo>();
			if (!Singleton<GRole>.Inst.Friend_IsHaveMail(mailData.SaveIndex))
			{
				Singleton<GRole>.Inst.MailList.Add(mailData);
			}
		}
		// Mails are ordered by SendTime, oldest first, with SaveIndex breaking ties. Example: two
		// mails sent at the same time with SaveIndex 7 and 3 are ordered 3, then 7.
		Singleton<GRole>.Inst.MailList.Sort(delegate(TMailInfo x, TMailInfo y)
		{
			if (x.SendTime == y.SendTime)
			{
				return x.SaveIndex.CompareTo(y.SaveIndex);
			}
			return x.SendTime.CompareTo(y.SendTime);
		});
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_MailBox>() as UI_MailBox;
		if (ui != null && ui.Visible)
		{
			ui.UpdateUI();
		}

		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}
		
		var mUiSocial = MonoSingleton<UIMgr>.Inst.GetUI<UI_Social>() as UI_Social;
		if (mUiSocial != null && mUiSocial.Visible)
		{
			mUiSocial.SetHintLabel();
		}
	}
	
	/// <summary>
	/// A single incoming gift is appended to GiveMeGiftList; the friend hints on UI_Main and
	/// UI_Social are refreshed if visible.
	/// </summary>
	private void Protocol_005_249(ref PacketData data)
	{
		var giveMeGift = data.GetType<TFriendGiveMeGift>();
		Singleton<GRole>.Inst.GiveMeGiftList.Add(giveMeGift);
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}

		var mUiSocial = MonoSingleton<UIMgr>.Inst.GetUI<UI_Social>() as UI_Social;
		if (mUiSocial != null && mUiSocial.Visible)
		{
			mUiSocial.SetHintLabel();
		}
	}
	
	/// <summary>
	/// Decompressed first. Four bytes fill TodayGiftAy[0..3], then a counted list of gifts is
	/// appended to GiveMeGiftList and a counted list of uint card ids to HaveSendGiftList.
	/// </summary>
	private void Protocol_005_250(ref PacketData data)
	{
		data.DeCompress();
		for (var i = 0; i < 4; i++)
		{
			Singleton<StoreSys>.Inst.TodayGiftAy[i] = data.GetByte();
		}
		var tempCount = data.GetByte();
		for (var i = 0; i < tempCount; i++)
		{
			var sendGiftData = data.GetType<TFriendGiveMeGift>();
			Singleton<GRole>.Inst.GiveMeGiftList.Add(sendGiftData);
		}
		var sendPlayerCount = data.GetByte();
		for (var i = 0; i < sendPlayerCount; i++)
		{
			var sendPlayerCardID = data.GetUInt();
			Singleton<GRole>.Inst.HaveSendGiftList.Add(sendPlayerCardID);
		}
		
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}
	}
	
	/// <summary>
	/// An incoming friend request is appended to CheckFriendList; a null TPlayerInfo ends the
	/// handler before any UI work.
	/// </summary>
	private void Protocol_005_251(ref PacketData data)
	{
		var playerInfo = data.GetType<TPlayerInfo>();
		if (playerInfo == null)
		{
			return;
		}
		Singleton<GRole>.Inst.CheckFriendList.Add(playerInfo);
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendApply>() as UI_FriendApply;
		if (ui != null && ui.Visible)
		{
			ui.UpdateUI();
		}
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}
		
		var mUiSocial = MonoSingleton<UIMgr>.Inst.GetUI<UI_Social>() as UI_Social;
		if (mUiSocial != null && mUiSocial.Visible)
		{
			mUiSocial.SetHintLabel();
		}
	}
	
	/// <summary>
	/// A new friend is removed from both pending lists by CardID. FriendList then gets the entry
	/// replaced in place if the CardID is already there, or appended otherwise, so a repeated
	/// message does not create duplicates.
	/// </summary>
	private void Protocol_005_252(ref PacketData data)
	{
		var playerInfo = data.GetType<TPlayerInfo>();
		if (playerInfo == null)
		{
			return;
		}
		int index = 0;
		index = Singleton<GRole>.Inst.Friend_GetApplyIndex(playerInfo.CardID);
		if (index >= 0)
		{
			Singleton<GRole>.Inst.ApplyFriendList.RemoveAt(index);
		}
		index = Singleton<GRole>.Inst.Friend_GetCheckIndex(playerInfo.CardID);
		if (index >= 0)
		{
			Singleton<GRole>.Inst.CheckFriendList.RemoveAt(index);
		}
		index = Singleton<GRole>.Inst.Friend_GetFriendIndex(playerInfo.CardID);
		if (index >= 0)
		{
			Singleton<GRole>.Inst.FriendList[index] = playerInfo;
		}
		else
		{
			Singleton<GRole>.Inst.FriendList.Add(playerInfo);
		}
		
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendApply>() as UI_FriendApply;
		if (ui != null && ui.Visible)
		{
			ui.UpdateUI();
		}
		var ui1 = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendList>() as UI_FriendList;
		if (ui1 != null && ui1.Visible)
		{
			ui1.UpdateUI();
		}
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}
		var mUiSocial = MonoSingleton<UIMgr>.Inst.GetUI<UI_Social>() as UI_Social;
		if (mUiSocial != null && mUiSocial.Visible)
		{
			mUiSocial.SetHintLabel();
		}
		UIRewardUpDate();
	}
	
	/// <summary>
	/// Removes the friend with the received card id, if present, and refreshes the list view and
	/// reward hints.
	/// </summary>
	private void Protocol_005_253(ref PacketData data)
	{
		var playerCardID = data.GetUInt();
		var index = Singleton<GRole>.Inst.Friend_GetFriendIndex(playerCardID);
		if (index >= 0)
		{
			Singleton<GRole>.Inst.FriendList.RemoveAt(index);
		}
		var ui = MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendList>() as UI_FriendList;
		if (ui != null && ui.Visible)
		{
			ui.UpdateNowView();
		}
		var mUiMain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (mUiMain != null && mUiMain.Visible)
		{
			mUiMain.UpdateFriendHint();
		}
		UIRewardUpDate();
	}
	
	/// <summary>
	/// Decompressed first; AssistList is cleared and rebuilt from a count byte and TPlayerInfo
	/// records, skipping nulls.
	/// </summary>
	private void Protocol_005_254(ref PacketData data)
	{
		data.DeCompress();
		var FriendAmount = data.GetByte();
		Singleton<GRole>.Inst.AssistList.Clear();
		for (var i = 0; i < FriendAmount; i++)
		{
			var playerInfo = data.GetType<TPlayerInfo>();
			if (playerInfo == null)
			{
				continue;
			}
			Singleton<GRole>.Inst.AssistList.Add(playerInfo);
		}
	}
	
	/// <summary>
	/// Decompressed first. Three lists follow in fixed order, each as a count byte and TPlayerInfo
	/// records: FriendList, ApplyFriendList, then CheckFriendList. Each list is cleared before it
	/// is filled, and null entries are skipped.
	/// </summary>
	private void Protocol_005_255(ref PacketData data)
	{
		data.DeCompress();
		var FriendAmount = data.GetByte();
		Singleton<GRole>.Inst.FriendList.Clear();
		for (var i = 0; i < FriendAmount; i++)
		{
			var playerInfo = data.GetType<TPlayerInfo>();
			if (playerInfo == null)
			{
				continue;
			}
			Singleton<GRole>.Inst.FriendList.Add(playerInfo);
		}
		FriendAmount = data.GetByte();
		Singleton<GRole>.Inst.ApplyFriendList.Clear();
		for (var i = 0; i < FriendAmount; i++)
		{
			var playerInfo2 = data.GetType<TPlayerInfo>();
			if (playerInfo2 == null)
			{
				continue;
			}
			Singleton<GRole>.Inst.ApplyFriendList.Add(playerInfo2);
		}
		SortApplyFriendList();
		FriendAmount = data.GetByte();
		Singleton<GRole>.Inst.CheckFriendList.Clear();
		for (var i = 0; i < FriendAmount; i++)
		{
			var playerInfo3 = data.GetType<TPlayerInfo>();
			if (playerInfo3 == null)
			{
				continue;
			}
			Singleton<GRole>.Inst.CheckFriendList.Add(playerInfo3);
		}
		var umain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (umain != null && umain.Visible)
		{
			umain.UpdateFriendHint();
		}
		UIRewardUpDate();
	}
	
	/// <summary>
	/// Registered with an empty body so CommandProc finds a handler for this pair and does not log
	/// it as missing; the payload is ignored.
	/// </summary>
	private void Protocol_254_007(ref PacketData data)
	{
	}
	
	/// <summary>
	/// Teleports the current stage's role to the position given by the ushort.
	/// </summary>
	private void Protocol_254_013(ref PacketData data)
	{
		Singleton<StageMgr>.Inst.Stage.Role.Teleport(data.GetUShort());
	}
	
	protected override void Init()
	{
		// The socket receives CommandProc as its callback, and the handler table is filled right
		// after.
		mClientSocket = new ClientSocket(54321, 54321, 0, CommandProc);
		Initialization();
	}
	
	/// <summary>
	/// Any pair not assigned here stays null in mProtocolProc, and CommandProc logs a warning when
	/// such a message arrives.
	/// </summary>
	private void Initialization()
	{
		mProtocolProc[1, 1] = Protocol_001_001;
		mProtocolProc[1, 2] = Protocol_001_002;
		mProtocolProc[1, 3] = Protocol_001_003;
		mProtocolProc[1, 4] = Protocol_001_004;
		mProtocolProc[1, 6] = Protocol_001_006;
		mProtocolProc[1, 7] = Protocol_001_007;
		mProtocolProc[1, 8] = Protocol_001_008;
		mProtocolProc[1, 10] = Protocol_001_010;
		mProtocolProc[1, 13] = Protocol_001_013;
		mProtocolProc[1, 15] = Protocol_001_015;
		mProtocolProc[1, 250] = Protocol_001_250;
		mProtocolProc[1, 251] = Protocol_001_251;
		mProtocolProc[1, 252] = Protocol_001_252;
		mProtocolProc[1, 253] = Protocol_001_253;
		mProtocolProc[1, 254] = Protocol_001_254;
		mProtocolProc[1, 255] = Protocol_001_255;
		mProtocolProc[2, 1] = Protocol_002_001;
		mProtocolProc[2, 2] = Protocol_002_002;
		mProtocolProc[2, 3] = Protocol_002_003;
		mProtocolProc[2, 4] = Protocol_002_004;
		mProtocolProc[2, 5] = Protocol_002_005;
		mProtocolProc[2, 6] = Protocol_002_006;
		mProtocolProc[2, 7] = Protocol_002_007;
		mProtocolProc[2, 8] = Protocol_002_008;
		mProtocolProc[3, 1] = Protocol_003_001;
		mProtocolProc[3, 2] = Protocol_003_002;
		mProtocolProc[3, 3] = Protocol_003_003;
		mProtocolProc[3, 4] = Protocol_003_004;
		mProtocolProc[3, 5] = Protocol_003_005;
		mProtocolProc[3, 6] = Protocol_003_006;
		mProtocolProc[3, 9] = Protocol_003_009;
		mProtocolProc[3, 10] = Protocol_003_010;
		mProtocolProc[3, 252] = Protocol_003_252;
		mProtocolProc[3, 253] = Protocol_003_253;
		mProtocolProc[3, 254] = Protocol_003_254;
		mProtocolProc[3, 255] = Protocol_003_255;
		mProtocolProc[4, 1] = Protocol_004_001;
		mProtocolProc[4, 2] = Protocol_004_002;
		mProtocolProc[4, 3] = Protocol_004_003;
		mProtocolProc[4, 4] = Protocol_004_004;
		mProtocolProc[4, 5] = Protocol_004_005;
		mProtocolProc[4, 6] = Protocol_004_006;
		mProtocolProc[4, 101] = Protocol_004_101;
		mProtocolProc[4, 102] = Protocol_004_102;
		mProtocolProc[4, 103] = Protocol_004_103;
		mProtocolProc[4, 104] = Protocol_004_104;
		mProtocolProc[4, 105] = Protocol_004_105;
		mProtocolProc[4, 106] = Protocol_004_106;
		mProtocolProc[4, 107] = Protocol_004_107;
		mProtocolProc[4, 255] = Protocol_004_255;
		mProtocolProc[5, 1] = Protocol_005_001;
		mProtocolProc[5, 2] = Protocol_005_002;
		mProtocolProc[5, 3] = Protocol_005_003;
		mProtocolProc[5, 4] = Protocol_005_004;
		mProtocolProc[5, 5] = Protocol_005_005;
		mProtocolProc[5, 6] = Protocol_005_006;
		mProtocolProc[5, 8] = Protocol_005_008;
		mProtocolProc[5, 9] = Protocol_005_009;
		mProtocolProc[5, 10] = Protocol_005_010;
		mProtocolProc[5, 11] = Protocol_005_011;
		mProtocolProc[5, 12] = Protocol_005_012;
		mProtocolProc[5, 248] = Protocol_005_248;
		mProtocolProc[5, 249] = Protocol_005_249;
		mProtocolProc[5, 250] = Protocol_005_250;
		mProtocolProc[5, 251] = Protocol_005_251;
		mProtocolProc[5, 252] = Protocol_005_252;
		mProtocolProc[5, 253] = Protocol_005_253;
		mProtocolProc[5, 254] = Protocol_005_254;
		mProtocolProc[5, 255] = Protocol_005_255;
		mProtocolProc[254, 7] = Protocol_254_007;
		mProtocolProc[254, 13] = Protocol_254_013;
	}
	
	public void Finalization()
	{
		mClientSocket.Finalization();
		// After this, any dispatch would index a null table and end in CommandProc's catch block.
		mProtocolProc = null;
	}
	
	/// <summary>
	/// Returns the client to the welcome screen. The Facebook check reads GameSetting.LoginKind
	/// before ClearLoginData resets it to Rigister, so it must stay first. Clearing the queue
	/// before disconnecting stops earlier requests from being sent after the next login.
	/// </summary>
	public void RestartGame()
	{
		var mUiLogin = MonoSingleton<UIMgr>.Inst.GetUI<UI_Login>() as UI_Login;
		if (mUiLogin != null)
		{
			mUiLogin.SetSaveAccountVale();
			if (Singleton<GRole>.Inst.GameSetting.LoginKind == ELoginKind.Facebook)
			{
				mUiLogin.Input_AC.value = null;
				mUiLogin.Input_PW.value = null;
			}
		}
		mMessageQueue.Clear();
		mClientSocket.Disconnect();
		// Emptying the credentials keeps Send from logging straight back in; the next login comes
		// only from SendLogin.
		ClearLoginData();
		if (FB.IsLoggedIn)
		{
			FB.Logout();
		}
		Singleton<GRole>.Inst.Clear();
		Singleton<TalkingDataSys>.Inst.End();
		CloseOpenUI();
		// Both panels are used without a null check, so they must already exist in UIMgr when a
		// restart happens.
		var mUiDramaGroup = MonoSingleton<UIMgr>.Inst.GetUI<UI_DramaGroup>() as UI_DramaGroup;
		mUiDramaGroup.UpdateUI();
		var mUiWarrior = MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>() as UI_Warrior;
		mUiWarrior.ResetUIItem();
	}
	
	/// <summary>
	/// Ends any running stage with EController.Computer and false, closes every panel that
	/// CloseAllUI lists, then opens UI_Welcome.
	/// </summary>
	private void CloseOpenUI()
	{
		var openStart = false;
		Singleton<StageMgr>.Inst.EndStage(EController.Computer, false);
		CloseAllUI();
		openStart = true;
		if (openStart)
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_Welcome>();
		}
	}

	/// <summary>
	/// Reads pending socket data; CommandProc is the callback that ClientSocket was built with in
	/// Init.
	/// </summary>
	public void Update()
	{
		mClientSocket.SocketRead();
	}
	
	/// <summary>
	/// Passes the gate list straight to the socket's server list.
	/// </summary>
	public void LoadGateData(TGateData[] gateData)
	{
		mClientSocket.LoadServerList(gateData);
	}
	
	/// <summary>
	/// The waiting mask tagged with this pair is closed first, so a mask opened by SendMsg or
	/// SendLogin goes away even when no handler exists or the handler throws.
	/// </summary>
	private void CommandProc(ref TNetMsg msg)
	{
		try
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>(new object[] { EUIWaiting.Protocol, msg.MsgNo, msg.SubNo });
			
			if (mProtocolProc[msg.MsgNo, msg.SubNo] != null)
			{
				Debug.Log(string.Format("Rec {0} - {1}", msg.MsgNo, msg.SubNo));
				// The packet is passed by reference, so the handler's reads and any DeCompress act
				// on this message's own PacketData.
				mProtocolProc[msg.MsgNo, msg.SubNo](ref msg.Packet);
			}
			else
			{
				Debug.LogWarning(string.Format("ProtocolProc[{0}, {1}] == null", msg.MsgNo, msg.SubNo));
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(string.Format("protocol error {0} {1}", msg.MsgNo, msg.SubNo) + ", " + ex.Message + ", " +
			               ex.StackTrace);
		}
	}
	
	/// <summary>
	/// With showMask set, a waiting mask tagged with this pair opens and stays until a reply with
	/// the same pair reaches CommandProc. The message is queued before Send, so it goes out later
	/// if Send must first connect or log in.
	/// </summary>
	public void SendMsg(byte msgNo, byte subNo, PacketData message, bool showMask = false)
	{
		if (showMask)
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_Waiting>(new object[] { EUIWaiting.Protocol, msgNo, subNo });
		}
		var newMsg = new TNetMsg();
		newMsg.MsgNo = msgNo;
		newMsg.SubNo = subNo;
		newMsg.Packet = message;
		mMessageQueue.Enqueue(newMsg);
		Send(ECheckBoxResult.True, newMsg);
	}

	/// <summary>
	/// The signature matches CheckBoxCallback so the retry button of the check box can call it
	/// again. False stops at once, Cancel closes the check box and then continues, and True
	/// continues directly.
	/// </summary>
	private void Send(ECheckBoxResult result, object param)
	{
		switch (result)
		{
			case ECheckBoxResult.False:
				return;
			case ECheckBoxResult.Cancel:
				MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
				break;
		}
		// With no local network address the check box offers a retry that calls Send again;
		// nothing is connected or sent.
		if (Network.player.ipAddress.ToString().Equals("0.0.0.0"))
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
			                                 {
			                                  string.Empty, string.Empty, "目前偵測不到網路，請連接網路後再點擊重試按鈕開始遊戲",
 string.Empty, string.Empty, "重試", new CheckBoxCallback(Send)
			                                 });
			return;
		}
		SeverRepair = false;
		// A lost or missing connection resets both login flags. When Connect succeeds, the method
		// returns and checks again after three seconds through WaitForReSend. When Connect fails,
		// no retry is started and the queue waits for the next Send.
		if (mClientSocket.Available == false || mClientSocket.Connected == false)
		{
			mLoginSended = false;
			mLogined = false;
			if (mClientSocket.Connect() == false)
			{
				MonoSingleton<UIMgr>.Inst.AddCenterMsg("伺服器維修中");
				SeverRepair = true;
				return;
			}
			CoroutineManager.StartCoroutineEx(WaitForReSend());
			return;
		}
		// The login packet holds a fixed string, RMSGlobal.DataVersion, the kind as a byte, the
		// account and the password, sent as pair (1, 1). If the socket refuses it, mLoginSended
		// stays false and the whole step repeats three seconds later.
		if (mLoginSended == false && mAccount != string.Empty && mPassword != string.Empty)
		{
			var packet = new PacketData();
			packet.Push("0.01.00");
			packet.Push(RMSGlobal.DataVersion);
			packet.Push((byte)mLoginKind);
			packet.Push(mAccount);
			packet.Push(mPassword);
			if (mClientSocket.SendMsg(1, 1, packet) == false)
			{
				CoroutineManager.StartCoroutineEx(WaitForReSend());
				return;
			}
			mLoginSended = true;
			mLogined = false;
		}
		// Until Protocol_001_001 reports success, the check repeats every three seconds. With
		// empty credentials no login is sent, but the retry still runs.
		if (mLogined == false)
		{
			CoroutineManager.StartCoroutineEx(WaitForReSend());
			return;
		}
		// Peek, then Dequeue only after the socket accepts the message, keeps the order on
		// failure. Example: with A, B and C queued, if B fails then A is gone while B and C stay,
		// and the retry starts at B.
		while (mMessageQueue.Count > 0)
		{
			var msg = mMessageQueue.Peek();
			if (mClientSocket.SendMsg(msg.MsgNo, msg.SubNo, msg.Packet) == false)
			{
				CoroutineManager.StartCoroutineEx(WaitForReSend());
				return;
			}
			mMessageQueue.Dequeue();
		}
	}

	/// <summary>
	/// Waits three seconds and runs Send again with a null parameter, which goes through every step
	/// above from the start.
	/// </summary>
	private IEnumerator WaitForReSend()
	{
		yield return new WaitForSeconds(3);
		Send(ECheckBoxResult.True, null);
	}

	/// <summary>
	/// Opens the waiting mask for pair (1, 1), which the login reply closes in CommandProc. The
	/// stored credentials are then picked up by Send.
	/// </summary>
	public void SendLogin(ELoginKind kind, string account, string password)
	{
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Waiting>(new object[] { EUIWaiting.Protocol, (byte)1, (byte)1 });
		mLoginKind = kind;
		mAccount = account;
		mPassword = password;
		Send(ECheckBoxResult.True, null);
	}
	
	/// <summary>
	/// Sorts by LoginTime in descending order, so the most recent applicant comes first.
	/// </summary>
	public void SortApplyFriendList()
	{
		Singleton<GRole>.Inst.ApplyFriendList.Sort(
			delegate(TPlayerInfo x, TPlayerInfo y) { return y.LoginTime.CompareTo(x.LoginTime); });
	}
	
	/// <summary>
	/// Refreshes the target reward display on UI_Main and the reward hint on UI_Other, each only
	/// while visible; many handlers call this after changes that affect rewards.
	/// </summary>
	public void UIRewardUpDate()
	{
		var UImain = MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>() as UI_Main;
		if (UImain != null && UImain.Visible)
		{
			UImain.UpdateTargetReward();
		}
		
		var UIOther = MonoSingleton<UIMgr>.Inst.GetUI<UI_Other>() as UI_Other;
		if (UIOther != null && UIOther.Visible)
		{
			UIOther.CheckTargetRewardHint();
		}
	}
	
	/// <summary>
	/// Resets both this class's credential fields and the copies stored in GameSetting, so neither
	/// Send nor the saved settings keep the old login.
	/// </summary>
	public void ClearLoginData()
	{
		mLoginKind = ELoginKind.Rigister;
		mAccount = string.Empty;
		mPassword = string.Empty;
		Singleton<GRole>.Inst.GameSetting.LoginKind = ELoginKind.Rigister;
		Singleton<GRole>.Inst.GameSetting.Account = string.Empty;
		Singleton<GRole>.Inst.GameSetting.PassWord = string.Empty;
	}
	
	/// <summary>
	/// Closes each listed panel only if it is visible, one by one. UI_Welcome is closed here too,
	/// which is why CloseOpenUI opens it again afterwards.
	/// </summary>
	public void CloseAllUI()
	{
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Waiting>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_CheckBox>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_EditBox>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_EditBox>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Story>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Story>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Welcome>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Welcome>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Login>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Login>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_CreateRole>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_CreateRole>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Guide>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Guide>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Main>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Main>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Previous>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Previous>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_DramaGroup>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_DramaGroup>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Drama>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Drama>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Assist>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Assist>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Assist_Sort>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Assist_Sort>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_StageStart_Deploy>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageStart_Deploy>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_StageStart_Achievement>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageStart_Achievement>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_StageMenu>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_ChooseAward>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_ChooseAward>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Battle>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Battle>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_BattleFade>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_BattleFade>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_CheckSkill>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckSkill>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_StageEnd>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageEnd>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_StageAchieve>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageAchieve>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_BattleEnd>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_BattleEnd>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_BattleStart>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_BattleStart>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_ChooseEnemy>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_ChooseEnemy>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_ChooseNation>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_ChooseNation>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_NationInfo>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_NationInfo>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_Rank>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_Rank>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_Record>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_Record>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Warrior>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Warrior>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorBag>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorBag>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorBag_Sort>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorBag_Sort>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorSelect>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorSelect>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorCombine>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorCombine>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorEnhance>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorEnhance>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorEvolution>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorEvolution>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorDeploy>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorDeploy>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorInfo>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorInfo>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorSell>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorSell>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Draw>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Draw>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Store>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Store>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_SoulExchange>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_SoulExchange>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_StoreBuyCash>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StoreBuyCash>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_BuyWarrior>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_BuyWarrior>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_LotteryResult>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_LotteryResult>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_StorePreferential>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StorePreferential>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Social>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Social>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_FriendInfo>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendInfo>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_FriendCall>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendCall>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_FriendList>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendList>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_FriendApply>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendApply>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_FriendSearch>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendSearch>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_SelectGift>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_SelectGift>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_MailBox>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_MailBox>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_MailInfo>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_MailInfo>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Other>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Other>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_TextArea>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_TextArea>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Tutorial>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Tutorial>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_CollectionBook>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_CollectionBook>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_LoginAward>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_LoginAward>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_LoginAwardInfo>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_LoginAwardInfo>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Setting>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Setting>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Hint>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_Hint>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_TargetReward>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_TargetReward>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_OpenUrlInGame>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_OpenUrlInGame>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_BattleDebug>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_BattleDebug>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorExpeditionInfo>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorExpeditionInfo>();
		}
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_WarriorExpedition>() == true)
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorExpedition>();
		}
		Debug.Log("CloseAllUI");
	}
}
