/*
 * Serializes arrays of table records into byte arrays. The static constructor registers one
 * Packer<T> per record type in s_Dict. Each Packer<T> holds a delegate to that type's Pack_ method
 * and is keyed by the Type. SaveTableData<T> looks up the packer for T and runs it over every
 * array element. All elements go through one BinaryWriter on a MemoryStream using
 * Encoding.Unicode, and the written bytes are returned. Each Pack_ method writes its fields in a
 * fixed order with no tags or record lengths; arrays are a UInt16 count followed by the elements,
 * and nested records are written inline by calling the nested type's Pack_ method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// 打包工具（load时,区分资源数据类型type,进行分别的数据打包，打包的数据以byte数组返回）
/// </summary>
public static class DataPacker
{
    /// <summary>
    /// Maps each record Type to a Packer&lt;T&gt; for that same T. Values are typed object because
    /// one dictionary holds packers of many different generic types; SaveTableData casts back using
    /// the T it was called with. The dictionary is filled only in the static constructor and only
    /// read afterwards.
    /// </summary>
    private static Dictionary<Type, object> s_Dict;
    /// <summary>
    /// Runs once, before the first access to any DataPacker member, so every packer is in place
    /// before SaveTableData can run. Dictionary.Add throws on a repeated key. Registering one type
    /// twice would make this constructor fail, and every later use of DataPacker would then throw
    /// TypeInitializationException.
    /// </summary>
    static DataPacker()
    {
        s_Dict = new Dictionary<Type, object>();

        {//TGateData
            // Every block follows the same three steps: create the holder, bind the matching Pack_
            // method as its delegate, and key it by the record type. The key and the Packer's type
            // argument must be the same type, or the as-cast in SaveTableData yields null.
            var packer = new Packer<TGateData>();
            packer.pack = new Packer<TGateData>.delPack(Pack_TGateData);
            s_Dict.Add(typeof(TGateData), packer);
        }

        {//TWarriorData
            var packer = new Packer<TWarriorData>();
            packer.pack = new Packer<TWarriorData>.delPack(Pack_TWarriorData);
            s_Dict.Add(typeof(TWarriorData), packer);
        }

        {//TWarriorUpgradeRequireData
            // Element types like this one are written inside a parent record by direct calls. They
            // are also registered here, so an array of them can be saved as a table of its own.
            var packer = new Packer<TWarriorUpgradeRequireData>();
            packer.pack = new Packer<TWarriorUpgradeRequireData>.delPack(Pack_TWarriorUpgradeRequireData);
            s_Dict.Add(typeof(TWarriorUpgradeRequireData), packer);
        }

        {//TWarriorSkillData
            var packer = new Packer<TWarriorSkillData>();
            packer.pack = new Packer<TWarriorSkillData>.delPack(Pack_TWarriorSkillData);
            s_Dict.Add(typeof(TWarriorSkillData), packer);
        }

        {//TWarriorLimitGrowData
            var packer = new Packer<TWarriorLimitGrowData>();
            packer.pack = new Packer<TWarriorLimitGrowData>.delPack(Pack_TWarriorLimitGrowData);
            s_Dict.Add(typeof(TWarriorLimitGrowData), packer);
        }

        {//TWarriorAtkGrowData
            var packer = new Packer<TWarriorAtkGrowData>();
            packer.pack = new Packer<TWarriorAtkGrowData>.delPack(Pack_TWarriorAtkGrowData);
            s_Dict.Add(typeof(TWarriorAtkGrowData), packer);
        }

        {//TWarriorHpGrowData
            var packer = new Packer<TWarriorHpGrowData>();
            packer.pack = new Packer<TWarriorHpGrowData>.delPack(Pack_TWarriorHpGrowData);
            s_Dict.Add(typeof(TWarriorHpGrowData), packer);
        }

        {//TWarriorRestoreGrowData
            var packer = new Packer<TWarriorRestoreGrowData>();
            packer.pack = new Packer<TWarriorRestoreGrowData>.delPack(Pack_TWarriorRestoreGrowData);
            s_Dict.Add(typeof(TWarriorRestoreGrowData), packer);
        }

        {//TWarriorDefGrowData
            var packer = new Packer<TWarriorDefGrowData>();
            packer.pack = new Packer<TWarriorDefGrowData>.delPack(Pack_TWarriorDefGrowData);
            s_Dict.Add(typeof(TWarriorDefGrowData), packer);
        }

        {//TWarriorExpGrowData
            var packer = new Packer<TWarriorExpGrowData>();
            packer.pack = new Packer<TWarriorExpGrowData>.delPack(Pack_TWarriorExpGrowData);
            s_Dict.Add(typeof(TWarriorExpGrowData), packer);
        }

        {//TWarriorExpeditionData
            // Spelled with an explicit type instead of var; the effect is the same as in the other
            // blocks.
            Packer<TWarriorExpeditionData> packer = new Packer<TWarriorExpeditionData>();
            packer.pack = new Packer<TWarriorExpeditionData>.delPack(Pack_TWarriorExpeditionData);
            s_Dict.Add(typeof(TWarriorExpeditionData), packer);
        }

        {//TFormulaData
            var packer = new Packer<TFormulaData>();
            packer.pack = new Packer<TFormulaData>.delPack(Pack_TFormulaData);
            s_Dict.Add(typeof(TFormulaData), packer);
        }

        {//TSkillData
            var packer = new Packer<TSkillData>();
            packer.pack = new Packer<TSkillData>.delPack(Pack_TSkillData);
            s_Dict.Add(typeof(TSkillData), packer);
        }

        {//TSkillCondition
            var packer = new Packer<TSkillCondition>();
            packer.pack = new Packer<TSkillCondition>.delPack(Pack_TSkillCondition);
            s_Dict.Add(typeof(TSkillCondition), packer);
        }

        {//TSkillStatus
            var packer = new Packer<TSkillStatus>();
            packer.pack = new Packer<TSkillStatus>.delPack(Pack_TSkillStatus);
            s_Dict.Add(typeof(TSkillStatus), packer);
        }

        {//TStatusData
            var packer = new Packer<TStatusData>();
            packer.pack = new Packer<TStatusData>.delPack(Pack_TStatusData);
            s_Dict.Add(typeof(TStatusData), packer);
        }

        {//TStatusValueData
            var packer = new Packer<TStatusValueData>();
            packer.pack = new Packer<TStatusValueData>.delPack(Pack_TStatusValueData);
            s_Dict.Add(typeof(TStatusValueData), packer);
        }

        {//TStatusAttribute
            var packer = new Packer<TStatusAttribute>();
            packer.pack = new Packer<TStatusAttribute>.delPack(Pack_TStatusAttribute);
            s_Dict.Add(typeof(TStatusAttribute), packer);
        }

        {//TAIData
            var packer = new Packer<TAIData>();
            packer.pack = new Packer<TAIData>.delPack(Pack_TAIData);
            s_Dict.Add(typeof(TAIData), packer);
        }

        {//TAICondition
            var packer = new Packer<TAICondition>();
            packer.pack = new Packer<TAICondition>.delPack(Pack_TAICondition);
            s_Dict.Add(typeof(TAICondition), packer);
        }

        {//TDramaGroupData
            var packer = new Packer<TDramaGroupData>();
            packer.pack = new Packer<TDramaGroupData>.delPack(Pack_TDramaGroupData);
            s_Dict.Add(typeof(TDramaGroupData), packer);
        }

        {//TDramaData
            var packer = new Packer<TDramaData>();
            packer.pack = new Packer<TDramaData>.delPack(Pack_TDramaData);
            s_Dict.Add(typeof(TDramaData), packer);
        }

        {//TDramaAchievementData	
            var packer = new Packer<TDramaAchievementData>();
            packer.pack = new Packer<TDramaAchievementData>.delPack(Pack_TDramaAchievementData);
            s_Dict.Add(typeof(TDramaAchievementData), packer);
        }

        {//Restrictions
            var packer = new Packer<Restrictions>();
            packer.pack = new Packer<Restrictions>.delPack(Pack_Restrictions);
            s_Dict.Add(typeof(Restrictions), packer);
        }

        {//TDramaTalkData
            var packer = new Packer<TDramaTalkData>();
            packer.pack = new Packer<TDramaTalkData>.delPack(Pack_TDramaTalkData);
            s_Dict.Add(typeof(TDramaTalkData), packer);
        }

        {//TDramaCalendarData
            var packer = new Packer<TDramaCalendarData>();
            packer.pack = new Packer<TDramaCalendarData>.delPack(Pack_TDramaCalendarData);
            s_Dict.Add(typeof(TDramaCalendarData), packer);
        }

        {//TEnemyGridData
            var packer = new Packer<TEnemyGridData>();
            packer.pack = new Packer<TEnemyGridData>.delPack(Pack_TEnemyGridData);
            s_Dict.Add(typeof(TEnemyGridData), packer);
        }

        {//TWarriorFightData
            var packer = new Packer<TWarriorFightData>();
            packer.pack = new Packer<TWarriorFightData>.delPack(Pack_TWarriorFightData);
            s_Dict.Add(typeof(TWarriorFightData), packer);
        }

        {//TStageAwardData
            Packer<TStageAwardData> packer = new Packer<TStageAwardData>();
            packer.pack = new Packer<TStageAwardData>.delPack(Pack_TStageAwardData);
            s_Dict.Add(typeof(TStageAwardData), packer);
        }

        {//TAward
            var packer = new Packer<TAward>();
            packer.pack = new Packer<TAward>.delPack(Pack_TAward);
            s_Dict.Add(typeof(TAward), packer);
        }

        {//TPvPRankData
            var packer = new Packer<TPvPRankData>();
            packer.pack = new Packer<TPvPRankData>.delPack(Pack_TPvPRankData);
            s_Dict.Add(typeof(TPvPRankData), packer);
        }

        {//TPvPNationGrowData
            var packer = new Packer<TPvPNationGrowData>();
            packer.pack = new Packer<TPvPNationGrowData>.delPack(Pack_TPvPNationGrowData);
            s_Dict.Add(typeof(TPvPNationGrowData), packer);
        }

        {//TPvPSeasonData
            var packer = new Packer<TPvPSeasonData>();
            packer.pack = new Packer<TPvPSeasonData>.delPack(Pack_TPvPSeasonData);
            s_Dict.Add(typeof(TPvPSeasonData), packer);
        }

        {//TPvPSeasonAwardData
            var packer = new Packer<TPvPSeasonAwardData>();
            packer.pack = new Packer<TPvPSeasonAwardData>.delPack(Pack_TPvPSeasonAwardData);
            s_Dict.Add(typeof(TPvPSeasonAwardData), packer);
        }

        {//TPvPAwardData
            var packer = new Packer<TPvPAwardData>();
            packer.pack = new Packer<TPvPAwardData>.delPack(Pack_TPvPAwardData);
            s_Dict.Add(typeof(TPvPAwardData), packer);
        }
        
        {//TPlayerGrowData
            var packer = new Packer<TPlayerGrowData>();
            packer.pack = new Packer<TPlayerGrowData>.delPack(Pack_TPlayerGrowData);
            s_Dict.Add(typeof(TPlayerGrowData), packer);
        }

        {//TExchangeData
            var packer = new Packer<TExchangeData>();
            packer.pack = new Packer<TExchangeData>.delPack(Pack_TExchangeData);
            s_Dict.Add(typeof(TExchangeData), packer);
        }

        {//TStoreData
            var packer = new Packer<TStoreData>();
            packer.pack = new Packer<TStoreData>.delPack(Pack_TStoreData);
            s_Dict.Add(typeof(TStoreData), packer);
        }
        {//TMoneyData
            var packer = new Packer<TMoneyData>();
            packer.pack = new Packer<TMoneyData>.delPack(Pack_TMoneyData);
            s_Dict.Add(typeof(TMoneyData), packer);
        }
        {//TSPLotteryData
            var packer = new Packer<TSPLotteryData>();
            packer.pack = new Packer<TSPLotteryData>.delPack(Pack_TSPLotteryData);
            s_Dict.Add(typeof(TSPLotteryData), packer);
        }
        {//TPreferentialData
            var packer = new Packer<TPreferentialData>();
            packer.pack = new Packer<TPreferentialData>.delPack(Pack_TPreferentialData);
            s_Dict.Add(typeof(TPreferentialData), packer);
        }
        {//TPreferential
            var packer = new Packer<TPreferential>();
            packer.pack = new Packer<TPreferential>.delPack(Pack_TPreferential);
            s_Dict.Add(typeof(TPreferential), packer);
        }
        {//TUIDrawCtrlData
            var packer = new Packer<TUIDrawCtrlData>();
            packer.pack = new Packer<TUIDrawCtrlData>.delPack(Pack_TUIDrawCtrlData);
            s_Dict.Add(typeof(TUIDrawCtrlData), packer);
        }

        {//TGiftData
            var packer = new Packer<TGiftData>();
            packer.pack = new Packer<TGiftData>.delPack(Pack_TGiftData);
            s_Dict.Add(typeof(TGiftData), packer);
        }
        {//TTutorialData
            var packer = new Packer<TTutorialData>();
            packer.pack = new Packer<TTutorialData>.delPack(Pack_TTutorialData);
            s_Dict.Add(typeof(TTutorialData), packer);
        }
        {//TLoadingTipsData
            var packer = new Packer<TLoadingTipsData>();
            packer.pack = new Packer<TLoadingTipsData>.delPack(Pack_TLoadingTipsData);
            s_Dict.Add(typeof(TLoadingTipsData), packer);
        }

        {//TLoginAwardData
            var packer = new Packer<TLoginAwardData>();
            packer.pack = new Packer<TLoginAwardData>.delPack(Pack_TLoginAwardData);
            s_Dict.Add(typeof(TLoginAwardData), packer);

        }

        {//TTargetReward
            var packer = new Packer<TTargetReward>();
            packer.pack = new Packer<TTargetReward>.delPack(Pack_TTargetReward);
            s_Dict.Add(typeof(TTargetReward), packer);
        }

        {//TOpenUrlInGame
            var packer = new Packer<TOpenUrlInGame>();
            packer.pack = new Packer<TOpenUrlInGame>.delPack(Pack_TOpenUrlInGame);
            s_Dict.Add(typeof(TOpenUrlInGame), packer);
        }

        {//TSubmittalsVersion
            // Last registration. A new record type needs both a block here and a Pack_ method
            // below, or SaveTableData throws "cannot find packer" for it.
            var packer = new Packer<TSubmittalsVersion>();
            packer.pack = new Packer<TSubmittalsVersion>.delPack(Pack_TSubmittalsVersion);
            s_Dict.Add(typeof(TSubmittalsVersion), packer);
        }
    }

#region function for TGateData
    /// <summary>
    /// Writes ID, the IP address text and Port, in that order, with no separators between them.
    /// </summary>
    public static void Pack_TGateData(System.IO.BinaryWriter writer, ref TGateData src)
    {
        // TGate.ID
        writer.Write(src.ID);
        
        // TGate.IPAddress
        int IPAddressLength = string.IsNullOrEmpty(src.IPAddress) ? 0 : src.IPAddress.Length;
        writer.Write((UInt16)IPAddressLength);
        for (int i = 0; i < IPAddressLength; i++)
        {
            // Indexing the string yields one char per step, and BinaryWriter encodes each char
            // through the writer's Encoding.
            writer.Write(src.IPAddress[i]);
        }
        
        // TGate.Port
        writer.Write(src.Port);
    }
#endregion

#region function for TWarriorData
    /// <summary>
    /// Writes one warrior record as a flat run of scalar fields, with three nested-record arrays
    /// and one plain-value array in between. Fields passed straight to Write take the width of
    /// their declared type, while Kind, Career and Element are converted to UInt32 so they always
    /// take four bytes. Each array is read through .Length with no null check, so each must be
    /// non-null; an empty array writes just a zero count.
    /// </summary>
    public static void Pack_TWarriorData(System.IO.BinaryWriter writer, ref TWarriorData src)
    {
        // TWarrior.ID
        writer.Write(src.ID);
        
        // TWarrior.Name
        writer.Write(src.Name);
        
        // TWarrior.StartLV
        writer.Write(src.StartLV);
        
        // TWarrior.MaxLV
        writer.Write(src.MaxLV);
        
        // TWarrior.Kind
        writer.Write((UInt32)src.Kind);
        
        // TWarrior.Career
        writer.Write((UInt32)src.Career);
        
        // TWarrior.Element
        writer.Write((UInt32)src.Element);
        
        // TWarrior.Star
        writer.Write(src.Star);
        
        // TWarrior.Cost
        writer.Write(src.Cost);
        
        // TWarrior.MaxLimitLV
        writer.Write(src.MaxLimitLV);
        
        // TWarrior.LimitUpRate
        writer.Write(src.LimitUpRate);
        
        // TWarrior.LimitGrowID
        writer.Write(src.LimitGrowID);
        
        // TWarrior.UpgradeWarriorID
        writer.Write(src.UpgradeWarriorID);
        
        // TWarrior.SellMoney
        writer.Write(src.SellMoney);
        
        // TWarrior.UpgradeMoney
        writer.Write(src.UpgradeMoney);
        
        // TWarrior.LimitUpMoney
        writer.Write(src.LimitUpMoney);

        // TWarrior.AttackGrowID
        writer.Write(src.AttackGrowID);
        
        // TWarrior.HpGrowID
        writer.Write(src.HpGrowID);
        
        // TWarrior.RestoreGrowID
        writer.Write(src.RestoreGrowID);
        
        // TWarrior.DefenseGrowID
        writer.Write(src.DefenseGrowID);
        
        // TWarrior.UpgradeRequireAy
        int UpgradeRequireAyLength = src.UpgradeRequireAy.Length;
        // This is the array layout used throughout: a UInt16 element count, then the elements. The
        // cast keeps only the low 16 bits. A 70000-element array would be prefixed 4464 while all
        // 70000 elements still follow, so counts must stay within 0 to 65535 for the prefix to
        // match the data.
        writer.Write((UInt16)UpgradeRequireAyLength);
        for (int i = 0; i < UpgradeRequireAyLength; i++)
        {
            // Nested records are written inline by the element type's own Pack_ method, with no
            // size or type marker, so an element's layout is exactly that method's write order.
            // ref passes the array slot itself, and no packer assigns to src.
            Pack_TWarriorUpgradeRequireData(writer, ref src.UpgradeRequireAy[i]);
        }
        
        // TWarrior.ExpDataID
        writer.Write(src.ExpDataID);
        
        // TWarrior.Powerful
        writer.Write(src.Powerful);
        
        // TWarrior.AIGroupID
        writer.Write(src.AIGroupID);
        
        // TWarrior.AICastDelay
        writer.Write(src.AICastDelay);
        
        // TWarrior.AIStartRandom
        writer.Write(src.AIStartRandom);
        
        // TWarrior.ActiveSkillAy
        int ActiveSkillAyLength = src.ActiveSkillAy.Length; 
        writer.Write((UInt16)ActiveSkillAyLength);
        for (int i = 0; i < ActiveSkillAyLength; i++)
        {
            // Active and passive skill lists share one element format, Pack_TWarriorSkillData.
            // They are told apart only by their position in the stream: active first, then
            // passive.
            Pack_TWarriorSkillData(writer, ref src.ActiveSkillAy[i]);
        }
        
        // TWarrior.PassiveSkillAy
        int PassiveSkillAyLength = src.PassiveSkillAy.Length; 
        writer.Write((UInt16)PassiveSkillAyLength);
        for (int i = 0; i < PassiveSkillAyLength; i++)
        {
            Pack_TWarriorSkillData(writer, ref src.PassiveSkillAy[i]);
        }

        // TWarrior.ComboDataID
        writer.Write(src.ComboDataID);

        // TWarrior.ComboPosition
        writer.Write(src.ComboPosition);
        
        // TWarrior.LookID
        writer.Write(src.LookID);
        
        // TWarrior.Evolution
        writer.Write(src.Evolution);
        
        // TWarrior.Scale
        writer.Write(src.Scale);
        
        // TWarrior.Height
        writer.Write(src.Height);
        
        // TWarrior.Story
        writer.Write(src.Story);

        // TWarrior.UpgradeRequireInfoAy
        int UpgradeRequireInfoAyLength = src.UpgradeRequireInfoAy.Length;
        writer.Write((UInt16)UpgradeRequireInfoAyLength);
        for (int i = 0; i < UpgradeRequireInfoAyLength; i++)
        {
            // These elements are plain values written with the overload for their type, unlike
            // UpgradeRequireAy, whose elements are nested records.
            writer.Write(src.UpgradeRequireInfoAy[i]);
        }
    }
    
    /// <summary>
    /// Writes WarriorID then Num. Used both for a warrior's UpgradeRequireAy elements and for
    /// standalone tables of this type.
    /// </summary>
    public static void Pack_TWarriorUpgradeRequireData(System.IO.BinaryWriter writer, ref TWarriorUpgradeRequireData src)
    {
        // TWarriorUpgradeRequire.WarriorID
        writer.Write(src.WarriorID);
        
        // TWarriorUpgradeRequire.Num
        writer.Write(src.Num);
    }
    
    /// <summary>
    /// Writes SkillID then LearnLV. Each record is the fixed width of those two fields, with no
    /// count or marker of its own.
    /// </summary>
    public static void Pack_TWarriorSkillData(System.IO.BinaryWriter writer, ref TWarriorSkillData src)
    {
        // TWarriorSkill.SkillID
        writer.Write(src.SkillID);
        
        // TWarriorSkill.LearnLV
        writer.Write(src.LearnLV);
    }

#endregion

#region function for TLimitGrowData
    /// <summary>
    /// Writes ID and then three independent value arrays in the order Attack, HP, Restore. Each
    /// array carries its own UInt16 count, so the three may differ in length.
    /// </summary>
    public static void Pack_TWarriorLimitGrowData(System.IO.BinaryWriter writer, ref TWarriorLimitGrowData src)
    {
        // TWarriorLimitGrow.ID
        writer.Write(src.ID);
        
        // TWarriorLimitGrow.Attack
        int AttackLength = src.Attack.Length;
        writer.Write((UInt16)AttackLength);
        for (int i = 0; i < AttackLength; i++)
        {
            writer.Write(src.Attack[i]);
        }
        
        // TWarriorLimitGrow.HP
        int HPLength = src.HP.Length;
        writer.Write((UInt16)HPLength);
        for (int i = 0; i < HPLength; i++)
        {
            writer.Write(src.HP[i]);
        }
        
        // TWarriorLimitGrow.Restore
        int RestoreLength = src.Restore.Length;
        writer.Write((UInt16)RestoreLength);
        for (int i = 0; i < RestoreLength; i++)
        {
            writer.Write(src.Restore[i]);
        }
    }
#endregion

#region function for TWarriorAtkGrowData
    /// <summary>
    /// The attack, HP, restore, defense and exp grow tables all share this layout: ID, then a
    /// UInt16 count and that many Values.
    /// </summary>
    public static void Pack_TWarriorAtkGrowData(System.IO.BinaryWriter writer, ref TWarriorAtkGrowData src)
    {
        // TWarriorAtkGrow.ID
        writer.Write(src.ID);
        
        // TWarriorAtkGrow.Values
        int ValuesLength = src.Values.Length;
        writer.Write((UInt16)ValuesLength);
        for (int i = 0; i < ValuesLength; i++)
        {
            writer.Write(src.Values[i]);
        }
    }
#endregion

#region function for TWarriorHpGrowData
    /// <summary>
    /// Same layout as Pack_TWarriorAtkGrowData. A record with an empty Values array writes only ID
    /// and a zero count.
    /// </summary>
    public static void Pack_TWarriorHpGrowData(System.IO.BinaryWriter writer, ref TWarriorHpGrowData src)
    {
        // TWarriorHpGrow.ID
        writer.Write(src.ID);
        
        // TWarriorHpGrow.Values
        int ValuesLength = src.Values.Length;
        writer.Write((UInt16)ValuesLength);
        for (int i = 0; i < ValuesLength; i++)
        {
            writer.Write(src.Values[i]);
        }
    }
#endregion

#region function for TWarriorRestoreGrowData
    /// <summary>
    /// Same ID-plus-Values layout as the other grow tables, so the bytes alone do not tell these
    /// tables apart; the caller's T does.
    /// </summary>
    public static void Pack_TWarriorRestoreGrowData(System.IO.BinaryWriter writer, ref TWarriorRestoreGrowData src)
    {
        // TWarriorRestoreGrow.ID
        writer.Write(src.ID);
        
        // TWarriorRestoreGrow.Values
        int ValuesLength = src.Values.Length;
        writer.Write((UInt16)ValuesLength);
        for (int i = 0; i < ValuesLength; i++)
        {
            writer.Write(src.Values[i]);
        }
    }
#endregion

#region function for TWarriorDefGrowData
    /// <summary>
    /// Same layout as the other grow tables: ID, UInt16 count, values.
    /// </summary>
    public static void Pack_TWarriorDefGrowData(System.IO.BinaryWriter writer, ref TWarriorDefGrowData src)
    {
        // TWarriorDefGrow.ID
        writer.Write(src.ID);
        
        // TWarriorDefGrow.Values
        int ValuesLength = src.Values.Length;
        writer.Write((UInt16)ValuesLength);
        for (int i = 0; i < ValuesLength; i++)
        {
            writer.Write(src.Values[i]);
        }
    }
#endregion

#region function for TWarriorExpGrowData
    /// <summary>
    /// Same ID-plus-Values layout as the stat grow tables above.
    /// </summary>
    public static void Pack_TWarriorExpGrowData(System.IO.BinaryWriter writer, ref TWarriorExpGrowData src)
    {
        // TWarriorExpGrow.ID
        writer.Write(src.ID);
        
        // TWarriorExpGrow.Values
        int ValuesLength = src.Values.Length;
        writer.Write((UInt16)ValuesLength);
        for (int i = 0; i < ValuesLength; i++)
        {
            writer.Write(src.Values[i]);
        }
    }
#endregion

#region function for TWarriorExpeditionData
    /// <summary>
    /// Fixed-size record of ID then LimitLv, with no array or string length prefix.
    /// </summary>
    public static void Pack_TWarriorExpeditionData(BinaryWriter writer, ref TWarriorExpeditionData src)
    {
        // TWarriorExpedition.ID
        writer.Write(src.ID);
        // TWarriorExpedition.LimitLv
        writer.Write(src.LimitLv);
    }
#endregion

#region format for TFormulaData
    /// <summary>
    /// Writes ID, then Operand_0, then four operator/operand pairs with each operator converted to
    /// UInt32. The record therefore always holds five operands and four operators in alternating
    /// order, with no count.
    /// </summary>
    public static void Pack_TFormulaData(System.IO.BinaryWriter writer, ref TFormulaData src)
    {
        // TFormula.ID
        writer.Write(src.ID);
        
        // TFormula.Operand_0
        writer.Write(src.Operand_0);
        
        // TFormula.Operator_1
        writer.Write((UInt32)src.Operator_1);
        
        // TFormula.Operand_1
        writer.Write(src.Operand_1);
        
        // TFormula.Operator_2
        writer.Write((UInt32)src.Operator_2);
        
        // TFormula.Operand_2
        writer.Write(src.Operand_2);
        
        // TFormula.Operator_3
        writer.Write((UInt32)src.Operator_3);
        
        // TFormula.Operand_3
        writer.Write(src.Operand_3);
        
        // TFormula.Operator_4
        writer.Write((UInt32)src.Operator_4);
        
        // TFormula.Operand_4
        writer.Write(src.Operand_4);
    }
#endregion

#region format for TSkillData
    /// <summary>
    /// Writes a skill in this order: header fields, cost kind/value pairs, a Conditions array of
    /// TSkillCondition, hit fields, a Statuses array of TSkillStatus, then effect and icon fields.
    /// Kind, Target, both cost kinds, HurtKind and HurtElement are converted to UInt32.
    /// </summary>
    public static void Pack_TSkillData(System.IO.BinaryWriter writer, ref TSkillData src)
    {
        // TSkill.ID
        writer.Write(src.ID);
        
        // TSkill.Name
        writer.Write(src.Name);
        
        // TSkill.Explain
        writer.Write(src.Explain);
        
        // TSkill.Kind
        writer.Write((UInt32)src.Kind);
        
        // TSkill.Target
        writer.Write((UInt32)src.Target);
        
        // TSkill.AI
        writer.Write(src.AI);
        
        // TSkill.CareerFilter
        writer.Write(src.CareerFilter);
        
        // TSkill.ElementFilter
        writer.Write(src.ElementFilter);
        
        // TSkill.CostHP_Kind
        writer.Write((UInt32)src.CostHP_Kind);
        
        // TSkill.CostHP_Value
        writer.Write(src.CostHP_Value);
        
        // TSkill.CostFP_Kind
        writer.Write((UInt32)src.CostFP_Kind);
        
        // TSkill.CostFP_Value
        writer.Write(src.CostFP_Value);
        
        // TSkill.Conditions
        int ConditionsLength = src.Conditions.Length;
        // Conditions sits before CastDelay, so its count determines how many TSkillCondition
        // records come before the hurt fields resume.
        writer.Write((UInt16)ConditionsLength);
        for (int i = 0; i < ConditionsLength; i++)
        {
            Pack_TSkillCondition(writer, ref src.Conditions[i]);
        }
        
        // TSkill.CastDelay
        writer.Write(src.CastDelay);
        
        // TSkill.ActiveRate
        writer.Write(src.ActiveRate);
        
        // TSkill.HurtKind
        writer.Write((UInt32)src.HurtKind);
        
        // TSkill.HurtElement
        writer.Write((UInt32)src.HurtElement);
        
        // TSkill.HurtValue
        writer.Write(src.HurtValue);
        
        // TSkill.HurtRate
        writer.Write(src.HurtRate);
        
        // TSkill.Statuses
        int StatusesLength = src.Statuses.Length;
        // Statuses is the second variable-length block; the effect, move and icon fields follow
        // it.
        writer.Write((UInt16)StatusesLength);
        for (int i = 0; i < StatusesLength; i++)
        {
            Pack_TSkillStatus(writer, ref src.Statuses[i]);
        }
        
        // TSkill.SpellEffect
        writer.Write(src.SpellEffect);
        
        // TSkill.HurtEffect
        writer.Write(src.HurtEffect);
        
        // TSkill.SpellMove
        writer.Write(src.SpellMove);
        
        // TSkill.Icon
        writer.Write(src.Icon);
    }
    
    /// <summary>
    /// Each condition is a UInt32 Kind followed by Value, so it has a fixed size. A Conditions
    /// block is therefore 2 bytes plus count times that size.
    /// </summary>
    public static void Pack_TSkillCondition(System.IO.BinaryWriter writer, ref TSkillCondition src)
    {
        // TSkillCondition.Kind
        writer.Write((UInt32)src.Kind);
        
        // TSkillCondition.Value
        writer.Write(src.Value);
    }
    
    /// <summary>
    /// Writes TargetKind as UInt32, then ID, Value and Layer, each in its declared type.
    /// </summary>
    public static void Pack_TSkillStatus(System.IO.BinaryWriter writer, ref TSkillStatus src)
    {
        // TSkillStatus.TargetKind
        writer.Write((UInt32)src.TargetKind);
        
        // TSkillStatus.ID
        writer.Write(src.ID);
        
        // TSkillStatus.Value
        writer.Write(src.Value);
        
        // TSkillStatus.Layer
        writer.Write(src.Layer);
    }
#endregion

#region logic for TStatusData
    /// <summary>
    /// Fixed-size status record: ID, two flags, a UInt32 Kind, GroupID, CanStack, then the effect
    /// and icon IDs.
    /// </summary>
    public static void Pack_TStatusData(System.IO.BinaryWriter writer, ref TStatusData src)
    {
        // TStatus.ID
        writer.Write(src.ID);
        
        // TStatus.NoGood
        writer.Write(src.NoGood);
        // CannotClear sits between NoGood and Kind. Moving or dropping this write shifts every
        // later field.
        writer.Write(src.CannotClear);
        
        // TStatus.Kind
        writer.Write((UInt32)src.Kind);
        
        // TStatus.GroupID
        writer.Write(src.GroupID);
        
        // TStatus.CanStack
        writer.Write(src.CanStack);
        
        // TStatus.EffectID
        writer.Write(src.EffectID);
        
        // TStatus.IconID
        writer.Write(src.IconID);
    }
#endregion

#region logic for TStatusValueData
    /// <summary>
    /// Writes status values: timing pairs, each timing converted to UInt32 and followed by its
    /// value, then the hurt fields, and finally the Attributes array. Attributes is the only
    /// variable-length part and comes last.
    /// </summary>
    public static void Pack_TStatusValueData(System.IO.BinaryWriter writer, ref TStatusValueData src)
    {
        // TStatusValue.ID
        writer.Write(src.ID);
        
        // TStatusValue.HitRate
        writer.Write(src.HitRate);
        
        // TStatusValue.ActiveTiming
        writer.Write((UInt32)src.ActiveTiming);
        
        // TStatusValue.ActiveValue
        writer.Write(src.ActiveValue);

        // TStatusValue.ClearTiming
        writer.Write((UInt32)src.ClearTiming);
        
        // TStatusValue.ClearValue
        writer.Write(src.ClearValue);

        // TStatusValue.ElementFilter
        writer.Write(src.ElementFilter);
        
        // TStatusValue.HurtKind
        writer.Write((UInt32)src.HurtKind);
        
        // TStatusValue.HurtElement
        writer.Write((UInt32)src.HurtElement);
        
        // TStatusValue.HurtValue
        writer.Write(src.HurtValue);
        
        // TStatusValue.HurtRate
        writer.Write(src.HurtRate);
        
        // TStatusValue.Attributes
        int AttributesLength = src.Attributes.Length;
        writer.Write((UInt16)AttributesLength);
        for (int i = 0; i < AttributesLength; i++)
        {
            Pack_TStatusAttribute(writer, ref src.Attributes[i]);
        }
    }
    
    /// <summary>
    /// A UInt32 kind followed by its value. This is also the element type of
    /// TPvPNationGrowData.NationGrow, so changing it changes both layouts.
    /// </summary>
    public static void Pack_TStatusAttribute(System.IO.BinaryWriter writer, ref TStatusAttribute src)
    {
        // TStatusAttribute.Kind
        writer.Write((UInt32)src.Kind);
        
        // TStatusAttribute.Value
        writer.Write(src.Value);
    }
#endregion

#region logic for TAIData
    /// <summary>
    /// Writes an AI rule: ID, GroupID, CastDelay, a Conditions array of TAICondition, then SkillID,
    /// a UInt32 Target and four target-condition and flag values.
    /// </summary>
    public static void Pack_TAIData(System.IO.BinaryWriter writer, ref TAIData src)
    {
        // TAI.ID
        writer.Write(src.ID);
        
        // TAI.GroupID
        writer.Write(src.GroupID);
        
        // TAI.CastDelay
        writer.Write(src.CastDelay);
        
        // TAI.Conditions
        int ConditionsLength = src.Conditions.Length;
        writer.Write((UInt16)ConditionsLength);
        for (int i = 0; i < ConditionsLength; i++)
        {
            // These elements are TAICondition, not the TSkillCondition used by Pack_TSkillData.
            // Each carries two values, ValueA and ValueB, after the kind.
            Pack_TAICondition(writer, ref src.Conditions[i]);
        }
        
        // TAI.SkillID
        writer.Write(src.SkillID);
        
        // TAI.Target
        writer.Write((UInt32)src.Target);
        
        // TAI.TargetConditionA
        writer.Write(src.TargetConditionA);
        
        // TAI.TargetConditionB
        writer.Write(src.TargetConditionB);
        
        // TAI.AddFlagA
        writer.Write(src.AddFlagA);
        
        // TAI.AddFlagB
        writer.Write(src.AddFlagB);
    }
    /// <summary>
    /// Kind as UInt32 followed by ValueA and ValueB; every element is the same size.
    /// </summary>
    public static void Pack_TAICondition(System.IO.BinaryWriter writer, ref TAICondition src)
    {
        // TAICondition.Kind
        writer.Write((UInt32)src.Kind);
        
        // TAICondition.ValueA
        writer.Write(src.ValueA);
        
        // TAICondition.ValueB
        writer.Write(src.ValueB);
    }
#endregion

#region logic for TDramaGroupData
    /// <summary>
    /// Fixed-size drama group record. Only Kind is converted to UInt32; the rest keep their
    /// declared types.
    /// </summary>
    public static void Pack_TDramaGroupData(System.IO.BinaryWriter writer, ref TDramaGroupData src)
    {
        // TDramaGroup.ID
        writer.Write(src.ID);
        
        // TDramaGroup.NameStringID
        writer.Write(src.NameStringID);
        
        // TDramaGroup.Kind
        writer.Write((UInt32)src.Kind);
        
        // TDramaGroup.Icon
        writer.Write(src.Icon);
        
        // TDramaGroup.DramaCalendarID
        writer.Write(src.DramaCalendarID);

        //TDramaGroup.Notification
        writer.Write(src.Notification);
    }
#endregion

#region logic for TDramaData
    /// <summary>
    /// Writes a drama record in this order: scalar fields through AwardPKP, an Achievements array,
    /// the achievement award kind, value and num, GetAwardFlag, a Restrictions array, then
    /// ProposalPlayerLv and GetWarriorExp. The two arrays make the record variable-length.
    /// </summary>
    public static void Pack_TDramaData(System.IO.BinaryWriter writer, ref TDramaData src)
    {
        // TDrama.ID
        writer.Write(src.ID);
        
        // TDrama.DramaGroupID
        writer.Write(src.DramaGroupID);
        
        // TDrama.NameStringID
        writer.Write(src.NameStringID);
        
        // TDrama.StageDataID
        writer.Write(src.StageDataID);
        
        // TDrama.CostEnergy
        writer.Write(src.CostEnergy);
        
        // TDrama.PassMoney
        writer.Write(src.PassMoney);
        
        // TDrama.DefaultFightPoint
        writer.Write(src.DefaultFightPoint);
        
        // TDrama.DiceMaxValue
        writer.Write(src.DiceMaxValue);
        
        // TDrama.CompleteFlag
        writer.Write(src.CompleteFlag);
        
        // TDrama.RequireFlag
        writer.Write(src.RequireFlag);
        
        // TDrama.ForbidFlag
        writer.Write(src.ForbidFlag);

        // TDrama.Secrete
        writer.Write(src.Secrete);

        // TDrama.AwardEXP
        writer.Write(src.AwardEXP);

        // TDrama.AwardMoney
        writer.Write(src.AwardMoney);

        //TDrama.AwardPKP
        writer.Write(src.AwardPKP);
        
        // TDrama.Achievements
        int AchievementsLength = src.Achievements.Length;
        // Each achievement element is a UInt32 Kind, a Value and its own CompleteFlag, separate
        // from the drama's CompleteFlag written earlier.
        writer.Write((UInt16)AchievementsLength);
        for (int i = 0; i < AchievementsLength; i++)
        {
            Pack_TDramaAchievementData(writer, ref src.Achievements[i]);
        }
        
        // TDrama.Achievement_AwardKind
        writer.Write((UInt32)src.Achievement_AwardKind);
        
        // TDrama.Achievement_AwardValue
        writer.Write(src.Achievement_AwardValue);
        
        // TDrama.Achievement_AwardNum
        writer.Write(src.Achievement_AwardNum);
        
        // TDrama.GetAwardFlag
        writer.Write(src.GetAwardFlag);
        
        // TDrama.Restrictions
        int RestrictionsLength = src.Restrictions.Length;
        writer.Write((UInt16)RestrictionsLength);
        for (int i = 0; i < RestrictionsLength; i++)
        {
            // Restriction elements are a UInt32 Kind and two values, written by Pack_Restrictions.
            Pack_Restrictions(writer, ref src.Restrictions[i]);
        }
        
        // TDrama.ProposalPlayerLv
        writer.Write(src.ProposalPlayerLv);
        
        // TDrama.GetWarriorExp
        writer.Write(src.GetWarriorExp);
    }

    //TDramaAchievementData
    public static void Pack_TDramaAchievementData(System.IO.BinaryWriter writer, ref TDramaAchievementData src)
    {
        // TDramaAchievement.Kind
        writer.Write((UInt32)src.Kind);
        // TDramaAchievement.Value
        writer.Write(src.Value);
        // TDramaAchievement.CompleteFlag
        writer.Write(src.CompleteFlag);
    }

    //Restrictions
    public static void Pack_Restrictions(System.IO.BinaryWriter writer, ref Restrictions src)
    {
        // TRestrictions.Kind
        writer.Write((UInt32)src.Kind);
        // TRestrictions.RestrictionsValue_1
        writer.Write(src.RestrictionsValue_1);
        // TRestrictions.RestrictionsValue_2
        writer.Write(src.RestrictionsValue_2);
    }

    //TDramaTalkData
    public static void Pack_TDramaTalkData(System.IO.BinaryWriter writer, ref TDramaTalkData src)
    {
        // TDramaTalk.ID
        writer.Write(src.ID);
        // TDramaTalk.DramaID
        writer.Write(src.DramaID);
        // TDramaTalk.StringID
        writer.Write(src.StringID);
        // TDramaTalk.LookID
        writer.Write(src.LookID);
    }

    //TDramaCalendarData
    public static void Pack_TDramaCalendarData(System.IO.BinaryWriter writer, ref TDramaCalendarData src)
    {
        // TDramaCalendar.ID
        writer.Write(src.ID);
        // TDramaCalendar.Open_Timing
        writer.Write((uint)src.Open_Timing);
        // TDramaCalendar.Open_Year
        writer.Write(src.Open_Year);
        // TDramaCalendar.Open_Month
        writer.Write(src.Open_Month);
        // TDramaCalendar.Open_Day
        writer.Write(src.Open_Day);
        // TDramaCalendar.Open_Time
        int Open_TimeLength = src.Open_Time.Length;
        // Open_Time is the only array in the calendar record; it follows Open_Day and comes before
        // Open_Duration. The bonus window's time is a single Bonus_Time value, not an array.
        writer.Write((UInt16)Open_TimeLength);
        for (int i = 0; i < Open_TimeLength; i++)
        {
            // Each entry is written with the overload for its own type, with no per-element
            // marker.
            writer.Write(src.Open_Time[i]);
        }
        // TDramaCalendar.Open_Duration
        writer.Write(src.Open_Duration);
        // TDramaCalendar.Bonus_Timing
        writer.Write((uint)src.Bonus_Timing);
        // TDramaCalendar.Bonus_Year
        writer.Write(src.Bonus_Year);
        // TDramaCalendar.Bonus_Month
        writer.Write(src.Bonus_Month);
        // TDramaCalendar.Bonus_Day
        writer.Write(src.Bonus_Day);
        // TDramaCalendar.Bonus_Time
        writer.Write(src.Bonus_Time);
        // TDramaCalendar.Bonus_Durations
        writer.Write(src.Bonus_Durations);
        // TDramaCalendar.Bonus_Rate_Warrior
        writer.Write(src.Bonus_Rate_Warrior);
        // TDramaCalendar.Bonus_Rate_Exp
        writer.Write(src.Bonus_Rate_Exp);
        // TDramaCalendar.Bonus_Rate_Money
        writer.Write(src.Bonus_Rate_Money);
    }

#endregion

#region function for TEnemyGridData
    /// <summary>
    /// Writes ID, a Warriors array of TWarriorFightData, then AwardID. AwardID comes after the
    /// array, so its byte offset depends on the warrior count.
    /// </summary>
    public static void Pack_TEnemyGridData(System.IO.BinaryWriter writer, ref TEnemyGridData src)
    {
        // TEnemyGrid.ID
        writer.Write(src.ID);
        
        // TEnemyGrid.Warriors
        int WarriorsLength = src.Warriors.Length;
        writer.Write((UInt16)WarriorsLength);
        for (int i = 0; i < WarriorsLength; i++)
        {
            Pack_TWarriorFightData(writer, ref src.Warriors[i]);
        }
        
        // TEnemyGrid.AwardID
        writer.Write(src.AwardID);
    }

    /// <summary>
    /// The three writes ID, LV and LimitLV are the whole element format, with no count or marker.
    /// </summary>
    public static void Pack_TWarriorFightData(System.IO.BinaryWriter writer, ref TWarriorFightData src)
    {
        writer.Write(src.ID);
        writer.Write(src.LV);
        writer.Write(src.LimitLV);
    }
#endregion

#region function for TStageAwardData
    /// <summary>
    /// Writes ID then an Awards array. An empty Awards array gives just the ID and a zero count.
    /// </summary>
    public static void Pack_TStageAwardData(System.IO.BinaryWriter writer, ref TStageAwardData src)
    {
        // TStageAward.ID
        writer.Write(src.ID);
        
        // TStageAward.Awards
        int AwardsLength = src.Awards.Length;
        writer.Write((UInt16)AwardsLength);
        for (int i = 0; i < AwardsLength; i++)
        {
            Pack_TAward(writer, ref src.Awards[i]);
        }
    }
    
    /// <summary>
    /// UInt32 Kind, then Value and GetRate.
    /// </summary>
    public static void Pack_TAward(System.IO.BinaryWriter writer, ref TAward src)
    {
        // TAward.Kind
        writer.Write((UInt32)src.Kind);
        
        // TAward.Value
        writer.Write(src.Value);
        
        // TAward.GetRate
        writer.Write(src.GetRate);
    }
#endregion

#region function for TPvPRankData
    /// <summary>
    /// Fixed-size rank record keyed by Lv rather than ID. Only AwardKind is converted to UInt32.
    /// </summary>
    public static void Pack_TPvPRankData(System.IO.BinaryWriter writer, ref TPvPRankData src)
    {
        // TPvPRank.Lv
        writer.Write(src.Lv);
        
        // TPvPRank.Score
        writer.Write(src.Score);
        
        // TPvPRank.Title
        writer.Write(src.Title);
        
        // TPvPRank.AwardKind
        writer.Write((UInt32)src.AwardKind);
        
        // TPvPRank.AwardValue
        writer.Write(src.AwardValue);
    }
#endregion

#region function for TPvPNationGrowData
    /// <summary>
    /// Writes Lv and Exp, then NationGrow as a UInt16 count of TStatusAttribute records in the same
    /// kind/value layout as status attributes.
    /// </summary>
    public static void Pack_TPvPNationGrowData(System.IO.BinaryWriter writer, ref TPvPNationGrowData src)
    {
        // TPvPNationGrow.Lv
        writer.Write(src.Lv);
        
        // TPvPNationGrow.Exp
        writer.Write(src.Exp);
        
        // TPvPNationGrow.NationGrow
        int NationGrowLength = src.NationGrow.Length; 
        writer.Write((UInt16)NationGrowLength);
        for (int i = 0; i < NationGrowLength; i++)
        {
            Pack_TStatusAttribute(writer, ref src.NationGrow[i]);
        }
    }
#endregion

#region function for TPvPSeasonData
    /// <summary>
    /// Writes ID and a start date as three separate fields, then NationAward as a count followed by
    /// plain values.
    /// </summary>
    public static void Pack_TPvPSeasonData(System.IO.BinaryWriter writer, ref TPvPSeasonData src)
    {
        // TPvPSeason.ID
        writer.Write(src.ID);
        // TPvPSeason.StartYear
        writer.Write(src.StartYear);
        // TPvPSeason.StartMonth
        writer.Write(src.StartMonth);
        // TPvPSeason.StartDay
        writer.Write(src.StartDay);
        // TPvPSeason.NationAward
        int NationAwardLength = src.NationAward.Length;
        writer.Write((UInt16)NationAwardLength);
        for (int i = 0; i < NationAwardLength; i++)
        {
            writer.Write(src.NationAward[i]);
        }
    }
#endregion

#region function for TPvPSeasonAwardData
    /// <summary>
    /// Writes ID followed by five TPvPAwardData arrays in the fixed order 1-3, 4-10, 11-100,
    /// 101-200, 201-all. Each array has its own UInt16 count, and a bracket with no awards still
    /// writes a zero count so the brackets after it stay in place.
    /// </summary>
    public static void Pack_TPvPSeasonAwardData(System.IO.BinaryWriter writer, ref TPvPSeasonAwardData src)
    {
        // TPvPSeasonAward.ID
        writer.Write(src.ID);
        
        // TPvPSeasonAward.Award_1_To_3
        int Award_1_To_3Length = src.Award_1_To_3.Length;
        writer.Write((UInt16)Award_1_To_3Length);
        for (int i = 0; i < Award_1_To_3Length; i++)
        {
            Pack_TPvPAwardData(writer, ref src.Award_1_To_3[i]);
        }
        
        // TPvPSeasonAward.Award_4_To_10
        int Award_4_To_10Length = src.Award_4_To_10.Length;
        writer.Write((UInt16)Award_4_To_10Length);
        for (int i = 0; i < Award_4_To_10Length; i++)
        {
            Pack_TPvPAwardData(writer, ref src.Award_4_To_10[i]);
        }
        
        // TPvPSeasonAward.Award_11_To_100
        int Award_11_To_100Length = src.Award_11_To_100.Length;
        writer.Write((UInt16)Award_11_To_100Length);
        for (int i = 0; i < Award_11_To_100Length; i++)
        {
            Pack_TPvPAwardData(writer, ref src.Award_11_To_100[i]);
        }
        
        // TPvPSeasonAward.Award_101_To_200
        int Award_101_To_200Length = src.Award_101_To_200.Length;
        writer.Write((UInt16)Award_101_To_200Length);
        for (int i = 0; i < Award_101_To_200Length; i++)
        {
            Pack_TPvPAwardData(writer, ref src.Award_101_To_200[i]);
        }

        // TPvPSeasonAward.Award_201_To_ALL
        int Award_201_To_ALLLength = src.Award_201_To_ALL.Length;
        writer.Write((UInt16)Award_201_To_ALLLength);
        for (int i = 0; i < Award_201_To_ALLLength; i++)
        {
            Pack_TPvPAwardData(writer, ref src.Award_201_To_ALL[i]);
        }
    }
    
    /// <summary>
    /// UInt32 Kind then Value, so every element is the same size.
    /// </summary>
    public static void Pack_TPvPAwardData(System.IO.BinaryWriter writer, ref TPvPAwardData src)
    {
        // TPvPAward.Kind
        writer.Write((UInt32)src.Kind);
        
        // TPvPAward.Value
        writer.Write(src.Value);
    }
#endregion

#region function for TPlayerGrowData
    /// <summary>
    /// Fixed four-field record keyed by Lv: Lv, Exp, Cost, Energy.
    /// </summary>
    public static void Pack_TPlayerGrowData(System.IO.BinaryWriter writer, ref TPlayerGrowData src)
    {
        // TPlayerGrow.Lv
        writer.Write(src.Lv);

        // TPlayerGrow.Exp
        writer.Write(src.Exp);

        // TPlayerGrow.Cost
        writer.Write(src.Cost);

        // TPlayerGrow.Energy
        writer.Write(src.Energy);
    }
#endregion

#region function for TExchangeData
    /// <summary>
    /// Fixed-size record whose start date is split into year, month and day fields; no end date is
    /// written.
    /// </summary>
    public static void Pack_TExchangeData(System.IO.BinaryWriter writer, ref TExchangeData src)
    {
        //TExchangeData.ID
        writer.Write(src.ID);
        //TExchangeData.WarriorID
        writer.Write(src.WarriorID);
        //TExchangeData.StartYear
        writer.Write(src.StartYear);
        //TExchangeData.StartMonth
        writer.Write(src.StartMonth);
        //TExchangeData.StartDay
        writer.Write(src.StartDay);
        //TExchangeData.TitleNo
        writer.Write(src.TitleNo);
        //TExchangeData.PVPCoin
        writer.Write(src.PVPCoin);
    }
#endregion

#region function for TStoreData
    /// <summary>
    /// Twelve fields are written in order with no casts, so each takes the width of its declared
    /// type. The start and over dates are each split into year, month and day.
    /// </summary>
    public static void Pack_TStoreData(System.IO.BinaryWriter writer, ref TStoreData src)
    {
        writer.Write(src.StoneNum);
        writer.Write(src.Multiple);
        writer.Write(src.ActiveType);
        writer.Write(src.StartYear);
        writer.Write(src.StartMonth);
        writer.Write(src.StartDay);
        writer.Write(src.OverYear);
        writer.Write(src.OverMonth);
        writer.Write(src.OverDay);
        writer.Write(src.Flag);
        writer.Write(src.MultipleHint);
        writer.Write(src.StrNo);
    }
#endregion

#region function for TMoneyData
    /// <summary>
    /// Two fields, Index then Value.
    /// </summary>
    public static void Pack_TMoneyData(System.IO.BinaryWriter writer, ref TMoneyData src)
    {
        writer.Write(src.Index);
        writer.Write(src.Value);
    }
#endregion

#region function for TSPLotteryData
    /// <summary>
    /// Index, Title, Sprite, then the open and over dates as separate year, month and day fields,
    /// for nine writes in all.
    /// </summary>
    public static void Pack_TSPLotteryData(System.IO.BinaryWriter writer, ref TSPLotteryData src)
    {
        writer.Write(src.Index);
        writer.Write(src.Title);
        writer.Write(src.Sprite);
        writer.Write(src.Open_Year);
        writer.Write(src.Open_Month);
        writer.Write(src.Open_Day);
        writer.Write(src.Over_Year);
        writer.Write(src.Over_Month);
        writer.Write(src.Over_Day);
    }
#endregion

#region function for TPreferentialData
    /// <summary>
    /// Writes TotalMoney, a TpreferentialAy array of TPreferential, AwardFlag, NameString, then the
    /// start and end dates split into year, month and day.
    /// </summary>
    public static void Pack_TPreferentialData(System.IO.BinaryWriter writer, ref TPreferentialData src)
    {
        // TPreferential.TotalMoney
        writer.Write(src.TotalMoney);

        // TPreferential.TpreferentialAy
        int TpreferentialLength = src.TpreferentialAy.Length;
        writer.Write((UInt16)TpreferentialLength);
        for (int i = 0; i < TpreferentialLength; i++)
        {
            Pack_TPreferential(writer, ref src.TpreferentialAy[i]);
        }
        // TPreferential.AwardFlag
        writer.Write(src.AwardFlag);
        // TPreferential.NameString
        writer.Write(src.NameString);
        // TPreferential.Start_Year
        writer.Write(src.Start_Year);
        // TPreferential.Start_Month
        writer.Write(src.Start_Month);
        // TPreferential.Start_Day
        writer.Write(src.Start_Day);
        // TPreferential.End_Year
        writer.Write(src.End_Year);
        // TPreferential.End_Month
        writer.Write(src.End_Month);
        // TPreferential.End_Day
        writer.Write(src.End_Day);
    }
    /// <summary>
    /// UInt32 AwardKind, then AwardID and AwardNum. Used for TpreferentialAy elements and for
    /// standalone tables.
    /// </summary>
    public static void Pack_TPreferential(System.IO.BinaryWriter writer, ref TPreferential src)
    {
        writer.Write((UInt32)src.AwardKind);
        writer.Write(src.AwardID);
        writer.Write(src.AwardNum);
    }
#endregion

#region function for TUIDrawCtrlData
    /// <summary>
    /// Four fixed fields: ID, StringNum and the two image fields.
    /// </summary>
    public static void Pack_TUIDrawCtrlData(System.IO.BinaryWriter writer, ref TUIDrawCtrlData src)
    {
        // TUIDrawCtrlData.ID
        writer.Write(src.ID);
        // TUIDrawCtrlData.StringNum
        writer.Write(src.StringNum);
        // TUIDrawCtrlData.ImageFirst
        writer.Write(src.ImageFirst);
        // TUIDrawCtrlData.ImageSecond
        writer.Write(src.ImageSecond);
    }
#endregion

#region function for TGiftData
    /// <summary>
    /// Kind is written without a cast here, unlike the UInt32-converted Kind fields elsewhere, so
    /// its width is that of its declared type.
    /// </summary>
    public static void Pack_TGiftData(System.IO.BinaryWriter writer, ref TGiftData src)
    {
        // TGiftData.ID
        writer.Write(src.ID);
        //TGiftData.Kind
        writer.Write(src.Kind);
        //TGiftData.Num
        writer.Write(src.Num);
    }
#endregion

#region function for TTutorialData
    /// <summary>
    /// Writes ID, Title and Content. If these are strings, Write(string) throws
    /// ArgumentNullException on null, unlike the count-and-chars loop used for IPAddress and Url.
    /// </summary>
    public static void Pack_TTutorialData(System.IO.BinaryWriter writer, ref TTutorialData src)
    {
        // TTutorialData.ID
        writer.Write(src.ID);
        // TTutorialData.Title
        writer.Write(src.Title);
        // TTutorialData.Content
        writer.Write(src.Content);
    }
#endregion

#region function for TLoadingTipsData
    /// <summary>
    /// ID then Content.
    /// </summary>
    public static void Pack_TLoadingTipsData(System.IO.BinaryWriter writer, ref TLoadingTipsData src)
    {
        // TLoadingTipsData.ID
        writer.Write(src.ID);
        // TLoadingTipsData.Content
        writer.Write(src.Content);
    }
#endregion

#region function for TLoginAwardData
    /// <summary>
    /// Same three-field layout as Pack_TGiftData: ID, Kind in its declared type, then Num.
    /// </summary>
    public static void Pack_TLoginAwardData(System.IO.BinaryWriter writer, ref TLoginAwardData src)
    {
        // TLoginAwardData.ID
        writer.Write(src.ID);
        //TLoginAwardData.Kind
        writer.Write(src.Kind);
        //TLoginAwardData.Num
        writer.Write(src.Num);
    }
#endregion

#region function for TTargetReward
    /// <summary>
    /// TargetKind is written in its declared type while AwardKind is converted to uint, so only
    /// AwardKind is certain to take four bytes.
    /// </summary>
    public static void Pack_TTargetReward(System.IO.BinaryWriter writer, ref TTargetReward src)
    {
        // TTargetReward.ID
        writer.Write(src.ID);
        // TTargetReward.ForeverFlag
        writer.Write(src.ForeverFlag);
        // TTargetReward.TargetKind
        writer.Write(src.TargetKind);
        // TTargetReward.TargetValue
        writer.Write(src.TargetValue);
        // TTargetReward.AwardKind
        writer.Write((uint)src.AwardKind);
        // TTargetReward.AwardValue
        writer.Write(src.AwardValue);
    }
#endregion

#region function for TOpenUrlInGame
    /// <summary>
    /// Writes ID, ShowString, the URL, IsOpen and Flag, in that order.
    /// </summary>
    public static void Pack_TOpenUrlInGame(System.IO.BinaryWriter writer, ref TOpenUrlInGame src)
    {
        writer.Write(src.ID);
        writer.Write(src.ShowString);
        // Url uses the same char-by-char layout as the gate IP address: a UInt16 count, then the
        // chars, with null or empty written as a count of 0.
        int urllength = string.IsNullOrEmpty(src.Url) ? 0 : src.Url.Length;
        writer.Write((UInt16)urllength);
        for (int i = 0; i < urllength; ++i)
        {
            writer.Write(src.Url[i]);
        }
        writer.Write(src.IsOpen);
        writer.Write(src.Flag);
    }
#endregion

#region function for TSubmittalsVersion
    /// <summary>
    /// The record is a single field, ID.
    /// </summary>
    public static void Pack_TSubmittalsVersion(System.IO.BinaryWriter writer, ref TSubmittalsVersion src)
    {
        writer.Write(src.ID);
    }
#endregion
    
#region function for data save
    /// <summary>
    /// Packs every element of data, in array order, into one contiguous byte array with no header,
    /// record count or separators between records. Anything decoding it must know T and read
    /// records until the bytes run out. An empty array returns a zero-length array; a null array
    /// throws when data.Length is read.
    /// </summary>
    public static byte[] SaveTableData<T>(T[] data)
    {
        object info;
        // The lookup uses the exact Type of T. A type not registered in the static constructor
        // ends here with an exception naming it.
        if (!s_Dict.TryGetValue(typeof(T), out info))
        {
            throw new System.Exception("cannot find packer for " + typeof(T).Name);
        }
        byte[] resultData = null;
        // The value was stored under typeof(T) as a Packer<T>, so this cast succeeds for every
        // registered type.
        var packer = info as Packer<T>;
        using (var memoryStream = new System.IO.MemoryStream())
        {
            // Encoding.Unicode (UTF-16 little-endian) governs both the Write(string) fields, whose
            // 7-bit length prefix counts bytes, and the single char writes, so ASCII text takes
            // two bytes per character. Disposing the writer also closes the stream, which is
            // harmless because the bytes are copied out before either using block ends.
            using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream, Encoding.Unicode))
            {
                for (int i = 0; i < data.Length; ++i)
                {
                    // Passing ref data[i] hands the array slot itself to the packer. None of the
                    // Pack_ methods assign to their src parameter, so the input array is left
                    // unchanged.
                    packer.pack(writer, ref data[i]);
                }
                // GetBuffer returns the whole internal buffer, which is usually larger than what
                // was written, so sizing by Position copies only the written bytes. For example, 3
                // records of 10 bytes leave Position at 30, and 30 bytes are returned even if the
                // buffer's capacity is 256.
                resultData = new byte[memoryStream.Position];
                System.Array.Copy(memoryStream.GetBuffer(), resultData, resultData.Length);
            }
        }
        return resultData;
    }
#endregion

    /// <summary>
    /// Typed holder that lets one dictionary store packers for many record types as object. pack
    /// must be set before use, and the static constructor sets it on each instance it registers.
    /// </summary>
    public class Packer<T>
    {
        /// <summary>
        /// Takes the record by ref so the signature matches the Pack_ methods, which in turn pass
        /// ref array elements to the nested packers.
        /// </summary>
        public delegate void delPack(System.IO.BinaryWriter writer, ref T data);
        public delPack pack;
    }
}
