/*
 * Static helpers shared across the game. They turn warrior table rows and levels into fight stats,
 * compute battle damage and healing from table-driven formulas, check stage restrictions and
 * calendar windows, and look up PvP season, rank and nation tiers. They also build sprite names,
 * localized labels and award text. The warrior, stage, store and PvP helpers read the static GData
 * tables and GString text, and the battle math also reads live BattleWarriorController and
 * StageMgr state. Get_Warrior_FightAttr combines the per-stat growth and breakthrough lookups.
 * Damage and healing go through Get_Formula_Value, which folds five operator/operand pairs through
 * Colculate_Formula. Several lookups walk dictionary keys and expect them in ascending order.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

using zlib;
using System.IO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


/// <summary>
/// 全域函式，公用工具
/// </summary>
public class GFunction {
    /// <summary>
    /// 匹配標準
    /// </summary>
    public const string TAG_MATCH_PATTERN = "%";

    private static Dictionary<string, int> buttonHints;

    private static Dictionary<string, int> buttonItemHints;

    #region 武將相關
    /// <summary>
    /// 武將戰鬥用屬性
    /// </summary>
    public static TWarriorFightAttribute Get_Warrior_FightAttr(TWarriorFightData fightData, ushort[] attributeAdd = null) {
        // 檢查基礎設定
        if (!GData.WarriorData.ContainsKey(fightData.ID)) return new TWarriorFightAttribute();
        // An unknown warrior ID returns an empty attribute set before any other table is read.
        // Otherwise the warrior row supplies career and element, and the four base stats come from
        // the growth-plus-breakthrough helpers below, each of which repeats its own lookups.
        TWarriorData rData = GData.WarriorData[fightData.ID];

        // 基礎屬性
        TWarriorFightAttribute fight = new TWarriorFightAttribute();
        fight.Lv = fightData.LV;
        fight.Career = rData.Career;
        fight.Element = rData.Element;
        // MaxHP is at least 1 (see Get_Warrior_HP), so a warrior with no growth rows still gets a
        // non-zero pool before bonuses.
        fight.MaxHP = Get_Warrior_HP(fightData);
        fight.Power = Get_Warrior_Power(fightData);
        fight.Restore = Get_Warrior_Restore(fightData);
        fight.Defense = Get_Warrior_Defense(fightData);

        // 角色附加屬性計算
        if (attributeAdd == null) return fight;
        
        // 增加的最大生命值
        if (attributeAdd.Length > 51 && attributeAdd.Length > 52) {
            // attributeAdd pairs an increase at index k with a decrease at index k + 50. A ushort
            // minus a ushort gives an int, so each difference may be negative. HP takes the flat
            // change first and then a per-mille rate: base 1000 with [1]=100, [51]=0, [2]=200 and
            // [52]=50 gives (1000 + 100) * 1.15 = 1265. The result is rounded and floored at 1.
            Int32 addDec = attributeAdd[1] - attributeAdd[51];
            float addDecRate = (1000 + attributeAdd[2] - attributeAdd[52]) * 0.001f;
            fight.MaxHP = RoundToUInt((fight.MaxHP + addDec) * addDecRate, 1);
        }
        // 增加的攻擊
        fight.PowerAdd = 0;
        // Each optional field is first set to its neutral value (0 for flat additions, 1 for
        // multipliers) and only then read if the array is long enough. A short array therefore
        // leaves the later stats neutral instead of indexing past its end.
        if (attributeAdd.Length > 53) {
            fight.PowerAdd = attributeAdd[3] - attributeAdd[53];
        }
        fight.PowerRateAdd = 1;
        if (attributeAdd.Length > 54) {
            // Multipliers are per mille around 1000: [4]=100 with [54]=0 gives (1000 + 100) *
            // 0.001 = 1.1, and an equal increase and decrease gives exactly 1.
            fight.PowerRateAdd = (1000 + attributeAdd[4] - attributeAdd[54]) * 0.001f;
        }
        // 增加的恢復
        fight.RestoreAdd = 0;
        if (attributeAdd.Length > 55) {
            fight.RestoreAdd = attributeAdd[5] - attributeAdd[55];
        }
        fight.RestoreRateAdd = 1;
        if (attributeAdd.Length > 56) {
            fight.RestoreRateAdd = (1000 + attributeAdd[6] - attributeAdd[56]) * 0.001f;
        }
        // 增加的防禦
        fight.DefenseAdd = 0;
        if (attributeAdd.Length > 57) {
            fight.DefenseAdd = attributeAdd[7] - attributeAdd[57];
        }
        fight.DefenseRateAdd = 1;
        if (attributeAdd.Length > 58) {
            // The defense rate runs the other way: index 8 lowers the factor and index 58 raises
            // it. The factor is clamped to 10..1000, so it stays within 0.01..1; [8]=300 with
            // [58]=0 gives 0.7. A factor below 1 matches how Get_Battle_HurtValue uses a target's
            // DefenseRateAdd, as a multiplier on the damage it takes.
            fight.DefenseRateAdd = Mathf.Clamp(1000 - attributeAdd[8] + attributeAdd[58], 10, 1000) * 0.001f;
        }
        // 增加的比連戰
        fight.ComboHurtRateAdd = 1;
        if (attributeAdd.Length > 59) {
            // Combo hurt and cure rates scale only the combo bonus in the battle formulas, not the
            // base value: 1200 per mille turns a 0.8 bonus into 0.96.
            fight.ComboHurtRateAdd = (1000 + attributeAdd[9] - attributeAdd[59]) * 0.001f;
        }
        fight.ComboCureRateAdd = 1;
        if (attributeAdd.Length > 60) {
            fight.ComboCureRateAdd = (1000 + attributeAdd[10] - attributeAdd[60]) * 0.001f;
        }
        // 其他增減效果
        fight.FastAttackRateAdd = 0;
        if (attributeAdd.Length > 61) {
            // Chance stats are clamped to 0..1000 before the ushort cast, so a larger decrease
            // yields 0 instead of wrapping. 1000 is also the top of the Random.Range(0, 1000)
            // rolls that decide dodge and critical hits below.
            fight.FastAttackRateAdd = (ushort)Mathf.Clamp(attributeAdd[11] - attributeAdd[61], 0, 1000);
        }
        fight.DoubleAttackRateAdd = 0;
        if (attributeAdd.Length > 62) {
            fight.DoubleAttackRateAdd = (ushort)Mathf.Clamp(attributeAdd[12] - attributeAdd[62], 0, 1000);
        }
        fight.CriticalRateAdd = 0;
        if (attributeAdd.Length > 63) {
            fight.CriticalRateAdd = (ushort)Mathf.Clamp(attributeAdd[13] - attributeAdd[63], 0, 1000);
        }
        fight.DodgeRateAdd = 0;
        if (attributeAdd.Length > 64) {
            fight.DodgeRateAdd = (ushort)Mathf.Clamp(attributeAdd[14] - attributeAdd[64], 0, 1000);
        }
        fight.CostDownFPAdd = 0;
        if (attributeAdd.Length > 65) {
            // CostDownFPAdd is the one difference left unclamped, so it keeps its sign.
            fight.CostDownFPAdd = attributeAdd[15] - attributeAdd[65];
        }
        
        return fight;
    }

    /// <summary>
    /// 武將戰鬥用數值
    /// </summary>
    public static TWarriorFightData Get_Warrior_FightData(ushort warriorID, byte level, byte limitLv) {
        // Only packs the three values. No table is consulted here, so an unknown ID shows up later
        // as zeroed stats.
        return new TWarriorFightData() {
            ID = warriorID,
            LV = level,
            LimitLV = limitLv
        };
    }

    /// <summary>
    /// 生命數值累積
    /// </summary>
    public static uint Get_Warrior_HP_Grow(ushort warriorID, byte level) {
        // The level is clamped to 1..99 and shifted to a zero-based index: level 0 reads the first
        // entry and level 150 reads the 99th. The growth row's Values must therefore hold 99
        // entries for the highest levels to be read.
        if(!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        if (!GData.WarriorHpGrowData.ContainsKey(rData.HpGrowID)) return 0;

        return GData.WarriorHpGrowData[rData.HpGrowID].Values[Mathf.Clamp(level, 1, 99) - 1];
    }
    /// <summary>
    /// 生命數值突破
    /// </summary>
    public static uint Get_Warrior_HP_Limit(ushort warriorID, byte level) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        // A breakthrough level of 0 means no breakthrough and adds nothing. Levels 1..10 index the
        // HP column of the limit-growth row, and anything above 10 reads the tenth entry.
        if (level == 0 || !GData.WarriorLimitGrowData.ContainsKey(rData.LimitGrowID)) return 0;

        return GData.WarriorLimitGrowData[rData.LimitGrowID].HP[Mathf.Clamp(level, 1, 10) - 1];
    }
    /// <summary>
    /// 生命數值
    /// </summary>
    public static uint Get_Warrior_HP(TWarriorFightData fightData) {
        // The sum of level growth and breakthrough, floored at 1. Growth 800 with breakthrough 50
        // gives 850, while an unknown warrior yields 0 + 0 and becomes 1.
        return (uint)Mathf.Max(1, Get_Warrior_HP_Grow(fightData.ID, fightData.LV) + Get_Warrior_HP_Limit(fightData.ID, fightData.LimitLV));
    }

    /// <summary>
    /// 攻擊力數值累積
    /// </summary>
    public static uint Get_Warrior_Power_Grow(ushort warriorID, byte level) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        if (!GData.WarriorAtkGrowData.ContainsKey(rData.AttackGrowID)) return 0;

        // Same clamped 1..99 indexing as HP growth, on the attack growth table.
        return GData.WarriorAtkGrowData[rData.AttackGrowID].Values[Mathf.Clamp(level, 1, 99) - 1];
    }
    /// <summary>
    /// 攻擊力數值突破
    /// </summary>
    public static uint Get_Warrior_Power_Limit(ushort warriorID, byte level) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        if (level == 0 || !GData.WarriorLimitGrowData.ContainsKey(rData.LimitGrowID)) return 0;

        // Reads the Attack column of the same breakthrough row used for HP, with the same level 0
        // and 1..10 rules.
        return GData.WarriorLimitGrowData[rData.LimitGrowID].Attack[Mathf.Clamp(level, 1, 10) - 1];
    }
    /// <summary>
    /// 攻擊力數值
    /// </summary>
    public static uint Get_Warrior_Power(TWarriorFightData fightData) {
        // Unlike HP, attack has no floor, so a warrior without growth rows has 0 power.
        return Get_Warrior_Power_Grow(fightData.ID, fightData.LV) + Get_Warrior_Power_Limit(fightData.ID, fightData.LimitLV);
    }

    /// <summary>
    /// 恢復力數值累積
    /// </summary>
    public static short Get_Warrior_Restore_Grow(ushort warriorID, byte level) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];

        if (!GData.WarriorRestoreGrowData.ContainsKey(rData.RestoreGrowID)) return 0;

        // Restore growth is signed (short), so a table can hold negative restore at some levels.
        return GData.WarriorRestoreGrowData[rData.RestoreGrowID].Values[Mathf.Clamp(level, 1, 99) - 1];
    }
    /// <summary>
    /// 恢復力數值突破
    /// </summary>
    public static uint Get_Warrior_Restore_Limit(ushort warriorID, byte level) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        if (level == 0 || !GData.WarriorLimitGrowData.ContainsKey(rData.LimitGrowID)) return 0;

        return GData.WarriorLimitGrowData[rData.LimitGrowID].Restore[Mathf.Clamp(level, 1, 10) - 1];
    }
    /// <summary>
    /// 恢復力數值
    /// </summary>
    public static uint Get_Warrior_Restore(TWarriorFightData fightData) {
        // short plus uint promotes to long, so negative growth does not wrap. Mathf.Max then
        // floors the sum at 0: growth -50 with breakthrough 20 gives -30 and then 0.
        return (uint)Mathf.Max(0, Get_Warrior_Restore_Grow(fightData.ID, fightData.LV) + Get_Warrior_Restore_Limit(fightData.ID, fightData.LimitLV));
    }

    /// <summary>
    /// 防禦力數值
    /// </summary>
    public static uint Get_Warrior_Defense(TWarriorFightData fightData) {
        if (!GData.WarriorData.ContainsKey(fightData.ID)) return 0;
        TWarriorData rData = GData.WarriorData[fightData.ID];
        if (!GData.WarriorDefGrowData.ContainsKey(rData.DefenseGrowID)) return 0;

        // Defense comes from level growth only. The breakthrough level in fightData does not
        // affect this stat.
        return GData.WarriorDefGrowData[rData.DefenseGrowID].Values[Mathf.Clamp(fightData.LV, 1, 99) - 1];
    }

    /// <summary>
    /// 武將等級增加的經驗
    /// </summary>
    public static uint Get_Warrior_Exp(ushort warriorID, byte warriorLv) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        if (!GData.WarriorExpGrowData.ContainsKey(rData.ExpDataID)) return 0;

        // Reads the entry for warriorLv + 1, i.e. the experience tied to the following level:
        // level 5 reads Values[5]. The sum is an int, so level 255 becomes 256 and is clamped to
        // 99 instead of wrapping.
        return GData.WarriorExpGrowData[rData.ExpDataID].Values[Mathf.Clamp(warriorLv + 1, 1, 99) - 1];
    }

    /// <summary>
    /// 武將目標等級
    /// </summary>
    public static int Get_Warrior_Lv(ushort warriorID, uint exp) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        if (!GData.WarriorExpGrowData.ContainsKey(rData.ExpDataID)) return 0;

        // Counts how many table entries exp has reached, so with Values {0, 100, 300} an exp of
        // 150 gives level 2. An exp below every entry gives 0. The count does not depend on the
        // order of the entries.
        int ret = 0;
        for (int i = 0; i < GData.WarriorExpGrowData[rData.ExpDataID].Values.Length; i++) {
            if (exp >= GData.WarriorExpGrowData[rData.ExpDataID].Values[i]) ret++;
        }
        return ret;
    }

    /// <summary>
    /// 武將目前主動技能
    /// </summary>
    public static ushort Get_Warrior_ActiveSkillID(ushort warriorID, byte warriorLv) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        ushort skillID = 0;

        // Every entry is checked, and the last one that exists in SkillData and has a LearnLV at
        // or below warriorLv wins. The array order therefore decides which learned skill replaces
        // which, and 0 means none qualifies.
        for (int i = 0; i < rData.ActiveSkillAy.Length; i++) {
            if (GData.SkillData.ContainsKey(rData.ActiveSkillAy[i].SkillID) && rData.ActiveSkillAy[i].LearnLV <= warriorLv) skillID = rData.ActiveSkillAy[i].SkillID;
        }
        
        return skillID;
    }

    /// <summary>
    /// 武將目前被動技能
    /// </summary>
    public static ushort Get_Warrior_PassiveSkillID(ushort warriorID, byte warriorLv) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        TWarriorData rData = GData.WarriorData[warriorID];
        ushort skillID = 0;

        // Same last-match rule as the active skill lookup, over the passive list.
        for (int i = 0; i < rData.PassiveSkillAy.Length; i++) {
            if (GData.SkillData.ContainsKey(rData.PassiveSkillAy[i].SkillID) && rData.PassiveSkillAy[i].LearnLV <= warriorLv) skillID = rData.PassiveSkillAy[i].SkillID;
        }

        return skillID;
    }

    /// <summary>
    /// 小圓頭像路徑
    /// </summary>
    public static string Get_Warrior_SmallHead(ushort warriorID) {
        // LookID is zero-padded to five digits, so 12 gives NPC_S_00012. Unknown warriors give an
        // empty name.
        return (GData.WarriorData.ContainsKey(warriorID)) ? "NPC_S_" + GData.WarriorData[warriorID].LookID.ToString("00000") : String.Empty;
    }

    /// <summary>
    /// 大圓頭像路徑
    /// </summary>
    public static string Get_Warrior_BigHead(ushort warriorID) {
        // Same five-digit padding as the small head, with the large-head prefix.
        return (GData.WarriorData.ContainsKey(warriorID)) ? "NPC_H_" + GData.WarriorData[warriorID].LookID.ToString("00000") : String.Empty;
    }

    /// <summary>
    /// Maps warrior action kinds to localized labels; kinds without a case get an empty string.
    /// </summary>
    public static string Get_Warrior_Kind_String(EWarrior kind) {
        switch (kind) {
            case EWarrior.Combine: return GString.Inst[60090];
            case EWarrior.Evolution: return GString.Inst[60091];
            case EWarrior.Sell: return GString.Inst[60092];
            case EWarrior.Enhance: return GString.Inst[60093];
            default: return String.Empty;
        }
    }

    public static string Get_Warrior_Career_Sprite(ECareer career, bool circle = false) {
        // The career's numeric value is padded to two digits and appended to either the round
        // (circle) prefix or the battlefield prefix.
        return circle ? "Team_Weapon" + ((int)career).ToString("00") : "Battlefield_Head_Weapon" + ((int)career).ToString("00");
    }

    public static string Get_Warrior_Career_String(ECareer career) {
        switch (career) {
            case ECareer.Fighter: return GString.Inst[60030];
            case ECareer.Defender: return GString.Inst[60031];
            case ECareer.Witcher: return GString.Inst[60032];
            case ECareer.Healer: return GString.Inst[60033];
            default: return String.Empty;
        }
    }

    /// <summary>
    /// Same two-digit scheme as the career sprite, keyed by the element's numeric value.
    /// </summary>
    public static string Get_Warrior_Element_Sprite(EElement element, bool circle = false) {
        return circle ? "Team_Five_" + ((int)element).ToString("00") : "Battlefield_Head_five_" + ((int)element).ToString("00");
    }

    public static string Get_Warrior_Element_String(EElement element) {
        switch (element) {
            case EElement.Metal: return GString.Inst[60035];
            case EElement.Wood: return GString.Inst[60036];
            case EElement.Water: return GString.Inst[60037];
            case EElement.Fire: return GString.Inst[60038];
            case EElement.Earth: return GString.Inst[60039];
            default: return String.Empty;
        }
    }

    public static string Get_Warrior_Star_Sprite(byte value, bool star, bool close = false) {
        // A non-star with close set gives the X sprite. Otherwise the value is padded to two
        // digits and star adds _S, so value 3 with star gives Battlefield_Head_03_S.
        return (!star && close) ? "Battlefield_Head_X" : "Battlefield_Head_" + value.ToString("00") + ((star) ? "_S" : String.Empty);
    }

    public static uint Get_Warrior_Combine_Exp(ushort warriorID, byte level) {
        if (!GData.WarriorData.ContainsKey(warriorID)) return 0;
        if (!GData.WarriorExpGrowData.ContainsKey(GData.WarriorData[warriorID].ExpDataID)) return 0;
        // Takes the last entry of the warrior's experience row as its total and grants 0.09% of it
        // per level: a total of 100000 at level 10 gives 100000 * 0.001 * 0.9 * 10 = 900. An empty
        // Values array would make the index -1 and throw.
        uint totalExp = GData.WarriorExpGrowData[GData.WarriorData[warriorID].ExpDataID].Values[GData.WarriorExpGrowData[GData.WarriorData[warriorID].ExpDataID].Values.Length - 1];
        return RoundToUInt(totalExp *0.001f * 0.9f * level);
    }

    /// <summary>
    /// Covers Heart in addition to the four careers. Get_Condition_Shuffle_String uses these labels
    /// for Symbol restrictions.
    /// </summary>
    public static string Get_Shuffle_String(ECareer career) {
        switch (career) {
            case ECareer.Fighter: return GString.Inst[120457];
            case ECareer.Witcher: return GString.Inst[120458];
            case ECareer.Defender: return GString.Inst[120459];
            case ECareer.Healer: return GString.Inst[120460];
            case ECareer.Heart: return GString.Inst[120456];
            default: return String.Empty;
        }
    }
    #endregion

    #region 戰略圖相關
    public static TStageData StageConvert(TextAsset textFile) {
        // A missing asset returns null without calling the parser. Malformed JSON is left to
        // Json.NET, which raises its own exception.
        if (textFile == null) return null;
        return JsonConvert.DeserializeObject<TStageData>(textFile.text);
    }

    public static bool Check_Stage_ID(int stageID) {
        // Valid IDs are 1..65535, the positive ushort range.
        if (stageID <= 0 || stageID > UInt16.MaxValue) return false;
        return true;
    }

    public static string Get_Stage_Dice_Sprite(int value) {
        // Values outside 1..6 are clamped, so 0 maps to Battlefield_Dice1 and 9 to
        // Battlefield_Dice6.
        return "Battlefield_Dice" + Mathf.Clamp(value, 1, 6).ToString();
    }

    public static string Get_Achievement_Condition_String(EAchievementCondition kind, ushort value) {
        switch(kind) {
            case EAchievementCondition.Stage_Clear: return GString.Inst[50005];
            case EAchievementCondition.Stage_NoEnemy: return GString.Inst[50006];
            case EAchievementCondition.Stage_Step_GT: return String.Format(GString.Inst[50007], value);
            case EAchievementCondition.Stage_Step_LE: return String.Format(GString.Inst[50008], value);
            case EAchievementCondition.Stage_Kill_GT: return String.Format(GString.Inst[50009], value);
            case EAchievementCondition.Stage_Kill_LE: return String.Format(GString.Inst[50010], value);
            // HP percent conditions are stored in tenths of a percent, so 754 * 0.1 rounds to 75
            // for display.
            case EAchievementCondition.HP_Percent_GT: return String.Format(GString.Inst[50011], Mathf.RoundToInt(value * 0.1f));
            case EAchievementCondition.HP_Percent_LE: return String.Format(GString.Inst[50012], Mathf.RoundToInt(value * 0.1f));
            case EAchievementCondition.HP_Value_GT: return String.Format(GString.Inst[50013], value);
            case EAchievementCondition.HP_Value_LE: return String.Format(GString.Inst[50014], value);
            case EAchievementCondition.MaxHP_Value_LE: return String.Format(GString.Inst[50015], value);
            // Element conditions store the EElement number in value and insert that element's
            // localized name.
            case EAchievementCondition.Element_Leader_EQ: return String.Format(GString.Inst[50016], Get_Warrior_Element_String((EElement)value));
            case EAchievementCondition.Element_Warrior_EQ: return String.Format(GString.Inst[50017], Get_Warrior_Element_String((EElement)value));
            case EAchievementCondition.Element_Team_EQ: return String.Format(GString.Inst[50018], Get_Warrior_Element_String((EElement)value));
            case EAchievementCondition.Element_Team_NA: return String.Format(GString.Inst[50019], Get_Warrior_Element_String((EElement)value));
            case EAchievementCondition.Money_GT: return String.Format(GString.Inst[50020], value);
            case EAchievementCondition.Boss_Round_GT: return String.Format(GString.Inst[50021], value);
            case EAchievementCondition.Boss_Round_LE: return String.Format(GString.Inst[50022], value);
            case EAchievementCondition.Star_Leader_LE: return String.Format(GString.Inst[50023], value);
            case EAchievementCondition.Star_Team_LE: return String.Format(GString.Inst[50024], value);
            case EAchievementCondition.Battle_Skill_GT: return String.Format(GString.Inst[50025], value);
            case EAchievementCondition.Battle_Skill_LE: return String.Format(GString.Inst[50026], value);
            case EAchievementCondition.Cost_Team_GT: return String.Format(GString.Inst[50027], value);
            case EAchievementCondition.Cost_Team_LE: return String.Format(GString.Inst[50028], value);
            // Unlisted kinds fall back to text 50004.
            default: return GString.Inst[50004];
        }
    }

    public static string Get_Restrictions_Condition_String(ERestrictionsKind kind, ushort value) {
        switch (kind) {
            // Cost and Start show the raw value. Element, Career and Symbol store a bit mask that
            // is expanded into a joined list of names.
            case ERestrictionsKind.Cost: return string.Format(GString.Inst[120449], value);
            case ERestrictionsKind.Start: return string.Format(GString.Inst[120450], value);
            case ERestrictionsKind.Element: return string.Format(GString.Inst[120451], Get_Condition_Element_String(value) );
            case ERestrictionsKind.Career: return string.Format(GString.Inst[120452], Get_Condition_Career_String(value));
            case ERestrictionsKind.Symbol: return string.Format(GString.Inst[120453], Get_Condition_Shuffle_String(value));
            default: return string.Empty;
        }
    }
    
    public static string Get_Condition_Element_String(ushort value) {
        // Options come back highest bit first, so walking the list backwards prints them lowest
        // bit first. Text 120461 goes between names and not after the last one; an empty mask
        // gives an empty string.
        List<ushort> options = Get_Condition_Options(value);
        string ret = string.Empty;
        if (options.Count > 0) {
            for (int i = options.Count - 1; i >= 0; i--) {
                ret += Get_Warrior_Element_String((EElement)options[i]);
                if (i != 0) { ret += GString.Inst[120461]; }
            }
        }
        return ret;
    }
    public static string Get_Condition_Career_String(ushort value) {
        // Same reverse walk, naming each entry with the career labels; a Heart entry has no career
        // label and contributes an empty name.
        List<ushort> options = Get_Condition_Options(value);
        string ret = string.Empty;
        if (options.Count > 0) {
            for (int i = options.Count - 1; i >= 0; i--) {
                ret += Get_Warrior_Career_String((ECareer)options[i]);
                if (i != 0) { ret += GString.Inst[120461]; }
            }
        }
        return ret;
    }
    public static string Get_Condition_Shuffle_String(ushort value) {
        // Same reverse walk, using the Heart-aware shuffle labels.
        List<ushort> options = Get_Condition_Options(value);
        string ret = string.Empty;
        if (options.Count > 0) {
            for (int i = options.Count - 1; i >= 0; i--) {
                ret += Get_Shuffle_String((ECareer)options[i]);
                if (i != 0) { ret += GString.Inst[120461]; }
            }
        }
        return ret;
    }
    /// <summary>
    /// Decomposes a mask by repeatedly removing the largest of 16, 8, 4, 2 and 1, adding the
    /// ECareer number tied to that bit each time: 21 = 16 + 4 + 1 gives Heart, Defender, Fighter.
    /// Values of 32 and above keep taking the 16 branch, so 40 gives Heart, Heart, Healer. Each
    /// pass subtracts at least 1, so the loop ends, and 0 yields an empty list.
    /// </summary>
    public static List<ushort> Get_Condition_Options(ushort value) {
        List<ushort> ret = new List<ushort>();
        ushort registry = value;
        while (registry != 0) {
            if (registry >= 16) {
                registry -= 16;
                ret.Add((ushort)ECareer.Heart);
            }
            else if (registry >= 8) {
                registry -= 8;
                ret.Add((ushort)ECareer.Healer);
            } else if (registry >= 4) {
                registry -= 4;
                ret.Add((ushort)ECareer.Defender);
            }
            else if (registry >= 2) {
                registry -= 2;
                ret.Add((ushort)ECareer.Witcher);
            }
            else if (registry >= 1) {
                registry--;
                ret.Add((ushort)ECareer.Fighter);
            }
        }
        return ret;
    }

    public static string Get_Achievement_Done_Sprite(bool done) {
        return done ? "Battlefield_Start_02" : "Battlefield_Start_01";
    }

    public static string Get_Calendar_BonusString(ushort calendarID, bool isPvP) {
        // Returns an empty string outside the bonus window. Rates are per mille and divided by
        // 1000 before formatting, so 1500 becomes 1.5 in text 60364.
        if (!Check_Calendar_BonusTime(calendarID)) return String.Empty;
        string ret = String.Empty;
        // 增加武將倍率
        if (GData.DramaCalendarData[calendarID].Bonus_Rate_Warrior > 0) {
            float rate = GData.DramaCalendarData[calendarID].Bonus_Rate_Warrior;
            // Outside PvP, every positive bonus is appended and each is followed by a space. In
            // PvP, the first positive bonus in the order warrior, experience, money returns at
            // once, with a newline after its label.
            if (!isPvP)
                ret += GString.Inst[60358] + string.Format(GString.Inst[60364], rate / 1000.0f) + " ";
            else
                return GString.Inst[60359] + "\n" + string.Format(GString.Inst[60364], rate / 1000.0f) + " ";
        }
        // 增加經驗倍率
        if (GData.DramaCalendarData[calendarID].Bonus_Rate_Exp > 0) {
            float rate = GData.DramaCalendarData[calendarID].Bonus_Rate_Exp;
            if (!isPvP)
                ret += GString.Inst[60360] + string.Format(GString.Inst[60364], rate / 1000.0f)+ " ";
            else
                return GString.Inst[60361] + "\n" + string.Format(GString.Inst[60364], rate / 1000.0f) + " ";
        }
        // 增加金錢倍率
        if (GData.DramaCalendarData[calendarID].Bonus_Rate_Money > 0) {
            float rate = GData.DramaCalendarData[calendarID].Bonus_Rate_Money;
            if (!isPvP)
                ret += GString.Inst[60362] + string.Format(GString.Inst[60364], rate / 1000.0f) + " ";
            else
                return GString.Inst[60363] + "\n" + string.Format(GString.Inst[60364], rate / 1000.0f) + " ";
        }

        return ret;
    }

    public static bool Check_Calendar_BonusTime(ushort calendarID) {
        // An unknown calendar ID is never in a bonus window.
        if (!GData.DramaCalendarData.ContainsKey(calendarID)) return false;

        TDramaCalendarData data = GData.DramaCalendarData[calendarID];
        return Check_Calendar_Window(data.Bonus_Timing, data.Bonus_Year, data.Bonus_Month, data.Bonus_Day, data.Bonus_Time, data.Bonus_Durations);
    }

    // Whether now falls in a calendar window: on its weekday, or for a date or daily window from the
    // start minute (minutes since midnight: 90 gives 01:30) for hours whole hours, both ends inclusive.
    // The daily window is anchored to today's date only, so a window that began yesterday and runs
    // past midnight is not matched.
    private static bool Check_Calendar_Window(ECalendarTiming timing, int year, int month, int day, int minute, int hours) {
        switch (timing) {
            case ECalendarTiming.Monday:    return TimeSys.Inst.Now.DayOfWeek == DayOfWeek.Monday;
            case ECalendarTiming.Tuesday:   return TimeSys.Inst.Now.DayOfWeek == DayOfWeek.Tuesday;
            case ECalendarTiming.Wednesday: return TimeSys.Inst.Now.DayOfWeek == DayOfWeek.Wednesday;
            case ECalendarTiming.Thursday:  return TimeSys.Inst.Now.DayOfWeek == DayOfWeek.Thursday;
            case ECalendarTiming.Friday:    return TimeSys.Inst.Now.DayOfWeek == DayOfWeek.Friday;
            case ECalendarTiming.Saturday:  return TimeSys.Inst.Now.DayOfWeek == DayOfWeek.Saturday;
            case ECalendarTiming.Sunday:    return TimeSys.Inst.Now.DayOfWeek == DayOfWeek.Sunday;
            case ECalendarTiming.Date:
                // The Date case builds its start from the stored fields. An impossible date, or a
                // start minute of 1440 or more (hour 24), makes the DateTime constructor throw.
                DateTime start = new DateTime(year, month, day, minute / 60, minute % 60, 0);
                return TimeSys.Inst.Now >= start && TimeSys.Inst.Now <= start.AddHours(hours);
            case ECalendarTiming.Daily:
                start = new DateTime(TimeSys.Inst.Now.Year, TimeSys.Inst.Now.Month, TimeSys.Inst.Now.Day, minute / 60, minute % 60, 0);
                return TimeSys.Inst.Now >= start && TimeSys.Inst.Now <= start.AddHours(hours);
            default: return false;
        }
    }

    // Start of the open window in minutes since midnight: Open_Time holds several start times and
    // each role uses the one at cardId % count, so players are spread over them.
    private static int Get_Calendar_OpenMinute(ushort calendarID, uint cardId) {
        ushort[] times = GData.DramaCalendarData[calendarID].Open_Time;
        // A null or empty list falls back to minute 0 (midnight). With times {600, 1200} and
        // cardId 7, index 7 % 2 = 1 picks 1200, i.e. 20:00. The calendar entry is indexed
        // directly, so callers must check the key first, as both callers here do.
        return (times == null || times.Length == 0) ? 0 : times[cardId % (uint)times.Length];
    }

    public static bool Check_Calendar_OpenTime(ushort calendarID, uint cardId) {
        if (!GData.DramaCalendarData.ContainsKey(calendarID)) return false;

        TDramaCalendarData data = GData.DramaCalendarData[calendarID];
        // Always windows skip the time check. Check_Calendar_Window has no Always case and would
        // return false for it.
        return data.Open_Timing == ECalendarTiming.Always
            || Check_Calendar_Window(data.Open_Timing, data.Open_Year, data.Open_Month, data.Open_Day, Get_Calendar_OpenMinute(calendarID, cardId), data.Open_Duration);
    }

    // Open window as text: empty when always open, the weekday text 60517 (Monday) .. 60523
    // (Sunday), or "start ~ end" for a date or daily window.
    public static string Get_Calendar_TimeString(ushort calendarID, uint cardId) {
        if (!GData.DramaCalendarData.ContainsKey(calendarID)) return String.Empty;

        TDramaCalendarData data = GData.DramaCalendarData[calendarID];
        int minute = Get_Calendar_OpenMinute(calendarID, cardId);
        switch (data.Open_Timing) {
            case ECalendarTiming.Monday:
            case ECalendarTiming.Tuesday:
            case ECalendarTiming.Wednesday:
            case ECalendarTiming.Thursday:
            case ECalendarTiming.Friday:
            case ECalendarTiming.Saturday:
            case ECalendarTiming.Sunday:
                // Relies on Monday..Sunday being consecutive enum values, so Wednesday selects
                // text 60517 + 2.
                return GString.Inst[60517u + (uint)(data.Open_Timing - ECalendarTiming.Monday)];
            case ECalendarTiming.Date:
                DateTime start = new DateTime(data.Open_Year, data.Open_Month, data.Open_Day, minute / 60, minute % 60, 0);
                DateTime end = start.AddHours(data.Open_Duration);
                // Both ends show month and day through text 60333 plus HH:mm. A start at minute
                // 600 with a 4-hour duration shows 10:00 and 14:00; an end past midnight shows the
                // next day's date.
                return string.Format(GString.Inst[60333], start.Month, start.Day) + start.ToString("HH:mm") + " ~ "
                    + string.Format(GString.Inst[60333], end.Month, end.Day) + end.ToString("HH:mm");
            case ECalendarTiming.Daily:
                // Daily windows are formatted against today's date, and the end shows only its
                // clock time, so a window crossing midnight prints an end earlier than its start.
                start = TimeSys.Inst.Now.Date.AddMinutes(minute);
                return start.ToString("HH:mm") + " ~ " + start.AddHours(data.Open_Duration).ToString("HH:mm");
            default: return String.Empty;
        }
    }

    public static bool Check_Restriction(ushort mDramaID, int aSumCost = 0, ushort WarriorID = 0) {
        // Drama 0 means no restriction. Every entry is combined with AND, and && short-circuits,
        // so the checks after the first failure are skipped. Kinds without a case here, such as
        // Symbol, leave the result unchanged. A non-zero ID missing from DramaData throws
        // KeyNotFoundException.
        if (mDramaID == 0) return true;
        bool ret = true;
        for (int i = 0; i < GData.DramaData[mDramaID].Restrictions.Length; i++) {
            switch (GData.DramaData[mDramaID].Restrictions[i].Kind) {
                case ERestrictionsKind.Cost:
                    ret = ret && GFunction.Check_Cost(mDramaID, aSumCost, i);
                    break;
                case ERestrictionsKind.Start:
                    ret = ret && GFunction.Check_Start(mDramaID, WarriorID, i);
                    break;
                case ERestrictionsKind.Element:
                    ret = ret && GFunction.Check_Element(mDramaID, WarriorID, i);
                    break;
                case ERestrictionsKind.Career:
                    ret = ret && GFunction.Check_Career(mDramaID, WarriorID, i);
                    break;
            }
        }
        return ret;
    }

    public static bool Check_Cost(ushort mDramaID, int aSumCost = 0, int RestrictionsNum = 0) {
        // The team cost must be strictly below the limit, so limit 50 with a total of 50 fails. If
        // the entry at RestrictionsNum is not a Cost kind, the check passes.
        if (mDramaID <= 0) return false;
        bool ret = true;
        if (GData.DramaData[mDramaID].Restrictions[RestrictionsNum].Kind == ERestrictionsKind.Cost) {
            ret = aSumCost < GData.DramaData[mDramaID].Restrictions[RestrictionsNum].RestrictionsValue_1;
        }
        return ret;
    }

    public static bool Check_Start(ushort mDramaID, ushort WarriorID, int RestrictionsNum = 0) {
        bool ret = true;
        if (!GData.WarriorData.ContainsKey(WarriorID)) return false;
        // Star must be strictly below the restriction value, so value 4 admits stars up to 3. An
        // unknown warrior fails.
        ret = GData.WarriorData[WarriorID].Star < GData.DramaData[mDramaID].Restrictions[RestrictionsNum].RestrictionsValue_1;
        return ret;
    }

    public static bool Check_Element(ushort mDramaID, ushort WarriorID, int RestrictionsNum = 0) {
        // An empty slot (ID 0) passes, and an unknown warrior fails. A known warrior passes when
        // its element is in the mask; a mask of 0 yields an empty list and fails.
        if (WarriorID == 0) return true;
        if (!GData.WarriorData.ContainsKey(WarriorID)) return false;
        bool ret = false;
        TWarriorData rWarrior = GData.WarriorData[WarriorID];
        ushort TargetValue = GData.DramaData[mDramaID].Restrictions[RestrictionsNum].RestrictionsValue_1;
        List<EElement> rKindList = GFunction.Restrictions_ElementList(TargetValue);
        for (int i = 0; i < rKindList.Count; i++) {
            ret = rWarrior.Element == rKindList[i];
            if (ret) break;
        }
        return ret;
    }

    public static bool Check_Career(ushort mDramaID, ushort WarriorID, int RestrictionsNum = 0) {
        // There is no ID-0 shortcut here, so 0 is treated like any other ID and fails unless
        // WarriorData has that key. A mask of 0 also fails.
        if (!GData.WarriorData.ContainsKey(WarriorID)) return false;
        bool ret = false;
        TWarriorData rWarrior = GData.WarriorData[WarriorID];
        ushort TargetValue = GData.DramaData[mDramaID].Restrictions[RestrictionsNum].RestrictionsValue_1;
        List<ECareer> rKindList = GFunction.Restrictions_CareerList(TargetValue);
        for (int i = 0; i < rKindList.Count; i++) {
            ret = rWarrior.Career == rKindList[i];
            if (ret) break;
        }
        return ret;
    }

    /// <summary>
    /// Element mask bits are 16 Earth, 8 Fire, 4 Water, 2 Wood and 1 Metal, taken largest first, so
    /// 9 gives Fire then Metal. Values of 32 and above repeat Earth.
    /// </summary>
    public static List<EElement> Restrictions_ElementList(ushort value) {
        List<EElement> ret = new List<EElement>();
        ret.Clear();
        ushort registry = value;
        while (registry != 0) {
            if (registry >= 16) {
                registry -= 16;
                ret.Add(EElement.Earth);
            } else if (registry >= 8) {
                registry -= 8;
                ret.Add(EElement.Fire);
            } else if (registry >= 4) {
                registry -= 4;
                ret.Add(EElement.Water);
            } else if (registry >= 2) {
                registry -= 2;
                ret.Add(EElement.Wood);
            } else if (registry >= 1) {
                registry--;
                ret.Add(EElement.Metal);
            }
        }
        return ret;
    }

    /// <summary>
    /// Career mask bits stop at 8 (Healer) and have no Heart bit, so 16 is read as two Healer
    /// entries. 6 gives Defender then Witcher.
    /// </summary>
    public static List<ECareer> Restrictions_CareerList(ushort value) {
        List<ECareer> ret = new List<ECareer>();
        ret.Clear();
        ushort registry = value;
        while (registry != 0) {
            if (registry >= 8) {
                registry -= 8;
                ret.Add(ECareer.Healer);
            } else if (registry >= 4) {
                registry -= 4;
                ret.Add(ECareer.Defender);
            } else if (registry >= 2) {
                registry -= 2;
                ret.Add(ECareer.Witcher);
            } else if (registry >= 1) {
                registry--;
                ret.Add(ECareer.Fighter);
            }
        }
        return ret;
    }
    #endregion

    #region 戰門相關
    /// <summary>
    /// 取得尅制的組合
    /// </summary>
    public static bool Check_Element_Buster(EElement elementA, EElement elementB) {
        // Each element beats exactly one other around the cycle Fire > Metal > Wood > Earth >
        // Water > Fire. None and any unlisted value beat nothing.
        switch (elementA) {
            case EElement.Fire:
                return elementB == EElement.Metal;
            case EElement.Metal:
                return elementB == EElement.Wood;
            case EElement.Wood:
                return elementB == EElement.Earth;
            case EElement.Earth:
                return elementB == EElement.Water;
            case EElement.Water:
                return elementB == EElement.Fire;
            default:
                return false;
        }
    }

    /// <summary>
    /// 檢查武將順序用索引是否正常
    /// </summary>
    public static bool Check_Battle_WarriorIndex(int index) {
        // Five battle slots, indices 0..4.
        return index >= 0 && index < 5;
    }

    /// <summary>
    /// 戰鬥武將可視化屬性的增加效果箭頭
    /// </summary>
    public static string Get_BonusArrow_Sprite(EBonusArrow bonusArrow) {
        switch (bonusArrow) {
            case EBonusArrow.Up: return "Battlefield_BelowLight02";
            case EBonusArrow.Down: return "Battlefield_BelowLight03";
            case EBonusArrow.Right: return "Battlefield_BelowLight04";
            default: return string.Empty;
        }
    }
    #endregion

    #region 戰鬥數值
    /// <summary>
    /// 計算戰鬥中造成的傷害
    /// </summary>
    /// <param name="user">使用者</param>
    /// <param name="target">施放對象</param>
    /// <param name="kind">傷害原始</param>
    /// <param name="value">技能或狀態的編號</param>
    /// <param name="critical">是否暴擊</param>
    /// <returns>傷害值</returns>
    public static uint Get_Battle_HurtValue(BattleWarriorController user, BattleWarriorController target, EHurtSource kind, ushort value, ref bool critical) {
        // critical is reset first, so every early return, including the skill and status results,
        // reports no critical. Only the normal attack path can set it.
        critical = false;
        switch (kind) {
            case EHurtSource.Skill: { // 技能傷害值
                if (!GData.SkillData.ContainsKey(value)) return 0;

                // 計算閃避
                if (UnityEngine.Random.Range(0, 1000) < target.DodgeRateAdd) {
                    target.Dodge();
                    return 0;
                }
                switch (GData.SkillData[value].HurtKind) {
                    case ESkillHurt.CurrentHP: { // 目標現在 HP 百分比
                            uint rawHP = target.HP;
                            // Percentage damage uses per-mille formula values: 2000 current HP
                            // with a formula value of 250 deals 500. The minimum of 1 passed to
                            // RoundToUInt means any hit that lands deals at least 1.
                            return RoundToUInt(rawHP * GFunction.Get_Formula_Value(GData.SkillData[value].HurtValue, user) * 0.001f, 1);
                        }
                    case ESkillHurt.MaxHP: { // 目標最大 HP 百分比
                            uint rawMaxHP = target.MaxHP;
                            return RoundToUInt(rawMaxHP * GFunction.Get_Formula_Value(GData.SkillData[value].HurtValue, user) * 0.001f, 1);
                        }
                    case ESkillHurt.ValueHP: //直接降 HP
                    case ESkillHurt.ValueFP: { //直接降 FP
                            // Flat HP or FP loss uses the formula value as is; element, defense
                            // rate and defense play no part.
                            return RoundToUInt(GFunction.Get_Formula_Value(GData.SkillData[value].HurtValue, user), 1);
                        }
                    default: {
                            // Standard skill damage is the formula value times HurtRate per mille,
                            // times the element factor, times target.DefenseRateAdd, minus defense
                            // floored at 0. The element factor applies only against
                            // computer-controlled targets; other targets count as no element,
                            // factor 1. Formula 1000, HurtRate 1500, advantage 1.5, rate 1 and
                            // defense 250 give 1000 * 1.5 * 1.5 - 250 = 2000.
                            float hurt = GFunction.Get_Formula_Value(GData.SkillData[value].HurtValue, user) * GData.SkillData[value].HurtRate * 0.001f;
                            int defense = Mathf.Max((int)target.Defense + target.DefenseAdd, 0);
                            return RoundToUInt(hurt * GFunction.Get_Battle_ElementAdd(GData.SkillData[value].HurtElement, target.Kind == EController.Computer ? target.Element : EElement.None) * target.DefenseRateAdd - defense, 1);
                        }
                }
            }
            // Status damage skips the dodge roll. Its standard case applies the element factor and
            // HurtRate but neither the defense rate nor defense.
            case EHurtSource.Status: { // 狀態值傷害值
                if (!GData.StatusValueData.ContainsKey(value)) return 0;

                switch (GData.StatusValueData[value].HurtKind) {
                    case ESkillHurt.CurrentHP: { // 目標現在 HP 百分比
                            uint rawHP = target.HP;
                            return RoundToUInt(rawHP * GFunction.Get_Formula_Value(GData.StatusValueData[value].HurtValue, user) * 0.001f, 1);
                        }
                    case ESkillHurt.MaxHP: { // 目標最大 HP 百分比
                            uint rawMaxHP = target.MaxHP;
                            return RoundToUInt(rawMaxHP * GFunction.Get_Formula_Value(GData.StatusValueData[value].HurtValue, user) * 0.001f, 1);
                        }
                    case ESkillHurt.ValueHP: //直接降 HP
                    case ESkillHurt.ValueFP: { //直接降 FP
                            return RoundToUInt(GFunction.Get_Formula_Value(GData.StatusValueData[value].HurtValue, user), 1);
                        }
                    default: {
                            return RoundToUInt(GFunction.Get_Formula_Value(GData.StatusValueData[value].HurtValue, user) * GFunction.Get_Battle_ElementAdd(GData.StatusValueData[value].HurtElement, target.Kind == EController.Computer ? target.Element : EElement.None) * GData.StatusValueData[value].HurtRate * 0.001f, 1);
                        }
                }
            }
            default: // 一般攻擊
                // Normal attacks start from the attacker's power with the flat bonus and then the
                // rate: (500 + 50) * 1.2 = 660.
                float power = (user.Power + user.PowerAdd) * user.PowerRateAdd;

                //取得命中
                if (UnityEngine.Random.Range(0, 1000) < target.DodgeRateAdd) {
                    target.Dodge();
                    return 0;
                }

                // 取得暴擊
                float criticalAdd = (UnityEngine.Random.Range(0, 1000) < user.CriticalRateAdd) ? 4f : 1f;
                // critical reports the roll made just above. The 4x multiplier is applied in the
                // last line after defense is subtracted, so it scales the net damage.
                critical = (criticalAdd != 1);
                // 取得多攻骰子時攻擊的強化幅度
                float combo = (value > 1) ? 1f + GFunction.Get_Battle_ComboAdd(value) * user.ComboHurtRateAdd : 1f;

                // 最後結果，並減掉目標的防禦力
                int defenseY = Mathf.Max((int)target.Defense + target.DefenseAdd, 0);
                // value is passed as the combo count, so combo = 1 + Get_Battle_ComboAdd(value) *
                // ComboHurtRateAdd, and 3 with rate 1 gives 1.8. Power 500 at combo 3, no element
                // edge, rate 1 and defense 100 gives 500 * 1.8 - 100 = 800, or 3200 on a critical.
                // The result is floored at 1.
                return RoundToUInt((power * combo * GFunction.Get_Battle_ElementAdd(user.Element, target.Kind == EController.Computer ? target.Element : EElement.None) * target.DefenseRateAdd - defenseY) * criticalAdd, 1);
        }
    }
    /// <summary>
    /// 計算戰鬥中恢復的生命值
    /// </summary>
    /// <param name="user">使用者</param>
    /// <param name="target">施放對象</param>
    /// <param name="kind">恢復原始</param>
    /// <param name="value">技能或狀態的編號</param>
    /// <returns>生命值</returns>
    public static uint Get_Battle_CureValue(BattleWarriorController user, BattleWarriorController target, EHurtSource kind, ushort value) {
        // Healing follows the damage paths with no dodge, defense, element or critical, and its
        // rounding floor is 0 rather than 1.
        switch (kind) {
            case EHurtSource.Skill: { // 技能傷害值
                if (!GData.SkillData.ContainsKey(value)) return 0;
                switch (GData.SkillData[value].HurtKind) {
                    case ESkillHurt.CurrentHP: { // 目標現在 HP 百分比
                            uint rawHP = target.HP;
                            return RoundToUInt(rawHP * GFunction.Get_Formula_Value(GData.SkillData[value].HurtValue, user) * 0.001f);
                        }
                    case ESkillHurt.MaxHP: { // 目標最大 HP 百分比
                            uint rawMaxHP = target.MaxHP;
                            return RoundToUInt(rawMaxHP * GFunction.Get_Formula_Value(GData.SkillData[value].HurtValue, user) * 0.001f);
                        }
                    default:
                        return RoundToUInt(GFunction.Get_Formula_Value(GData.SkillData[value].HurtValue, user) * GData.SkillData[value].HurtRate * 0.001f);
                }
            }
            case EHurtSource.Status: { // 狀態值傷害值
                if (!GData.StatusValueData.ContainsKey(value)) return 0;
                switch (GData.StatusValueData[value].HurtKind) {
                    case ESkillHurt.CurrentHP: { // 目標現在 HP 百分比
                            uint rawHP = target.HP;
                            return RoundToUInt(rawHP * GFunction.Get_Formula_Value(GData.StatusValueData[value].HurtValue, user) * 0.001f);
                        }
                    case ESkillHurt.MaxHP: { // 目標最大 HP 百分比
                            uint rawMaxHP = target.MaxHP;
                            return RoundToUInt(rawMaxHP * GFunction.Get_Formula_Value(GData.StatusValueData[value].HurtValue, user) * 0.001f);
                        }
                    default:
                        return RoundToUInt(GFunction.Get_Formula_Value(GData.StatusValueData[value].HurtValue, user) * GData.StatusValueData[value].HurtRate * 0.001f);
                }
            }
            default: { // 一般恢復
                    Debug.Log(user.Restore_Total + "_" + user.RestoreAdd_Total + "_" + user.RestoreRateAdd_Total + "_" + user.ComboCureRateAdd_Total);
                    // Normal healing uses the _Total restore properties, unlike the -2 formula
                    // operand, which reads Restore, RestoreAdd and RestoreRateAdd. A restore of
                    // 300 with rate 1 at combo 4 and combo rate 1 gives 300 * 2.2 = 660.
                    float cure = (user.Restore_Total + user.RestoreAdd_Total) * user.RestoreRateAdd_Total;

                    // 取得多攻骰子時攻擊的強化幅度
                    float combo = (value > 1) ? 1f + GFunction.Get_Battle_ComboAdd(value) * user.ComboCureRateAdd_Total : 1f;

                    // 最後結果
                    return RoundToUInt(cure * combo);
                }
        }
    }

    // 屬性尅制計算
    public static float Get_Battle_ElementAdd(EElement elementA, EElement elementB, bool forShow = false) {
        // In battle the attacker's factor is 1.5 with advantage and 0.5 at a disadvantage; forShow
        // gives the milder 1.2 and 0.75. If neither side beats the other, including None, the
        // factor is 1.
        if (GFunction.Check_Element_Buster(elementA, elementB)) {
            return forShow ? 1.2f : 1.5f;
        } else if (GFunction.Check_Element_Buster(elementB, elementA)) {
            return forShow ? 0.75f : 0.5f;
        }
        return 1f;
    }

    // 取得多攻骰子時攻擊的強化幅度
    public static float Get_Battle_ComboAdd(int combo) {
        // Each combo step above 1 adds 0.4, up to 4.4 at 12. A combo of 1, and anything outside
        // 2..12, adds nothing, so a combo of 13 multiplies by 1.
        switch (combo) {
            case 2: return 0.4f;
            case 3: return 0.8f;
            case 4: return 1.2f;
            case 5: return 1.6f;
            case 6: return 2f;
            case 7: return 2.4f;
            case 8: return 2.8f;
            case 9: return 3.2f;
            case 10: return 3.6f;
            case 11: return 4f;
            case 12: return 4.4f;
            default: return 0f;
        }
    }

    // 取得公式數值
    public static uint Get_Formula_Value(ushort formulaID, BattleWarriorController user) {
        // A formula is evaluated strictly left to right with no operator precedence, starting from
        // 0 plus Operand_0. Power 500 (operand -1), times 150, then divided by 100 gives 750. The
        // result is rounded and clamped at 0, and an unknown formula ID gives 0.
        if (!GData.FormulaData.ContainsKey(formulaID)) return 0; // 不存在公式資料
        TFormulaData rFormula = GData.FormulaData[formulaID];
        float ret = 0;
        ret = GFunction.Colculate_Formula(ret, EOperator.Plus, rFormula.Operand_0, user);
        ret = GFunction.Colculate_Formula(ret, rFormula.Operator_1, rFormula.Operand_1, user);
        ret = GFunction.Colculate_Formula(ret, rFormula.Operator_2, rFormula.Operand_2, user);
        ret = GFunction.Colculate_Formula(ret, rFormula.Operator_3, rFormula.Operand_3, user);
        ret = GFunction.Colculate_Formula(ret, rFormula.Operator_4, rFormula.Operand_4, user);
        return RoundToUInt(ret);
    }

    // 計算公式
    private static float Colculate_Formula(float operand, EOperator colculateOperator, int colculateOperand, BattleWarriorController user = null) {
        // The negative operands listed below name live battle values. Any other operand, including
        // an unlisted negative number, is used as a literal.
        float opd = 0;
        
        // 數字是小於0，轉換成變數
        switch (colculateOperand) {
            case -1: // 攻擊力
                // -1, -2 and -6 apply the user's flat bonus and then its rate; a null user reads
                // 0.
                opd = (user != null) ? (user.Power + user.PowerAdd) * user.PowerRateAdd : 0;
                break;
            case -2: // 恢復力
                opd = (user != null) ? (user.Restore + user.RestoreAdd) * user.RestoreRateAdd : 0;
                break;
            case -3: // 最大 HP
                if (user != null) {
                    switch (user.Kind) {
                        // HP for Player and OtherPlayer users comes from the shared battle pools,
                        // not from the individual controller. Computer units use their own values.
                        case EController.Player:      opd = StageMgr.Inst.Battle.PlayerMaxHP; break;
                        case EController.OtherPlayer: opd = StageMgr.Inst.Battle.OtherPlayerMaxHP; break;
                        default:                      opd = user.MaxHP; break;
                    }
                } else opd = 0;
                break;
            case -4: // 現在 HP
                if (user != null) {
                    switch (user.Kind) {
                        case EController.Player: opd = StageMgr.Inst.Battle.PlayerHP; break;
                        case EController.OtherPlayer: opd = StageMgr.Inst.Battle.OtherPlayerHP; break;
                        default: opd = user.HP; break;
                    }
                } else opd = 0;
                break;
            case -5: // 現在 FP
                if (user != null) {
                    switch (user.Kind) {
                        // FP exists only for the two player sides; computer users contribute 0.
                        case EController.Player: opd = StageMgr.Inst.FP; break;
                        case EController.OtherPlayer: opd = StageMgr.Inst.OtherPlayerFP; break;
                        default: opd = 0; break;
                    }
                } else opd = 0;
                break;
            case -6: // 防禦
                opd = (user != null) ? (user.Defense + user.DefenseAdd) * user.DefenseRateAdd : 0;
                break;
            case -7: // 最快 COMBO 連擊數
                // -7 does not use user and reads the round's highest combo from the battle state.
                opd = StageMgr.Inst.Battle.RoundMaxComboCareer;
                break;
            case -8: // 出生時最大 HP
                opd = (float)user.FightAttribute.MaxHP;
                break;
            case -20: // 計算我方戰鬥武將中戰士的隻數
                if (user != null) {
                    // These counts cover the user's own side. A Player user sees FriendlyWarriors,
                    // every other kind sees EnemyWarriors, and only Available warriors are
                    // counted. The -2x cases count careers and the -4x cases count elements.
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Career == ECareer.Fighter) { opd++; }
                    }
                } else opd = 0;
                break;
            case -21: // 計算我方戰鬥武將中方士的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Career == ECareer.Witcher) { opd++; }
                    }
                } else opd = 0;
                break;
            case -22: // 計算我方戰鬥武將中勇士的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Career == ECareer.Defender) { opd++; }
                    }
                } else opd = 0;
                break;
            case -23: // 計算我方戰鬥武將中醫師的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Career == ECareer.Healer) { opd++; }
                    }
                } else opd = 0;
                break;
            case -30: // 計算敵方戰鬥武將中戰士的隻數
                if (user != null) {
                    // The -3x and -5x cases count the opposing side by reversing the same Player
                    // test.
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Career == ECareer.Fighter) { opd++; }
                    }
                } else opd = 0;
                break;
            case -31: // 計算敵方戰鬥武將中方士的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Career == ECareer.Witcher) { opd++; }
                    }
                } else opd = 0;
                break;
            case -32: // 計算敵方戰鬥武將中勇士的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Career == ECareer.Defender) { opd++; }
                    }
                } else opd = 0;
                break;
            case -33: // 計算敵方戰鬥武將中醫師的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Career == ECareer.Healer) { opd++; }
                    }
                } else opd = 0;
                break;
            case -40: // 計算我方戰鬥武將中金剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Metal) { opd++; }
                    }
                } else opd = 0;
                break;
            case -41: // 計算我方戰鬥武將中木剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Wood) { opd++; }
                    }
                } else opd = 0;
                break;
            case -42: // 計算我方戰鬥武將中水剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Water) { opd++; }
                    }
                } else opd = 0;
                break;
            case -43: // 計算我方戰鬥武將中火剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Fire) { opd++; }
                    }
                } else opd = 0;
                break;
            case -44: // 計算我方戰鬥武將中土剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.FriendlyWarriors : StageMgr.Inst.Battle.EnemyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Earth) { opd++; }
                    }
                } else opd = 0;
                break;
            case -50: // 計算敵方戰鬥武將中金剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Metal) { opd++; }
                    }
                } else opd = 0;
                break;
            case -51: // 計算敵方戰鬥武將中木剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Wood) { opd++; }
                    }
                } else opd = 0;
                break;
            case -52: // 計算敵方戰鬥武將中水剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Water) { opd++; }
                    }
                } else opd = 0;
                break;
            case -53: // 計算敵方戰鬥武將中火剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Fire) { opd++; }
                    }
                } else opd = 0;
                break;
            case -54: // 計算敵方戰鬥武將中土剋的隻數
                if (user != null) {
                    BattleWarriorController[] checkWarriors = (user.Kind == EController.Player) ? StageMgr.Inst.Battle.EnemyWarriors : StageMgr.Inst.Battle.FriendlyWarriors;
                    for (int i = 0; i < checkWarriors.Length; i++) {
                        if (checkWarriors[i].Available && checkWarriors[i].Element == EElement.Earth) { opd++; }
                    }
                } else opd = 0;
                break;
            default: // 純數字
                opd = colculateOperand;
                break;
        }


        // 根據不同的運算符號計算數字部分
        switch (colculateOperator) {
            case EOperator.Plus:
                return operand + opd;
            case EOperator.Minus:
                return operand - opd;
            case EOperator.Multiply:
                return operand * opd;
            case EOperator.Divide:
                // Division by zero returns 0 for the whole running value, not the unchanged left
                // side. An operator outside the four leaves the value unchanged, so such a slot
                // has no effect.
                return (opd != 0) ? operand / opd : 0;
            default: // 異常
                return operand;
        }

    }


    #endregion

    #region 角色物件
    /// <summary>
    /// 攻擊者特效編號
    /// </summary>
    public static ushort Get_Attack_EffectID(ECareer career = default(ECareer), ushort skillID = 0) {
        // Only an existing skill supplies an effect ID; otherwise the result is 0 for any career.
        if (GData.SkillData.ContainsKey(skillID)) return GData.SkillData[skillID].SpellEffect;
        return 0;
    }

    /// <summary>
    /// 攻擊者聲音編號
    /// </summary>
    public static ushort Get_Attack_AudioID(ECareer career = default(ECareer), ushort skillID = 0) {
        // Any existing skill suppresses the attack voice (0). Plain attacks get a sound chosen by
        // career.
        if (GData.SkillData.ContainsKey(skillID)) return 0;
        switch (career) {
            case ECareer.Fighter: return 30;
            case ECareer.Witcher: return 32;
            case ECareer.Defender: return 31;
            case ECareer.Healer: return 33;
            default: return 0;
        }
    }

    /// <summary>
    /// 受害者聲音編號
    /// </summary>
    public static ushort Get_Hurt_AudioID(ECareer career = default(ECareer)) {
        switch (career) {
            case ECareer.Fighter: return 34;
            case ECareer.Witcher: return 36;
            case ECareer.Defender: return 35;
            case ECareer.Healer: return 37;
            default: return 0;
        }
    }

    /// <summary>
    /// 受害者特效編號
    /// </summary>
    public static ushort Get_Hurt_EffectID(ECareer career = default(ECareer), ushort skillID = 0) {
        // An existing skill's HurtEffect takes priority over the career default.
        if (GData.SkillData.ContainsKey(skillID)) return GData.SkillData[skillID].HurtEffect;
        switch (career) {
            case ECareer.Fighter: return 501;
            case ECareer.Witcher: return 502;
            case ECareer.Defender: return 503;
            case ECareer.Healer: return 504;
            default: return 0;
        }
    }
    #endregion

    #region 能力字串
    /// <summary>
    /// Add and Dec variants of a stat share one label, so the sign of a change has to be shown
    /// separately.
    /// </summary>
    public static string Get_Attribute_String(EAttribute kind) {
        switch (kind) {
            case EAttribute.Add_MaxHP:
            case EAttribute.Add_MaxHP_Rate:
            case EAttribute.Dec_MaxHP:
            case EAttribute.Dec_MaxHP_Rate:
                return GString.Inst[60025];
            case EAttribute.Add_Power:
            case EAttribute.Add_Power_Rate:
            case EAttribute.Dec_Power:
            case EAttribute.Dec_Power_Rate:
                return GString.Inst[60026];
            case EAttribute.Add_Restore:
            case EAttribute.Add_Restore_Rate:
            case EAttribute.Dec_Restore:
            case EAttribute.Dec_Restore_Rate:
                return GString.Inst[60027];
            case EAttribute.Add_Defense:
            case EAttribute.Add_Defense_Rate:
            case EAttribute.Dec_Defense:
            case EAttribute.Dec_Defense_Rate:
                return GString.Inst[60208];
            case EAttribute.Add_ComboHurt_Rate:
            case EAttribute.Dec_ComboHurt_Rate:
                return GString.Inst[60209];
            case EAttribute.Add_ComboCure_Rate:
            case EAttribute.Dec_ComboCure_Rate:
                return GString.Inst[60210];
            case EAttribute.Add_FastAttack_Rate:
            case EAttribute.Dec_FastAttack_Rate:
                return GString.Inst[60211];
            case EAttribute.Add_DoubleAttack_Rate:
            case EAttribute.Dec_DoubleAttack_Rate:
                return GString.Inst[60212];
            case EAttribute.Add_Critical_Rate:
            case EAttribute.Dec_Critical_Rate:
                return GString.Inst[60213];
            case EAttribute.Add_Dodge_Rate:
            case EAttribute.Dec_Dodge_Rate:
                return GString.Inst[60214];
            case EAttribute.Add_CostDownFP:
            case EAttribute.Dec_CostDownFP:
                return GString.Inst[60215];
            default:
                return string.Empty;
        }
    }
    #endregion

    #region 好友排序
    public static void Sort_Friend_Info(ref List<TPlayerInfo> list, EWarriorBagSort sortKind) {
        // Sorts in place. Level, power, HP and restore go highest first; career, element and star
        // go lowest first. List.Sort is not stable, so ties may change order. Kinds without a case
        // leave the list as it was.
        switch (sortKind) {
            case EWarriorBagSort.Lv      : list.Sort(Sort_Friend_Lv);      break;
            case EWarriorBagSort.Career  : list.Sort(Sort_Friend_Career);  break;
            case EWarriorBagSort.Element : list.Sort(Sort_Friend_Element); break;
            case EWarriorBagSort.Star    : list.Sort(Sort_Friend_Star);    break;
            case EWarriorBagSort.Power   : list.Sort(Sort_Friend_Power);   break;
            case EWarriorBagSort.Hp      : list.Sort(Sort_Friend_Hp);      break;
            case EWarriorBagSort.Restore : list.Sort(Sort_Friend_Restore); break;
        }
    }

    public static void Sort_Friend_PlayerInfo(ref List<TPlayerInfo> list, FriendSort sortKind) {
        switch (sortKind) {
            case FriendSort.PlayerLv  : list.Sort(Sort_Friend_PlaerLv);   break;
            case FriendSort.LoginTime : list.Sort(Sort_Friend_LoginTime); break;
        }
    }

    private static int Sort_Friend_Lv(TPlayerInfo a, TPlayerInfo b) {
        // Each comparison rebuilds both leaders' base fight attributes without bonuses. The order
        // therefore reflects table stats only, and every comparison repeats the table lookups.
        TWarriorFightAttribute ra = Get_Warrior_FightAttr(a.LeaderData);
        TWarriorFightAttribute rb = Get_Warrior_FightAttr(b.LeaderData);
        if (ra.Lv > rb.Lv) return -1;
        else if (ra.Lv < rb.Lv) return 1;
        else return 0;
    }
    private static int Sort_Friend_Career(TPlayerInfo a, TPlayerInfo b) {
        TWarriorFightAttribute ra = Get_Warrior_FightAttr(a.LeaderData);
        TWarriorFightAttribute rb = Get_Warrior_FightAttr(b.LeaderData);
        if ((int)ra.Career > (int)rb.Career) return 1;
        else if ((int)ra.Career < (int)rb.Career) return -1;
        else return 0;
    }
    private static int Sort_Friend_Element(TPlayerInfo a, TPlayerInfo b) {
        TWarriorFightAttribute ra = Get_Warrior_FightAttr(a.LeaderData);
        TWarriorFightAttribute rb = Get_Warrior_FightAttr(b.LeaderData);
        if ((int)ra.Element > (int)rb.Element) return 1;
        else if ((int)ra.Element < (int)rb.Element) return -1;
        else return 0;
    }
    private static int Sort_Friend_Star(TPlayerInfo a, TPlayerInfo b) {
        // Star is read from the warrior table directly. An unknown leader compares using a
        // default-built record.
        TWarriorData ra = GData.WarriorData.ContainsKey(a.LeaderData.ID) ? GData.WarriorData[a.LeaderData.ID] : new TWarriorData(true);
        TWarriorData rb = GData.WarriorData.ContainsKey(b.LeaderData.ID) ? GData.WarriorData[b.LeaderData.ID] : new TWarriorData(true);
        if (ra.Star > rb.Star) return 1;
        else if (ra.Star < rb.Star) return -1;
        else return 0;
    }
    private static int Sort_Friend_Power(TPlayerInfo a, TPlayerInfo b) {
        TWarriorFightAttribute ra = Get_Warrior_FightAttr(a.LeaderData);
        TWarriorFightAttribute rb = Get_Warrior_FightAttr(b.LeaderData);
        if (ra.Power > rb.Power) return -1;
        else if (ra.Power < rb.Power) return 1;
        else return 0;
    }
    private static int Sort_Friend_Hp(TPlayerInfo a, TPlayerInfo b) {
        TWarriorFightAttribute ra = Get_Warrior_FightAttr(a.LeaderData);
        TWarriorFightAttribute rb = Get_Warrior_FightAttr(b.LeaderData);
        if (ra.MaxHP > rb.MaxHP) return -1;
        else if (ra.MaxHP < rb.MaxHP) return 1;
        else return 0;
    }
    private static int Sort_Friend_Restore(TPlayerInfo a, TPlayerInfo b) {
        TWarriorFightAttribute ra = Get_Warrior_FightAttr(a.LeaderData);
        TWarriorFightAttribute rb = Get_Warrior_FightAttr(b.LeaderData);
        if (ra.Restore > rb.Restore) return -1;
        else if (ra.Restore < rb.Restore) return 1;
        else return 0;
    }
    private static int Sort_Friend_LoginTime(TPlayerInfo a, TPlayerInfo b) {
        // Most recent login first, then the player-level comparer below puts the highest level
        // first.
        if (a.LoginTime > b.LoginTime) return -1;
        else if (a.LoginTime < b.LoginTime) return 1;
        else return 0;
    }
    private static int Sort_Friend_PlaerLv(TPlayerInfo a, TPlayerInfo b) {
        if (a.Level > b.Level) return -1;
        else if (a.Level < b.Level) return 1;
        else return 0;
    }
    #endregion

    #region PVP的資料取得
    public static TPvPSeasonData Get_PvP_NowSeasonData(DateTime time) {
        // Expects PvPSeasonData to enumerate seasons in ascending start date. It keeps the last
        // season whose start is on or before the date and stops at the first one that starts
        // later. A date before every season returns the default record.
        int year = time.Year;
        int month = time.Month;
        int day = time.Day;
        TPvPSeasonData ret = new TPvPSeasonData(true);

        foreach (ushort key in GData.PvPSeasonData.Keys) {
            if (year < GData.PvPSeasonData[key].StartYear) {
                // 年份小於現在年
                break;
            } else if (year > GData.PvPSeasonData[key].StartYear) {
                ret = GData.PvPSeasonData[key];
            } else {
                if (month < GData.PvPSeasonData[key].StartMonth) {
                    // 月份小於現在月
                    break;
                } else if (month > GData.PvPSeasonData[key].StartMonth) {
                    ret = GData.PvPSeasonData[key];
                } else {
                    if (day < GData.PvPSeasonData[key].StartDay) {
                        // 天數小於現在天
                        break;
                    } else {
                        ret = GData.PvPSeasonData[key];
                    }
                }
            }
        }
        return ret;
    }

    public static TPvPSeasonData Get_PvP_NextSeasonData(DateTime time) {
        int year = time.Year;
        int month = time.Month;
        int day = time.Day;
        TPvPSeasonData ret = new TPvPSeasonData(true);

        // Returns the first season starting strictly after the date, under the same ordering. A
        // season starting today counts as current, not next, and with no later season the default
        // record returns.
        foreach (ushort key in GData.PvPSeasonData.Keys) {
            if (year < GData.PvPSeasonData[key].StartYear) {
                return GData.PvPSeasonData[key];
            } else if (year > GData.PvPSeasonData[key].StartYear) {
                continue;
            } else {
                if (month < GData.PvPSeasonData[key].StartMonth) {
                    // 月份小於現在月
                    return GData.PvPSeasonData[key];
                } else if (month > GData.PvPSeasonData[key].StartMonth) {
                    continue;
                } else {
                    if (day < GData.PvPSeasonData[key].StartDay) {
                        // 天數小於現在天
                        return GData.PvPSeasonData[key];
                    }
                }
            }
        }
        return ret;
    }

    public static TPvPSeasonAwardData Get_PvP_AwardData(DateTime time, ENation nation) {
        TPvPSeasonAwardData ret = new TPvPSeasonAwardData(true);
        // nation - 1 must fall in 0..2 to index NationAward; otherwise the default award returns.
        int n = (int)nation - 1;
        if (!Check_NationIndex(n)) return ret;
        int year = time.Year;
        int month = time.Month;
        int day = time.Day;
        ushort award = 0;

        foreach (ushort key in GData.PvPSeasonData.Keys) {
            if (year < GData.PvPSeasonData[key].StartYear) {
                // 年份小於現在年
                break;
            } else if (year > GData.PvPSeasonData[key].StartYear) {
                // award follows the same current-season walk as Get_PvP_NowSeasonData. With no
                // current season it stays 0, and the default award returns unless the award table
                // has key 0.
                award = GData.PvPSeasonData[key].NationAward[n];
            } else {
                if (month < GData.PvPSeasonData[key].StartMonth) {
                    // 月份小於現在月
                    break;
                } else if (month > GData.PvPSeasonData[key].StartMonth) {
                    award = GData.PvPSeasonData[key].NationAward[n];
                } else {
                    if (day < GData.PvPSeasonData[key].StartDay) {
                        // 天數小於現在天
                        break;
                    } else {
                        award = GData.PvPSeasonData[key].NationAward[n];
                    }
                }
            }
        }
        if (GData.PvPSeasonAwardData.ContainsKey(award)) {
            ret = GData.PvPSeasonAwardData[award];
        }
        return ret;
    }

    public static string Get_PvP_NationString(ENation nation) {
        switch (nation) {
            case ENation.Wei: return GString.Inst[60184];
            case ENation.Shu: return GString.Inst[60185];
            case ENation.Wu: return GString.Inst[60186];
            default: return string.Empty;
        }
    }

    public static string Get_PvP_NationAddString(ENation nation, byte level) {
        // Shows the bonus from the nation growth row for this level: the attribute label plus
        // Value divided by 10.
        if (!GData.PvPNationGrowData.ContainsKey(level)) return string.Empty;
        int n = (int)nation - 1;
        if (!Check_NationIndex(n)) return string.Empty;
        return string.Format(GString.Inst[60242], Get_Attribute_String(GData.PvPNationGrowData[level].NationGrow[n].Kind), (GData.PvPNationGrowData[level].NationGrow[n].Value / 10).ToString());
    }

    public static string Get_PvP_Rank_TitleString(ushort score) {
        byte RankLv = Get_PvP_Rank_Lv(score);
        return GData.PvPRankData.ContainsKey(RankLv) ? GString.Inst[GData.PvPRankData[RankLv].Title] : string.Empty;
    }

    public static byte Get_PvP_Rank_Lv(ushort score) {
        byte ret = 0;
        // Rank levels are walked in enumeration order, with score thresholds expected to ascend.
        // The result is the highest level reached before the first unreached threshold, or 0 if
        // the score is below the first.
        foreach (byte Lv in GData.PvPRankData.Keys) {
            if (score < GData.PvPRankData[Lv].Score) break;
            if (ret < Lv) ret = Lv;
        }
        return ret;
    }
    public static ushort Get_PvP_NowRankLvScore(ushort score) {
        ushort upScore = 0;
        foreach (byte Lv in GData.PvPRankData.Keys) {
            // Threshold of the rank already reached, or 0 below the first rank.
            if (score >= GData.PvPRankData[Lv].Score) {
                upScore = GData.PvPRankData[Lv].Score;
            } else {
                return upScore;
            }
        }
        return upScore;
    }
    public static ushort Get_PvP_NextRankLvScore(ushort score) {
        foreach (byte Lv in GData.PvPRankData.Keys) {
            // The first threshold still above the score; ushort.MaxValue means no higher rank
            // exists.
            if (score < GData.PvPRankData[Lv].Score) {
                return GData.PvPRankData[Lv].Score;
            }
        }
        return ushort.MaxValue;
    }

    public static byte Get_PvP_NationLv(uint exp) {
        byte ret = 1;
        // Returns the first level whose Exp is still above exp, so with {1: 100, 2: 300} an exp of
        // 150 gives 2. Past every threshold the last level is kept, and an empty table gives 1.
        // This differs from Get_Role_Lv, which returns the last threshold already reached.
        foreach (byte level in GData.PvPNationGrowData.Keys) {
            ret = level;
            if (exp < GData.PvPNationGrowData[level].Exp) return ret;
        }
        return ret;
    }
    public static uint Get_PvP_NowNationLvExp(uint exp) {
        // Exp of the highest nation level already reached, or 0 below the first.
        uint upExp = 0;
        foreach (byte level in GData.PvPNationGrowData.Keys) {
            if (exp >= GData.PvPNationGrowData[level].Exp) {
                upExp = GData.PvPNationGrowData[level].Exp;
            } else {
                return upExp;
            }
        }
        return upExp;
    }
    public static uint Get_PvP_NextNationLvExp(uint exp) {
        // uint.MaxValue once exp has passed every level.
        foreach (byte level in GData.PvPNationGrowData.Keys) {
            if (exp < GData.PvPNationGrowData[level].Exp) {
                return GData.PvPNationGrowData[level].Exp;
            }
        }
        return uint.MaxValue;
    }

    public static bool Check_NationIndex(int index) {
        // Three nations, indices 0..2 after subtracting 1 from the ENation value.
        return index >= 0 && index < 3;
    }
    #endregion

    #region 角色屬性
    public static long Get_DateTime_Tick(double time) {
        // Converts an OLE Automation date (days since 1899-12-30, with the fraction as time of
        // day) to ticks: 1.5 gives 1899-12-31 12:00. A tick is 100 ns, hence 10,000,000 per
        // second.
        return (long)(time * 24.0 * 60.0 * 60.0 * 10000000.0) + (new DateTime(1899, 12, 30)).Ticks;
    }

    /// <summary>
    /// 根據經驗回傳角色等級數值
    /// </summary>
    public static ushort Get_Role_Lv(uint exp) {
        // Last level whose required Exp is at or below exp, with keys expected to ascend. It
        // starts at 1, so an exp below the first row still gives level 1.
        ushort lv = 1;
        foreach (ushort key in GData.PlayerGrowData.Keys) {
            if (exp >= GData.PlayerGrowData[key].Exp) {
                lv = key;
            } else {
                return lv;
            }
        }
        return lv;
    }

    /// <summary>
    /// 根據等級回傳角色經驗數值
    /// </summary>
    public static uint Get_Role_Exp(ushort level) {
        return GData.PlayerGrowData.ContainsKey(level) ? GData.PlayerGrowData[level].Exp : 0;
    }

    /// <summary>
    /// 取得升一級的經驗
    /// </summary>
    public static uint Get_Role_NextExp(ushort level) {
        // Inc saturates, so level 65535 looks up its own row instead of wrapping to 0. A missing
        // next row returns 0.
        Inc(ref level);
        return GData.PlayerGrowData.ContainsKey(level) ? GData.PlayerGrowData[level].Exp : 0;
    }

    /// <summary>
    /// 取得角色初始能量
    /// </summary>
    public static ushort Get_Role_MaxEN(ushort level) {
        // Missing levels give 0 energy; Get_Role_MaxCost below follows the same rule for cost.
        return GData.PlayerGrowData.ContainsKey(level) ? GData.PlayerGrowData[level].Energy : (ushort)0;
    }

    /// <summary>
    /// 武將隊伍上限
    /// </summary>
    public static ushort Get_Role_MaxCost(ushort level) {
        return GData.PlayerGrowData.ContainsKey(level) ? GData.PlayerGrowData[level].Cost : (ushort)0;
    }

    /// <summary>
    /// 設定位元旗標，將位元陣列的第 #index 項，設定為 value
    /// </summary>
    public static void Set_ByteFlag(ref byte flag, int index, bool value) {
        // Wraps the byte in a one-element array so both overloads share the bit logic, then copies
        // the result back.
        byte[] t = new byte[1];
        t[0] = flag;
        GFunction.Set_ByteFlag(ref t, index, value);
        flag = t[0];
    }
    public static void Set_ByteFlag(ref byte[] flag, int index, bool value) {
        int length = flag.Length * 8;
        // Indices are 1-based: 1 is the lowest bit of byte 0, 8 its highest, and 9 the lowest bit
        // of byte 1. Index 0 or anything beyond Length * 8 does nothing.
        if (index <= 0 || index > length) return;

        // Index 10 gives byte 1, bit 1, which means mask 2 to set the bit or 253 to clear it.
        int byteIndex = Mathf.FloorToInt((index - 1) / 8);
        int bitIndex = (index - 1) % 8;
        if (value) {
            byte[] mark = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };
            flag[byteIndex] = (byte)(flag[byteIndex] | mark[bitIndex]);
        } else {
            byte[] mark = new byte[] { 254, 253, 251, 247, 239, 223, 191, 127 };
            flag[byteIndex] = (byte)(flag[byteIndex] & mark[bitIndex]);
        }
    }


    /// <summary>
    /// 判斷位元陣列的第 #index 項是否為 true
    /// </summary>
    public static bool Check_ByteFlag(byte flag, int index) {
        byte[] t = new byte[1];
        t[0] = flag;
        return GFunction.Check_ByteFlag(t, index);
    }
    public static bool Check_ByteFlag(byte[] flag, int index) {
        int length = flag.Length * 8;
        // Out-of-range indices read as false; otherwise the same 1-based layout as Set_ByteFlag
        // applies.
        if (index <= 0 || index > length) return false;

        byte[] mark = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };
        int byteIndex = Mathf.FloorToInt((index - 1) / 8);
        int bitIndex = (index - 1) % 8;
        return (flag[byteIndex] & mark[bitIndex]) == mark[bitIndex];
    }

    /// <summary>
    /// 檢查背包武將的格位索引
    /// </summary>
    public static bool Check_Role_WarriorIndex(int index) { return index >= 0 && index < 500; }

    /// <summary>
    /// 檢查部隊的格位索引
    /// </summary>
    public static bool Check_Role_DeployIndex(int index) { return index >= 0 && index < 5; }
    #endregion

    #region 商店

    public static bool CheckStoreIsInActive(ushort stoneNum) {
        // Reports whether a store entry's promotion is live. Once entries need the once-buy check
        // and LimitedTime entries only the date window; None, unknown types and missing entries
        // are never live.
        if (!GData.StoreData.ContainsKey(stoneNum))
            return false;
        switch ((EStoreAvtive)GData.StoreData[stoneNum].ActiveType) {
            case EStoreAvtive.None:
                return false;
            case EStoreAvtive.Once:
                if (!CheckOnceBuyIsInActive(stoneNum))
                    return false;
                return true;
            case EStoreAvtive.LimitedTime:
                if (!CheckStoreActiveIsInTime(stoneNum))
                    return false;
                return true;
            default:
                return false;
        }
        
    }
    public static bool CheckOnceBuyIsInActive(ushort stoneNum) {
        if (!GData.StoreData.ContainsKey(stoneNum))
            return false;
        // A Once entry stays live within its dates only while the role lacks the entry's forever
        // Flag.
        if (GData.StoreData[stoneNum].ActiveType != (byte)EStoreAvtive.Once)
            return false;
        if (!CheckStoreActiveIsInTime(stoneNum))
            return false;
        if (!GRole.Inst.ForeverFlag_Have(GData.StoreData[stoneNum].Flag))
            return true;
        return false;
    }
    public static bool CheckStoreActiveIsInTime(ushort stoneNum) {
        if (!GData.StoreData.ContainsKey(stoneNum))
            return false;
        // The window runs from midnight of the start day through 23:59:59 of the end day, both
        // inclusive. Impossible date fields make the DateTime constructor throw.
        DateTime startDateTime = new DateTime(GData.StoreData[stoneNum].StartYear, GData.StoreData[stoneNum].StartMonth, GData.StoreData[stoneNum].StartDay);
        DateTime OverDateTime = new DateTime(GData.StoreData[stoneNum].OverYear, GData.StoreData[stoneNum].OverMonth, GData.StoreData[stoneNum].OverDay, 23, 59, 59);
        if (startDateTime > TimeSys.Inst.Now)
            return false;
        if (OverDateTime < TimeSys.Inst.Now )
            return false;    
        return  true;
    }

    public static string GetStoreActiveSpriteName(ushort stoneNum) {
        // StoreData is indexed directly, so the entry must exist.
        switch ((EStoreAvtive)GData.StoreData[stoneNum].ActiveType) {
            case EStoreAvtive.None:
                return string.Empty;
            case EStoreAvtive.Once:
                return "Store_base_04";
            case EStoreAvtive.LimitedTime:
                return "Store_base_03";
            default:
                return string.Empty;

        }
    }
    public static string GetStoreMultipleNum(ushort stoneNum) {
        if (!GData.StoreData.ContainsKey(stoneNum))
            return "0";
        // Multiple is per mille, so 1500 is formatted as 1.5 into the entry's own text StrNo. An
        // unknown entry gives the literal 0.
        float Num = (float)GData.StoreData[stoneNum].Multiple / 1000.0f;
        return string.Format(GString.Inst[GData.StoreData[stoneNum].StrNo], Num);
    }

    public static bool CheckStoreMultipleHint(ushort stoneNum) {
        if (!GData.StoreData.ContainsKey(stoneNum))
            return false;
        // Any positive MultipleHint turns the hint on.
        if (GData.StoreData[stoneNum].MultipleHint > 0)
            return true;
        return false;
    }

    public static bool CheckTime(TPreferentialData aTPreferentialData) {
        // Refreshes the clock before comparing. The window is whole days, from 00:00:00 on the
        // start day through 23:59:59 on the end day.
        TimeSys.Inst.Update();
        DateTime startDateTime = new DateTime(aTPreferentialData.Start_Year, aTPreferentialData.Start_Month, aTPreferentialData.Start_Day, 0, 0, 0);
        DateTime OverDateTime = new DateTime(aTPreferentialData.End_Year, aTPreferentialData.End_Month, aTPreferentialData.End_Day, 23, 59, 59);
        if (startDateTime > TimeSys.Inst.Now)
            return false;
        if (OverDateTime < TimeSys.Inst.Now)
            return false;
        return true;
    }
    #endregion

    #region 壓縮解壓縮
    private static void CopyStream(Stream input, Stream output) {
        // Copies in 2048-byte chunks until Read returns 0, then flushes the output.
        byte[] buffer = new byte[2048];
        int len;
        while ((len = input.Read(buffer, 0, 2048)) > 0) {
            output.Write(buffer, 0, len);
        }
        output.Flush();
    }
    //1.大檔案用此壓縮
    public static void CompressFile(string inFile, string outFile) {
        FileStream outFileStream = new FileStream(outFile, FileMode.Create);
        // Compresses at zlib's best level. Errors during the copy are logged and not rethrown, so
        // the call returns normally either way.
        ZOutputStream outZStream = new ZOutputStream(outFileStream, zlibConst.Z_BEST_COMPRESSION); 
        FileStream inFileStream = new FileStream(inFile, FileMode.Open);
        try {
            CopyStream(inFileStream, outZStream);
        } catch (Exception ex) {
            Debug.LogException(ex);
        } finally {
            // The zlib stream closes before the file stream, so its remaining output goes into a
            // file that is still open.
            outZStream.Close();
            outFileStream.Close();
            inFileStream.Close();
        }
    }
    public static void SaveFile(string inFile, string outFile) {
        FileStream outFileStream = new FileStream(outFile, FileMode.Create);
        FileStream inFileStream = new FileStream(inFile, FileMode.Open);
        try {
            CopyStream(inFileStream, outFileStream);
        } catch (Exception ex) {
            Debug.LogException(ex);
        } finally {
            outFileStream.Close();
            inFileStream.Close();
        }
    }
    public static void DecompressFile(string inFile, string outFile) {
        FileStream outFileStream = new FileStream(outFile, FileMode.Create);
        // Built without a level, the zlib output stream inflates what is written to it, so copying
        // the compressed file through it writes the decompressed bytes.
        ZOutputStream outZStream = new ZOutputStream(outFileStream);
        FileStream inFileStream = new FileStream(inFile, FileMode.Open);
        try {
            CopyStream(inFileStream, outZStream);
        } catch (Exception ex) {
            Debug.LogException(ex);
        } finally {
            outZStream.Close();
            outFileStream.Close();
            inFileStream.Close();
        }
    }
    #endregion

    #region 文字
    private static string CheckText(string c) {
        // The letter n expands to the role's name, or to a red n when the name is empty.
        if (String.Equals(c, "n")) { // 人名
            string name = GRole.Inst.RoleData.Name;
            if (string.IsNullOrEmpty(name)) { return GColor.FormatColor(GColor.Red, c); }
            return name;
        }

        // Colour letters become a bracketed hex colour tag. l and e use custom colours given as
        // 0..255 channels and divided down to 0..1. Unknown letters return % plus the letter, so
        // the tag stays as written.
        Color color = GColor.Red;
        switch (c) {
            case "r":
                color = GColor.Red;
                break;
            case "y":
                color = GColor.Yellow;
                break;
            case "o":
                color = GColor.Orange;
                break;
            case "b":
                color = GColor.Blue;
                break;
            case "g":
                color = GColor.Green;
                break;
            case "p":
                color = GColor.Purple;
                break;
            case "w":
                color = GColor.White;
                break;
            case "d":
                color = GColor.Black;
                break;
            case "l":
                color = new Color(63, 215, 248, 255) / 255.0f;
                break;
            case "e":
                color = new Color(76, 251, 7, 255) / 255.0f;
                break;
            default:
                return "%" + c.ToString(); 
        }

        return string.Format("[{0}]", ColorUtil.ToHex(color));
    }
    public static string ParseString(string input) {
        string ret = input;
        // Matches come from the original input, and each one replaces every occurrence of its
        // %-letter pair in the result, so a repeated tag is expanded on its first match. A % at
        // the very end ends the scan. For example, %rHi becomes a colour tag followed by Hi.
        MatchCollection mcs = Regex.Matches(input, TAG_MATCH_PATTERN);
        for (int i = 0; i < mcs.Count; i++) {
            Match m = mcs[i];
            if (m.Index + 1 >= input.Length) break;
            string s = input[m.Index + 1].ToString();
            ret = ret.Replace(m.Value + input[m.Index + 1], CheckText(s));
        }

        return ret;
    }

    public static string ParseSkillExplain(string input, float power, float restore, float defense, uint hp) {
        string ret = input;
        // Replaces @A, @R, @D and @H with power, restore, defense and HP floored to whole numbers,
        // so @A with power 123.7 gives 123. Other @ pairs are replaced by themselves, and an @ at
        // the very end ends the scan.
        MatchCollection mcs = Regex.Matches(input, "@");
        for (int i = 0; i < mcs.Count; i++) {
            Match m = mcs[i];
            if (m.Index + 1 >= input.Length) break;
            string s = input[m.Index + 1].ToString();
            switch (s) {
                case "A": s = Mathf.FloorToInt(power).ToString(); break;
                case "R": s = Mathf.FloorToInt(restore).ToString(); break;
                case "D": s = Mathf.FloorToInt(defense).ToString(); break;
                case "H": s = Mathf.FloorToInt(hp).ToString(); break;
                default: s = m.Value + input[m.Index + 1]; break;
            }
            ret = ret.Replace(m.Value + input[m.Index + 1], s);
        }

        return ret;
    }
    #endregion

    #region 分享
    public static void Send_Line_Message(string text) {
        Application.OpenURL("http://line.me/R/msg/text/?/" + text);
    }
    #endregion

    #region 獎品
    /// <summary>
    /// 取得獎品特效
    /// </summary>
    public static string Get_Award_Effect(EAward kind, int value) {
        switch (kind) {
            case EAward.Warrior:
                // Warrior awards pick an effect by the warrior's star, 1..6. Unknown warriors and
                // other star values use the one-star effect.
                byte star = GData.WarriorData.ContainsKey((ushort)value) ? GData.WarriorData[(ushort)value].Star : (byte)0;
                switch (star) {
                    case 1: return "Effect_00047";
                    case 2: return "Effect_00026";
                    case 3: return "Effect_00048";
                    case 4: return "Effect_00049";
                    case 5: return "Effect_00050";
                    case 6: return "Effect_00051";
                    default: return "Effect_00047";
                }
            case EAward.Money: return "Effect_00015";
            case EAward.FightPoint: return "Effect_00017";
            // Positive health values use one effect; 0 and negative values use the other.
            case EAward.HealthPoint: return (value > 0) ? "Effect_00019" : "Effect_00020";
            case EAward.PvPTicket: return "Effect_00024";
            case EAward.Dice:
                // Dice values 0, 5, -5, 1 and -1 have their own effects. Other positive values
                // share the +1 effect and other negative values the -1 effect.
                switch (value) {
                    case 0: return "Effect_00021";
                    case 5: return "Effect_00061";
                    case -5: return "Effect_00062";
                    case 1: return "Effect_00093";
                    case -1: return "Effect_00094";
                    default: return (value < 0) ? "Effect_00094" : "Effect_00093";
                }
            case EAward.Enemy: return "Effect_00022";
            case EAward.FriendCoin: return "Effect_00025";
            case EAward.Cash: return "Effect_00090";
            default: return string.Empty;
        }
    }
    /// <summary>
    /// 取得獎品聲音
    /// </summary>
    public static ushort Get_Award_Sound(EAward kind) {
        switch (kind) {
            case EAward.Warrior: return 6;
            case EAward.Money: return 44;
            case EAward.FightPoint: return 0;
            case EAward.HealthPoint: return 0;
            case EAward.PvPTicket: return 45;
            case EAward.Dice: return 0;
            case EAward.Enemy: return 0;
            case EAward.FriendCoin: return 0;
            case EAward.Cash: return 0;
            case EAward.PvPCoin: return 0;
            default: return 0;
        }
    }
    /// <summary>
    /// 取得獎品圖片路徑
    /// </summary>
    public static string Get_Award_Sprite(EAward kind) {
        switch (kind) {
            case EAward.Warrior: return "other_Reward06";
            case EAward.Money: return "other_Reward02";
            case EAward.PvPTicket: return "other_Reward01";
            case EAward.FriendCoin: return "other_Reward03";
            case EAward.Cash: return "other_Reward04";
            case EAward.PvPCoin: return "other_Reward05";
            case EAward.Energy: return "other_Reward08";
            case EAward.WarriorSpace: return "other_Reward11";
            case EAward.FriendSpace: return "other_Reward09";
            default: return string.Empty;
        }
    }
    public static string Get_Award_String(EAward kind, uint num) {
        StringBuilder builder = new StringBuilder();

        switch (kind) {
            case EAward.Warrior:
                // Warrior awards always show a count of 1, with num read as the warrior ID. An
                // unknown ID leaves the name out, giving X1.
                if (!GData.WarriorData.ContainsKey((ushort)num)) {
                    builder.Append(string.Empty);
                } else {
                    builder.Append(GString.Inst[GData.WarriorData[(ushort)num].Name]);
                }
                builder.Append("X");
                builder.Append(1);
                return builder.ToString();
            case EAward.Money: builder.Append(GString.Inst[60046]); break;
            case EAward.FightPoint: break;
            case EAward.HealthPoint: break;
            case EAward.PvPTicket: builder.Append(GString.Inst[60061]); break;
            case EAward.Dice: break;
            case EAward.Enemy: break;
            case EAward.FriendCoin: builder.Append(GString.Inst[60028]); break;
            case EAward.Cash: builder.Append(GString.Inst[60316]); break;
            case EAward.PvPCoin: builder.Append(GString.Inst[60334]); break;
            case EAward.Energy: builder.Append(GString.Inst[60308]); break;
            case EAward.FriendSpace: builder.Append(GString.Inst[60477]); break;
            case EAward.WarriorSpace: builder.Append(GString.Inst[60478]); break;
            default: break;
        }
        // Other awards append their label, if the kind has one, then X and the amount, so a
        // FightPoint award of 30 gives just X30.
        builder.Append("X");
        builder.Append(num);
        return builder.ToString();
    }
    /// <summary>
    /// 取得武將獎品星級圖片
    /// </summary>
    public static string Get_AwardWarrior_Sprite(ushort awardStar) {
        return "Battlefield_Statue" + awardStar.ToString("00");
    }
    #endregion

    #region 其他
    /// <summary>
    /// 貼圖轉圖片
    /// </summary>
    public static Sprite SpriteConvert(Texture2D texture) {
        // Builds a sprite over the whole texture with a centred pivot; a null texture gives null.
        return (texture != null) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null;
    }

    public static byte[] GetStringToBytes(string bitString) { return Encoding.UTF8.GetBytes(bitString); }

    public static string GetBytesToString(byte[] bytes) { return Encoding.UTF8.GetString(bytes); }
    public static string SetHash(string input) {
        // Hashes the ASCII bytes of input with MD5 and writes them as uppercase hex, 32
        // characters. Characters outside ASCII are encoded as ? first, so different non-ASCII
        // strings can produce the same hash.
        MD5 md5Hash = MD5.Create();
        byte[] data = Encoding.ASCII.GetBytes(input);
        byte[] hash = md5Hash.ComputeHash(data);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < hash.Length; i++) { builder.Append(hash[i].ToString("X2")); }
        return builder.ToString();
    }

    public static byte RoundToByte(float value, byte min = 0, byte max = 255) {
        // Clamps before rounding, so out-of-range floats saturate instead of wrapping: 300.4
        // becomes 255 and -2 becomes 0.
        return (byte)Mathf.RoundToInt(Mathf.Clamp(value, min, max));
    }
    public static ushort RoundToUShort(float value, ushort min = 0, ushort max = 65535) {
        return (ushort)Mathf.RoundToInt(Mathf.Clamp(value, min, max));
    }
    public static uint RoundToUInt(float value, uint min = 0, uint max = 4294967295) {
        // The damage paths pass min 1, so any result rounds to at least 1. Mathf.RoundToInt rounds
        // halves to even, so 2.5 gives 2.
        return (uint)Mathf.RoundToInt(Mathf.Clamp(value, min, max));
    }

    /// <summary>
    /// Saturating additions: a byte at 250 plus 10 stays at 255 instead of wrapping to 4.
    /// </summary>
    public static void Inc(ref byte value, byte addValue = 1) { value = (255 - value < addValue) ? (byte)255 : (byte)(value + addValue); }
    public static void Inc(ref ushort value, ushort addValue = 1) { value = (65535 - value < addValue) ? (ushort)65535 : (ushort)(value + addValue); }
    public static void Inc(ref uint value, uint addValue = 1) { value = (uint.MaxValue - value < addValue) ? uint.MaxValue : (uint)(value + addValue); }

    /// <summary>
    /// Saturating subtractions floor at 0, so 3 - 5 gives 0.
    /// </summary>
    public static void Dec(ref byte value, byte decValue = 1) { value = (value < decValue) ? (byte)0 : (byte)(value - decValue); }
    public static void Dec(ref ushort value, ushort decValue = 1) { value = (value < decValue) ? (ushort)0 : (ushort)(value - decValue); }
    public static void Dec(ref uint value, uint decValue = 1) { value = (value < decValue) ? (uint)0 : (uint)(value - decValue); }
    #endregion
}
