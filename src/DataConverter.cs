/*
 * Turns packed binary table data into arrays of game record types. The static constructor
 * registers one `Unpacker<T>` per record type in `s_Dict`. `LoadTableData<T>` looks up that entry,
 * wraps a slice of a byte array in a `BinaryReader`, and calls the matching `Unpack_` method again
 * and again until the slice is used up. Each `Unpack_` method reads its fields in a fixed order
 * with fixed widths and calls the `Unpack_` method of any nested record type. The byte layout is
 * therefore defined only by the order and width of these reads, and the writer of the data must
 * match them exactly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// 读取数据转换类
/// 支持基础类型,bool,string以及CData下的所有结构
/// </summary>
public static class DataConverter
{
    /// <summary>
    /// Wraps one typed unpack delegate so that delegates for different record types can sit in the
    /// same dictionary as plain objects and be cast back by `LoadTableData&lt;T&gt;`.
    /// </summary>
    public class Unpacker<T>
    {
        /// <summary>
        /// The record is passed by `ref` so the method writes straight into the caller's variable
        /// or array slot. For a struct record this is the only way the filled fields reach the
        /// caller, since a by-value copy would be thrown away.
        /// </summary>
        public delegate void delUnpack(BinaryReader reader, ref T data);
        /// <summary>
        /// Set once in the static constructor to the matching `Unpack_` method, and not changed
        /// after that.
        /// </summary>
        public delUnpack unpack;
    }

    /// <summary>
    /// Maps each record `Type` to its `Unpacker&lt;T&gt;`, stored as `object` because the generic
    /// wrappers share no typed base. It is filled only in the static constructor and afterwards
    /// only read by `LoadTableData&lt;T&gt;`. That function casts an entry back using the same `T`
    /// it looked it up with.
    /// </summary>
    static Dictionary<Type, object> s_Dict;	// Cache

    /// <summary>
    /// Runs once, before the first use of `DataConverter`. It registers every supported record
    /// type. A type not added here makes `LoadTableData&lt;T&gt;` throw, even if an `Unpack_`
    /// method for it exists. `Dictionary.Add` throws on a repeated key, so registering a type twice
    /// would make the type initializer fail, and every later use of the class would fail with it.
    /// </summary>
    static DataConverter()
    {
		s_Dict = new Dictionary<Type, object>();
		
        // Each registration has the same three steps: create the wrapper, point its delegate at
        // the `Unpack_` method whose `ref` parameter has the same type, then add it under `typeof`
        // of that type. The key and the generic argument must agree, or the later `as` cast yields
        // null.
        Unpacker<TGateData> Unpack_TGateData_Unpacker = new Unpacker<TGateData>();
        Unpack_TGateData_Unpacker.unpack = Unpack_TGateData;
		s_Dict.Add(typeof(TGateData), Unpack_TGateData_Unpacker);
		
        Unpacker<TWarriorData> Unpack_TWarriorData_Unpacker = new Unpacker<TWarriorData>();
        Unpack_TWarriorData_Unpacker.unpack = Unpack_TWarriorData;
		s_Dict.Add(typeof(TWarriorData), Unpack_TWarriorData_Unpacker);
		
        Unpacker<TWarriorUpgradeRequireData> Unpack_TWarriorUpgradeRequireData_Unpacker = new Unpacker<TWarriorUpgradeRequireData>();
        Unpack_TWarriorUpgradeRequireData_Unpacker.unpack = Unpack_TWarriorUpgradeRequireData;
		s_Dict.Add(typeof(TWarriorUpgradeRequireData), Unpack_TWarriorUpgradeRequireData_Unpacker);
		
        Unpacker<TWarriorSkillData> Unpack_TWarriorSkillData_Unpacker = new Unpacker<TWarriorSkillData>();
        Unpack_TWarriorSkillData_Unpacker.unpack = Unpack_TWarriorSkillData;
		s_Dict.Add(typeof(TWarriorSkillData), Unpack_TWarriorSkillData_Unpacker);
		
        Unpacker<TWarriorLimitGrowData> Unpack_TWarriorLimitGrowData_Unpacker = new Unpacker<TWarriorLimitGrowData>();
        Unpack_TWarriorLimitGrowData_Unpacker.unpack = Unpack_TWarriorLimitGrowData;
		s_Dict.Add(typeof(TWarriorLimitGrowData), Unpack_TWarriorLimitGrowData_Unpacker);
		
        Unpacker<TWarriorAtkGrowData> Unpack_TWarriorAtkGrowData_Unpacker = new Unpacker<TWarriorAtkGrowData>();
        Unpack_TWarriorAtkGrowData_Unpacker.unpack = Unpack_TWarriorAtkGrowData;
		s_Dict.Add(typeof(TWarriorAtkGrowData), Unpack_TWarriorAtkGrowData_Unpacker);
		
        Unpacker<TWarriorHpGrowData> Unpack_TWarriorHpGrowData_Unpacker = new Unpacker<TWarriorHpGrowData>();
        Unpack_TWarriorHpGrowData_Unpacker.unpack = Unpack_TWarriorHpGrowData;
		s_Dict.Add(typeof(TWarriorHpGrowData), Unpack_TWarriorHpGrowData_Unpacker);
		
        Unpacker<TWarriorRestoreGrowData> Unpack_TWarriorRestoreGrowData_Unpacker = new Unpacker<TWarriorRestoreGrowData>();
        Unpack_TWarriorRestoreGrowData_Unpacker.unpack = Unpack_TWarriorRestoreGrowData;
		s_Dict.Add(typeof(TWarriorRestoreGrowData), Unpack_TWarriorRestoreGrowData_Unpacker);
		
        Unpacker<TWarriorDefGrowData> Unpack_TWarriorDefGrowData_Unpacker = new Unpacker<TWarriorDefGrowData>();
        Unpack_TWarriorDefGrowData_Unpacker.unpack = Unpack_TWarriorDefGrowData;
		s_Dict.Add(typeof(TWarriorDefGrowData), Unpack_TWarriorDefGrowData_Unpacker);
		
        Unpacker<TWarriorExpGrowData> Unpack_TWarriorExpGrowData_Unpacker = new Unpacker<TWarriorExpGrowData>();
        Unpack_TWarriorExpGrowData_Unpacker.unpack = Unpack_TWarriorExpGrowData;
		s_Dict.Add(typeof(TWarriorExpGrowData), Unpack_TWarriorExpGrowData_Unpacker);
		
        Unpacker<TWarriorExpeditionData> Unpack_TWarriorExpeditionData_Unpacker = new Unpacker<TWarriorExpeditionData>();
        Unpack_TWarriorExpeditionData_Unpacker.unpack = Unpack_TWarriorExpeditionData;
		s_Dict.Add(typeof(TWarriorExpeditionData), Unpack_TWarriorExpeditionData_Unpacker);
		
        Unpacker<TFormulaData> Unpack_TFormulaData_Unpacker = new Unpacker<TFormulaData>();
        Unpack_TFormulaData_Unpacker.unpack = Unpack_TFormulaData;
		s_Dict.Add(typeof(TFormulaData), Unpack_TFormulaData_Unpacker);
		
        Unpacker<TSkillData> Unpack_TSkillData_Unpacker = new Unpacker<TSkillData>();
        Unpack_TSkillData_Unpacker.unpack = Unpack_TSkillData;
		s_Dict.Add(typeof(TSkillData), Unpack_TSkillData_Unpacker);
		
        Unpacker<TSkillCondition> Unpack_TSkillCondition_Unpacker = new Unpacker<TSkillCondition>();
        Unpack_TSkillCondition_Unpacker.unpack = Unpack_TSkillCondition;
		s_Dict.Add(typeof(TSkillCondition), Unpack_TSkillCondition_Unpacker);
		
        Unpacker<TSkillStatus> Unpack_TSkillStatus_Unpacker = new Unpacker<TSkillStatus>();
        Unpack_TSkillStatus_Unpacker.unpack = Unpack_TSkillStatus;
		s_Dict.Add(typeof(TSkillStatus), Unpack_TSkillStatus_Unpacker);
		
        Unpacker<TStatusData> Unpack_TStatusData_Unpacker = new Unpacker<TStatusData>();
        Unpack_TStatusData_Unpacker.unpack = Unpack_TStatusData;
		s_Dict.Add(typeof(TStatusData), Unpack_TStatusData_Unpacker);
		
        Unpacker<TStatusValueData> Unpack_TStatusValueData_Unpacker = new Unpacker<TStatusValueData>();
        Unpack_TStatusValueData_Unpacker.unpack = Unpack_TStatusValueData;
		s_Dict.Add(typeof(TStatusValueData), Unpack_TStatusValueData_Unpacker);
		
        Unpacker<TStatusAttribute> Unpack_TStatusAttribute_Unpacker = new Unpacker<TStatusAttribute>();
        Unpack_TStatusAttribute_Unpacker.unpack = Unpack_TStatusAttribute;
		s_Dict.Add(typeof(TStatusAttribute), Unpack_TStatusAttribute_Unpacker);
		
        Unpacker<TAIData> Unpack_TAIData_Unpacker = new Unpacker<TAIData>();
        Unpack_TAIData_Unpacker.unpack = Unpack_TAIData;
		s_Dict.Add(typeof(TAIData), Unpack_TAIData_Unpacker);
		
        Unpacker<TAICondition> Unpack_TAICondition_Unpacker = new Unpacker<TAICondition>();
        Unpack_TAICondition_Unpacker.unpack = Unpack_TAICondition;
		s_Dict.Add(typeof(TAICondition), Unpack_TAICondition_Unpacker);
		
        Unpacker<TDramaGroupData> Unpack_TDramaGroupData_Unpacker = new Unpacker<TDramaGroupData>();
        Unpack_TDramaGroupData_Unpacker.unpack = Unpack_TDramaGroupData;
		s_Dict.Add(typeof(TDramaGroupData), Unpack_TDramaGroupData_Unpacker);
		
        Unpacker<TDramaData> Unpack_TDramaData_Unpacker = new Unpacker<TDramaData>();
        Unpack_TDramaData_Unpacker.unpack = Unpack_TDramaData;
		s_Dict.Add(typeof(TDramaData), Unpack_TDramaData_Unpacker);
		
        Unpacker<TDramaAchievementData> Unpack_TDramaAchievementData_Unpacker = new Unpacker<TDramaAchievementData>();
        Unpack_TDramaAchievementData_Unpacker.unpack = Unpack_TDramaAchievementData;
		s_Dict.Add(typeof(TDramaAchievementData), Unpack_TDramaAchievementData_Unpacker);
		
        // This type has no `T` prefix, but it is registered the same way. The key is the parameter
        // type of `Unpack_Restrictions`, not the method's name.
        Unpacker<Restrictions> Unpack_Restrictions_Unpacker = new Unpacker<Restrictions>();
        Unpack_Restrictions_Unpacker.unpack = Unpack_Restrictions;
		s_Dict.Add(typeof(Restrictions), Unpack_Restrictions_Unpacker);
		
        Unpacker<TDramaTalkData> Unpack_TDramaTalkData_Unpacker = new Unpacker<TDramaTalkData>();
        Unpack_TDramaTalkData_Unpacker.unpack = Unpack_TDramaTalkData;
		s_Dict.Add(typeof(TDramaTalkData), Unpack_TDramaTalkData_Unpacker);
		
        Unpacker<TDramaCalendarData> Unpack_TDramaCalendarData_Unpacker = new Unpacker<TDramaCalendarData>();
        Unpack_TDramaCalendarData_Unpacker.unpack = Unpack_TDramaCalendarData;
		s_Dict.Add(typeof(TDramaCalendarData), Unpack_TDramaCalendarData_Unpacker);
		
        Unpacker<TEnemyGridData> Unpack_TEnemyGridData_Unpacker = new Unpacker<TEnemyGridData>();
        Unpack_TEnemyGridData_Unpacker.unpack = Unpack_TEnemyGridData;
		s_Dict.Add(typeof(TEnemyGridData), Unpack_TEnemyGridData_Unpacker);
		
        Unpacker<TWarriorFightData> Unpack_TWarriorFightData_Unpacker = new Unpacker<TWarriorFightData>();
        Unpack_TWarriorFightData_Unpacker.unpack = Unpack_TWarriorFightData;
		s_Dict.Add(typeof(TWarriorFightData), Unpack_TWarriorFightData_Unpacker);
		
        Unpacker<TStageAwardData> Unpack_TStageAwardData_Unpacker = new Unpacker<TStageAwardData>();
        Unpack_TStageAwardData_Unpacker.unpack = Unpack_TStageAwardData;
		s_Dict.Add(typeof(TStageAwardData), Unpack_TStageAwardData_Unpacker);
		
        Unpacker<TAward> Unpack_TAward_Unpacker = new Unpacker<TAward>();
        Unpack_TAward_Unpacker.unpack = Unpack_TAward;
		s_Dict.Add(typeof(TAward), Unpack_TAward_Unpacker);
		
        Unpacker<TPvPRankData> Unpack_TPvPRankData_Unpacker = new Unpacker<TPvPRankData>();
        Unpack_TPvPRankData_Unpacker.unpack = Unpack_TPvPRankData;
		s_Dict.Add(typeof(TPvPRankData), Unpack_TPvPRankData_Unpacker);
		
        Unpacker<TPvPNationGrowData> Unpack_TPvPNationGrowData_Unpacker = new Unpacker<TPvPNationGrowData>();
        Unpack_TPvPNationGrowData_Unpacker.unpack = Unpack_TPvPNationGrowData;
		s_Dict.Add(typeof(TPvPNationGrowData), Unpack_TPvPNationGrowData_Unpacker);
		
        Unpacker<TPvPSeasonData> Unpack_TPvPSeasonData_Unpacker = new Unpacker<TPvPSeasonData>();
        Unpack_TPvPSeasonData_Unpacker.unpack = Unpack_TPvPSeasonData;
		s_Dict.Add(typeof(TPvPSeasonData), Unpack_TPvPSeasonData_Unpacker);
		
        Unpacker<TPvPSeasonAwardData> Unpack_TPvPSeasonAwardData_Unpacker = new Unpacker<TPvPSeasonAwardData>();
        Unpack_TPvPSeasonAwardData_Unpacker.unpack = Unpack_TPvPSeasonAwardData;
		s_Dict.Add(typeof(TPvPSeasonAwardData), Unpack_TPvPSeasonAwardData_Unpacker);
		
        Unpacker<TPvPAwardData> Unpack_TPvPAwardData_Unpacker = new Unpacker<TPvPAwardData>();
        Unpack_TPvPAwardData_Unpacker.unpack = Unpack_TPvPAwardData;
		s_Dict.Add(typeof(TPvPAwardData), Unpack_TPvPAwardData_Unpacker);
		
        Unpacker<TPlayerGrowData> Unpack_TPlayerGrowData_Unpacker = new Unpacker<TPlayerGrowData>();
        Unpack_TPlayerGrowData_Unpacker.unpack = Unpack_TPlayerGrowData;
		s_Dict.Add(typeof(TPlayerGrowData), Unpack_TPlayerGrowData_Unpacker);
		
        Unpacker<TExchangeData> Unpack_TExchangeData_Unpacker = new Unpacker<TExchangeData>();
        Unpack_TExchangeData_Unpacker.unpack = Unpack_TExchangeData;
		s_Dict.Add(typeof(TExchangeData), Unpack_TExchangeData_Unpacker);
		
        Unpacker<TStoreData> Unpack_TStoreData_Unpacker = new Unpacker<TStoreData>();
        Unpack_TStoreData_Unpacker.unpack = Unpack_TStoreData;
		s_Dict.Add(typeof(TStoreData), Unpack_TStoreData_Unpacker);
		
        Unpacker<TMoneyData> Unpack_TMoneyData_Unpacker = new Unpacker<TMoneyData>();
        Unpack_TMoneyData_Unpacker.unpack = Unpack_TMoneyData;
		s_Dict.Add(typeof(TMoneyData), Unpack_TMoneyData_Unpacker);
		
        Unpacker<TSPLotteryData> Unpack_TSPLotteryData_Unpacker = new Unpacker<TSPLotteryData>();
        Unpack_TSPLotteryData_Unpacker.unpack = Unpack_TSPLotteryData;
		s_Dict.Add(typeof(TSPLotteryData), Unpack_TSPLotteryData_Unpacker);
		
        Unpacker<TPreferentialData> Unpack_TPreferentialData_Unpacker = new Unpacker<TPreferentialData>();
        Unpack_TPreferentialData_Unpacker.unpack = Unpack_TPreferentialData;
		s_Dict.Add(typeof(TPreferentialData), Unpack_TPreferentialData_Unpacker);
		
        Unpacker<TPreferential> Unpack_TPreferential_Unpacker = new Unpacker<TPreferential>();
        Unpack_TPreferential_Unpacker.unpack = Unpack_TPreferential;
		s_Dict.Add(typeof(TPreferential), Unpack_TPreferential_Unpacker);
		
        Unpacker<TUIDrawCtrlData> Unpack_TUIDrawCtrlData_Unpacker = new Unpacker<TUIDrawCtrlData>();
        Unpack_TUIDrawCtrlData_Unpacker.unpack = Unpack_TUIDrawCtrlData;
		s_Dict.Add(typeof(TUIDrawCtrlData), Unpack_TUIDrawCtrlData_Unpacker);
		
        Unpacker<TGiftData> Unpack_TGiftData_Unpacker = new Unpacker<TGiftData>();
        Unpack_TGiftData_Unpacker.unpack = Unpack_TGiftData;
		s_Dict.Add(typeof(TGiftData), Unpack_TGiftData_Unpacker);
		
        Unpacker<TTutorialData> Unpack_TTutorialData_Unpacker = new Unpacker<TTutorialData>();
        Unpack_TTutorialData_Unpacker.unpack = Unpack_TTutorialData;
		s_Dict.Add(typeof(TTutorialData), Unpack_TTutorialData_Unpacker);
		
        Unpacker<TLoadingTipsData> Unpack_TLoadingTipsData_Unpacker = new Unpacker<TLoadingTipsData>();
        Unpack_TLoadingTipsData_Unpacker.unpack = Unpack_TLoadingTipsData;
		s_Dict.Add(typeof(TLoadingTipsData), Unpack_TLoadingTipsData_Unpacker);
		
        Unpacker<TLoginAwardData> Unpack_TLoginAwardData_Unpacker = new Unpacker<TLoginAwardData>();
        Unpack_TLoginAwardData_Unpacker.unpack = Unpack_TLoginAwardData;
		s_Dict.Add(typeof(TLoginAwardData), Unpack_TLoginAwardData_Unpacker);
		
        Unpacker<TTargetReward> Unpack_TTargetReward_Unpacker = new Unpacker<TTargetReward>();
        Unpack_TTargetReward_Unpacker.unpack = Unpack_TTargetReward;
		s_Dict.Add(typeof(TTargetReward), Unpack_TTargetReward_Unpacker);
		
        Unpacker<TOpenUrlInGame> Unpack_TOpenUrlInGame_Unpacker = new Unpacker<TOpenUrlInGame>();
        Unpack_TOpenUrlInGame_Unpacker.unpack = Unpack_TOpenUrlInGame;
		s_Dict.Add(typeof(TOpenUrlInGame), Unpack_TOpenUrlInGame_Unpacker);
		
        // The last registration. A new record type needs both an `Unpack_` method below and its
        // own three-line block here.
        Unpacker<TSubmittalsVersion> Unpack_TSubmittalsVersion_Unpacker = new Unpacker<TSubmittalsVersion>();
        Unpack_TSubmittalsVersion_Unpacker.unpack = Unpack_TSubmittalsVersion;
		s_Dict.Add(typeof(TSubmittalsVersion), Unpack_TSubmittalsVersion_Unpacker);
		
	}

	/// <summary>
	/// Layout: `UInt16` ID, a length-prefixed string, then an `Int32` port field. For example, a
	/// 9-character string makes the record 2 + 2 + 18 + 4 = 26 bytes.
	/// </summary>
	public static void Unpack_TGateData(BinaryReader reader, ref TGateData dest)
	{
		dest.ID = reader.ReadUInt16();
		// The prefix counts characters, not bytes. With the `Unicode` encoding chosen in
		// `LoadTableData`, each character takes two bytes. A prefix of 0 gives an empty string,
		// not null.
		int IPAddress_Length = (int)reader.ReadUInt16();
		// If the stream ends early, `ReadChars` returns fewer characters instead of failing. A
		// cut-off string then shows up only when the following `ReadInt32` throws
		// `EndOfStreamException`.
		dest.IPAddress = new string(reader.ReadChars(IPAddress_Length));
		dest.Port = reader.ReadInt32();
	}

	/// <summary>
	/// The largest record. With all four arrays empty it is 77 bytes. Each upgrade requirement adds
	/// 3 bytes, each active or passive skill adds 3, and each `UpgradeRequireInfoAy` entry adds 4.
	/// One requirement, two active skills, no passives and one info value come to 77 + 3 + 6 + 4 =
	/// 90 bytes. Each enum field is read as a full `UInt32` and cast, with no check that the value
	/// is a defined member.
	/// </summary>
	public static void Unpack_TWarriorData(BinaryReader reader, ref TWarriorData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.Name = reader.ReadUInt32();
		dest.StartLV = reader.ReadByte();
		dest.MaxLV = reader.ReadByte();
		dest.Kind = (EWarrior)reader.ReadUInt32();
		dest.Career = (ECareer)reader.ReadUInt32();
		dest.Element = (EElement)reader.ReadUInt32();
		dest.Star = reader.ReadByte();
		dest.Cost = reader.ReadByte();
		dest.MaxLimitLV = reader.ReadByte();
		dest.LimitUpRate = reader.ReadUInt16();
		dest.LimitGrowID = reader.ReadUInt16();
		dest.UpgradeWarriorID = reader.ReadUInt16();
		dest.SellMoney = reader.ReadUInt32();
		dest.UpgradeMoney = reader.ReadUInt32();
		dest.LimitUpMoney = reader.ReadUInt32();
		dest.AttackGrowID = reader.ReadUInt16();
		dest.HpGrowID = reader.ReadUInt16();
		dest.RestoreGrowID = reader.ReadUInt16();
		dest.DefenseGrowID = reader.ReadUInt16();
		// Every array in these tables uses the same form: a `UInt16` element count, then the
		// elements back to back. So an array holds at most 65535 entries, and a count of 0 gives
		// an empty array rather than null.
		int UpgradeRequireAy_Length = (int)reader.ReadUInt16();
		dest.UpgradeRequireAy = new TWarriorUpgradeRequireData[UpgradeRequireAy_Length];
		for(int UpgradeRequireAy_Index = 0; UpgradeRequireAy_Index < UpgradeRequireAy_Length; UpgradeRequireAy_Index ++)
		{
			// The slot is filled with a fresh instance before the call, so the nested unpacker
			// always has an object to write into. For a class type, an unfilled slot would be
			// null, and writing its fields would throw.
			dest.UpgradeRequireAy[UpgradeRequireAy_Index] = new TWarriorUpgradeRequireData();
			Unpack_TWarriorUpgradeRequireData(reader, ref dest.UpgradeRequireAy[UpgradeRequireAy_Index]);
		}
		dest.ExpDataID = reader.ReadUInt16();
		// `ReadBoolean` takes one byte, and any nonzero byte reads as true. The two booleans and
		// the bytes around them keep the packed layout free of padding.
		dest.Powerful = reader.ReadBoolean();
		dest.AIGroupID = reader.ReadUInt16();
		dest.AICastDelay = reader.ReadByte();
		dest.AIStartRandom = reader.ReadBoolean();
		int ActiveSkillAy_Length = (int)reader.ReadUInt16();
		dest.ActiveSkillAy = new TWarriorSkillData[ActiveSkillAy_Length];
		for(int ActiveSkillAy_Index = 0; ActiveSkillAy_Index < ActiveSkillAy_Length; ActiveSkillAy_Index ++)
		{
			dest.ActiveSkillAy[ActiveSkillAy_Index] = new TWarriorSkillData();
			Unpack_TWarriorSkillData(reader, ref dest.ActiveSkillAy[ActiveSkillAy_Index]);
		}
		int PassiveSkillAy_Length = (int)reader.ReadUInt16();
		dest.PassiveSkillAy = new TWarriorSkillData[PassiveSkillAy_Length];
		for(int PassiveSkillAy_Index = 0; PassiveSkillAy_Index < PassiveSkillAy_Length; PassiveSkillAy_Index ++)
		{
			dest.PassiveSkillAy[PassiveSkillAy_Index] = new TWarriorSkillData();
			Unpack_TWarriorSkillData(reader, ref dest.PassiveSkillAy[PassiveSkillAy_Index]);
		}
		dest.ComboDataID = reader.ReadUInt16();
		dest.ComboPosition = reader.ReadByte();
		dest.LookID = reader.ReadUInt16();
		dest.Evolution = reader.ReadByte();
		dest.Scale = reader.ReadByte();
		dest.Height = reader.ReadUInt16();
		dest.Story = reader.ReadUInt32();
		// Unlike the three arrays above, this one holds bare `UInt32` values, 4 bytes each, with
		// no nested unpacker.
		int UpgradeRequireInfoAy_Length = (int)reader.ReadUInt16();
		dest.UpgradeRequireInfoAy = new uint[UpgradeRequireInfoAy_Length];
		for(int UpgradeRequireInfoAy_Index = 0; UpgradeRequireInfoAy_Index < UpgradeRequireInfoAy_Length; UpgradeRequireInfoAy_Index ++)
		{
			dest.UpgradeRequireInfoAy[UpgradeRequireInfoAy_Index] = reader.ReadUInt32();
		}
	}

	/// <summary>
	/// A fixed 3-byte element of `TWarriorData.UpgradeRequireAy`: a `UInt16` followed by a one-byte
	/// count.
	/// </summary>
	public static void Unpack_TWarriorUpgradeRequireData(BinaryReader reader, ref TWarriorUpgradeRequireData dest)
	{
		dest.WarriorID = reader.ReadUInt16();
		dest.Num = reader.ReadByte();
	}

	/// <summary>
	/// A fixed 3-byte element, used for both the active and passive skill arrays of `TWarriorData`.
	/// </summary>
	public static void Unpack_TWarriorSkillData(BinaryReader reader, ref TWarriorSkillData dest)
	{
		dest.SkillID = reader.ReadUInt16();
		dest.LearnLV = reader.ReadByte();
	}

	/// <summary>
	/// A `UInt16` ID followed by three `ushort` arrays, always read in the order `Attack`, `HP`,
	/// `Restore`. The arrays can differ in length. With 10 entries each the record is 2 + 3 × (2 +
	/// 20) = 68 bytes.
	/// </summary>
	public static void Unpack_TWarriorLimitGrowData(BinaryReader reader, ref TWarriorLimitGrowData dest)
	{
		dest.ID = reader.ReadUInt16();
		int Attack_Length = (int)reader.ReadUInt16();
		dest.Attack = new ushort[Attack_Length];
		for(int Attack_Index = 0; Attack_Index < Attack_Length; Attack_Index ++)
		{
			dest.Attack[Attack_Index] = reader.ReadUInt16();
		}
		int HP_Length = (int)reader.ReadUInt16();
		dest.HP = new ushort[HP_Length];
		for(int HP_Index = 0; HP_Index < HP_Length; HP_Index ++)
		{
			dest.HP[HP_Index] = reader.ReadUInt16();
		}
		int Restore_Length = (int)reader.ReadUInt16();
		dest.Restore = new ushort[Restore_Length];
		for(int Restore_Index = 0; Restore_Index < Restore_Length; Restore_Index ++)
		{
			dest.Restore[Restore_Index] = reader.ReadUInt16();
		}
	}

	/// <summary>
	/// A `UInt16` ID, then a count and that many `UInt32` values, so 4 + 4n bytes. For example, 100
	/// values take 404 bytes. The HP and defense tables below share this exact layout.
	/// </summary>
	public static void Unpack_TWarriorAtkGrowData(BinaryReader reader, ref TWarriorAtkGrowData dest)
	{
		dest.ID = reader.ReadUInt16();
		int Values_Length = (int)reader.ReadUInt16();
		dest.Values = new uint[Values_Length];
		for(int Values_Index = 0; Values_Index < Values_Length; Values_Index ++)
		{
			dest.Values[Values_Index] = reader.ReadUInt32();
		}
	}

	public static void Unpack_TWarriorHpGrowData(BinaryReader reader, ref TWarriorHpGrowData dest)
	{
		dest.ID = reader.ReadUInt16();
		int Values_Length = (int)reader.ReadUInt16();
		dest.Values = new uint[Values_Length];
		for(int Values_Index = 0; Values_Index < Values_Length; Values_Index ++)
		{
			dest.Values[Values_Index] = reader.ReadUInt32();
		}
	}

	/// <summary>
	/// Same shape as the other grow tables, but the values are signed 16-bit (`ReadInt16`). So the
	/// record is 4 + 2n bytes, and negative entries are possible.
	/// </summary>
	public static void Unpack_TWarriorRestoreGrowData(BinaryReader reader, ref TWarriorRestoreGrowData dest)
	{
		dest.ID = reader.ReadUInt16();
		int Values_Length = (int)reader.ReadUInt16();
		dest.Values = new short[Values_Length];
		for(int Values_Index = 0; Values_Index < Values_Length; Values_Index ++)
		{
			dest.Values[Values_Index] = reader.ReadInt16();
		}
	}

	public static void Unpack_TWarriorDefGrowData(BinaryReader reader, ref TWarriorDefGrowData dest)
	{
		dest.ID = reader.ReadUInt16();
		int Values_Length = (int)reader.ReadUInt16();
		dest.Values = new uint[Values_Length];
		for(int Values_Index = 0; Values_Index < Values_Length; Values_Index ++)
		{
			dest.Values[Values_Index] = reader.ReadUInt32();
		}
	}

	/// <summary>
	/// Unlike the other grow tables, the ID here is one byte, so the record is 3 + 4n bytes.
	/// Reading it as `UInt16` would shift every following field by one byte.
	/// </summary>
	public static void Unpack_TWarriorExpGrowData(BinaryReader reader, ref TWarriorExpGrowData dest)
	{
		dest.ID = reader.ReadByte();
		int Values_Length = (int)reader.ReadUInt16();
		dest.Values = new uint[Values_Length];
		for(int Values_Index = 0; Values_Index < Values_Length; Values_Index ++)
		{
			dest.Values[Values_Index] = reader.ReadUInt32();
		}
	}

	/// <summary>
	/// A fixed 4-byte record made of two `UInt16` fields.
	/// </summary>
	public static void Unpack_TWarriorExpeditionData(BinaryReader reader, ref TWarriorExpeditionData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.LimitLv = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 38-byte record: a `UInt16` ID, a first operand, then four operator/operand pairs.
	/// Each operator is a 4-byte enum and each operand a signed 4-byte integer, so 2 + 4 + 4 × 8 =
	/// 38.
	/// </summary>
	public static void Unpack_TFormulaData(BinaryReader reader, ref TFormulaData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.Operand_0 = reader.ReadInt32();
		dest.Operator_1 = (EOperator)reader.ReadUInt32();
		dest.Operand_1 = reader.ReadInt32();
		dest.Operator_2 = (EOperator)reader.ReadUInt32();
		dest.Operand_2 = reader.ReadInt32();
		dest.Operator_3 = (EOperator)reader.ReadUInt32();
		dest.Operand_3 = reader.ReadInt32();
		dest.Operator_4 = (EOperator)reader.ReadUInt32();
		dest.Operand_4 = reader.ReadInt32();
	}

	/// <summary>
	/// With both arrays empty the record is 59 bytes. Each condition adds 6 bytes and each status
	/// adds 9. One condition and two statuses give 59 + 6 + 18 = 83 bytes.
	/// </summary>
	public static void Unpack_TSkillData(BinaryReader reader, ref TSkillData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.Name = reader.ReadUInt32();
		dest.Explain = reader.ReadUInt32();
		dest.Kind = (ESkill)reader.ReadUInt32();
		dest.Target = (ESkillTarget)reader.ReadUInt32();
		dest.AI = reader.ReadUInt16();
		dest.CareerFilter = reader.ReadByte();
		dest.ElementFilter = reader.ReadByte();
		// The two cost values differ in width: the HP value is a `UInt16`, and the FP value two
		// reads later is a single byte.
		dest.CostHP_Kind = (ESkillCost)reader.ReadUInt32();
		dest.CostHP_Value = reader.ReadUInt16();
		dest.CostFP_Kind = (ESkillCost)reader.ReadUInt32();
		dest.CostFP_Value = reader.ReadByte();
		int Conditions_Length = (int)reader.ReadUInt16();
		dest.Conditions = new TSkillCondition[Conditions_Length];
		for(int Conditions_Index = 0; Conditions_Index < Conditions_Length; Conditions_Index ++)
		{
			dest.Conditions[Conditions_Index] = new TSkillCondition();
			Unpack_TSkillCondition(reader, ref dest.Conditions[Conditions_Index]);
		}
		dest.CastDelay = reader.ReadByte();
		dest.ActiveRate = reader.ReadUInt16();
		dest.HurtKind = (ESkillHurt)reader.ReadUInt32();
		dest.HurtElement = (EElement)reader.ReadUInt32();
		dest.HurtValue = reader.ReadUInt16();
		dest.HurtRate = reader.ReadUInt16();
		int Statuses_Length = (int)reader.ReadUInt16();
		dest.Statuses = new TSkillStatus[Statuses_Length];
		for(int Statuses_Index = 0; Statuses_Index < Statuses_Length; Statuses_Index ++)
		{
			dest.Statuses[Statuses_Index] = new TSkillStatus();
			Unpack_TSkillStatus(reader, ref dest.Statuses[Statuses_Index]);
		}
		dest.SpellEffect = reader.ReadUInt16();
		dest.HurtEffect = reader.ReadUInt16();
		dest.SpellMove = reader.ReadByte();
		dest.Icon = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 6-byte element of `TSkillData.Conditions`: a 4-byte enum kind and a `UInt16` value.
	/// </summary>
	public static void Unpack_TSkillCondition(BinaryReader reader, ref TSkillCondition dest)
	{
		dest.Kind = (ESkillCondition)reader.ReadUInt32();
		dest.Value = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 9-byte element of `TSkillData.Statuses`: a 4-byte enum, two `UInt16` values and a
	/// one-byte layer.
	/// </summary>
	public static void Unpack_TSkillStatus(BinaryReader reader, ref TSkillStatus dest)
	{
		dest.TargetKind = (EStatusTarget)reader.ReadUInt32();
		dest.ID = reader.ReadUInt16();
		dest.Value = reader.ReadUInt16();
		dest.Layer = reader.ReadByte();
	}

	/// <summary>
	/// A fixed 14-byte record. The three booleans each take one byte, as does the group field. The
	/// enum takes four bytes, and the ID and the last two fields take two bytes each.
	/// </summary>
	public static void Unpack_TStatusData(BinaryReader reader, ref TStatusData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.NoGood = reader.ReadBoolean();
		dest.CannotClear = reader.ReadBoolean();
		dest.Kind = (EStatus)reader.ReadUInt32();
		dest.GroupID = reader.ReadByte();
		dest.CanStack = reader.ReadBoolean();
		dest.EffectID = reader.ReadUInt16();
		dest.IconID = reader.ReadUInt16();
	}

	/// <summary>
	/// 29 fixed bytes, then the attribute array, so 31 + 6n bytes in total. For example, 3
	/// attributes make 49 bytes.
	/// </summary>
	public static void Unpack_TStatusValueData(BinaryReader reader, ref TStatusValueData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.HitRate = reader.ReadUInt16();
		dest.ActiveTiming = (EStatusActiveTiming)reader.ReadUInt32();
		dest.ActiveValue = reader.ReadUInt16();
		dest.ClearTiming = (EStatusClearTiming)reader.ReadUInt32();
		dest.ClearValue = reader.ReadUInt16();
		dest.ElementFilter = reader.ReadByte();
		dest.HurtKind = (ESkillHurt)reader.ReadUInt32();
		dest.HurtElement = (EElement)reader.ReadUInt32();
		dest.HurtValue = reader.ReadUInt16();
		dest.HurtRate = reader.ReadUInt16();
		int Attributes_Length = (int)reader.ReadUInt16();
		dest.Attributes = new TStatusAttribute[Attributes_Length];
		for(int Attributes_Index = 0; Attributes_Index < Attributes_Length; Attributes_Index ++)
		{
			dest.Attributes[Attributes_Index] = new TStatusAttribute();
			Unpack_TStatusAttribute(reader, ref dest.Attributes[Attributes_Index]);
		}
	}

	/// <summary>
	/// A fixed 6-byte pair of a 4-byte enum kind and a `UInt16` value. It is shared by
	/// `TStatusValueData.Attributes` and `TPvPNationGrowData.NationGrow`.
	/// </summary>
	public static void Unpack_TStatusAttribute(BinaryReader reader, ref TStatusAttribute dest)
	{
		dest.Kind = (EAttribute)reader.ReadUInt32();
		dest.Value = reader.ReadUInt16();
	}

	/// <summary>
	/// 5 bytes before the conditions, the array itself, then 14 bytes after it, so 21 + 8n. Two
	/// conditions make 37 bytes.
	/// </summary>
	public static void Unpack_TAIData(BinaryReader reader, ref TAIData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.GroupID = reader.ReadUInt16();
		dest.CastDelay = reader.ReadByte();
		int Conditions_Length = (int)reader.ReadUInt16();
		dest.Conditions = new TAICondition[Conditions_Length];
		for(int Conditions_Index = 0; Conditions_Index < Conditions_Length; Conditions_Index ++)
		{
			dest.Conditions[Conditions_Index] = new TAICondition();
			Unpack_TAICondition(reader, ref dest.Conditions[Conditions_Index]);
		}
		dest.SkillID = reader.ReadUInt16();
		dest.Target = (EAITarget)reader.ReadUInt32();
		dest.TargetConditionA = reader.ReadUInt16();
		dest.TargetConditionB = reader.ReadUInt16();
		// These two fields are signed 16-bit reads, while the neighbouring condition fields are
		// unsigned.
		dest.AddFlagA = reader.ReadInt16();
		dest.AddFlagB = reader.ReadInt16();
	}

	/// <summary>
	/// A fixed 8-byte element: a 4-byte enum and two `UInt16` values.
	/// </summary>
	public static void Unpack_TAICondition(BinaryReader reader, ref TAICondition dest)
	{
		dest.Kind = (EAICondition)reader.ReadUInt32();
		dest.ValueA = reader.ReadUInt16();
		dest.ValueB = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 14-byte record.
	/// </summary>
	public static void Unpack_TDramaGroupData(BinaryReader reader, ref TDramaGroupData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.NameStringID = reader.ReadUInt32();
		dest.Kind = (EDramaGroup)reader.ReadUInt32();
		dest.Icon = reader.ReadByte();
		dest.DramaCalendarID = reader.ReadUInt16();
		dest.Notification = reader.ReadByte();
	}

	/// <summary>
	/// 34 fixed bytes, the achievement array, 10 more bytes, the restriction array, and a final 4
	/// bytes. That is 52 + 8a + 8r in total, so one achievement and one restriction make 68 bytes.
	/// </summary>
	public static void Unpack_TDramaData(BinaryReader reader, ref TDramaData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.DramaGroupID = reader.ReadUInt16();
		dest.NameStringID = reader.ReadUInt32();
		dest.StageDataID = reader.ReadUInt16();
		dest.CostEnergy = reader.ReadByte();
		dest.PassMoney = reader.ReadUInt32();
		dest.DefaultFightPoint = reader.ReadByte();
		dest.DiceMaxValue = reader.ReadByte();
		dest.CompleteFlag = reader.ReadUInt16();
		dest.RequireFlag = reader.ReadUInt16();
		dest.ForbidFlag = reader.ReadUInt16();
		dest.Secrete = reader.ReadUInt16();
		dest.AwardEXP = reader.ReadUInt32();
		dest.AwardMoney = reader.ReadUInt32();
		dest.AwardPKP = reader.ReadByte();
		int Achievements_Length = (int)reader.ReadUInt16();
		dest.Achievements = new TDramaAchievementData[Achievements_Length];
		for(int Achievements_Index = 0; Achievements_Index < Achievements_Length; Achievements_Index ++)
		{
			dest.Achievements[Achievements_Index] = new TDramaAchievementData();
			Unpack_TDramaAchievementData(reader, ref dest.Achievements[Achievements_Index]);
		}
		// These award fields follow the achievement array, so their offset depends on its count.
		// Nothing can be read at a fixed position past the first array.
		dest.Achievement_AwardKind = (EAward)reader.ReadUInt32();
		dest.Achievement_AwardValue = reader.ReadUInt16();
		dest.Achievement_AwardNum = reader.ReadUInt16();
		dest.GetAwardFlag = reader.ReadUInt16();
		// The element type has the same name as this field. The generic `new` and the call below
		// refer to the type.
		int Restrictions_Length = (int)reader.ReadUInt16();
		dest.Restrictions = new Restrictions[Restrictions_Length];
		for(int Restrictions_Index = 0; Restrictions_Index < Restrictions_Length; Restrictions_Index ++)
		{
			dest.Restrictions[Restrictions_Index] = new Restrictions();
			Unpack_Restrictions(reader, ref dest.Restrictions[Restrictions_Index]);
		}
		dest.ProposalPlayerLv = reader.ReadUInt16();
		dest.GetWarriorExp = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 8-byte element: a 4-byte enum and two `UInt16` values.
	/// </summary>
	public static void Unpack_TDramaAchievementData(BinaryReader reader, ref TDramaAchievementData dest)
	{
		dest.Kind = (EAchievementCondition)reader.ReadUInt32();
		dest.Value = reader.ReadUInt16();
		dest.CompleteFlag = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 8-byte element: a 4-byte enum and two `UInt16` values.
	/// </summary>
	public static void Unpack_Restrictions(BinaryReader reader, ref Restrictions dest)
	{
		dest.Kind = (ERestrictionsKind)reader.ReadUInt32();
		dest.RestrictionsValue_1 = reader.ReadUInt16();
		dest.RestrictionsValue_2 = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 10-byte record.
	/// </summary>
	public static void Unpack_TDramaTalkData(BinaryReader reader, ref TDramaTalkData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.DramaID = reader.ReadUInt16();
		dest.StringID = reader.ReadUInt32();
		dest.LookID = reader.ReadUInt16();
	}

	/// <summary>
	/// 10 bytes for the opening date part, the `Open_Time` array of `UInt16` values, then 20 bytes
	/// of bonus fields, so 32 + 2n. Two open times make 36 bytes. Year fields are two bytes while
	/// month and day are one each.
	/// </summary>
	public static void Unpack_TDramaCalendarData(BinaryReader reader, ref TDramaCalendarData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.Open_Timing = (ECalendarTiming)reader.ReadUInt32();
		dest.Open_Year = reader.ReadUInt16();
		dest.Open_Month = reader.ReadByte();
		dest.Open_Day = reader.ReadByte();
		// `Open_Time` is a list of `ushort` values, but `Bonus_Time` further down is a single
		// `UInt16`. The two halves of the record are not symmetric.
		int Open_Time_Length = (int)reader.ReadUInt16();
		dest.Open_Time = new ushort[Open_Time_Length];
		for(int Open_Time_Index = 0; Open_Time_Index < Open_Time_Length; Open_Time_Index ++)
		{
			dest.Open_Time[Open_Time_Index] = reader.ReadUInt16();
		}
		dest.Open_Duration = reader.ReadUInt16();
		dest.Bonus_Timing = (ECalendarTiming)reader.ReadUInt32();
		dest.Bonus_Year = reader.ReadUInt16();
		dest.Bonus_Month = reader.ReadByte();
		dest.Bonus_Day = reader.ReadByte();
		dest.Bonus_Time = reader.ReadUInt16();
		dest.Bonus_Durations = reader.ReadUInt16();
		dest.Bonus_Rate_Warrior = reader.ReadUInt16();
		dest.Bonus_Rate_Exp = reader.ReadUInt16();
		dest.Bonus_Rate_Money = reader.ReadUInt16();
	}

	/// <summary>
	/// An ID, an array of 4-byte fighter entries, then a trailing `UInt16`, so 6 + 4n bytes. Five
	/// entries make 26 bytes.
	/// </summary>
	public static void Unpack_TEnemyGridData(BinaryReader reader, ref TEnemyGridData dest)
	{
		dest.ID = reader.ReadUInt16();
		int Warriors_Length = (int)reader.ReadUInt16();
		dest.Warriors = new TWarriorFightData[Warriors_Length];
		for(int Warriors_Index = 0; Warriors_Index < Warriors_Length; Warriors_Index ++)
		{
			dest.Warriors[Warriors_Index] = new TWarriorFightData();
			Unpack_TWarriorFightData(reader, ref dest.Warriors[Warriors_Index]);
		}
		dest.AwardID = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 4-byte element: a `UInt16` and two bytes.
	/// </summary>
	public static void Unpack_TWarriorFightData(BinaryReader reader, ref TWarriorFightData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.LV = reader.ReadByte();
		dest.LimitLV = reader.ReadByte();
	}

	/// <summary>
	/// An ID and an array of 10-byte awards, so 4 + 10n bytes. For example, 3 awards make 34 bytes.
	/// </summary>
	public static void Unpack_TStageAwardData(BinaryReader reader, ref TStageAwardData dest)
	{
		dest.ID = reader.ReadUInt16();
		int Awards_Length = (int)reader.ReadUInt16();
		dest.Awards = new TAward[Awards_Length];
		for(int Awards_Index = 0; Awards_Index < Awards_Length; Awards_Index ++)
		{
			dest.Awards[Awards_Index] = new TAward();
			Unpack_TAward(reader, ref dest.Awards[Awards_Index]);
		}
	}

	/// <summary>
	/// A fixed 10-byte element. `Value` is a signed 32-bit read, unlike the unsigned award values
	/// in `TPvPAwardData`, `TTargetReward` and `TPreferential`.
	/// </summary>
	public static void Unpack_TAward(BinaryReader reader, ref TAward dest)
	{
		dest.Kind = (EAward)reader.ReadUInt32();
		dest.Value = reader.ReadInt32();
		dest.GetRate = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 13-byte record that starts with a one-byte `Lv` and has no separate ID field.
	/// </summary>
	public static void Unpack_TPvPRankData(BinaryReader reader, ref TPvPRankData dest)
	{
		dest.Lv = reader.ReadByte();
		dest.Score = reader.ReadUInt16();
		dest.Title = reader.ReadUInt32();
		dest.AwardKind = (EAward)reader.ReadUInt32();
		dest.AwardValue = reader.ReadUInt16();
	}

	/// <summary>
	/// A one-byte level, a `UInt32`, and an array of the same 6-byte attribute pairs used by status
	/// values, so 7 + 6n bytes.
	/// </summary>
	public static void Unpack_TPvPNationGrowData(BinaryReader reader, ref TPvPNationGrowData dest)
	{
		dest.Lv = reader.ReadByte();
		dest.Exp = reader.ReadUInt32();
		int NationGrow_Length = (int)reader.ReadUInt16();
		dest.NationGrow = new TStatusAttribute[NationGrow_Length];
		for(int NationGrow_Index = 0; NationGrow_Index < NationGrow_Length; NationGrow_Index ++)
		{
			dest.NationGrow[NationGrow_Index] = new TStatusAttribute();
			Unpack_TStatusAttribute(reader, ref dest.NationGrow[NationGrow_Index]);
		}
	}

	/// <summary>
	/// Four `UInt16` fields, with month and day two bytes wide here, then a `ushort` array, so 10 +
	/// 2n bytes.
	/// </summary>
	public static void Unpack_TPvPSeasonData(BinaryReader reader, ref TPvPSeasonData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.StartYear = reader.ReadUInt16();
		dest.StartMonth = reader.ReadUInt16();
		dest.StartDay = reader.ReadUInt16();
		int NationAward_Length = (int)reader.ReadUInt16();
		dest.NationAward = new ushort[NationAward_Length];
		for(int NationAward_Index = 0; NationAward_Index < NationAward_Length; NationAward_Index ++)
		{
			dest.NationAward[NationAward_Index] = reader.ReadUInt16();
		}
	}

	/// <summary>
	/// Five award lists, always read in this order, each with its own count prefix. The record is 2
	/// + 5 × 2 + 8 × (sum of counts) bytes. Counts 1, 1, 1, 1, 1 give 12 + 40 = 52 bytes.
	/// </summary>
	public static void Unpack_TPvPSeasonAwardData(BinaryReader reader, ref TPvPSeasonAwardData dest)
	{
		dest.ID = reader.ReadUInt16();
		int Award_1_To_3_Length = (int)reader.ReadUInt16();
		dest.Award_1_To_3 = new TPvPAwardData[Award_1_To_3_Length];
		for(int Award_1_To_3_Index = 0; Award_1_To_3_Index < Award_1_To_3_Length; Award_1_To_3_Index ++)
		{
			dest.Award_1_To_3[Award_1_To_3_Index] = new TPvPAwardData();
			Unpack_TPvPAwardData(reader, ref dest.Award_1_To_3[Award_1_To_3_Index]);
		}
		int Award_4_To_10_Length = (int)reader.ReadUInt16();
		dest.Award_4_To_10 = new TPvPAwardData[Award_4_To_10_Length];
		for(int Award_4_To_10_Index = 0; Award_4_To_10_Index < Award_4_To_10_Length; Award_4_To_10_Index ++)
		{
			dest.Award_4_To_10[Award_4_To_10_Index] = new TPvPAwardData();
			Unpack_TPvPAwardData(reader, ref dest.Award_4_To_10[Award_4_To_10_Index]);
		}
		int Award_11_To_100_Length = (int)reader.ReadUInt16();
		dest.Award_11_To_100 = new TPvPAwardData[Award_11_To_100_Length];
		for(int Award_11_To_100_Index = 0; Award_11_To_100_Index < Award_11_To_100_Length; Award_11_To_100_Index ++)
		{
			dest.Award_11_To_100[Award_11_To_100_Index] = new TPvPAwardData();
			Unpack_TPvPAwardData(reader, ref dest.Award_11_To_100[Award_11_To_100_Index]);
		}
		int Award_101_To_200_Length = (int)reader.ReadUInt16();
		dest.Award_101_To_200 = new TPvPAwardData[Award_101_To_200_Length];
		for(int Award_101_To_200_Index = 0; Award_101_To_200_Index < Award_101_To_200_Length; Award_101_To_200_Index ++)
		{
			dest.Award_101_To_200[Award_101_To_200_Index] = new TPvPAwardData();
			Unpack_TPvPAwardData(reader, ref dest.Award_101_To_200[Award_101_To_200_Index]);
		}
		int Award_201_To_ALL_Length = (int)reader.ReadUInt16();
		dest.Award_201_To_ALL = new TPvPAwardData[Award_201_To_ALL_Length];
		for(int Award_201_To_ALL_Index = 0; Award_201_To_ALL_Index < Award_201_To_ALL_Length; Award_201_To_ALL_Index ++)
		{
			dest.Award_201_To_ALL[Award_201_To_ALL_Index] = new TPvPAwardData();
			Unpack_TPvPAwardData(reader, ref dest.Award_201_To_ALL[Award_201_To_ALL_Index]);
		}
	}

	/// <summary>
	/// A fixed 8-byte element: a 4-byte enum kind and an unsigned 32-bit value.
	/// </summary>
	public static void Unpack_TPvPAwardData(BinaryReader reader, ref TPvPAwardData dest)
	{
		dest.Kind = (EAward)reader.ReadUInt32();
		dest.Value = reader.ReadUInt32();
	}

	/// <summary>
	/// A fixed 10-byte record keyed by a `UInt16` level.
	/// </summary>
	public static void Unpack_TPlayerGrowData(BinaryReader reader, ref TPlayerGrowData dest)
	{
		dest.Lv = reader.ReadUInt16();
		dest.Exp = reader.ReadUInt32();
		dest.Cost = reader.ReadUInt16();
		dest.Energy = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 15-byte record whose ID is a single byte, with two-byte month and day fields.
	/// </summary>
	public static void Unpack_TExchangeData(BinaryReader reader, ref TExchangeData dest)
	{
		dest.ID = reader.ReadByte();
		dest.WarriorID = reader.ReadUInt16();
		dest.StartYear = reader.ReadUInt16();
		dest.StartMonth = reader.ReadUInt16();
		dest.StartDay = reader.ReadUInt16();
		dest.TitleNo = reader.ReadUInt32();
		dest.PVPCoin = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 20-byte record with no ID field. Its start and end dates use one byte each for month
	/// and day, unlike the two-byte dates in `TExchangeData` and `TSPLotteryData`. So date layouts
	/// must be copied per table, not from one another.
	/// </summary>
	public static void Unpack_TStoreData(BinaryReader reader, ref TStoreData dest)
	{
		dest.StoneNum = reader.ReadUInt16();
		dest.Multiple = reader.ReadUInt16();
		dest.ActiveType = reader.ReadByte();
		dest.StartYear = reader.ReadUInt16();
		dest.StartMonth = reader.ReadByte();
		dest.StartDay = reader.ReadByte();
		dest.OverYear = reader.ReadUInt16();
		dest.OverMonth = reader.ReadByte();
		dest.OverDay = reader.ReadByte();
		dest.Flag = reader.ReadUInt16();
		dest.MultipleHint = reader.ReadByte();
		dest.StrNo = reader.ReadUInt32();
	}

	/// <summary>
	/// A fixed 3-byte record: a one-byte index and a `UInt16` value.
	/// </summary>
	public static void Unpack_TMoneyData(BinaryReader reader, ref TMoneyData dest)
	{
		dest.Index = reader.ReadByte();
		dest.Value = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 16-byte record: a one-byte index, a `UInt16` title, a one-byte sprite, then six
	/// `UInt16` date fields.
	/// </summary>
	public static void Unpack_TSPLotteryData(BinaryReader reader, ref TSPLotteryData dest)
	{
		dest.Index = reader.ReadByte();
		dest.Title = reader.ReadUInt16();
		dest.Sprite = reader.ReadByte();
		dest.Open_Year = reader.ReadUInt16();
		dest.Open_Month = reader.ReadUInt16();
		dest.Open_Day = reader.ReadUInt16();
		dest.Over_Year = reader.ReadUInt16();
		dest.Over_Month = reader.ReadUInt16();
		dest.Over_Day = reader.ReadUInt16();
	}

	/// <summary>
	/// A 4-byte total, the array of 10-byte entries, then 14 bytes of flag, name and one-byte
	/// month/day dates. That is 20 + 10n, so 2 entries make 40 bytes.
	/// </summary>
	public static void Unpack_TPreferentialData(BinaryReader reader, ref TPreferentialData dest)
	{
		dest.TotalMoney = reader.ReadUInt32();
		int TpreferentialAy_Length = (int)reader.ReadUInt16();
		dest.TpreferentialAy = new TPreferential[TpreferentialAy_Length];
		for(int TpreferentialAy_Index = 0; TpreferentialAy_Index < TpreferentialAy_Length; TpreferentialAy_Index ++)
		{
			dest.TpreferentialAy[TpreferentialAy_Index] = new TPreferential();
			Unpack_TPreferential(reader, ref dest.TpreferentialAy[TpreferentialAy_Index]);
		}
		dest.AwardFlag = reader.ReadUInt16();
		dest.NameString = reader.ReadUInt32();
		dest.Start_Year = reader.ReadUInt16();
		dest.Start_Month = reader.ReadByte();
		dest.Start_Day = reader.ReadByte();
		dest.End_Year = reader.ReadUInt16();
		dest.End_Month = reader.ReadByte();
		dest.End_Day = reader.ReadByte();
	}

	/// <summary>
	/// A fixed 10-byte element: a 4-byte enum, a `UInt16` ID and a `UInt32` count.
	/// </summary>
	public static void Unpack_TPreferential(BinaryReader reader, ref TPreferential dest)
	{
		dest.AwardKind = (EAward)reader.ReadUInt32();
		dest.AwardID = reader.ReadUInt16();
		dest.AwardNum = reader.ReadUInt32();
	}

	/// <summary>
	/// A fixed 7-byte record with a signed 32-bit middle field.
	/// </summary>
	public static void Unpack_TUIDrawCtrlData(BinaryReader reader, ref TUIDrawCtrlData dest)
	{
		dest.ID = reader.ReadByte();
		dest.StringNum = reader.ReadInt32();
		dest.ImageFirst = reader.ReadByte();
		dest.ImageSecond = reader.ReadByte();
	}

	/// <summary>
	/// A fixed 4-byte record. `Kind` is a raw byte, not an enum cast.
	/// </summary>
	public static void Unpack_TGiftData(BinaryReader reader, ref TGiftData dest)
	{
		dest.ID = reader.ReadByte();
		dest.Kind = reader.ReadByte();
		dest.Num = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 10-byte record.
	/// </summary>
	public static void Unpack_TTutorialData(BinaryReader reader, ref TTutorialData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.Title = reader.ReadUInt32();
		dest.Content = reader.ReadUInt32();
	}

	/// <summary>
	/// A fixed 6-byte record.
	/// </summary>
	public static void Unpack_TLoadingTipsData(BinaryReader reader, ref TLoadingTipsData dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.Content = reader.ReadUInt32();
	}

	/// <summary>
	/// The same 4-byte layout as `TGiftData`: a byte ID, a byte kind and a `UInt16` count.
	/// </summary>
	public static void Unpack_TLoginAwardData(BinaryReader reader, ref TLoginAwardData dest)
	{
		dest.ID = reader.ReadByte();
		dest.Kind = reader.ReadByte();
		dest.Num = reader.ReadUInt16();
	}

	/// <summary>
	/// A fixed 17-byte record. `TargetKind` is a raw byte while `AwardKind` is a 4-byte enum.
	/// </summary>
	public static void Unpack_TTargetReward(BinaryReader reader, ref TTargetReward dest)
	{
		dest.ID = reader.ReadUInt16();
		dest.ForeverFlag = reader.ReadUInt16();
		dest.TargetKind = reader.ReadByte();
		dest.TargetValue = reader.ReadUInt32();
		dest.AwardKind = (EAward)reader.ReadUInt32();
		dest.AwardValue = reader.ReadUInt32();
	}

	/// <summary>
	/// 7 fixed bytes plus a string of n two-byte characters and its 2-byte count, so 10 + 2n. For
	/// example, a 40-character string makes 90 bytes.
	/// </summary>
	public static void Unpack_TOpenUrlInGame(BinaryReader reader, ref TOpenUrlInGame dest)
	{
		dest.ID = reader.ReadByte();
		dest.ShowString = reader.ReadUInt32();
		// Read the same way as the string in `TGateData`: a character count, then UTF-16
		// characters from the reader's encoding.
		int Url_Length = (int)reader.ReadUInt16();
		dest.Url = new string(reader.ReadChars(Url_Length));
		dest.IsOpen = reader.ReadByte();
		dest.Flag = reader.ReadUInt16();
	}

	/// <summary>
	/// One byte per record, so a table of n bytes yields n records.
	/// </summary>
	public static void Unpack_TSubmittalsVersion(BinaryReader reader, ref TSubmittalsVersion dest)
	{
		dest.ID = reader.ReadByte();
	}

	/// <summary>
	/// `ind` and `count` choose the slice of `bytes` that holds one table. The slice has no record
	/// count or header. Records are read back to back until the slice is used up, so it must end
	/// exactly on a record boundary. A `count` of 0 returns an empty array.
	/// </summary>
	public static T[] LoadTableData<T>(byte[] bytes, int ind, int count)
	{
		object o;

		// The lookup is by exact type, so only types registered in the static constructor work.
		// Anything else throws an `Exception` naming the type.
		if ( !s_Dict.TryGetValue(typeof(T), out o) )
		{
			throw new Exception("cannot find unpacker for " + typeof(T).Name);
		}

		// The cast cannot fail for a registered type, because each key was stored with an
		// `Unpacker` of that same type.
		Unpacker<T> unpacker = o as Unpacker<T>;
		List<T> target = new List<T>();
		// The stream only views the caller's array and is opened read-only. Its `Position` and
		// `Length` count from `ind`, so `Length` equals `count`. An `ind` or `count` reaching past
		// the end of `bytes` throws here.
		using (Stream stream = new MemoryStream(bytes, ind, count, false) )
		{
			// `BinaryReader` reads numbers little-endian whatever the encoding. `Encoding.Unicode`
			// affects only `ReadChars`, making each string character two bytes.
			using (BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode) )
			{
				// The loop stops only when a record ends exactly at the slice's end. If the last
				// record is cut short, a read inside the unpacker throws `EndOfStreamException`,
				// and the records read so far are lost.
				while( stream.Position < stream.Length )
				{
					// Creates a fresh record for each pass: a zeroed value for a struct, or a new
					// object via the public parameterless constructor for a class. This gives
					// every list entry its own storage.
					T tmp = Activator.CreateInstance<T>();
					// Fills `tmp` in place through `ref`. Nested arrays are allocated inside, so
					// nothing is shared between records.
					unpacker.unpack(reader, ref tmp);
					target.Add(tmp);
				}
			}
		}

		// Copies the list into an array whose length is the number of complete records read.
		return target.ToArray();
	}
}
