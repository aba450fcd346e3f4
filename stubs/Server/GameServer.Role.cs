// Stand-in for the game's server: accounts, roles and the seed they start from; login, role and store requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// The seed file (Seed.json): accounts with their roles and social lists, the other players they
/// meet, the gift codes and the new-role template.
/// </summary>
public class TServerSeed
{
	public uint NextCardId = 100001;
	/// <summary>
	/// The leader warrior a new role gets, indexed by (int)ECareer - 1 (UI_CreateRole's models).
	/// </summary>
	public ushort[] CareerWarriors = new ushort[0];
	/// <summary>
	/// The warriors a new role's bag holds besides its leader.
	/// </summary>
	public ushort[] NewRoleWarriors = new ushort[0];
	public TRoleData NewRole = new TRoleData();
	public uint[] NationExp = new uint[3];
	/// <summary>
	/// The awards of an hour's expedition, by EExpeditionKind (the WarriorExpedition table names none).
	/// </summary>
	public Dictionary<byte, List<TWarriorExpeditionAwardData>> ExpeditionAwards = new Dictionary<byte, List<TWarriorExpeditionAwardData>>();
	public List<TPlayerInfo> Players = new List<TPlayerInfo>();
	public List<TServerGiftCode> GiftCodes = new List<TServerGiftCode>();
	public List<TServerAccount> Accounts = new List<TServerAccount>();
}

public class TServerAccount
{
	public string Account;
	public string Password;
	/// <summary>
	/// Null until the role is created (1/2).
	/// </summary>
	public TRoleData Role;
	public List<uint> Friends = new List<uint>();
	/// <summary>
	/// Requests this role sent and that wait for the other player.
	/// </summary>
	public List<uint> ApplyList = new List<uint>();
	/// <summary>
	/// Requests other players sent to this role.
	/// </summary>
	public List<uint> CheckList = new List<uint>();
	public List<uint> Assists = new List<uint>();
	public List<uint> Enemies = new List<uint>();
	public List<TServerGift> Gifts = new List<TServerGift>();
	public List<uint> SentGift = new List<uint>();
	public byte[] TodayGift = new byte[4];
	public List<TMailInfo> Mails = new List<TMailInfo>();
	/// <summary>
	/// Gift codes this account has used.
	/// </summary>
	public List<string> UsedCodes = new List<string>();

	/// <summary>
	/// Drama of the run started by 4/1 and not ended yet (0: none).
	/// </summary>
	[JsonIgnore] public ushort StageDrama;
	/// <summary>
	/// Index in the last assist list of the helper chosen for the run (255: none).
	/// </summary>
	[JsonIgnore] public byte AssistIndex = 255;
	/// <summary>
	/// Index in the last enemy list of the opponent chosen by 4/102.
	/// </summary>
	[JsonIgnore] public byte EnemyIndex;
}

/// <summary>
/// A gift code (UI_Other's gift code box) and the award it grants, as (EAward, value).
/// </summary>
public class TServerGiftCode
{
	public string Code;
	public byte AwardKind;
	public uint Value;
}

public class TServerGift
{
	public uint From;
	public byte GiftID;
	public byte SaveIndex;
}

public partial class GameServer
{
	private TServerSeed mSeed;

	private void LoadSeed(string seedFile)
	{
		mSeed = JsonConvert.DeserializeObject<TServerSeed>(File.ReadAllText(seedFile));
		foreach (TServerAccount account in mSeed.Accounts)
		{
			if (account.Role != null)
				Normalize(account.Role);
		}
	}

	/// <summary>
	/// Gives the role's arrays the sizes a fresh TRoleData has (the seed lists only the warriors and
	/// deploy slots it uses; empty deploy slots are 65535) and marks owned warriors in the
	/// collection book.
	/// </summary>
	private static void Normalize(TRoleData role)
	{
		TRoleData fresh = new TRoleData();
		TWarriorSaveData[] warriors = fresh.Warriors;
		for (int i = 0; i < warriors.Length; i++)
			warriors[i] = (role.Warriors != null && i < role.Warriors.Length && role.Warriors[i] != null) ? role.Warriors[i] : new TWarriorSaveData();
		role.Warriors = warriors;
		role.ForeverFlag = Resize(role.ForeverFlag, fresh.ForeverFlag.Length, (byte)0);
		role.CollectionBook = Resize(role.CollectionBook, fresh.CollectionBook.Length, (byte)0);
		role.DeployData = Resize(role.DeployData, fresh.DeployData.Length, ushort.MaxValue);
		role.WantGift = Resize(role.WantGift, fresh.WantGift.Length, (byte)0);
		TLoginAwardInfo[] awards = fresh.LoginAward;
		for (int i = 0; i < awards.Length; i++)
			awards[i] = (role.LoginAward != null && i < role.LoginAward.Length && role.LoginAward[i] != null) ? role.LoginAward[i] : new TLoginAwardInfo();
		role.LoginAward = awards;
		foreach (TWarriorSaveData warrior in role.Warriors)
		{
			if (warrior.WarriorID != 0)
				GFunction.Set_ByteFlag(ref role.CollectionBook, warrior.WarriorID, true);
		}
	}

	private static T[] Resize<T>(T[] source, int length, T fill)
	{
		T[] result = new T[length];
		for (int i = 0; i < length; i++)
			result[i] = (source != null && i < source.Length) ? source[i] : fill;
		return result;
	}

	private TServerAccount FindAccount(string account)
	{
		return mSeed.Accounts.Find(a => a.Account == account);
	}

	/// <summary>
	/// The stored role of an account; null if the account or its role does not exist.
	/// </summary>
	public TRoleData FindRole(string account)
	{
		lock (mLock)
		{
			TServerAccount found = FindAccount(account);
			return found != null ? found.Role : null;
		}
	}

	/// <summary>
	/// A player by card ID: a role of an account, else one of the seed's other players; null if none.
	/// </summary>
	private TPlayerInfo FindPlayer(uint cardID)
	{
		TServerAccount account = mSeed.Accounts.Find(a => a.Role != null && a.Role.CardId == cardID);
		if (account != null)
			return PlayerInfo(account.Role);
		return mSeed.Players.Find(p => p.CardID == cardID);
	}

	private TServerAccount FindAccountByCard(uint cardID)
	{
		return mSeed.Accounts.Find(a => a.Role != null && a.Role.CardId == cardID);
	}

	/// <summary>
	/// What other players see of a role: its leader is the first warrior of the deploy in use.
	/// </summary>
	private static TPlayerInfo PlayerInfo(TRoleData role)
	{
		TPlayerInfo info = new TPlayerInfo();
		info.CardID = role.CardId;
		info.Name = role.Name;
		info.Level = role.Level;
		info.LoginTime = Now();
		info.Nation = role.PvP_Nation;
		info.Score = role.PvP_Score;
		info.WinCount = role.PvP_WinCount;
		info.LoseCount = role.PvP_LoseCount;
		ushort leader = role.DeployData[role.Deploy_UseIndex * GConst.Deploy_Warrior_Max];
		if (leader < role.Warriors.Length)
			info.LeaderData = FightData(role.Warriors[leader]);
		info.WantGift = (byte[])role.WantGift.Clone();
		return info;
	}

	private static TWarriorFightData FightData(TWarriorSaveData warrior)
	{
		TWarriorFightData data = new TWarriorFightData(true);
		data.ID = warrior.WarriorID;
		data.LV = warrior.LV;
		data.LimitLV = warrior.LimitLV;
		return data;
	}

	private List<TPlayerInfo> Players(List<uint> cardIDs)
	{
		List<TPlayerInfo> list = new List<TPlayerInfo>();
		foreach (uint cardID in cardIDs)
		{
			TPlayerInfo info = FindPlayer(cardID);
			if (info != null)
				list.Add(info);
		}
		return list;
	}

	private static void PushPlayers(PacketData data, List<TPlayerInfo> players)
	{
		data.Push((byte)players.Count);
		foreach (TPlayerInfo info in players)
			data.PushType(info);
	}

	#region Role pushes
	/// <summary>
	/// 1/255: one role field, read from the stored role.
	/// </summary>
	private static void PushRole(TServerSession session, ERoleData kind)
	{
		TRoleData role = session.Account.Role;
		PacketData data = new PacketData();
		data.Push((byte)kind);
		switch (kind)
		{
			case ERoleData.Name: data.Push(role.Name); break;
			case ERoleData.Exp: data.Push(role.Exp); break;
			case ERoleData.Lv: data.Push(role.Level); break;
			case ERoleData.Money: data.Push(role.Money); break;
			case ERoleData.Cash: data.Push(role.Cash); break;
			case ERoleData.Energy: data.Push(role.Energy); break;
			case ERoleData.Warrior_AllowNumber: data.Push(role.Warrior_AllowNumber); break;
			case ERoleData.Friend_Coin: data.Push(role.Friend_Coin); break;
			case ERoleData.Friend_AllowNumber: data.Push(role.Friend_AllowNumber); break;
			case ERoleData.PKTicket: data.Push(role.PvP_Ticket); break;
			case ERoleData.PvP_Nation: data.Push((byte)role.PvP_Nation); break;
			case ERoleData.PvP_WinCount: data.Push(role.PvP_WinCount); break;
			case ERoleData.PvP_LoseCount: data.Push(role.PvP_LoseCount); break;
			case ERoleData.PvP_Score: data.Push(role.PvP_Score); break;
			case ERoleData.PvP_Coin: data.Push(role.PvP_Coin); break;
			case ERoleData.StageFreeRemoteDice: data.Push(role.StageFreeRemoteDice); break;
			default: throw new ArgumentException("no push for " + kind);
		}
		Push(session, 1, 255, data);
	}

	/// <summary>
	/// Grants the awards a stored record or table row names, as (EAward, value) pairs. A warrior
	/// award's value is the warrior ID (one warrior each), put in the first free bag slots (3/255);
	/// the other kinds add their value to the role field and push it (1/255). Stage-only kinds
	/// (fight and health points, dice, enemy, award data) change nothing here. False, and nothing
	/// granted, when the bag has too few free slots for the warriors.
	/// </summary>
	private bool GrantAwards(TServerSession session, List<KeyValuePair<EAward, uint>> awards)
	{
		List<ushort> warriors = awards.FindAll(a => a.Key == EAward.Warrior).ConvertAll(a => (ushort)a.Value);
		if (warriors.Count > 0 && AddWarriors(session, warriors) == null)
			return false;
		TRoleData role = session.Account.Role;
		foreach (KeyValuePair<EAward, uint> award in awards)
		{
			switch (award.Key)
			{
				case EAward.Money: role.Money += award.Value; PushRole(session, ERoleData.Money); break;
				case EAward.Cash: role.Cash += award.Value; PushRole(session, ERoleData.Cash); break;
				case EAward.FriendCoin: role.Friend_Coin += (ushort)award.Value; PushRole(session, ERoleData.Friend_Coin); break;
				case EAward.PvPCoin: role.PvP_Coin += (ushort)award.Value; PushRole(session, ERoleData.PvP_Coin); break;
				case EAward.PvPTicket: role.PvP_Ticket += (ushort)award.Value; PushRole(session, ERoleData.PKTicket); break;
				case EAward.Energy: role.Energy += (ushort)award.Value; PushRole(session, ERoleData.Energy); break;
				case EAward.WarriorSpace: role.Warrior_AllowNumber += (ushort)award.Value; PushRole(session, ERoleData.Warrior_AllowNumber); break;
				case EAward.FriendSpace: role.Friend_AllowNumber += (byte)award.Value; PushRole(session, ERoleData.Friend_AllowNumber); break;
			}
		}
		return true;
	}

	/// <summary>
	/// One award, as GrantAwards.
	/// </summary>
	private bool GrantAward(TServerSession session, EAward kind, uint value)
	{
		return GrantAwards(session, new List<KeyValuePair<EAward, uint>> { new KeyValuePair<EAward, uint>(kind, value) });
	}

	/// <summary>
	/// The Money table's value of a kind: the price or amount StoreSys.GetMoneyData gives the screens.
	/// </summary>
	private static int MoneyData(EMoney kind)
	{
		return Singleton<StoreSys>.Inst.GetMoneyData(kind);
	}

	/// <summary>
	/// Takes a price from the role's Money, Cash, Friend_Coin, PvP_Coin or PvP_Ticket and pushes the new
	/// amount (1/255). False, and nothing taken, when the role has less.
	/// </summary>
	private static bool Charge(TServerSession session, ERoleData kind, int price)
	{
		TRoleData role = session.Account.Role;
		switch (kind)
		{
			case ERoleData.Money: if (role.Money < price) return false; role.Money -= (uint)price; break;
			case ERoleData.Cash: if (role.Cash < price) return false; role.Cash -= (uint)price; break;
			case ERoleData.Friend_Coin: if (role.Friend_Coin < price) return false; role.Friend_Coin -= (ushort)price; break;
			case ERoleData.PvP_Coin: if (role.PvP_Coin < price) return false; role.PvP_Coin -= (ushort)price; break;
			case ERoleData.PKTicket: if (role.PvP_Ticket < price) return false; role.PvP_Ticket -= (ushort)price; break;
			default: throw new ArgumentException("no charge in " + kind);
		}
		PushRole(session, kind);
		return true;
	}

	/// <summary>
	/// Adds exp to the role and pushes it (1/255); the role's level becomes the one GFunction.Get_Role_Lv
	/// gives for the new exp (PlayerGrow table), pushed when it changes.
	/// </summary>
	private static void AddExp(TServerSession session, uint exp)
	{
		TRoleData role = session.Account.Role;
		role.Exp += exp;
		PushRole(session, ERoleData.Exp);
		ushort level = GFunction.Get_Role_Lv(role.Exp);
		if (level == role.Level)
			return;
		role.Level = level;
		PushRole(session, ERoleData.Lv);
	}

	/// <summary>
	/// 1/255 EnergyRestoreTime: the time the last energy point came back.
	/// </summary>
	private static void PushEnergyRestoreTime(TServerSession session, double time)
	{
		PacketData data = new PacketData();
		data.Push((byte)ERoleData.EnergyRestoreTime);
		data.PushDouble(time);
		Push(session, 1, 255, data);
	}

	/// <summary>
	/// Sets a forever flag and pushes it (1/255 ForeverFlag: u16 index, bool).
	/// </summary>
	private static void SetForeverFlag(TServerSession session, ushort index, bool value)
	{
		GFunction.Set_ByteFlag(ref session.Account.Role.ForeverFlag, index, value);
		PacketData data = new PacketData();
		data.Push((byte)ERoleData.ForeverFlag);
		data.Push(index);
		data.Push(value);
		Push(session, 1, 255, data);
	}

	/// <summary>
	/// 1/1 success for an account: role data when it has a role, then the pushes a login brings.
	/// </summary>
	private void SendLogin(TServerSession session)
	{
		TServerAccount account = session.Account;
		PacketData data = Result(EProtocolResult.Success);
		data.Push(account.Account);
		data.Push(string.Empty);
		data.Push(account.Role == null ? (byte)1 : (byte)0);
		if (account.Role != null)
		{
			data.Push((byte)1);
			data.PushType(account.Role, true);
		}
		Reply(session, 1, 1, data);
		if (account.Role == null)
			return;

		PacketData time = new PacketData();
		time.PushDouble(Now());
		Push(session, 1, 6, time);

		// A role that has not had today's login award gets the daily reset (1/254) and the first
		// board cell it has not got, sent after the board (1/251) as today's award (1/253).
		int today = -1;
		if (!account.Role.IsGetLoginAward)
		{
			TRoleData role = account.Role;
			role.LoginCount++;
			role.IsGetLoginAward = true;
			today = Array.FindIndex(role.LoginAward, a => !a.IsGet);
			if (today >= 0)
				role.LoginAward[today].IsGet = true;
			PacketData reset = new PacketData();
			reset.PushType(role.ForeverFlag, true);
			Push(session, 1, 254, reset);
		}

		PacketData award = new PacketData();
		for (int i = 0; i < 9; i++)
			award.PushType(account.Role.LoginAward[i]);
		Push(session, 1, 251, award);

		if (today >= 0)
		{
			PacketData todayAward = Result(EProtocolResult.Success);
			todayAward.Push((byte)today);
			Push(session, 1, 253, todayAward);
			// Today's cell grants its Bingo row's Kind/Num.
			Newtonsoft.Json.Linq.JToken cell = LoadTable("Bingo")[account.Role.LoginAward[today].ID.ToString()];
			if (cell != null)
				GrantAward(session, (EAward)(int)cell["Kind"], (uint)cell["Num"]);
		}

		PushFriends(session);

		PacketData gifts = new PacketData();
		for (int i = 0; i < 4; i++)
			gifts.Push(account.TodayGift[i]);
		gifts.Push((byte)account.Gifts.Count);
		foreach (TServerGift gift in account.Gifts)
			gifts.PushType(GiveMeGift(gift));
		gifts.Push((byte)account.SentGift.Count);
		foreach (uint cardID in account.SentGift)
			gifts.Push(cardID);
		gifts.Compress();
		Push(session, 5, 250, gifts);

		PacketData mails = new PacketData();
		mails.Push((byte)account.Mails.Count);
		foreach (TMailInfo mail in account.Mails)
			mails.PushType(mail);
		mails.Compress();
		Push(session, 5, 248, mails);

		PacketData assists = new PacketData();
		PushPlayers(assists, Players(Helpers(account)));
		assists.Compress();
		Push(session, 5, 254, assists);
	}
	#endregion

	#region Account (1/x)
	/// <summary>
	/// Login: str version, str data version, u8 ELoginKind, str account, str password. A refused
	/// login ends the connection: the client sends 1/1 once per connection, so its next attempt
	/// reconnects. A new account's helpers are the seed's other players.
	/// </summary>
	private void Protocol_001_001(TServerSession session, PacketData data)
	{
		data.GetString();
		data.GetString();
		ELoginKind kind = (ELoginKind)data.GetByte();
		string name = data.GetString();
		string password = data.GetString();
		TServerAccount account = FindAccount(name);
		if (kind == ELoginKind.Rigister)
		{
			if (account != null)
			{
				Reply(session, 1, 1, Result(EProtocolResult.ERR_Login_HaveAccount));
				session.Close();
				return;
			}
			account = new TServerAccount { Account = name, Password = password, Assists = mSeed.Players.ConvertAll(p => p.CardID) };
			mSeed.Accounts.Add(account);
		}
		else if (account == null)
		{
			Reply(session, 1, 1, Result(EProtocolResult.ERR_Login_RegistFirst));
			session.Close();
			return;
		}
		else if (account.Password != password)
		{
			Reply(session, 1, 1, Result(EProtocolResult.ERR_PassWordErr));
			session.Close();
			return;
		}
		session.Account = account;
		SendLogin(session);
	}

	/// <summary>
	/// Create role: str name, u8 ECareer. The role is the seed's template with the career's leader
	/// in slot 0 of deploy 0 and its first day's login award in the board's first cell (the guide
	/// shows it); the login reply follows with it.
	/// </summary>
	private void Protocol_001_002(TServerSession session, PacketData data)
	{
		string name = data.GetString();
		int career = data.GetByte();
		EProtocolResult result = CheckName(name);
		if (result == EProtocolResult.Success && session.Account.Role != null)
			result = EProtocolResult.ERR_Login_AlreadyCreate;
		if (result == EProtocolResult.Success && (career < 1 || career > mSeed.CareerWarriors.Length))
			result = EProtocolResult.ERR_Fail;
		Reply(session, 1, 2, Result(result));
		if (result != EProtocolResult.Success)
			return;
		TRoleData role = JsonConvert.DeserializeObject<TRoleData>(JsonConvert.SerializeObject(mSeed.NewRole));
		role.CardId = mSeed.NextCardId++;
		role.Name = name;
		role.Warriors = new TWarriorSaveData[] { NewWarrior(mSeed.CareerWarriors[career - 1]) }.Concat(mSeed.NewRoleWarriors.Select(NewWarrior)).ToArray();
		role.DeployData = new ushort[] { 0 };
		Normalize(role);
		role.LoginAward[0].IsGet = true;
		role.IsGetLoginAward = true;
		session.Account.Role = role;
		SendLogin(session);
	}

	/// <summary>
	/// Logout: the server ends the session with a 1/3 DC_Logout.
	/// </summary>
	private void Protocol_001_003(TServerSession session, PacketData data)
	{
		PacketData cause = new PacketData();
		cause.Push((byte)EDisconnectCause.DC_Logout);
		Push(session, 1, 3, cause);
		session.Account = null;
	}

	/// <summary>
	/// Facebook binding: str token. Facebook sign-in is not provided here, so it is refused.
	/// </summary>
	private void Protocol_001_004(TServerSession session, PacketData data)
	{
		data.GetString();
		Reply(session, 1, 4, Result(EProtocolResult.ERR_FBnotLogin));
	}

	/// <summary>
	/// Energy restore (the client asks when its restore time has passed): one point back, restore
	/// time now.
	/// </summary>
	private void Protocol_001_005(TServerSession session, PacketData data)
	{
		session.Account.Role.Energy++;
		PushRole(session, ERoleData.Energy);
		PushEnergyRestoreTime(session, Now());
	}

	private void Protocol_001_007(TServerSession session, PacketData data)
	{
		session.Account.Role.GuideStep = data.GetByte();
	}

	/// <summary>
	/// Change name: str name.
	/// </summary>
	private void Protocol_001_008(TServerSession session, PacketData data)
	{
		string name = data.GetString();
		EProtocolResult result = name == session.Account.Role.Name ? EProtocolResult.Success : CheckName(name);
		if (result == EProtocolResult.Success)
			session.Account.Role.Name = name;
		Reply(session, 1, 8, Result(result));
		if (result == EProtocolResult.Success)
			PushRole(session, ERoleData.Name);
	}

	private void Protocol_001_009(TServerSession session, PacketData data)
	{
		// EC2GData.CloseGame: the client quits; nothing to answer.
	}

	/// <summary>
	/// PvP push setting: bool, echoed back.
	/// </summary>
	private void Protocol_001_010(TServerSession session, PacketData data)
	{
		PacketData reply = new PacketData();
		reply.Push(data.GetBool());
		Reply(session, 1, 10, reply);
	}

	private void Protocol_001_011(TServerSession session, PacketData data)
	{
		// EC2GData.RestartGame: bool idle; nothing to answer.
	}

	/// <summary>
	/// The remote-dice talk was shown: forever flag 26, which the client checks before showing it.
	/// </summary>
	private void Protocol_001_012(TServerSession session, PacketData data)
	{
		SetForeverFlag(session, 26, true);
	}

	/// <summary>
	/// Target reward: u16 reward ID. Claimed once, recorded in the reward's forever flag; the row's
	/// AwardKind/AwardValue is granted.
	/// </summary>
	private void Protocol_001_013(TServerSession session, PacketData data)
	{
		ushort rewardID = data.GetUShort();
		Newtonsoft.Json.Linq.JToken reward = mTargetRewardTable[rewardID.ToString()];
		if (reward == null)
		{
			Reply(session, 1, 13, Result(EProtocolResult.ERR_Fail));
			return;
		}
		ushort flag = (ushort)reward["ForeverFlag"];
		if (GFunction.Check_ByteFlag(session.Account.Role.ForeverFlag, flag))
		{
			Reply(session, 1, 13, Result(EProtocolResult.ERR_Flag));
			return;
		}
		if (!GrantAward(session, (EAward)(int)reward["AwardKind"], (uint)reward["AwardValue"]))
		{
			Reply(session, 1, 13, Result(EProtocolResult.ERR_WarriorSpace));
			return;
		}
		SetForeverFlag(session, flag, true);
		Reply(session, 1, 13, Result(EProtocolResult.Success));
	}

	/// <summary>
	/// The one-time web page was shown: u16 forever flag.
	/// </summary>
	private void Protocol_001_014(TServerSession session, PacketData data)
	{
		SetForeverFlag(session, data.GetUShort(), true);
	}

	/// <summary>
	/// Name check before creating a role: str name.
	/// </summary>
	private void Protocol_001_015(TServerSession session, PacketData data)
	{
		Reply(session, 1, 15, Result(CheckName(data.GetString())));
	}

	/// <summary>
	/// An empty name or one another role or player has is refused.
	/// </summary>
	private EProtocolResult CheckName(string name)
	{
		if (string.IsNullOrEmpty(name))
			return EProtocolResult.ERR_Login_IllegalName;
		if (mSeed.Accounts.Exists(a => a.Role != null && a.Role.Name == name) || mSeed.Players.Exists(p => p.Name == name))
			return EProtocolResult.ERR_Login_IllegalName;
		return EProtocolResult.Success;
	}
	#endregion

	#region Store (2/x)
	/// <summary>
	/// Slots that one warrior-slot or friend-slot purchase adds, as the store's offers state them
	/// ("Buy 5 warrior slots", "Buy 5 friend slots": texts 60166, 60170).
	/// </summary>
	private const byte BuySlots = 5;

	/// <summary>
	/// Prepaid card (u8 EStoreCard, str account, str password): no card is valid here, nothing is
	/// paid. Gift code (u8 0, str code): a code the seed lists is accepted once per account and its
	/// award granted; any other code, or a second use, is a card error.
	/// </summary>
	private void Protocol_002_001(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		byte kind = data.GetByte();
		TServerGiftCode code = null;
		if (kind == (byte)EStoreCard.Number)
		{
			string text = data.GetString();
			code = mSeed.GiftCodes.Find(c => c.Code == text && !account.UsedCodes.Contains(c.Code));
		}
		EProtocolResult result = code == null ? EProtocolResult.ERR_CardError : EProtocolResult.Success;
		if (code != null && !GrantAward(session, (EAward)code.AwardKind, code.Value))
			result = EProtocolResult.ERR_WarriorSpace;
		if (result == EProtocolResult.Success)
			account.UsedCodes.Add(code.Code);
		PacketData reply = new PacketData();
		reply.Push(kind);
		reply.Push((byte)result);
		Reply(session, 2, 1, reply);
	}

	/// <summary>
	/// Buy energy: the Money table's Power price in cash; energy is filled to the level's maximum
	/// (PlayerGrow table).
	/// </summary>
	private void Protocol_002_002(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		if (!Charge(session, ERoleData.Cash, MoneyData(EMoney.Power)))
		{
			Reply(session, 2, 2, Result(EProtocolResult.ERR_Cash));
			return;
		}
		Newtonsoft.Json.Linq.JToken grow = mPlayerGrowTable[role.Level.ToString()];
		if (grow != null)
			role.Energy = Math.Max(role.Energy, (ushort)grow["Energy"]);
		Reply(session, 2, 2, Result(EProtocolResult.Success));
		PushRole(session, ERoleData.Energy);
	}

	/// <summary>
	/// Buy warrior slots: the Money table's WarriorSpace price in cash, for BuySlots slots.
	/// </summary>
	private void Protocol_002_003(TServerSession session, PacketData data)
	{
		if (!Charge(session, ERoleData.Cash, MoneyData(EMoney.WarriorSpace)))
		{
			Reply(session, 2, 3, Result(EProtocolResult.ERR_Cash));
			return;
		}
		session.Account.Role.Warrior_AllowNumber += BuySlots;
		Reply(session, 2, 3, Result(EProtocolResult.Success));
		PushRole(session, ERoleData.Warrior_AllowNumber);
	}

	/// <summary>
	/// Buy friend slots: the Money table's FriendSpace price in cash, for BuySlots slots.
	/// </summary>
	private void Protocol_002_004(TServerSession session, PacketData data)
	{
		if (!Charge(session, ERoleData.Cash, MoneyData(EMoney.FriendSpace)))
		{
			Reply(session, 2, 4, Result(EProtocolResult.ERR_Cash));
			return;
		}
		session.Account.Role.Friend_AllowNumber += BuySlots;
		Reply(session, 2, 4, Result(EProtocolResult.Success));
		PushRole(session, ERoleData.Friend_AllowNumber);
	}

	/// <summary>
	/// Summon: u8 WarriorBuyKind, u8 count. The price is the one StoreSys.WarriorChecKAndBuy checks:
	/// the kind's Money price per summon, or its own price for ten summons of a gem kind; friend-point
	/// summons are paid in Friend_Coin, the others in cash. The new warriors are the table's first
	/// warrior IDs, in the first free bag slots (3/255), then the reply lists their indexes.
	/// </summary>
	private void Protocol_002_005(TServerSession session, PacketData data)
	{
		StoreSys.WarriorBuyKind kind = (StoreSys.WarriorBuyKind)data.GetByte();
		int count = data.GetByte();
		EMoney price;
		switch (kind)
		{
			case StoreSys.WarriorBuyKind.Cash: price = count == 10 ? EMoney.CashBuyWarrior_10Time : EMoney.CashBuyWarrior; break;
			case StoreSys.WarriorBuyKind.FriendPoint: price = EMoney.FriendPointBuyWarrior; break;
			case StoreSys.WarriorBuyKind.SPLottery: price = count == 10 ? EMoney.SPLottery_10Time : EMoney.SPLottery; break;
			case StoreSys.WarriorBuyKind.DragonLottery: price = count == 10 ? EMoney.DragonLottery_10Time : EMoney.DragonLottery; break;
			default: Reply(session, 2, 5, Result(EProtocolResult.ERR_Fail)); return;
		}
		if (FreeSlots(session.Account.Role) < count)
		{
			Reply(session, 2, 5, Result(EProtocolResult.ERR_WarriorSpace));
			return;
		}
		bool friendPoint = kind == StoreSys.WarriorBuyKind.FriendPoint;
		bool tenPrice = count == 10 && !friendPoint;
		if (!Charge(session, friendPoint ? ERoleData.Friend_Coin : ERoleData.Cash, MoneyData(price) * (tenPrice ? 1 : count)))
		{
			Reply(session, 2, 5, Result(friendPoint ? EProtocolResult.ERR_FriendCoin : EProtocolResult.ERR_Cash));
			return;
		}
		List<ushort> ids = new List<ushort>();
		foreach (Newtonsoft.Json.Linq.JProperty row in mWarriorTable.Properties())
		{
			if (ids.Count >= count)
				break;
			ids.Add((ushort)row.Value["ID"]);
		}
		List<short> indexes = AddWarriors(session, ids);
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push((byte)indexes.Count);
		foreach (short index in indexes)
			reply.Push((ushort)index);
		Reply(session, 2, 5, reply);
	}

	/// <summary>
	/// Soul exchange: u8 exchange ID. The exchange row's PVPCoin is paid in PvP coins and its warrior
	/// goes to the first free bag slot (3/255), then the reply.
	/// </summary>
	private void Protocol_002_006(TServerSession session, PacketData data)
	{
		Newtonsoft.Json.Linq.JToken exchange = LoadTable("Exchange")[data.GetByte().ToString()];
		if (exchange == null)
		{
			Reply(session, 2, 6, Result(EProtocolResult.ERR_Fail));
			return;
		}
		if (FreeSlots(session.Account.Role) < 1)
		{
			Reply(session, 2, 6, Result(EProtocolResult.ERR_WarriorSpace));
			return;
		}
		if (!Charge(session, ERoleData.PvP_Coin, (int)exchange["PVPCoin"]))
		{
			Reply(session, 2, 6, Result(EProtocolResult.ERR_PvPCoin));
			return;
		}
		AddWarriors(session, new List<ushort> { (ushort)exchange["WarriorID"] });
		Reply(session, 2, 6, Result(EProtocolResult.Success));
	}

	/// <summary>
	/// Spending-tier award: u32 tier total. Only a role whose TotalSaveMoney reaches the tier's
	/// TotalMoney may claim it, once, recorded in the tier's award flag; each TpreferentialAy entry is
	/// granted (a warrior entry: AwardNum warriors of ID AwardID).
	/// </summary>
	private void Protocol_002_007(TServerSession session, PacketData data)
	{
		Newtonsoft.Json.Linq.JToken tier = LoadTable("Preferential")[data.GetUInt().ToString()];
		if (tier == null || session.Account.Role.TotalSaveMoney < (uint)tier["TotalMoney"])
		{
			Reply(session, 2, 7, Result(EProtocolResult.ERR_Fail));
			return;
		}
		ushort flag = (ushort)tier["AwardFlag"];
		if (GFunction.Check_ByteFlag(session.Account.Role.ForeverFlag, flag))
		{
			Reply(session, 2, 7, Result(EProtocolResult.ERR_Flag));
			return;
		}
		List<KeyValuePair<EAward, uint>> awards = new List<KeyValuePair<EAward, uint>>();
		foreach (Newtonsoft.Json.Linq.JToken entry in tier["TpreferentialAy"])
		{
			EAward kind = (EAward)(int)entry["AwardKind"];
			if (kind != EAward.Warrior)
				awards.Add(new KeyValuePair<EAward, uint>(kind, (uint)entry["AwardNum"]));
			else
			{
				for (uint i = 0; i < (uint)entry["AwardNum"]; i++)
					awards.Add(new KeyValuePair<EAward, uint>(kind, (uint)entry["AwardID"]));
			}
		}
		if (!GrantAwards(session, awards))
		{
			Reply(session, 2, 7, Result(EProtocolResult.ERR_WarriorSpace));
			return;
		}
		SetForeverFlag(session, flag, true);
		Reply(session, 2, 7, Result(EProtocolResult.Success));
	}

	/// <summary>
	/// Rapid expedition finish: u16 cash, as the client reckons it. The price the screen shows, each
	/// hour or part left at the Money table's WarriorExpedition_OneHour, is spent; the expedition
	/// ends now and is harvested at once (3/10).
	/// </summary>
	private void Protocol_002_008(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		data.GetUShort();
		int hours = (int)Math.Max(0, Math.Ceiling((role.ExpeditionTime - Now()) * 24));
		if (role.ExpeditionKind == 0)
		{
			Reply(session, 2, 8, Result(EProtocolResult.ERR_Fail));
			return;
		}
		if (!Charge(session, ERoleData.Cash, hours * MoneyData(EMoney.WarriorExpedition_OneHour)))
		{
			Reply(session, 2, 8, Result(EProtocolResult.ERR_Cash));
			return;
		}
		role.ExpeditionTime = Now();
		Reply(session, 2, 8, Result(EProtocolResult.Success));
		Protocol_003_010(session, data);
	}
	#endregion
}
