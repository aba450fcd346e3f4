// Stand-in for the game's server: warrior, stage and PvP requests.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
	#region Warriors
	private TWarriorSaveData NewWarrior(ushort warriorID)
	{
		TWarriorSaveData warrior = new TWarriorSaveData();
		warrior.WarriorID = warriorID;
		JToken row = mWarriorTable[warriorID.ToString()];
		warrior.LV = row == null ? (byte)1 : (byte)row["StartLV"];
		GFunction.Set_ByteFlag(ref warrior.StateFlag, GConst.Warrior_StateFlag_New, true);
		warrior.GetTime = Now();
		return warrior;
	}

	/// <summary>
	/// The bag's free slots, checked before a price is taken for new warriors.
	/// </summary>
	private static int FreeSlots(TRoleData role)
	{
		return Array.FindAll(role.Warriors, w => w.WarriorID == 0).Length;
	}

	/// <summary>
	/// Puts new warriors in the first free bag slots and pushes them (3/255). Null, and nothing
	/// added, when the bag has too few free slots.
	/// </summary>
	private List<short> AddWarriors(TServerSession session, List<ushort> warriorIDs)
	{
		TRoleData role = session.Account.Role;
		List<short> indexes = new List<short>();
		for (short i = 0; i < role.Warriors.Length && indexes.Count < warriorIDs.Count; i++)
		{
			if (role.Warriors[i].WarriorID == 0)
				indexes.Add(i);
		}
		if (indexes.Count < warriorIDs.Count)
			return null;
		PacketData data = new PacketData();
		data.Push((byte)indexes.Count);
		for (int i = 0; i < indexes.Count; i++)
		{
			role.Warriors[indexes[i]] = NewWarrior(warriorIDs[i]);
			GFunction.Set_ByteFlag(ref role.CollectionBook, warriorIDs[i], true);
			data.Push(indexes[i]);
			data.PushType(role.Warriors[indexes[i]]);
		}
		Push(session, 3, 255, data);
		return indexes;
	}

	/// <summary>
	/// Empties the listed bag slots and pushes them (3/254).
	/// </summary>
	private static void RemoveWarriors(TServerSession session, List<short> indexes)
	{
		PacketData data = new PacketData();
		data.Push((byte)indexes.Count);
		foreach (short index in indexes)
		{
			session.Account.Role.Warriors[index] = new TWarriorSaveData();
			data.Push(index);
		}
		Push(session, 3, 254, data);
	}

	/// <summary>
	/// u8 count, count × i16 bag index; only valid, occupied indexes are kept.
	/// </summary>
	private static List<short> ReadIndexes(TServerSession session, PacketData data)
	{
		List<short> indexes = new List<short>();
		int count = data.GetByte();
		for (int i = 0; i < count; i++)
		{
			short index = data.GetShort();
			if (ValidWarrior(session, index))
				indexes.Add(index);
		}
		return indexes;
	}

	private static bool ValidWarrior(TServerSession session, int index)
	{
		return GFunction.Check_Role_WarriorIndex(index) && session.Account.Role.Warriors[index].WarriorID != 0;
	}

	/// <summary>
	/// Combine: i16 target, u8 n, n × i16 materials. The price UI_WarriorCombine shows (100 gold per
	/// target level per material) is taken and the materials are used up. The target gains the exp
	/// the screen previews (GFunction.Get_Warrior_Combine_Exp of each material, half again for one
	/// of the target's element) and reaches the level of its exp table for that exp, to its MaxLV.
	/// </summary>
	private void Protocol_003_001(TServerSession session, PacketData data)
	{
		short index = data.GetShort();
		List<short> materials = ReadIndexes(session, data);
		if (!ValidWarrior(session, index) || materials.Count == 0 || materials.Contains(index))
		{
			Reply(session, 3, 1, Result(EProtocolResult.ERR_WarriorIndex));
			return;
		}
		TWarriorSaveData warrior = session.Account.Role.Warriors[index];
		if (!Charge(session, ERoleData.Money, 100 * warrior.LV * materials.Count))
		{
			Reply(session, 3, 1, Result(EProtocolResult.ERR_Money));
			return;
		}
		foreach (short material in materials)
		{
			TWarriorSaveData used = session.Account.Role.Warriors[material];
			float rate = GData.WarriorData[warrior.WarriorID].Element == GData.WarriorData[used.WarriorID].Element ? 1.5f : 1f;
			GainExp(warrior, GFunction.RoundToUInt(GFunction.Get_Warrior_Combine_Exp(used.WarriorID, used.LV) * rate));
		}
		RemoveWarriors(session, materials);
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push((byte)0);
		reply.Push(index);
		reply.PushType(warrior);
		Reply(session, 3, 1, reply);
	}

	/// <summary>
	/// Adds exp to a warrior, whose level follows it in its exp table up to its MaxLV (never down).
	/// </summary>
	private static void GainExp(TWarriorSaveData warrior, uint exp)
	{
		warrior.EXP += exp;
		int level = Math.Min(GFunction.Get_Warrior_Lv(warrior.WarriorID, warrior.EXP), GData.WarriorData[warrior.WarriorID].MaxLV);
		warrior.LV = (byte)Math.Max(warrior.LV, level);
	}

	/// <summary>
	/// Evolve: i16 index. The table's UpgradeMoney is taken and its UpgradeRequireAy warriors are
	/// used up, the first in bag order of those UI_WarriorEvolution counts (not the target, not
	/// locked, in no team). The warrior becomes its UpgradeWarriorID at level 1 with its limit
	/// level, as the screen previews it.
	/// </summary>
	private void Protocol_003_002(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		short index = data.GetShort();
		JToken row = ValidWarrior(session, index) ? mWarriorTable[role.Warriors[index].WarriorID.ToString()] : null;
		ushort upgrade = row == null ? (ushort)0 : (ushort)row["UpgradeWarriorID"];
		if (upgrade == 0)
		{
			Reply(session, 3, 2, Result(EProtocolResult.ERR_WarriorEvolution));
			return;
		}
		List<short> required = new List<short>();
		foreach (JToken require in row["UpgradeRequireAy"])
		{
			int need = (int)require["Num"];
			for (short i = 0; i < role.Warriors.Length && need > 0; i++)
			{
				if (i == index || required.Contains(i) || role.Warriors[i].WarriorID != (ushort)require["WarriorID"]
					|| GFunction.Check_ByteFlag(role.Warriors[i].StateFlag, EWarriorFlag.Disable) || Array.IndexOf(role.DeployData, (ushort)i) >= 0)
					continue;
				required.Add(i);
				need--;
			}
			if (need > 0)
			{
				Reply(session, 3, 2, Result(EProtocolResult.ERR_NoHaveWarrior));
				return;
			}
		}
		if (!Charge(session, ERoleData.Money, (int)row["UpgradeMoney"]))
		{
			Reply(session, 3, 2, Result(EProtocolResult.ERR_Money));
			return;
		}
		RemoveWarriors(session, required);
		TWarriorSaveData warrior = role.Warriors[index];
		warrior.WarriorID = upgrade;
		warrior.LV = 1;
		warrior.EXP = 0;
		GFunction.Set_ByteFlag(ref role.CollectionBook, upgrade, true);
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push(index);
		reply.PushType(warrior);
		Reply(session, 3, 2, reply);
	}

	/// <summary>
	/// Enhance: i16 index, u8 n, n × i16 materials. The price UI_WarriorEnhance shows (the table's
	/// LimitUpMoney per material) is taken, the materials are used up and the limit level goes up
	/// one, to the table's MaxLimitLV.
	/// </summary>
	private void Protocol_003_003(TServerSession session, PacketData data)
	{
		short index = data.GetShort();
		List<short> materials = ReadIndexes(session, data);
		if (!ValidWarrior(session, index) || materials.Contains(index))
		{
			Reply(session, 3, 3, Result(EProtocolResult.ERR_WarriorIndex));
			return;
		}
		TWarriorSaveData warrior = session.Account.Role.Warriors[index];
		JToken row = mWarriorTable[warrior.WarriorID.ToString()];
		if (row != null && warrior.LimitLV >= (byte)row["MaxLimitLV"])
		{
			Reply(session, 3, 3, Result(EProtocolResult.ERR_WarriorLimitLV));
			return;
		}
		if (!Charge(session, ERoleData.Money, row == null ? 0 : (int)row["LimitUpMoney"] * materials.Count))
		{
			Reply(session, 3, 3, Result(EProtocolResult.ERR_Money));
			return;
		}
		RemoveWarriors(session, materials);
		warrior.LimitLV++;
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push((byte)0);
		reply.Push(index);
		reply.Push(warrior.LimitLV);
		Reply(session, 3, 3, reply);
	}

	/// <summary>
	/// Team edit: u8 deploy index, u8 n, n × i16 (at most 4). Stored and echoed.
	/// </summary>
	private void Protocol_003_004(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		byte deploy = data.GetByte();
		int count = data.GetByte();
		if (!GFunction.Check_Role_DeployIndex(deploy) || count > 4)
		{
			Reply(session, 3, 4, Result(EProtocolResult.ERR_DeployIndex));
			return;
		}
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push(deploy);
		reply.Push((byte)count);
		for (int i = 0; i < GConst.Deploy_Warrior_Max; i++)
		{
			short index = i < count ? data.GetShort() : (short)-1;
			role.DeployData[deploy * GConst.Deploy_Warrior_Max + i] = (ushort)index;
			if (i < count)
				reply.Push(index);
		}
		role.Deploy_UseIndex = deploy;
		Reply(session, 3, 4, reply);
	}

	/// <summary>
	/// Sell: u8 n, n × i16. Each sold warrior brings its table SellMoney times its level, the sum
	/// the sell screen shows.
	/// </summary>
	private void Protocol_003_005(TServerSession session, PacketData data)
	{
		List<short> indexes = ReadIndexes(session, data);
		foreach (short index in indexes)
		{
			JToken row = mWarriorTable[session.Account.Role.Warriors[index].WarriorID.ToString()];
			if (row != null)
				session.Account.Role.Money += (uint)row["SellMoney"] * session.Account.Role.Warriors[index].LV;
		}
		RemoveWarriors(session, indexes);
		PushRole(session, ERoleData.Money);
		Reply(session, 3, 5, Result(EProtocolResult.Success));
	}

	/// <summary>
	/// Lock toggle (WarriorSubCommand.Team): u16 index; the state byte comes back in 3/253.
	/// </summary>
	private void Protocol_003_007(TServerSession session, PacketData data)
	{
		int index = data.GetUShort();
		if (!ValidWarrior(session, index))
			return;
		TWarriorSaveData warrior = session.Account.Role.Warriors[index];
		GFunction.Set_ByteFlag(ref warrior.StateFlag, GConst.Warrior_StateFlag_Lock, !GFunction.Check_ByteFlag(warrior.StateFlag, GConst.Warrior_StateFlag_Lock));
		PacketData push = new PacketData();
		push.Push((short)index);
		push.Push(warrior.StateFlag);
		Push(session, 3, 253, push);
	}

	/// <summary>
	/// Seen warriors: u16 n, n × u16; their "new" bit is cleared.
	/// </summary>
	private void Protocol_003_008(TServerSession session, PacketData data)
	{
		int count = data.GetUShort();
		for (int i = 0; i < count; i++)
		{
			int index = data.GetUShort();
			if (ValidWarrior(session, index))
				GFunction.Set_ByteFlag(ref session.Account.Role.Warriors[index].StateFlag, GConst.Warrior_StateFlag_New, false);
		}
	}

	/// <summary>
	/// How long every expedition lasts.
	/// </summary>
	private const uint ExpeditionHours = 1;

	/// <summary>
	/// Expedition start: u8 EExpeditionKind, u8 n, n × i16. The warriors get the expedition bit;
	/// the expedition ends ExpeditionHours later (ExpeditionTime is the end time).
	/// </summary>
	private void Protocol_003_009(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		byte kind = data.GetByte();
		foreach (short index in ReadIndexes(session, data))
			GFunction.Set_ByteFlag(ref role.Warriors[index].StateFlag, GConst.Warrior_StateFlag_Expedition, true);
		role.ExpeditionKind = kind;
		role.ExpeditionTime = Now() + ExpeditionHours / 24.0;
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push(role.ExpeditionKind);
		reply.PushDouble(role.ExpeditionTime);
		Reply(session, 3, 9, reply);
	}

	/// <summary>
	/// Expedition harvest (WarriorSubCommand.ExpeditionCalcuLate), once the end time has passed:
	/// the seed's awards of the kind (the WarriorExpedition table names none), each amount for every
	/// hour away, are granted and listed (u8 n, n × (u8 EAward, u32 amount)); the expedition ends.
	/// </summary>
	private void Protocol_003_010(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		List<TWarriorExpeditionAwardData> awards;
		if (role.ExpeditionKind == 0 || role.ExpeditionTime > Now() || !mSeed.ExpeditionAwards.TryGetValue(role.ExpeditionKind, out awards))
		{
			Reply(session, 3, 10, Result(EProtocolResult.ERR_Fail));
			return;
		}
		List<KeyValuePair<EAward, uint>> grants = awards.ConvertAll(a => new KeyValuePair<EAward, uint>(a.Kind, a.Kind == EAward.Warrior ? a.Num : a.Num * ExpeditionHours));
		if (!GrantAwards(session, grants))
		{
			Reply(session, 3, 10, Result(EProtocolResult.ERR_WarriorSpace));
			return;
		}
		role.ExpeditionKind = 0;
		role.ExpeditionTime = 0;
		foreach (TWarriorSaveData warrior in role.Warriors)
			GFunction.Set_ByteFlag(ref warrior.StateFlag, GConst.Warrior_StateFlag_Expedition, false);
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push((byte)grants.Count);
		foreach (KeyValuePair<EAward, uint> grant in grants)
		{
			reply.Push((byte)grant.Key);
			reply.Push(grant.Value);
		}
		Reply(session, 3, 10, reply);
	}
	#endregion

	#region Stage
	/// <summary>
	/// Stage start: u16 drama, u8 deploy index, bool assist is a friend, u8 assist SaveIndex. The
	/// drama's energy is spent and the friend points UI_Assist shows for the helper are earned; the
	/// run holds the deploy's warriors and the assist's leader last.
	/// firstPlay is 1 when the same drama's run is still open (the client keeps its saved run).
	/// </summary>
	private void Protocol_004_001(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		TRoleData role = account.Role;
		ushort dramaID = data.GetUShort();
		byte deploy = data.GetByte();
		bool assistFriend = data.GetBool();
		byte assistSaveIndex = data.GetByte();
		JToken drama = mDramaTable[dramaID.ToString()];
		if (drama == null)
		{
			Reply(session, 4, 1, Result(EProtocolResult.ERR_DramaID));
			return;
		}
		if (!GFunction.Check_Role_DeployIndex(deploy))
		{
			Reply(session, 4, 1, Result(EProtocolResult.ERR_DeployIndex));
			return;
		}
		bool resume = account.StageDrama == dramaID;
		if (!resume)
		{
			ushort cost = (ushort)drama["CostEnergy"];
			if (role.Energy < cost)
			{
				Reply(session, 4, 1, Result(EProtocolResult.ERR_Energy));
				return;
			}
			role.Energy -= cost;
			PushRole(session, ERoleData.Energy);
		}
		TStageTemporary temporary = new TStageTemporary();
		temporary.CardID = role.CardId;
		temporary.DramaID = dramaID;
		temporary.GridAwards = StageAwards((ushort)drama["StageDataID"]);
		for (int i = 0; i < GConst.Deploy_Warrior_Max; i++)
		{
			ushort index = role.DeployData[deploy * GConst.Deploy_Warrior_Max + i];
			if (index < role.Warriors.Length)
				temporary.Deploy[i] = FightData(role.Warriors[index]);
		}
		List<TPlayerInfo> assists = AssistList(account);
		account.AssistIndex = 255;
		for (int i = 0; i < assists.Count; i++)
		{
			if (assists[i].SaveIndex == assistSaveIndex)
			{
				account.AssistIndex = (byte)i;
				temporary.Deploy[4] = assists[i].LeaderData;
				if (!resume)
				{
					role.Friend_Coin += (ushort)MoneyData(assistFriend ? EMoney.UseFriendGivePoint : EMoney.UseStrangerGivePoint);
					PushRole(session, ERoleData.Friend_Coin);
				}
				break;
			}
		}
		account.StageDrama = dramaID;
		role.Deploy_UseIndex = deploy;
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push(resume ? (byte)1 : (byte)0);
		reply.PushType(temporary, true);
		Reply(session, 4, 1, reply);
	}

	/// <summary>
	/// The awards of a run on the map STAGE_%05d (Stage bundle), in grid order: an award grid takes
	/// the first award of the StageAward row its value names, an enemy grid the first award of its
	/// enemy's row, and the boss row, last, one award from the boss's row for its five grids.
	/// </summary>
	private List<TStageGridAward> StageAwards(ushort stageDataID)
	{
		List<TStageGridAward> awards = new List<TStageGridAward>();
		string bundle = System.IO.Path.Combine(mDataRoot, "v1", "ResourcesAndroid", "Stage.json");
		JToken map = System.IO.File.Exists(bundle) ? JObject.Parse(System.IO.File.ReadAllText(bundle))["STAGE_" + stageDataID.ToString("00000")] : null;
		if (map == null)
			return awards;
		JObject awardTable = LoadTable("StageAward");
		JObject enemyTable = LoadTable("EnemyGrid");
		JArray grids = (JArray)JObject.Parse((string)map["text"])["Grids"];
		TStageGridAward bossAward = null;
		for (int i = 0; i < grids.Count; i++)
		{
			EGrid kind = (EGrid)(int)(grids[i]["Kind"] ?? 0);
			string value = ((int)(grids[i]["Value"] ?? 0)).ToString();
			JToken awardRow = kind == EGrid.Award ? awardTable[value] : null;
			if ((kind == EGrid.Enemy || kind == EGrid.Boss) && enemyTable[value] != null)
				awardRow = awardTable[((int)enemyTable[value]["AwardID"]).ToString()];
			if (awardRow == null)
				continue;
			TStageGridAward award = new TStageGridAward();
			award.GridIndex = (ushort)i;
			award.Kind = (EAward)(int)awardRow["Awards"][0]["Kind"];
			award.Value = (int)awardRow["Awards"][0]["Value"];
			if (kind != EGrid.Boss)
				awards.Add(award);
			else if (bossAward == null)
			{
				award.GridIndex = (ushort)(i - i % GD.MAX_STAGE_ROW_GRID);
				bossAward = award;
			}
		}
		if (bossAward != null)
			awards.Add(bossAward);
		return awards;
	}

	/// <summary>
	/// Revive in battle: the Money table's StageContinue price in cash.
	/// </summary>
	private void Protocol_004_002(TServerSession session, PacketData data)
	{
		Reply(session, 4, 2, Result(Charge(session, ERoleData.Cash, MoneyData(EMoney.StageContinue)) ? EProtocolResult.Success : EProtocolResult.ERR_Cash));
	}

	/// <summary>
	/// Stage clear (StageMgr.SendStageClear: u16 drama, u16 step, u16 kill, u16 skill, u32 rounds,
	/// u16 boss rounds, bool battle, u32 HP, u32 max HP, ...). The drama's award money and exp are
	/// added; its complete flag is set, the first time a first clear, which earns the Money table's
	/// DramaComplete cash that UI_StageEnd shows. The drama's achievements that the report meets for
	/// the first time get their flags set and are listed last, for UI_StageAchieve. The team in use
	/// gains the drama's warrior exp.
	/// </summary>
	private void Protocol_004_003(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		TRoleData role = account.Role;
		ushort dramaID = data.GetUShort();
		data.GetUShort();
		ushort kill = data.GetUShort();
		data.GetUShort();
		data.GetUInt();
		data.GetUShort();
		data.GetBool();
		uint hp = data.GetUInt();
		uint maxHP = data.GetUInt();
		JToken drama = mDramaTable[dramaID.ToString()];
		List<ushort> achieved = new List<ushort>();
		foreach (JToken achievement in drama == null ? new JArray() : drama["Achievements"])
		{
			ushort achievementFlag = (ushort)achievement["CompleteFlag"];
			if (AchievementMet((EAchievementCondition)(int)achievement["Kind"], (uint)achievement["Value"], kill, hp, maxHP) && !GFunction.Check_ByteFlag(role.ForeverFlag, achievementFlag))
			{
				SetForeverFlag(session, achievementFlag, true);
				achieved.Add(achievementFlag);
			}
		}
		uint money = drama == null ? 0 : (uint)drama["AwardMoney"];
		uint exp = drama == null ? 0 : (uint)drama["AwardEXP"];
		ushort flag = drama == null ? (ushort)0 : (ushort)drama["CompleteFlag"];
		bool firstComplete = flag != 0 && !GFunction.Check_ByteFlag(role.ForeverFlag, flag);
		if (flag != 0)
			SetForeverFlag(session, flag, true);
		role.Money += money;
		PushRole(session, ERoleData.Money);
		AddExp(session, exp);
		if (firstComplete)
		{
			role.Cash += (uint)MoneyData(EMoney.DramaComplete);
			PushRole(session, ERoleData.Cash);
		}
		GrantAchievementAward(session, drama);
		if (drama != null)
			AddWarriorExp(session, drama);
		PacketData reply = new PacketData();
		reply.Push(dramaID);
		reply.Push(account.AssistIndex);
		reply.Push(firstComplete);
		reply.Push((byte)0);
		reply.Push(money);
		reply.Push((uint)0);
		reply.Push(exp);
		reply.Push((byte)0);
		reply.Push((byte)achieved.Count);
		foreach (ushort achievementFlag in achieved)
			reply.Push(achievementFlag);
		account.StageDrama = 0;
		Reply(session, 4, 3, reply);
	}

	/// <summary>
	/// Once all of a drama's achievements are met, its achievement award (Achievement_AwardKind /
	/// Achievement_AwardValue, as GrantAward) is granted and its GetAwardFlag set; only while that flag
	/// is unset.
	/// </summary>
	private void GrantAchievementAward(TServerSession session, JToken drama)
	{
		TRoleData role = session.Account.Role;
		if (drama == null || GFunction.Check_ByteFlag(role.ForeverFlag, (int)drama["GetAwardFlag"]))
			return;
		foreach (JToken achievement in drama["Achievements"])
			if (!GFunction.Check_ByteFlag(role.ForeverFlag, (int)achievement["CompleteFlag"]))
				return;
		if (GrantAward(session, (EAward)(int)drama["Achievement_AwardKind"], (uint)drama["Achievement_AwardValue"]))
			SetForeverFlag(session, (ushort)drama["GetAwardFlag"], true);
	}

	/// <summary>
	/// The drama's GetWarriorExp goes to each warrior of the team in use (Deploy_UseIndex), as GainExp.
	/// The team is pushed (3/252: u8 n, n × i16 index and TWarriorSaveData) before the result, whose
	/// screen counts the exp bars up to it.
	/// </summary>
	private static void AddWarriorExp(TServerSession session, JToken drama)
	{
		TRoleData role = session.Account.Role;
		List<short> indexes = new List<short>();
		for (int i = 0; i < GConst.Deploy_Warrior_Max; i++)
		{
			ushort index = role.DeployData[role.Deploy_UseIndex * GConst.Deploy_Warrior_Max + i];
			if (GFunction.Check_Role_WarriorIndex(index) && GData.WarriorData.ContainsKey(role.Warriors[index].WarriorID))
				indexes.Add((short)index);
		}
		PacketData data = new PacketData();
		data.Push((byte)indexes.Count);
		foreach (short index in indexes)
		{
			GainExp(role.Warriors[index], (uint)drama["GetWarriorExp"]);
			data.Push(index);
			data.PushType(role.Warriors[index]);
		}
		Push(session, 3, 252, data);
	}

	/// <summary>
	/// Whether a clear meets an achievement condition as GFunction.Get_Achievement_Condition_String
	/// states it (HP percents in tenths of a percent). Conditions on what the clear report does not
	/// carry are not met.
	/// </summary>
	private static bool AchievementMet(EAchievementCondition kind, uint value, uint kill, uint hp, uint maxHP)
	{
		switch (kind)
		{
			case EAchievementCondition.Stage_Clear: return true;
			case EAchievementCondition.Stage_Kill_GT: return kill > value;
			case EAchievementCondition.Stage_Kill_LE: return kill <= value;
			case EAchievementCondition.HP_Percent_GT: return hp * 1000L > value * (long)maxHP;
			case EAchievementCondition.HP_Percent_LE: return hp * 1000L <= value * (long)maxHP;
			default: return false;
		}
	}

	/// <summary>
	/// Sweep a cleared drama: u16 drama. Its energy is spent and its award money and exp added, and
	/// its warrior exp to the team in use.
	/// </summary>
	private void Protocol_004_005(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		ushort dramaID = data.GetUShort();
		JToken drama = mDramaTable[dramaID.ToString()];
		if (drama == null || !GFunction.Check_ByteFlag(role.ForeverFlag, (int)drama["CompleteFlag"]))
		{
			Reply(session, 4, 5, Result(EProtocolResult.ERR_DramaID));
			return;
		}
		ushort cost = (ushort)drama["CostEnergy"];
		if (role.Energy < cost)
		{
			Reply(session, 4, 5, Result(EProtocolResult.ERR_Energy));
			return;
		}
		role.Energy -= cost;
		role.Money += (uint)drama["AwardMoney"];
		PushRole(session, ERoleData.Energy);
		PushRole(session, ERoleData.Money);
		AddExp(session, (uint)drama["AwardEXP"]);
		AddWarriorExp(session, drama);
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push(dramaID);
		reply.Push((byte)0);
		reply.Push((uint)drama["AwardMoney"]);
		reply.Push((uint)0);
		reply.Push((uint)drama["AwardEXP"]);
		reply.Push((byte)0);
		Reply(session, 4, 5, reply);
	}

	/// <summary>
	/// Remote dice: u8 value 1-6, echoed. A free remote dice is used if the role has one, else the
	/// Money table's RemoteDice price is paid in cash (UI_Stage's offer).
	/// </summary>
	private void Protocol_004_006(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		byte dice = data.GetByte();
		if (dice < 1 || dice > 6)
		{
			Reply(session, 4, 6, Result(EProtocolResult.ERR_Fail));
			return;
		}
		if (role.StageFreeRemoteDice > 0)
		{
			role.StageFreeRemoteDice--;
			PushRole(session, ERoleData.StageFreeRemoteDice);
		}
		else if (!Charge(session, ERoleData.Cash, MoneyData(EMoney.RemoteDice)))
		{
			Reply(session, 4, 6, Result(EProtocolResult.ERR_Cash));
			return;
		}
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push(dice);
		Reply(session, 4, 6, reply);
	}

	/// <summary>
	/// Leave the stage or a lost battle (EC2G_Frame.LeaveGame): the mask's reply, then 4/4 ends the
	/// run with the player as loser.
	/// </summary>
	private void Protocol_254_007(TServerSession session, PacketData data)
	{
		session.Account.StageDrama = 0;
		Reply(session, 254, 7, new PacketData());
		PacketData end = new PacketData();
		end.Push((byte)0);
		Push(session, 4, 4, end);
	}
	#endregion

	#region PvP
	/// <summary>
	/// Choose a nation: u8 ENation; only once.
	/// </summary>
	private void Protocol_004_101(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		ENation nation = (ENation)data.GetByte();
		if (role.PvP_Nation != ENation.None)
		{
			Reply(session, 4, 101, Result(EProtocolResult.ERR_HaveNation));
			return;
		}
		if (nation < ENation.Wei || nation > ENation.Wu)
		{
			Reply(session, 4, 101, Result(EProtocolResult.ERR_Nation));
			return;
		}
		role.PvP_Nation = nation;
		PushRole(session, ERoleData.PvP_Nation);
		Reply(session, 4, 101, Result(EProtocolResult.Success));
	}

	/// <summary>
	/// PvP fight: u8 deploy index, u8 enemy SaveIndex. A PvP ticket is used; answers with the
	/// deploy's warriors, the enemy and the enemy's leader.
	/// </summary>
	private void Protocol_004_102(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		TRoleData role = account.Role;
		byte deploy = data.GetByte();
		byte saveIndex = data.GetByte();
		List<TPlayerInfo> enemies = Players(account.Enemies);
		int enemyIndex = enemies.FindIndex(e => e.SaveIndex == saveIndex);
		if (!GFunction.Check_Role_DeployIndex(deploy) || enemyIndex < 0)
		{
			Reply(session, 4, 102, Result(EProtocolResult.Err_PvPBattle));
			return;
		}
		if (!Charge(session, ERoleData.PKTicket, 1))
		{
			Reply(session, 4, 102, Result(EProtocolResult.ERR_PvPTicket));
			return;
		}
		account.EnemyIndex = (byte)enemyIndex;
		List<TWarriorFightData> mine = new List<TWarriorFightData>();
		for (int i = 0; i < GConst.Deploy_Warrior_Max; i++)
		{
			ushort index = role.DeployData[deploy * GConst.Deploy_Warrior_Max + i];
			if (index < role.Warriors.Length && role.Warriors[index].WarriorID != 0)
				mine.Add(FightData(role.Warriors[index]));
		}
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push((byte)mine.Count);
		foreach (TWarriorFightData warrior in mine)
			reply.PushType(warrior);
		reply.PushType(enemies[enemyIndex]);
		reply.Push((byte)1);
		reply.PushType(enemies[enemyIndex].LeaderData);
		Reply(session, 4, 102, reply);
	}

	/// <summary>
	/// PvP result (StageMgr.SendPvPResult: bool win, ...): the outcome as sent, on the chosen
	/// enemy. A win brings the reward the fight's confirm box offered (GRole.PvP_GetAwardCoin,
	/// PvP_GetAwardScore against that enemy): the coins, and the points to the role's score and its
	/// nation's exp, pushed (1/255, 4/104) before the result lists them (nation exp, score, coins).
	/// The win or loss is counted on the role, and the fight goes to the role's records (4/107:
	/// the enemy, StateFlag 1 attack won, 2 attack lost).
	/// </summary>
	private void Protocol_004_103(TServerSession session, PacketData data)
	{
		TServerAccount account = session.Account;
		TRoleData role = account.Role;
		bool win = data.GetBool();
		List<TPlayerInfo> enemies = Players(account.Enemies);
		int score = 0;
		int coin = 0;
		if (win && account.EnemyIndex < enemies.Count)
		{
			GRole reward = new GRole { RoleData = role };
			score = reward.PvP_GetAwardScore(enemies[account.EnemyIndex]);
			coin = reward.PvP_GetAwardCoin();
			role.PvP_Score += (ushort)score;
			role.PvP_Coin += (ushort)coin;
			if (GFunction.Check_NationIndex((int)role.PvP_Nation - 1))
				mSeed.NationExp[(int)role.PvP_Nation - 1] += (uint)score;
			PushRole(session, ERoleData.PvP_Score);
			PushRole(session, ERoleData.PvP_Coin);
			Protocol_004_104(session, data);
		}
		if (win)
			role.PvP_WinCount++;
		else
			role.PvP_LoseCount++;
		PushRole(session, win ? ERoleData.PvP_WinCount : ERoleData.PvP_LoseCount);
		PacketData reply = new PacketData();
		reply.Push(win);
		reply.Push(account.EnemyIndex);
		reply.Push((byte)score);
		reply.Push((byte)score);
		reply.Push((byte)coin);
		Reply(session, 4, 103, reply);
		if (account.EnemyIndex < enemies.Count)
		{
			TPlayerInfo record = enemies[account.EnemyIndex];
			record.StateFlag = win ? (byte)1 : (byte)2;
			record.LoginTime = Now();
			PacketData push = new PacketData();
			PushPlayers(push, new List<TPlayerInfo> { record });
			push.Compress();
			Push(session, 4, 107, push);
		}
	}

	/// <summary>
	/// Nation exp poll: 3 × u32 from the seed.
	/// </summary>
	private void Protocol_004_104(TServerSession session, PacketData data)
	{
		PacketData push = new PacketData();
		for (int i = 0; i < 3; i++)
			push.Push(i < mSeed.NationExp.Length ? mSeed.NationExp[i] : 0u);
		Push(session, 4, 104, push);
	}

	/// <summary>
	/// Enemy list refresh: the account's enemies (compressed). The first refresh is free; each one
	/// raises the refresh count, and once it is not 0 a refresh costs the Money table's PvPRefresh
	/// price in cash (UI_PvP_ChooseEnemy's offer).
	/// </summary>
	private void Protocol_004_105(TServerSession session, PacketData data)
	{
		TRoleData role = session.Account.Role;
		if (role.PvP_RefreshCount != 0 && !Charge(session, ERoleData.Cash, MoneyData(EMoney.PvPRefresh)))
		{
			PacketData refused = Result(EProtocolResult.ERR_Cash);
			refused.Compress();
			Reply(session, 4, 105, refused);
			return;
		}
		if (role.PvP_RefreshCount < byte.MaxValue)
			role.PvP_RefreshCount++;
		PacketData reply = Result(EProtocolResult.Success);
		reply.Push(session.Account.Role.PvP_RefreshCount);
		PushPlayers(reply, Players(session.Account.Enemies));
		reply.Compress();
		Reply(session, 4, 105, reply);
	}

	/// <summary>
	/// The season's turn (4/255): every role's nation, score, wins, losses and refresh count are
	/// cleared, and the logged-in roles are told.
	/// </summary>
	public void PvPSeasonReset()
	{
		lock (mLock)
		{
			foreach (TServerAccount account in mSeed.Accounts)
			{
				if (account.Role == null)
					continue;
				account.Role.PvP_Nation = ENation.None;
				account.Role.PvP_Score = 0;
				account.Role.PvP_WinCount = 0;
				account.Role.PvP_LoseCount = 0;
				account.Role.PvP_RefreshCount = 0;
			}
			foreach (TServerSession session in mSessions)
			{
				if (session.Account != null)
					Push(session, 4, 255, new PacketData());
			}
		}
	}

	/// <summary>
	/// Rank poll: the enemies and the role (compressed).
	/// </summary>
	private void Protocol_004_106(TServerSession session, PacketData data)
	{
		List<TPlayerInfo> ranks = Players(session.Account.Enemies);
		ranks.Add(PlayerInfo(session.Account.Role));
		PacketData push = Result(EProtocolResult.Success);
		PushPlayers(push, ranks);
		push.Compress();
		Push(session, 4, 106, push);
	}
	#endregion
}
