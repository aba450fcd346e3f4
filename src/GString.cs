using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using WelbeTec.PacketHandler;
using Newtonsoft.Json;

/// <summary>
/// 遊戲內文字表
/// </summary>
public class GString : Singleton<GString> {
    Dictionary<uint, string> mText;		// 文字字典

    LoadInfo mLoading = new LoadInfo();
    /// <summary>
    /// 讀取到的文字檔名稱
    /// </summary>
    public string LoadText
    {
        get { return "Download " + mLoading.Name; }
    }

    /// <summary>
    /// 下載進度
    /// </summary>
    public float LoadProgress
    {
        get { return mLoading.Progress; }
    }

    /// <summary>
    /// 從遊戲資源伺服器下載文字表過來
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartLoad() {
        // Requests the compressed text table from the resource server. The caller must run this as
        // a coroutine and wait for it to finish before using the indexer, or lookups will log an
        // error and return empty strings.
        WWW www = new WWW(RMSGlobal.GetServerUrl("TextData.jnz", true));
        mLoading.SetInfo("Text", www);
        yield return www;
        // On a download error the coroutine ends at once, leaving mText null and the WWW object
        // and mLoading state uncleared. LoadProgress keeps reporting this request.
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }

        try
        {
            // The download is compressed, so it is inflated before the JSON is read. Any failure
            // here or below is caught further down, which leaves mText as it was.
            byte[] aResource = PacketHandler.DeCompress(www.bytes, 0, www.bytes.Length);

            var encoding = System.Text.Encoding.UTF8;
            using (var ms = new MemoryStream(aResource))
            using (var sr = new StreamReader(ms, encoding))
            {
                string jsonStr = sr.ReadToEnd();
                // The JSON object's keys must parse as unsigned integers to fit Dictionary<uint,
                // string>. A duplicate key or a non-numeric key throws, and the catch below
                // handles it.
                mText = JsonConvert.DeserializeObject<Dictionary<uint, string>>(jsonStr);

                // WordDic is shared with TextPreSys and only ever grows here. Every distinct
                // character of every text is added once with a count of 0, so reloading never
                // duplicates entries.
                Dictionary<string, int> wordDic = TextPreSys.Inst.WordDic;

                // The values are copied into an array once, so the loop below indexes a fixed
                // snapshot rather than re-enumerating the dictionary.
                string[] stringAy = mText.Values.ToArray();
                // A null value in the JSON would make stringAy[i].Length throw. That would abort
                // the whole character scan, although mText is already assigned by then.
                for (int i = 0; i < stringAy.Length; ++i)
                {
                    for (int j = 0; j < stringAy[i].Length; ++j)
                    {
                        string str = stringAy[i];
                        // The text is split by UTF-16 code unit, so a surrogate pair becomes two
                        // separate one-unit entries. For example, "確定" adds "確" and "定".
                        string word = str.Substring(j, 1);

                        if (!wordDic.ContainsKey(word))
                            wordDic.Add(word, 0);
                    }
                }
                // These two messages are shown when the network is unreachable, so their
                // characters must be in the dictionary even if the downloaded table lacks them.
                // The whole sentence is added as one key here, not character by character.
                if (!wordDic.ContainsKey(RetryInternet))
                {
                    wordDic.Add(RetryInternet, 0);
                }
                if (!wordDic.ContainsKey(Retry))
                {
                    wordDic.Add(Retry, 0);
                }
            }
        }
        catch (Exception e)
        {
            // The error is logged and swallowed, so the caller can't tell a failed parse from a
            // successful load except by mText staying null.
            Debug.LogError("Load TextData Fail, " + e);
        }

        // This runs on both the success and the caught-exception paths, but not after the early
        // yield break above.
        www.Dispose();
        www = null;
        // Clears the progress source, so LoadText and LoadProgress no longer describe this
        // download.
        mLoading.Clear();
    }

    /// <summary>
    /// 取得文字索引
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string this[uint key]
    {
        get
        {
            // Until StartLoad has succeeded, every lookup returns an empty string rather than
            // throwing.
            if (mText == null)
            {
                Debug.LogError(string.Format("{0} is not loaded.", typeof(GString).Name));
                return string.Empty;
            }

            // A missing key returns an empty string with a warning. Callers should not rely on a
            // null result to detect that a key is absent.
            if (!mText.ContainsKey(key))
            {
                Debug.LogWarning(string.Format("key={0} is empty.", key));
                return string.Empty;
            }

            // A literal backslash-n stored in the table is turned into a real newline before
            // GFunction.ParseString runs, so ParseString receives the multi-line text.
            return GFunction.ParseString(mText[key].Replace("\\n", "\n"));
        }
    }

    //確定
    public const string Determine = "確定";
    //遊戲版本不符，請重新下載
    public const string GameVersionError = "遊戲版本不符，請重新下載";

    //遊戲資源更新，需重新下載
    public const string DataVersionError = "遊戲資源更新，需重新下載";

    //目前偵測不到網路，請連接網路後再點擊重試按鈕開始遊戲
    public const string RetryInternet = "目前偵測不到網路，請連接網路後再點擊重試按鈕開始遊戲";

    //重試
    public const string Retry = "重試";
}

public struct Restrictions
{
    /// <summary>
    /// 附加限制種類
    /// </summary>
    public ERestrictionsKind Kind;
    /// <summary>
    /// 附加限制關聯值 1
    /// </summary>
    public ushort RestrictionsValue_1;
    /// <summary>
    /// 附加限制關聯值 2
    /// </summary>
    public ushort RestrictionsValue_2;

    /// <summary>
    /// The bool parameter only exists because a struct can't declare a parameterless constructor;
    /// its value is ignored. The same pattern is used by every (bool value) constructor below.
    /// </summary>
    public Restrictions(bool value)
    {
        Kind = ERestrictionsKind.None;
        RestrictionsValue_1 = 0;
        RestrictionsValue_2 = 0;
    }
}

public struct TDramaGroupData
{
    /// <summary>
    /// 關卡群組編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 關卡群組名稱
    /// </summary>
    public uint NameStringID;
    /// <summary>
    /// 冒險種類
    /// </summary>
    public EDramaGroup Kind;
    /// <summary>
    /// 圖示
    /// </summary>
    public byte Icon;

    /// <summary>
    /// 開啟時間編號
    /// </summary>
    public ushort DramaCalendarID;
    /// <summary>
    /// 是否開啟公告
    /// </summary>
    public byte Notification;

    /// <summary>
    /// Kind defaults to EDramaGroup.Main, not to the enum's zero value, so default(TDramaGroupData)
    /// and new TDramaGroupData(true) can differ.
    /// </summary>
    public TDramaGroupData(bool value)
    {
        ID = 0;
        NameStringID = 0;
        Kind = EDramaGroup.Main;
        Icon = 0;
        DramaCalendarID = 0;
        Notification = 0;
    }
}

/// <summary>
/// 關卡成就資料
/// </summary>
public struct TDramaAchievementData
{
    public EAchievementCondition Kind;
    public ushort Value;
    public ushort CompleteFlag;

    public TDramaAchievementData(bool value)
    {
        Kind = EAchievementCondition.None;
        Value = 0;
        CompleteFlag = 0;
    }
}

/// <summary>
/// 關卡資料
/// </summary>
public struct TDramaData
{
    // 關卡資料
    #region 關卡資料
    /// <summary>
    /// 關卡編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 關卡群組
    /// </summary>
    public ushort DramaGroupID;
    /// <summary>
    /// 關卡名稱
    /// </summary>
    public uint NameStringID;
    /// <summary>
    /// 關卡編號
    /// </summary>
    public ushort StageDataID;
    /// <summary>
    /// 花費體力
    /// </summary>
    public byte CostEnergy;
    /// <summary>
    /// 花費金錢
    /// </summary>
    public uint PassMoney;
    /// <summary>
    /// 預設行動力
    /// </summary>
    public byte DefaultFightPoint;
    /// <summary>
    /// 骰子最大值
    /// </summary>
    public byte DiceMaxValue;

    /// <summary>
    /// 關卡通關存檔
    /// </summary>
    public ushort CompleteFlag;
    /// <summary>
    /// 前置開啟關卡需求旗標
    /// </summary>
    public ushort RequireFlag;
    /// <summary>
    /// 禁止開啟關卡需求旗標
    /// </summary>
    public ushort ForbidFlag;
    /// <summary>
    /// 是否開啟隱藏關卡
    /// </summary>
    public ushort Secrete;
    #endregion

    // 通關獎勵
    #region 通關獎勵
    public uint AwardEXP;
    public uint AwardMoney;
    public byte AwardPKP;
    #endregion

    // 成就
    #region 成就
    /// <summary>
    /// 成就條件
    /// </summary>
    public TDramaAchievementData[] Achievements;
    /// <summary>
    /// 成就獎勵種類
    /// </summary>
    public EAward Achievement_AwardKind;
    /// <summary>
    /// 成就獎勵值
    /// </summary>
    public ushort Achievement_AwardValue;
    /// <summary>
    /// 成就獎勵數量
    /// </summary>
    public ushort Achievement_AwardNum;

    /// <summary>
    /// 是否已領取
    /// </summary>
    public ushort GetAwardFlag;
    #endregion

    // 限制
    #region 限制
    /// <summary>
    /// 附加限制
    /// </summary>
    public Restrictions[] Restrictions;
    #endregion

    /// <summary>
    /// 指引玩家等級
    /// </summary>
    public ushort ProposalPlayerLv;
    /// <summary>
    /// 攻略戰鬥結束，獲得角色經驗值
    /// </summary>
    public ushort GetWarriorExp;

    /// <summary>
    /// The arrays are created here with fixed sizes: 3 achievement conditions and 2 restrictions.
    /// default(TDramaData) leaves both arrays null.
    /// </summary>
    public TDramaData(bool value)
    {
        ID = 0;
        DramaGroupID = 0;
        NameStringID = 0;
        StageDataID = 0;
        CostEnergy = 0;
        PassMoney = 0;
        DefaultFightPoint = 0;
        DiceMaxValue = 0;
        CompleteFlag = 0;
        RequireFlag = 0;
        ForbidFlag = 0;
        Secrete = 0;
        AwardEXP = 0;
        AwardMoney = 0;
        AwardPKP = 0;
        // Only the array is allocated. Its elements are value types, so each one starts at Kind =
        // None and zero values, without calling the bool constructor.
        Achievements = new TDramaAchievementData[3];
        Achievement_AwardKind = EAward.None;
        Achievement_AwardValue = 0;
        Achievement_AwardNum = 0;
        GetAwardFlag = 0;
        Restrictions = new Restrictions[2];
        ProposalPlayerLv = 0;
        GetWarriorExp = 0;
    }
}

/// <summary>
/// 關卡活動開啟時間
/// </summary>
public struct TDramaCalendarData
{
    #region 開關期間
    /// <summary>
    /// 編號
    /// </summary>
    public ushort ID;

    /// <summary>
    /// 開啟週期種類
    /// </summary>
    public ECalendarTiming Open_Timing;
    public ushort Open_Year;
    public byte Open_Month;
    public byte Open_Day;
    /// <summary>
    /// Open_Time holds several values, while Bonus_Time is a single value. The constructor below
    /// sizes Open_Time to 5.
    /// </summary>
    public ushort[] Open_Time;
    public ushort Open_Duration;

    public ECalendarTiming Bonus_Timing;
    public ushort Bonus_Year;
    public byte Bonus_Month;
    public byte Bonus_Day;
    public ushort Bonus_Time;
    public ushort Bonus_Durations;
    #endregion

    #region 獎勵倍率
    /// <summary>
    /// 奇蹟突破
    /// </summary>
    public ushort Bonus_Rate_Warrior;
    /// <summary>
    /// 經驗極限
    /// </summary>
    public ushort Bonus_Rate_Exp;
    /// <summary>
    /// 金錢衝擊
    /// </summary>
    public ushort Bonus_Rate_Money;
    #endregion

    /// <summary>
    /// Both timings default to ECalendarTiming.Always, and all bonus rates default to 0.
    /// </summary>
    public TDramaCalendarData(bool value)
    {
        ID = 0;
        Open_Timing = ECalendarTiming.Always;
        Open_Year = 0;
        Open_Month = 0;
        Open_Day = 0;
        Open_Time = new ushort[5];
        Open_Duration = 0;

        Bonus_Timing = ECalendarTiming.Always;
        Bonus_Year = 0;
        Bonus_Month = 0;
        Bonus_Day = 0;
        Bonus_Time = 0;
        Bonus_Durations = 0;

        Bonus_Rate_Warrior = 0;
        Bonus_Rate_Exp = 0;
        Bonus_Rate_Money = 0;
    }
}

/// <summary>
/// Class rather than struct, so grid entries in TStageData.Grids are shared references, and editing
/// one changes it in place.
/// </summary>
public class TStageGridData
{
    public EGrid Kind;
    public EGridTrig Trig;
    public string Item;
    public string TriggedItem;
    public ushort Value;
    public TStageGridData() { } 
}

/// <summary>
/// 關卡資料
/// </summary>
public class TStageData
{
    public int ID;
    public int WarriorID;
    public int Background_Sprite;
    public int Background_Music;

    /// <summary>
    /// Initialized inline, so a newly constructed stage always has an empty, non-null grid list.
    /// </summary>
    public List<TStageGridData> Grids = new List<TStageGridData>();
    public TStageData() { }
}

#region 關卡暫存資料
/// <summary>
/// 關卡格子獎勵
/// </summary>
public class TStageGridAward
{
    public ushort GridIndex;
    public EAward Kind;
    public int Value;
    public bool Get;
    public TStageGridAward() { }
}

/// <summary>
/// 關卡暫存資料
/// </summary>
public class TStageTemporary
{
    /// <summary>
    /// 玩家卡號
    /// </summary>
    public uint CardID;
    /// <summary>
    /// 關卡編號
    /// </summary>
    public ushort DramaID;

    /// <summary>
    /// 走過幾步
    /// </summary>
    public ushort StepCount;
    /// <summary>
    /// 殺敵數
    /// </summary>
    public ushort KillCount;
    /// <summary>
    /// 技能發動數
    /// </summary>
    public ushort SkillCount;
    /// <summary>
    /// PvP 次數
    /// </summary>
    public ushort PvPCount;
    /// <summary>
    /// Cash 使用次數(包含遠程骰子)
    /// </summary>
    public ushort CashCount;

    /// <summary>
    /// 走過幾輪
    /// </summary>
    public uint RoundCount;
    /// <summary>
    /// 有不有遇到敵人
    /// </summary>
    public bool HaveBattle;

    /// <summary>
    /// 登場角色的行動力
    /// </summary>
    public ushort FP;
    /// <summary>
    /// 登場角色的血量
    /// </summary>
    public uint HP;

    /// <summary>
    /// 骰子點數
    /// </summary>
    public int[] Dice = new int[3];
    /// <summary>
    /// 角色所在格子編號
    /// </summary>
    public ushort NowGridIndex = 2;
    /// <summary>
    /// 選到獎勵的格子編號
    /// </summary>
    public ushort[] ChooseAwardGridIndex = new ushort[5];
    /// <summary>
    /// 關卡格子獎勵資料
    /// </summary>
    public List<TStageGridAward> GridAwards = new List<TStageGridAward>();

    /// <summary>
    /// 關卡當下戰鬥資料
    /// </summary>
    public TWarriorFightData[] Deploy = new TWarriorFightData[5];
    /// <summary>
    /// 使用技能輪次
    /// </summary>
    public uint[] UseSkillRound = new uint[5];

    /// <summary>
    /// The constructor resets every field explicitly, including the arrays already allocated by
    /// their initializers. NowGridIndex starts at 2, not 0, both here and in its initializer.
    /// </summary>
    public TStageTemporary()
    {
        CardID = 0;
        DramaID = 0;

        StepCount = 0;
        KillCount = 0;
        SkillCount = 0;
        PvPCount = 0;
        CashCount = 0;

        RoundCount = 0;
        HaveBattle = false;

        FP = 0;
        HP = 0;

        // Keep this value in sync with the field initializer above, which also sets 2.
        NowGridIndex = 2;
        for (int i = 0; i < Dice.Length; ++i)
            Dice[i] = 0;
        for (int i = 0; i < ChooseAwardGridIndex.Length; ++i)
            ChooseAwardGridIndex[i] = 0;

        GridAwards.Clear();

        // Each of the 5 deploy slots gets a zeroed fight record. UseSkillRound also has 5 entries,
        // one per slot index.
        for(int i = 0; i < Deploy.Length; ++i)
            Deploy[i] = new TWarriorFightData(true);
        for (int i = 0; i < UseSkillRound.Length; ++i)
            UseSkillRound[i] = 0;
    }
}

/// <summary>
/// 關卡格子資料
/// </summary>
public struct TEnemyGridData
{
    public ushort ID;
    public TWarriorFightData[] Warriors;
    public ushort AwardID;

    /// <summary>
    /// Always allocates 5 warrior slots, filled with zeroed records. default(TEnemyGridData) leaves
    /// Warriors null.
    /// </summary>
    public TEnemyGridData(bool value)
    {
        ID = 0;
        Warriors = new TWarriorFightData[5];
        for (int i = 0; i < Warriors.Length; ++i)
            Warriors[i] = new TWarriorFightData(true);
        AwardID = 0;
    }
}

public struct TStageAwardData
{
    public ushort ID;
    public TAward[] Awards;

    /// <summary>
    /// Allocates 5 award slots; default(TStageAwardData) leaves Awards null.
    /// </summary>
    public TStageAwardData(bool value)
    {
        ID = 0;
        Awards = new TAward[5];
    }
}

/// <summary>
/// 戰鬥格紀錄
/// </summary>
public struct TStageRecord
{
    /// <summary>
    /// 最大幾步
    /// </summary>
    public ushort StepCount;
    /// <summary>
    /// 最多殺敵數
    /// </summary>
    public ushort KillCount;
    /// <summary>
    /// 最多技能發動數
    /// </summary>
    public ushort SkillCount;
    /// <summary>
    /// 最多剩餘血量
    /// </summary>
    public ushort LastHP;
    /// <summary>
    /// 進最終王戰的輪數
    /// </summary>
    public ushort BossRound;

    /// <summary>
    /// All best-record counters start at 0, so any real result will be at least as large.
    /// </summary>
    public TStageRecord(bool value)
    {
        StepCount = 0;
        KillCount = 0;
        SkillCount = 0;
        LastHP = 0;

        BossRound = 0;
    }
}
#endregion

#region 戰鬥 ====================================
/// <summary>
/// 戰鬥狀態資料
/// </summary>
public class TBattleStatus
{
    /// <summary>
    /// 施放者
    /// </summary>
    public BattleWarriorController User;
    /// <summary>
    /// 狀態編號
    /// </summary>
    public ushort StatusID;
    /// <summary>
    /// 狀態值編號
    /// </summary>
    public ushort StatusValueID;
    /// <summary>
    /// 層數
    /// </summary>
    public byte Layer;

    /// <summary>
    /// 時機
    /// </summary>
    public EStatusClearTiming ClearTiming;
    /// <summary>
    /// 時機值
    /// </summary>
    public ushort ClearValue;

    /// <summary>
    /// User is a live controller reference, so a TBattleStatus belongs to one battle and should not
    /// be persisted.
    /// </summary>
    public TBattleStatus() { }
}


/// <summary>
/// 角色升級, 或進化需求
/// </summary>
public struct TWarriorUpgradeRequireData
{
    /// <summary>
    /// 需求角色ID
    /// </summary>
    public ushort WarriorID;
    /// <summary>
    /// 需求角色數量
    /// </summary>
    public byte Num;

    public TWarriorUpgradeRequireData(bool value)
    {
        WarriorID = 0;
        Num = 0;
    }
}

/// <summary>
/// 角色可學習技能
/// </summary>
public struct TWarriorSkillData
{
    /// <summary>
    /// 技能編號
    /// </summary>
    public ushort SkillID;
    /// <summary>
    /// 需求學習等級
    /// </summary>
    public byte LearnLV;

    public TWarriorSkillData(bool value)
    {
        SkillID = 0;
        LearnLV = 0;
    }
}

/// <summary>
/// Class holding both base stats and additive modifiers. The *Add ints and *RateAdd floats are kept
/// apart from the unsigned base values, so negative bonuses are possible.
/// </summary>
public class TWarriorFightAttribute
{
    /// <summary>
    /// 角色等級
    /// </summary>
    public byte Lv;
    /// <summary>
    /// 職業
    /// </summary>
    public ECareer Career;
    /// <summary>
    /// 屬性
    /// </summary>
    public EElement Element;
    /// <summary>
    /// 血量
    /// </summary>
    public uint MaxHP;
    /// <summary>
    /// 力量
    /// </summary>
    public uint Power;
    /// <summary>
    /// 附加得到的力量
    /// </summary>
    public int PowerAdd;
    /// <summary>
    /// 附加得到的力量比率
    /// </summary>
    public float PowerRateAdd;
    /// <summary>
    /// 回復力
    /// </summary>
    public uint Restore;
    /// <summary>
    /// 附加得到的回復力
    /// </summary>
    public int RestoreAdd;
    /// <summary>
    /// 附加得到的回復力比率
    /// </summary>
    public float RestoreRateAdd;
    /// <summary>
    /// 防禦力
    /// </summary>
    public uint Defense;
    /// <summary>
    /// 附加得到的防禦力
    /// </summary>
    public int DefenseAdd;
    /// <summary>
    /// 附加得到的防禦力比率
    /// </summary>
    public float DefenseRateAdd;

    /// <summary>
    /// 連擊增傷加成
    /// </summary>
    public float ComboHurtRateAdd;
    /// <summary>
    /// 連擊增療加成
    /// </summary>
    public float ComboCureRateAdd;

    //突進機率
    public ushort FastAttackRateAdd;
    //雙重攻擊機率
    public ushort DoubleAttackRateAdd;
    //暴擊機率
    public ushort CriticalRateAdd;
    //閃避機率
    public ushort DodgeRateAdd;

    /// <summary>
    /// 降低行動力
    /// </summary>
    public int CostDownFPAdd;

    public TWarriorFightAttribute() {}
}

/// <summary>
/// 角色功能數值
/// </summary>
public struct TWarriorAtkGrowData
{
    /// <summary>
    /// 群組編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 數值
    /// </summary>
    public uint[] Values;

    /// <summary>
    /// Values has 99 entries. The same size is used by every *GrowData table below.
    /// </summary>
    public TWarriorAtkGrowData(bool value)
    {
        ID = 0;
        Values = new uint[99];
    }
}

/// <summary>
/// 角色功能數值
/// </summary>
public struct TWarriorHpGrowData
{
    /// <summary>
    /// 群組編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 數值
    /// </summary>
    public uint[] Values;

    public TWarriorHpGrowData(bool value)
    {
        ID = 0;
        Values = new uint[99];
    }
}

/// <summary>
/// 角色功能數值
/// </summary>
public struct TWarriorRestoreGrowData
{
    /// <summary>
    /// 群組編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 數值
    /// </summary>
    public short[] Values;

    /// <summary>
    /// Unlike the other grow tables, the restore values are signed short, so a negative entry is
    /// representable.
    /// </summary>
    public TWarriorRestoreGrowData(bool value)
    {
        ID = 0;
        Values = new short[99];
    }
}

/// <summary>
/// 角色功能數值
/// </summary>
public struct TWarriorDefGrowData
{
    /// <summary>
    /// 群組編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 數值
    /// </summary>
    public uint[] Values;

    public TWarriorDefGrowData(bool value)
    {
        ID = 0;
        Values = new uint[99];
    }
}

/// <summary>
/// 角色經驗值要求
/// </summary>
public struct TWarriorExpGrowData
{
    /// <summary>
    /// 群組編號
    /// </summary>
    public byte ID;
    /// <summary>
    /// 累計經驗值
    /// </summary>
    public uint[] Values;

    /// <summary>
    /// ID here is a byte, unlike the ushort IDs of the other grow tables, so at most 256 experience
    /// tables can be addressed.
    /// </summary>
    public TWarriorExpGrowData(bool value)
    {
        ID = 0;
        Values = new uint[99];
    }
}

/// <summary>
/// 限界突破數值
/// </summary>
public struct TWarriorLimitGrowData
{
    /// <summary>
    /// 群組編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 每階數值_攻擊力
    /// </summary>
    public ushort[] Attack;
    /// <summary>
    /// 每階數值_防禦力
    /// </summary>
    public ushort[] HP;
    /// <summary>
    /// 每階數值_回復力
    /// </summary>
    public ushort[] Restore;

    /// <summary>
    /// Each limit-break table holds 10 steps per stat.
    /// </summary>
    public TWarriorLimitGrowData(bool value)
    {
        ID = 0;
        Attack = new ushort[10];
        HP = new ushort[10];
        Restore = new ushort[10];
    }
}

public struct TWarriorFightData
{
    /// <summary>
    /// 角色編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 角色等級
    /// </summary>
    public byte LV;
    /// <summary>
    /// 限界突破等級
    /// </summary>
	public byte LimitLV;

    /// <summary>
    /// All-zero record. ID 0 is used as the empty-slot value by the arrays that are filled with it.
    /// </summary>
    public TWarriorFightData(bool value)
    {
        ID = 0;
        LV = 0;
        LimitLV = 0;
    }
}
/// <summary>
/// Class, so the 500-entry warrior array in TRoleData holds shared, individually mutable records.
/// </summary>
public class TWarriorSaveData
{
    /// <summary>
    /// 角色編號
    /// </summary>
    public ushort WarriorID;
    /// <summary>
    /// 角色等級
    /// </summary>
    public byte LV;
    /// <summary>
    /// 限界突破等級
    /// </summary>
    public byte LimitLV;
    /// <summary>
    /// 經驗值
    /// </summary>
    public uint EXP;
    /// <summary>
    /// 角色的狀態(服刑中,遠征中...)
    /// </summary>
    public byte StateFlag;
    /// <summary>
    /// 獲得時間(UTC可排計算)
    /// </summary>
    public double GetTime;

    public TWarriorSaveData() { }

    /// <summary>
    /// Converts the stored double to ticks through GFunction. A zero GetTime gives whatever that
    /// conversion yields for 0.
    /// </summary>
    public DateTime GetDateTime { get { return new DateTime(GFunction.Get_DateTime_Tick(GetTime)); } }

    /// <summary>
    /// Resets the identity and progress fields but leaves GetTime untouched.
    /// </summary>
    public void Clear()
    {
        WarriorID = 0;
        LV = 0;
        LimitLV = 0;
        EXP = 0;
        StateFlag = 0;
    }

    public TWarriorFightData FightData
    {
        // Recomputed on every access from the current ID and levels, so the result reflects later
        // changes to this save.
        get { return GFunction.Get_Warrior_FightData(WarriorID, LV, LimitLV); }
    }
}

/// <summary>
/// 角色資料
/// </summary>
public struct TWarriorData
{
    /// <summary>
    /// 角色編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 角色名稱
    /// </summary>
    public uint Name;
    /// <summary>
    /// 初始等級
    /// </summary>
    public byte StartLV;
    /// <summary>
    /// 最大等級
    /// </summary>
    public byte MaxLV;

    /// <summary>
    /// 角色種類
    /// </summary>
    public EWarrior Kind;
    /// <summary>
    /// 職業
    /// </summary>
    public ECareer Career;
    /// <summary>
    /// 元素
    /// </summary>
    public EElement Element;
    /// <summary>
    /// 稀有度
    /// </summary>
    public byte Star;

    /// <summary>
    /// 消費時間
    /// </summary>
    public byte Cost;

    /// <summary>
    /// 角色最大限界突破等級
    /// </summary>
    public byte MaxLimitLV;
    /// <summary>
    /// 角色限界突破上昇速度
    /// </summary>
    public ushort LimitUpRate;
    /// <summary>
    /// 角色限界突破數值計算
    /// </summary>
    public ushort LimitGrowID;
    /// <summary>
    /// 進化後角色編號
    /// </summary>
    public ushort UpgradeWarriorID;

    /// <summary>
    /// 賣出價格
    /// </summary>
    public uint SellMoney;
    /// <summary>
    /// 培育金錢
    /// </summary>
    public uint UpgradeMoney;
    /// <summary>
    /// 突破金錢
    /// </summary>
    public uint LimitUpMoney;

    /// <summary>
    /// 角色攻擊力數值計算
    /// </summary>
    public ushort AttackGrowID;
    /// <summary>
    /// 角色血量數值計算
    /// </summary>
    public ushort HpGrowID;
    /// <summary>
    /// 角色回復力數值計算
    /// </summary>
    public ushort RestoreGrowID;
    /// <summary>
    /// 角色防禦力數值計算
    /// </summary>
    public ushort DefenseGrowID;

    /// <summary>
    /// 進化材料
    /// </summary>
    public TWarriorUpgradeRequireData[] UpgradeRequireAy;

    /// <summary>
    /// 角色經驗值公式
    /// </summary>
    public ushort ExpDataID;

    /// <summary>
    /// 是否是強者
    /// </summary>
    public bool Powerful;

    /// <summary>
    /// AI組編號
    /// </summary>
    public ushort AIGroupID;
    /// <summary>
    /// AI發動期間
    /// </summary>
    public byte AICastDelay;
    /// <summary>
    /// 是否隨機開始
    /// </summary>
    public bool AIStartRandom;

    /// <summary>
    /// 可學習之主動技能
    /// </summary>
    public TWarriorSkillData[] ActiveSkillAy;
    /// <summary>
    /// 可學習之被動技能
    /// </summary>
    public TWarriorSkillData[] PassiveSkillAy;
    /// <summary>
    /// 連擊編號
    /// </summary>
    public ushort ComboDataID;
    /// <summary>
    /// 連擊位置
    /// </summary>
    public byte ComboPosition;

    /// <summary>
    /// 角色外觀編號
    /// </summary>
    public ushort LookID;
    /// <summary>
    /// 形態編號
    /// </summary>
    public byte Evolution;
    /// <summary>
    /// 角色等比
    /// </summary>
    public byte Scale;
    /// <summary>
    /// 角色介面高度
    /// </summary>
    public ushort Height;
    /// <summary>
    /// 角色介紹
    /// </summary>
    public uint Story;

    public uint[] UpgradeRequireInfoAy;

    /// <summary>
    /// Sizes: 5 upgrade requirements, 4 active skills, 4 passive skills and 5 upgrade-info entries.
    /// default(TWarriorData) leaves all of these arrays null.
    /// </summary>
    public TWarriorData(bool value)
    {
        ID = 0;
        Name = 0;
        StartLV = 0;
        MaxLV = 0;

        Kind = EWarrior.Normal;
        Career = ECareer.None;
        Element = EElement.None;
        Star = 0;
        Cost = 0;

        MaxLimitLV = 0;
        LimitUpRate = 0;
        LimitGrowID = 0;
        UpgradeWarriorID = 0;
        SellMoney = 0;
        UpgradeMoney = 0;
        LimitUpMoney = 0;

        AttackGrowID = 0;
				HpGrowID = 0;
				RestoreGrowID = 0;
        DefenseGrowID = 0;

        UpgradeRequireAy = new TWarriorUpgradeRequireData[5];

        ExpDataID = 0;

        Powerful = false;

        AIGroupID = 0;
        AICastDelay = 0;
        AIStartRandom = false;

        ActiveSkillAy = new TWarriorSkillData[4];
        PassiveSkillAy = new TWarriorSkillData[4];
        ComboDataID = 0;
        ComboPosition = 0;

        LookID = 0;
        Evolution = 0;
        Scale = 0;
        Height = 0;
        Story = 0;

        UpgradeRequireInfoAy = new uint[5];
    }
}
#endregion

#region 佈陣相關 ====================================
/// <summary>
/// 玩家自己的佈陣
/// </summary>
public class TDeploySaveData
{
    /// <summary>
    /// 角色出戰位置
    /// </summary>
    public short[] WarriorIndex = new short[4];

    /// <summary>
    /// -1 marks an empty position, which is why the index type is signed short. The array holds 4
    /// positions.
    /// </summary>
    public TDeploySaveData()
    {
        for (int i = 0; i < WarriorIndex.Length; ++i)
            WarriorIndex[i] = -1;
    }
}
#endregion

#region 技能相關 ====================================
public struct TSkillData
{
    /// <summary>
    /// 技能編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 技能名稱
    /// </summary>
    public uint Name;
    /// <summary>
    /// 技能說明
    /// </summary>
    public uint Explain;

    /// <summary>
    /// 技能種類
    /// </summary>
    public ESkill Kind;
    /// <summary>
    /// 技能目標
    /// </summary>
    public ESkillTarget Target;
    /// <summary>
    /// AI編號
    /// </summary>
    public ushort AI;
    /// <summary>
    /// 職業過濾旗標
    /// </summary>
    public byte CareerFilter;
    /// <summary>
    /// 屬性過濾旗標
    /// </summary>
    public byte ElementFilter;

    /// <summary>
    /// 消耗血量種類
    /// </summary>
    public ESkillCost CostHP_Kind;
    /// <summary>
    /// 消耗血量值
    /// </summary>
    public ushort CostHP_Value;
    /// <summary>
    /// 消耗行動力種類
    /// </summary>
    public ESkillCost CostFP_Kind;
    /// <summary>
    /// 消耗行動力
    /// </summary>
    public byte CostFP_Value;

    /// <summary>
    /// 發動條件
    /// </summary>
    public TSkillCondition[] Conditions;
    /// <summary>
    /// 發動期間值
    /// </summary>
    public byte CastDelay;
    /// <summary>
    /// 發動機率
    /// </summary>
    public ushort ActiveRate;

    /// <summary>
    /// 傷害種類
    /// </summary>
    public ESkillHurt HurtKind;
    /// <summary>
    /// 屬性屬性
    /// </summary>
    public EElement HurtElement;
    /// <summary>
    /// 傷害值
    /// </summary>
    public ushort HurtValue;
    /// <summary>
    /// 傷害命中率
    /// </summary>
    public ushort HurtRate;

    /// <summary>
    /// 帶有狀態
    /// </summary>
    public TSkillStatus[] Statuses;

    /// <summary>
    /// 施法演出
    /// </summary>
    public ushort SpellEffect;
    /// <summary>
    /// 傷害演出
    /// </summary>
    public ushort HurtEffect;
    /// <summary>
    /// 施法演出位移資料
    /// </summary>
    public byte SpellMove;
    /// <summary>
    /// 技能圖示
    /// </summary>
    public ushort Icon;

    /// <summary>
    /// Allocates 3 conditions and 3 statuses. The elements themselves get their types' default
    /// values, not their bool constructors.
    /// </summary>
    public TSkillData(bool value)
    {
        ID = 0;
        Name = 0;
        Explain = 0;

        Kind = ESkill.Normal;
        Target = ESkillTarget.Self;
        AI = 0;
        CareerFilter = 0;
        ElementFilter = 0;
        CostHP_Kind = ESkillCost.Value;
        CostHP_Value = 0;
        CostFP_Kind = ESkillCost.Value;
        CostFP_Value = 0;

        Conditions = new TSkillCondition[3];
        CastDelay = 0;
        ActiveRate = 0;

        HurtKind = ESkillHurt.Normal;
        HurtElement = EElement.None;
        HurtValue = 0;
        HurtRate = 0;

        Statuses = new TSkillStatus[3];

        SpellEffect = 0;
        HurtEffect = 0;
        SpellMove = 0;

        Icon = 0;
    }
}

public struct TStatusValueData
{
    /// <summary>
    /// 狀態數值編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 命中率
    /// </summary>
    public ushort HitRate;

    /// <summary>
    /// 發動時機
    /// </summary>
    public EStatusActiveTiming ActiveTiming;
    /// <summary>
    /// 發動時機之值
    /// </summary>
    public ushort ActiveValue;

    /// <summary>
    /// 結束時機
    /// </summary>
    public EStatusClearTiming ClearTiming;
    /// <summary>
    /// 結束時機之值
    /// </summary>
    public ushort ClearValue;

    /// <summary>
    /// 被影響者屬性旗標
    /// </summary>
    public byte ElementFilter;

    /// <summary>
    /// 傷害種類
    /// </summary>
    public ESkillHurt HurtKind;
    /// <summary>
    /// 攻擊方式
    /// </summary>
    public EElement HurtElement;
    /// <summary>
    /// 傷害值
    /// </summary>
    public ushort HurtValue;
    /// <summary>
    /// 傷害機率
    /// </summary>
    public ushort HurtRate;

    /// <summary>
    /// 加成內容
    /// </summary>
    public TStatusAttribute[] Attributes;


    /// <summary>
    /// ActiveTiming defaults to Always, and ClearTiming defaults to AfterRounds with a ClearValue
    /// of 0.
    /// </summary>
    public TStatusValueData(bool value)
    {
        ID = 0;
        HitRate = 0;

        ActiveTiming = EStatusActiveTiming.Always;
        ActiveValue = 0;
        ClearTiming = EStatusClearTiming.AfterRounds;
        ClearValue = 0;
        ElementFilter = 0;

        HurtKind = ESkillHurt.Normal;
        HurtElement = EElement.None;
        HurtValue = 0;
        HurtRate = 0;

        Attributes = new TStatusAttribute[3];
    }
}
#endregion

#region 反查相關 ====================================
/// <summary>
/// 反查加碼資料
/// </summary>
public struct TPreferential
{
    public EAward AwardKind;
    public ushort AwardID;
    public uint AwardNum;

    public TPreferential(bool value)
    {
        AwardKind = EAward.None;
        AwardID = 0;
        AwardNum = 0;
    }
}

/// <summary>
/// 反查加碼
/// </summary>
public struct TPreferentialData
{
    public uint TotalMoney;
    public TPreferential[] TpreferentialAy;

    public ushort AwardFlag;


    public uint NameString;
    public ushort Start_Year;
    public byte Start_Month;
    public byte Start_Day;
    public ushort End_Year;
    public byte End_Month;
    public byte End_Day;

    /// <summary>
    /// Allocates 5 preferential entries. All dates start at 0 and form no valid calendar date until
    /// they are filled in.
    /// </summary>
    public TPreferentialData(bool value)
    {
        TotalMoney = 0;
        TpreferentialAy = new TPreferential[5];
        AwardFlag = 0;

        NameString = 0;
        Start_Year = 0;
        Start_Month = 0;
        Start_Day = 0;
        End_Year = 0;
        End_Month = 0;
        End_Day = 0;
    }
}
#endregion
		
#region 外掛資料

public struct TUIDrawCtrlData
{
    public byte ID;
    public int StringNum;
    public byte ImageFirst;
    public byte ImageSecond;

    public TUIDrawCtrlData(bool value)
    {
        ID = 0;
        StringNum = 0;
        ImageFirst = 0;
        ImageSecond = 0;
    }
}
#endregion //UiDrawCtrlInfoData

#region 好友 ====================================
public struct TFriendGiveMeGift
{
    /// <summary>
    /// 好友資訊
    /// </summary>
    public TPlayerInfo Info;
    /// <summary>
    /// 被給予的禮物編號
    /// </summary>
    public byte GiftID;
    public byte SaveIndex;

    /// <summary>
    /// Creates a fresh TPlayerInfo so Info is never null after this constructor.
    /// default(TFriendGiveMeGift) leaves Info null.
    /// </summary>
    public TFriendGiveMeGift(bool value)
    {
        Info = new TPlayerInfo();
        GiftID = 0;
        SaveIndex = 0;
    }
}
/// <summary>
/// 好友存檔資料
/// </summary>
public class TFriendSaveData
{
    /// <summary>
    /// 玩家編號
    /// </summary>
    public uint CardID;
    /// <summary>
    /// 我給予朋友的狀態資料
    /// </summary>
    public byte State;

    public TFriendSaveData() { }
}
#endregion

#region 玩家基本資料 ====================================
/// <summary>
/// 好友 & PVP 的玩家資料
/// </summary>
public class TPlayerInfo
{
    /// <summary>
    /// 玩家編號
    /// </summary>
    public uint CardID;
    /// <summary>
    /// 玩家名稱
    /// </summary>
    public string Name = string.Empty;
    //* 1==> 好友用記憶體存取資料，會跟隨存檔一起被儲存，另一種為暫時性質 ==>原資料為 PlayerDataManager.PlayerData
    /// <summary>
    /// 存檔的狀態
    /// </summary>
    public byte StateFlag;
    /// <summary>
    /// 存檔編號
    /// </summary>
    public byte SaveIndex;
    /// <summary>
    /// 玩家等級
    /// </summary>
    public ushort Level;
    /// <summary>
    /// 登入時間
    /// </summary>
    public double LoginTime;
    /// <summary>
    /// 操作時間
    /// </summary>
    public double UseTime;

    /// <summary>
    /// 國家
    /// </summary>
    public ENation Nation;
    /// <summary>
    /// 活動積分
    /// </summary>
    public ushort Score;
    /// <summary>
    /// 最大連勝數
    /// </summary>
    public ushort WinCount;
    /// <summary>
    /// 最大連敗數
    /// </summary>
    public ushort LoseCount;

    /// <summary>
    /// 第一個佈陣隊長
    /// </summary>
    public TWarriorFightData LeaderData = new TWarriorFightData(true);
    //* 2==> 好友用記憶體存取資料，會跟隨存檔一起被儲存，另一種為暫時性質 ==>原資料為 MiscPreSaveData
    /// <summary>
    /// 送出的好友禮物(自己想要別人送)
    /// </summary>
    public byte[] WantGift = new byte[2];

    /// <summary>
    /// Name starts as an empty string, and LeaderData and WantGift are allocated by their
    /// initializers, so none of these is null after construction.
    /// </summary>
    public TPlayerInfo() { }
}
#endregion

#region 郵件系統基本資料
public class TMailInfo
{
    /// <summary>
    /// 郵件種類
    /// </summary>
    public byte MailKind;

    /// <summary>
    /// 郵件存入編號
    /// </summary>
    public byte SaveIndex;

    /// <summary>
    /// 郵件內容(包含獎勵領取狀態)
    /// </summary>
    public ushort StrNo;

    /// <summary>
    /// 郵件送出時間
    /// </summary>
    public double SendTime;

    /// <summary>
    /// 郵件開啟狀態
    /// </summary>
    public bool State;

    /// <summary>
    /// 領取獎勵種類
    /// </summary>
    public byte AwardKind;

    /// <summary>
    /// 領取獎勵細項1
    /// </summary>
    public uint Value;

    /// <summary>
    /// 領取獎勵細項2
    /// </summary>
    public uint Value2;

    /// <summary>
    /// 領取獎勵細項3
    /// </summary>
    public uint Value3;

    public TMailInfo() { }
}
#endregion

public class TLoginAwardInfo
{
    public byte ID;
    public bool IsGet;

    public TLoginAwardInfo() { }
}

#region 外開網址
/// <summary>
/// 遊戲內外開網址
/// </summary>
public struct TOpenUrlInGame
{
    /// <summary>
    /// 編號
    /// </summary>
    public byte ID;
    /// <summary>
    /// 外開網址
    /// </summary>
    public uint ShowString;
    /// <summary>
    /// 外開網址
    /// </summary>
    public string Url;
    /// <summary>
    /// 開關(ZERO 關閉,其餘開啟)
    /// </summary>
    public byte IsOpen;
    /// <summary>
    /// 旗標
    /// </summary>
    public ushort Flag;

    /// <summary>
    /// IsOpen is treated as a flag: 0 means closed and any other value means open.
    /// </summary>
    public TOpenUrlInGame(bool value)
    {
        ID = 0;
        ShowString = 0;
        Url = string.Empty;
        IsOpen = 0;
        Flag = 0;
    }
}
#endregion

#region PVP ====================================
#region PVP積分階級
public struct TPvPRankData
{
    /// <summary>
    /// PVP 等級
    /// </summary>
    public byte Lv;
    /// <summary>
    /// PVP 積分
    /// </summary>
    public ushort Score;
    /// <summary>
    /// PVP 階級名稱
    /// </summary>
    public uint Title;

    /// <summary>
    /// PVP 進入階級獎勵
    /// </summary>
    public EAward AwardKind;
    /// <summary>
    /// PVP 進入階級獎勵
    /// </summary>
    public ushort AwardValue;

    public TPvPRankData(bool value)
    {
        Lv = 0;
        Score = 0;
        Title = 0;
        AwardKind = EAward.None;
        AwardValue = 0;
    }
}
#endregion

#region PVP國家
public struct TPvPNationGrowData
{
    /// <summary>
    /// PVP 國家等級
    /// </summary>
    public byte Lv;
    /// <summary>
    /// PVP 國家升等累積積分
    /// </summary>
    public uint Exp;

    /// <summary>
    /// 角色的三種狀態加成 (Time,Energy,Coin)
    /// </summary>
    public TStatusAttribute[] NationGrow;

    /// <summary>
    /// NationGrow has 3 entries, and each gets a new TStatusAttribute before use.
    /// </summary>
    public TPvPNationGrowData(bool value)
    {
        Lv = 0;
        Exp = 0;

        NationGrow = new TStatusAttribute[3];

        for (int i = 0; i < NationGrow.Length; ++i)
            NationGrow[i] = new TStatusAttribute();
    }
}
#endregion

#region PVP賽季
public struct TPvPSeasonData
{
    /// <summary>
    /// 賽季編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 賽季開始年
    /// </summary>
    public ushort StartYear;
    /// <summary>
    /// 賽季開始月
    /// </summary>
    public ushort StartMonth;
    /// <summary>
    /// 賽季結束日
    /// </summary>
    public ushort StartDay;
    /// <summary>
    /// 國家積分獎勵 (全部,平均)
    /// </summary>
    public ushort[] NationAward;

    /// <summary>
    /// NationAward is sized 3, one slot more than the two uses in its comment.
    /// </summary>
    public TPvPSeasonData(bool value)
    {
        ID = 0;
        StartYear = 0;
        StartMonth = 0;
        StartDay = 0;
        NationAward = new ushort[3];
    }
}
#endregion

#region PVP賽季獎勵
public struct TPvPAwardData
{
    /// <summary>
    /// 獎勵種類
    /// </summary>
    public EAward Kind;
    /// <summary>
    /// 獎勵數值
    /// </summary>
    public uint Value;

    public TPvPAwardData(bool value)
    {
        Kind = EAward.None;
        Value = 0;
    }
}

public struct TPvPSeasonAwardData
{
    /// <summary>
    /// 賽季編號
    /// </summary>
    public ushort ID;
    /// <summary>
    /// 獎勵(1~3)
    /// </summary>
    public TPvPAwardData[] Award_1_To_3;
    /// <summary>
    /// 獎勵(4~10)
    /// </summary>
    public TPvPAwardData[] Award_4_To_10;
    /// <summary>
    /// 獎勵(11~100)
    /// </summary>
    public TPvPAwardData[] Award_11_To_100;
    /// <summary>
    /// 獎勵(101~200)
    /// </summary>
    public TPvPAwardData[] Award_101_To_200;
    /// <summary>
    /// 獎勵(201~ALL)
    /// </summary>
    public TPvPAwardData[] Award_201_To_ALL;

    /// <summary>
    /// Every rank bracket holds 4 award entries.
    /// </summary>
    public TPvPSeasonAwardData(bool value)
    {
        ID = 0;
        Award_1_To_3 = new TPvPAwardData[4];
        Award_4_To_10 = new TPvPAwardData[4];
        Award_11_To_100 = new TPvPAwardData[4];
        Award_101_To_200 = new TPvPAwardData[4];
        Award_201_To_ALL = new TPvPAwardData[4];
    }
}
#endregion
#endregion

#region 玩家存檔基本資料 ====================================
public struct TPlayerGrowData
{
    /// <summary>
    /// 玩家等級
    /// </summary>
    public ushort Lv;
    /// <summary>
    /// 玩家等級經驗值
    /// </summary>
    public uint Exp;
    /// <summary>
    /// 佈陣時的花費數
    /// </summary>
    public ushort Cost;
    /// <summary>
    /// 第一次佈陣體力
    /// </summary>
    public ushort Energy;

    public TPlayerGrowData(bool value)
    {
        Lv = 0;
        Exp = 0;
        Cost = 0;
        Energy = 0;
    }
}

public class TRoleData
{
    /* Save File 存檔資料 */

    /// <summary>
    /// 玩家編號
    /// </summary>
    public uint CardId;
    /// <summary>
    /// 玩家名稱
    /// </summary>
    public string Name = string.Empty;
    /// <summary>
    /// 玩家經驗值
    /// </summary>
    public uint Exp;
    /// <summary>
    /// 玩家等級
    /// </summary>
    public ushort Level;
    /// <summary>
    /// 玩家資金
    /// </summary>
    public uint Money;
    /// <summary>
    /// 玩家擁有金錢
    /// </summary>
    public uint Cash;
    /// <summary>
    /// 玩家體力
    /// </summary>
    public ushort Energy;
    /// <summary>
    /// 引導步驟
    /// </summary>
    public byte GuideStep;
    /// <summary>
    /// 允許擁有的角色數量
    /// </summary>
    public ushort Warrior_AllowNumber;

    /// <summary>
    /// 正在使用的佈陣索引
    /// </summary>
    public byte Deploy_UseIndex;

    /// <summary>
    /// 永久旗標
    /// </summary>
    public byte[] ForeverFlag = new byte[2000];

    /// <summary>
    /// 所有角色的存檔資料
    /// </summary>
    public TWarriorSaveData[] Warriors = new TWarriorSaveData[500];

    /// <summary>
    /// 圖鑑資料
    /// </summary>
    public byte[] CollectionBook = new byte[125];

    /// <summary>
    /// 編輯好的佈陣資料
    /// </summary>
    public ushort[] DeployData = new ushort[20];

    #region 關卡相關
    /// <summary>
    /// 玩家所在的探索編號
    /// </summary>
    public byte ExpeditionKind;
    /// <summary>
    /// 探索開始時間
    /// </summary>
    public double ExpeditionTime;
    #endregion

    #region 好友相關
    /// <summary>
    /// 友情幣數量
    /// </summary>
    public ushort Friend_Coin;
    /// <summary>
    /// 允許批發的人數
    /// </summary>
    public byte Friend_AllowNumber;
    #endregion

    #region PVP相關
    /// <summary>
    /// 掠奪幣數量
    /// </summary>
    public ushort PvP_Coin;
    /// <summary>
    /// 掠奪票數量
    /// </summary>
    public ushort PvP_Ticket;
    /// <summary>
    /// 國家編號
    /// </summary>
    public ENation PvP_Nation;
    /// <summary>
    /// 積分
    /// </summary>
    public ushort PvP_Score;
    /// <summary>
    /// 最大連勝數
    /// </summary>
    public ushort PvP_WinCount;
    /// <summary>
    /// 最大敗連數
    /// </summary>
    public ushort PvP_LoseCount;

    /// <summary>
    /// PVP 今日已刷新對手次數
    /// </summary>
    public byte PvP_RefreshCount;
    #endregion

    /// <summary>
    /// 登入次數
    /// </summary>
    public ushort LoginCount;
    /// <summary>
    /// 七日登入獎勵是否已領取
    /// </summary>
    public bool IsGetLoginAward;
    /// <summary>
    /// 七日登入內容
    /// </summary>
    public TLoginAwardInfo[] LoginAward = new TLoginAwardInfo[9];

    /// <summary>
    /// 禮物需求
    /// </summary>
    public byte[] WantGift = new byte[2];

    /// <summary>
    /// 招喚成就系統相關
    /// </summary>
    /// <summary>
    /// 好友召喚次數
    /// </summary>
    public ushort FriendLotteryCount;
    /// <summary>
    /// 點數召喚次數
    /// </summary>
    public ushort CashLotteryCount;
    /// <summary>
    /// 獲得4星角色次數
    /// </summary>
    public ushort Get4StarCount;
    /// <summary>
    /// 獲得5星角色次數
    /// </summary>
    public ushort Get5StarCount;
    /// <summary>
    /// 獲得6星角色次數
    /// </summary>
    public ushort Get6StarCount;

    /// <summary>
    /// 角色養成成就系統相關
    /// </summary>
    /// <summary>
    /// 角色限界突破次數
    /// </summary>
    public ushort WarriorLimitUpCount;
    /// <summary>
    /// 角色強化次數
    /// </summary>
    public ushort WarriorExpCount;
    /// <summary>
    /// 角色進化次數
    /// </summary>
    public ushort WarriorEvolutionCount;
    /// <summary>
    /// PVP勝利次數
    /// </summary>
    public ushort PvPWinCount;
    /// <summary>
    /// 掠奪幣交易次數
    /// </summary>
    public ushort PvPCoinExchangeCount;

    /// <summary>
    /// 是否綁定FaceBook
    /// </summary>
    public bool FBBinding;

    /// <summary>
    /// 遠征骰子免費
    /// </summary>
    public byte StageFreeRemoteDice;

    /// <summary>
    /// 歷史存入金額
    /// </summary>
    public uint TotalSaveMoney;

    /// <summary>
    /// Fills every warrior and login-award slot with a new object, so none of the 500 warriors or 9
    /// login awards is null. Slots with WarriorID 0 are empty.
    /// </summary>
    public TRoleData()
    {
        for (int i = 0; i < Warriors.Length; ++i)
            Warriors[i] = new TWarriorSaveData();
        for (int i = 0; i < LoginAward.Length; ++i)
            LoginAward[i] = new TLoginAwardInfo();
    }
}
#endregion
