/*
 * Holds every static game table as a keyed lookup and fills them all in one ordered loading pass.
 * StartLoad first waits for the shared RMSData asset download, then runs each table's LoadData
 * coroutine one after another. Each coroutine reads its named file as bytes, converts it into an
 * array of rows, and hands that array to a private EndLoad callback. The callback clears its table
 * and re-adds the rows under a key field, and a few callbacks also build derived group tables. The
 * drama tables depend on load order, and LoadProgress and LoadText report the current phase
 * through mNowLoadFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameUtils;
using SG;
using UnityEngine;

/// <summary>資料</summary>
public class GData
{
    /// <summary>門腳本資料</summary>
    public static DictionaryEx<ushort, TGateData> GateData = new DictionaryEx<ushort, TGateData>("IP", EndLoadGateData);
    /// <summary>武將資料</summary>
    public static DictionaryEx<ushort, TWarriorData> WarriorData = new DictionaryEx<ushort, TWarriorData>("Warrior", EndLoadWarriorData);
    /// <summary>武將等級成長資料</summary>
    public static DictionaryEx<ushort, TWarriorLimitGrowData> WarriorLimitGrowData = new DictionaryEx<ushort, TWarriorLimitGrowData>("WarriorLimitGrow", EndLoadWarriorLimitGrowData);
    /// <summary>武將攻擊成長資料</summary>
    public static DictionaryEx<ushort, TWarriorAtkGrowData> WarriorAtkGrowData = new DictionaryEx<ushort, TWarriorAtkGrowData>("WarriorAtkGrow", EndLoadWarriorAtkGrowData);
    /// <summary>武將生命值成長資料</summary>
    public static DictionaryEx<ushort, TWarriorHpGrowData> WarriorHpGrowData = new DictionaryEx<ushort, TWarriorHpGrowData>("WarriorHpGrow", EndLoadWarriorHpGrowData);
    /// <summary>武將恢復力成長資料</summary>
    public static DictionaryEx<ushort, TWarriorRestoreGrowData> WarriorRestoreGrowData = new DictionaryEx<ushort, TWarriorRestoreGrowData>("WarriorRestoreGrow", EndLoadWarriorRestoreGrowData);
    /// <summary>武將防禦力成長資料</summary>
    public static DictionaryEx<ushort, TWarriorDefGrowData> WarriorDefGrowData = new DictionaryEx<ushort, TWarriorDefGrowData>("WarriorDefGrow", EndLoadWarriorDefGrowData);
    /// <summary>武將經驗成長資料</summary>
    public static DictionaryEx<ushort, TWarriorExpGrowData> WarriorExpGrowData = new DictionaryEx<ushort, TWarriorExpGrowData>("WarriorExpGrow", EndLoadWarriorExpGrowData);
    /// <summary>武將編隊資料</summary>
    public static DictionaryEx<ushort, TWarriorExpeditionData> WarriorExpeditionData = new DictionaryEx<ushort, TWarriorExpeditionData>("WarriorExpedition", EndLoadWarriorExpeditionData);
    /// <summary>公式資料</summary>
    public static DictionaryEx<ushort, TFormulaData> FormulaData = new DictionaryEx<ushort, TFormulaData>("Formula", EndLoadFormulaData);
    /// <summary>技能資料</summary>
    public static DictionaryEx<ushort, TSkillData> SkillData = new DictionaryEx<ushort, TSkillData>("Skill", EndLoadSkillData);
    /// <summary>狀態資料</summary>
    public static DictionaryEx<ushort, TStatusData> StatusData = new DictionaryEx<ushort, TStatusData>("Status", EndLoadStatusData);
    /// <summary>狀態效果資料</summary>
    public static DictionaryEx<ushort, TStatusValueData> StatusValueData = new DictionaryEx<ushort, TStatusValueData>("StatusValue", EndLoadStatusValueData);
    /// <summary>AI資料</summary>
    public static DictionaryEx<ushort, TAIData> AIData = new DictionaryEx<ushort, TAIData>("AI", EndLoadAIData);
    /// <summary>AI群組</summary>
    public static Dictionary<ushort, List<ushort>> AIGroupTable = new Dictionary<ushort, List<ushort>>();
    /// <summary>劇情群組資料</summary>
    public static DictionaryEx<ushort, TDramaGroupData> DramaGroupData = new DictionaryEx<ushort, TDramaGroupData>("DramaGroup", EndLoadDramaGroupData);
    /// <summary>劇情群組</summary>
    public static Dictionary<ushort, List<ushort>> DramaGroupTable = new Dictionary<ushort, List<ushort>>();
    /// <summary>劇情資料</summary>
    public static DictionaryEx<ushort, TDramaData> DramaData = new DictionaryEx<ushort, TDramaData>("Drama", EndLoadDramaData);
    /// <summary>劇情對話資料</summary>
    public static DictionaryEx<ushort, TDramaTalkData> DramaTalkData = new DictionaryEx<ushort, TDramaTalkData>("DramaTalk", EndLoadDramaTalkData);
    /// <summary>劇情對話內容群組</summary>
    public static Dictionary<ushort, List<TDramaTalkInfo>> DramaTalkInfoData = new Dictionary<ushort, List<TDramaTalkInfo>>();
    /// <summary>劇情行事曆</summary>
    public static DictionaryEx<ushort, TDramaCalendarData> DramaCalendarData = new DictionaryEx<ushort, TDramaCalendarData>("DramaCalendar", EndLoadDramaCalendarData);
    /// <summary>敵方陣型</summary>
    public static DictionaryEx<ushort, TEnemyGridData> EnemyGridData = new DictionaryEx<ushort, TEnemyGridData>("EnemyGrid", EndLoadEnemyGridData);
    /// <summary>關卡獎勵資料</summary>
    public static DictionaryEx<ushort, TStageAwardData> StageAwardData = new DictionaryEx<ushort, TStageAwardData>("StageAward", EndLoadStageAwardData);
    /// <summary>PVP等級</summary>
    public static DictionaryEx<byte, TPvPRankData> PvPRankData = new DictionaryEx<byte, TPvPRankData>("PvPRank", EndLoadPvPRankData);
    /// <summary>PVP國家等級</summary>
    public static DictionaryEx<byte, TPvPNationGrowData> PvPNationGrowData = new DictionaryEx<byte, TPvPNationGrowData>("PvPNationGrow", EndLoadPvPNationGrowData);
    /// <summary>PVP賽季</summary>
    public static DictionaryEx<ushort, TPvPSeasonData> PvPSeasonData = new DictionaryEx<ushort, TPvPSeasonData>("PvPSeason", EndLoadPvPSeasonData);
    /// <summary>PVP獎勵</summary>
    public static DictionaryEx<ushort, TPvPSeasonAwardData> PvPSeasonAwardData = new DictionaryEx<ushort, TPvPSeasonAwardData>("PvPSeasonAward", EndLoadPvPSeasonAwardData);
    /// <summary>主角等級</summary>
    public static DictionaryEx<ushort, TPlayerGrowData> PlayerGrowData = new DictionaryEx<ushort, TPlayerGrowData>("PlayerGrow", EndLoadPlayerGrowData);
    /// <summary>兌換</summary>
    public static DictionaryEx<byte, TExchangeData> ExchangeData = new DictionaryEx<byte, TExchangeData>("Exchange", EndLoadExchangeData);
    /// <summary>商店</summary>
    public static DictionaryEx<ushort, TStoreData> StoreData = new DictionaryEx<ushort, TStoreData>("Store", EndLoadStoreData);
    /// <summary>貨幣</summary>
    public static DictionaryEx<byte, TMoneyData> MoneyData = new DictionaryEx<byte, TMoneyData>("Money", EndLoadMoneyData);
    /// <summary>
    /// Rows keyed by Index. As with every table here, the first row with a given key is kept and
    /// later duplicates are dropped by DictionaryEx.Add.
    /// </summary>
    public static DictionaryEx<byte, TSPLotteryData> SPLotteryData = new DictionaryEx<byte, TSPLotteryData>("SPLottery", EndLoadSPLottery);
    /// <summary>
    /// Keyed by TotalMoney rather than an ID, so two rows with the same TotalMoney collapse to the
    /// first one.
    /// </summary>
    public static DictionaryEx<uint, TPreferentialData> PreferentialData = new DictionaryEx<uint, TPreferentialData>("Preferential", EndLoadPreferential);
    /// <summary>
    /// Keyed by ID with a uint key type and filled by EndLoadUIDrawCtrl.
    /// </summary>
    public static DictionaryEx<uint, TUIDrawCtrlData> UIDrawCtrlData = new DictionaryEx<uint, TUIDrawCtrlData>("UIDrawCtrl", EndLoadUIDrawCtrl);
    /// <summary>101禮包</summary>
    public static DictionaryEx<byte, TGiftData> GiftData = new DictionaryEx<byte, TGiftData>("Gift", EndLoadGiftData);
    /// <summary>教學資料</summary>
    public static DictionaryEx<ushort, TTutorialData> TutorialData = new DictionaryEx<ushort, TTutorialData>("Tutorial", EndLoadTutorialData);
    /// <summary>載入畫面TIPS資料</summary>
    public static DictionaryEx<ushort, TLoadingTipsData> LoadingTipsData = new DictionaryEx<ushort, TLoadingTipsData>("LoadingTips", EndLoadLoadingTipsData);
    /// <summary>
    /// Requests the file named Bingo rather than LoginAward; the string passed here is exactly the
    /// name LoadData asks RMSData for.
    /// </summary>
    public static DictionaryEx<byte, TLoginAwardData> LoginAwardData = new DictionaryEx<byte, TLoginAwardData>("Bingo", EndLoadLoginAwardData);
    /// <summary>
    /// Loaded early in StartLoad, right after GateData, and keyed by ID.
    /// </summary>
    public static DictionaryEx<ushort, TTargetReward> TargetRewardData = new DictionaryEx<ushort, TTargetReward>("TargetReward", EndLoadTargetRewardData);
    /// <summary>
    /// Uses a byte key, so the table can hold at most 256 distinct IDs.
    /// </summary>
    public static DictionaryEx<byte, TOpenUrlInGame> OpenUrlInGameData = new DictionaryEx<byte, TOpenUrlInGame>("OpenUrlInGame", EndOpenUrlInGameData);    
    /// <summary>
    /// Its callback is EndTSubmittalsVersion, and it loads in StartLoad's first block, before the
    /// warrior tables.
    /// </summary>
    public static DictionaryEx<byte, TSubmittalsVersion> SubmittalsVersionData = new DictionaryEx<byte, TSubmittalsVersion>("SubmittalsVersion", EndTSubmittalsVersion);

    /// <summary>
    /// Wraps a Dictionary together with the table's file name and the callback that fills it. In
    /// this file, writes happen only in the EndLoad callbacks through Clear and Add; other members
    /// give read access.
    /// </summary>
    public class DictionaryEx<TKey, TValue>
    {
        /// <summary>
        /// Receives every row converted from the file, including rows whose keys repeat. The
        /// callback chooses the key field and so decides which rows survive.
        /// </summary>
        public delegate void LoadEndCallback(TValue[] datas);

        /// <summary>
        /// Reads straight from the inner Dictionary, so a missing key throws KeyNotFoundException;
        /// call ContainsKey first when a key may be absent.
        /// </summary>
        public TValue this[TKey key] { get { return mData[key]; } }
        public int Count { get { return mData.Count; } }
        /// <summary>
        /// Keys, Values and the enumerator expose the live inner collections. An enumeration in
        /// progress throws InvalidOperationException if the table is cleared and refilled
        /// meanwhile.
        /// </summary>
        public Dictionary<TKey, TValue>.KeyCollection Keys { get { return mData.Keys; } }
        public Dictionary<TKey, TValue>.ValueCollection Values { get { return mData.Values; } }
        /// <summary>
        /// Returning the Dictionary's enumerator lets foreach run directly over a DictionaryEx and
        /// yield KeyValuePair items.
        /// </summary>
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator() { return mData.GetEnumerator(); }

        /// <summary>
        /// Stays empty until LoadData's callback fills it, so reads made before StartLoad reaches
        /// this table find no entries.
        /// </summary>
        private Dictionary<TKey, TValue> mData = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Name of the table file requested from RMSData; an empty name makes LoadData log an error
        /// and stop.
        /// </summary>
        private string mFileName = string.Empty;
        /// <summary>
        /// May be null, in which case LoadData still converts the file but stores nothing.
        /// </summary>
        private LoadEndCallback mCallback;

        /// <summary>
        /// Called from GData's static field initializers. It only records the name and callback, so
        /// no file is read until LoadData runs.
        /// </summary>
        public DictionaryEx(string fileName, LoadEndCallback loadEndCallback)
        {
            mFileName = fileName;
            mCallback = loadEndCallback;
        }

        public bool ContainsKey(TKey key)
        {
            return mData.ContainsKey(key);
        }

        public void Clear()
        {
            mData.Clear();
        }

        /// <summary>
        /// Keeps the first value for a key and quietly ignores later ones, where Dictionary.Add
        /// would throw. Example: rows with IDs 4, 7, 4 leave two entries, and the second row 4 is
        /// dropped.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            if (mData.ContainsKey(key))
            {
                return;
            }

            mData.Add(key, value);
        }

        /// <summary>
        /// Coroutine that loads and converts one table. Every failure path logs and then ends the
        /// coroutine normally, so the StartLoad sequence carries on with the next table. On the
        /// empty-name and missing-file paths this table keeps whatever it held before.
        /// </summary>
        public IEnumerator LoadData()
        {
            if (mFileName == string.Empty)
            {
                Debug.LogError("Load Data [" + mFileName + "] Fail");
                yield break;
            }

            ResBytes aResource = new ResBytes();
            // Goes through GData's shared static mRMSData, so it relies on the asset download that
            // StartLoad waits for; the bytes arrive in aResource.Data.
            yield return CoroutineManager.StartCoroutineEx(mRMSData.LoadData(mFileName, aResource)).coroutine;
            // A null buffer means the file was not found. This is logged as a warning rather than
            // an error, and the callback is not invoked.
            if (aResource.Data == null)
            {
                Debug.LogWarning("Load Data [" + mFileName + "] Fail, File Not Found");
                yield break;
            }

            try
            {
                // Converts the whole buffer, from offset 0 to its full length, into an array of
                // rows of the table's value type.
                var aDatas = DataConverter.LoadTableData<TValue>(aResource.Data, 0, aResource.Data.Length);
                if (mCallback != null)
                {
                    // The callback runs inside the try, so an exception thrown while it clears and
                    // refills the table is also caught and logged below.
                    mCallback(aDatas);
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged; loading then continues with the caller's
                // next step.
                Debug.LogError("Load Data [" + mFileName + "] Fail, " + e.Message);
            }
        }
    }
    
    /// <summary>
    /// Status text for the loading screen. While mNowLoadFile is negative (the asset download
    /// phase), it picks one of two strings depending on whether RMSData has reported any progress.
    /// Once table loading has begun, it returns a single fixed string.
    /// </summary>
    public static string LoadText
    {
        get
        {
            if (mNowLoadFile < 0)
            {
                // Strings are looked up through the GString singleton by numeric ID.
                return mRMSData.TotalProgress != 0 ? Singleton<GString>.Inst[60492u] : Singleton<GString>.Inst[60493u];
            }
            return Singleton<GString>.Inst[60489u];
        }
    }
    /// <summary>
    /// During the download phase it reports RMSData's TotalProgress; afterwards it reports the
    /// share of tables done. Example: after 19 tables have loaded, 19 / 38 gives 0.5, and after the
    /// last one, 38 / 38 gives 1.
    /// </summary>
    public static float LoadProgress { get { return mNowLoadFile < 0 ? mRMSData.TotalProgress : mNowLoadFile / mTotalFile; } }
    /// <summary>
    /// Must equal the number of LoadData calls in StartLoad, currently 38, so that LoadProgress
    /// ends exactly at 1. Adding a table without raising this value would push progress above 1.
    /// </summary>
    private static float mTotalFile = 38;
    /// <summary>
    /// The single download manager shared by StartLoad and by every DictionaryEx.LoadData.
    /// </summary>
    private static RMSData mRMSData = new RMSData();
    /// <summary>
    /// -1 marks the asset download phase, and from 0 upward it counts finished tables. It is stored
    /// as a float so the division in LoadProgress is not integer division.
    /// </summary>
    private static float mNowLoadFile = -1;
    
    /// <summary>開始下載</summary>
    public static IEnumerator StartLoad()
    {
        // Resets to the download phase so LoadText and LoadProgress report RMSData again, even
        // when StartLoad is called a second time.
        mNowLoadFile = -1;
        // Starts the full asset download only once. If the download was already started, this call
        // just waits in the loop below.
        if (!mRMSData.LoadStarted)
        {
            yield return CoroutineManager.StartCoroutineEx(mRMSData.LoadAllAssets(true)).coroutine;
        }

        // Polls once per frame until RMSData reports completion, which also covers a download
        // started elsewhere. The table files are read through RMSData only after this point.
        while (!mRMSData.LoadFinished)
        {
            yield return null;
        }

        // Switches LoadText and LoadProgress to the table phase.
        mNowLoadFile = 0;
        // Each table is fully loaded and converted before the counter advances and the next table
        // starts.
        yield return CoroutineManager.StartCoroutineEx(LoadingTipsData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(TutorialData.LoadData()).coroutine;
        ++mNowLoadFile;
        // GateData's callback also forwards its rows to GProtocol, so gate data reaches GProtocol
        // at this point in the sequence.
        yield return CoroutineManager.StartCoroutineEx(GateData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(TargetRewardData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(SubmittalsVersionData.LoadData()).coroutine;
        ++mNowLoadFile;

        // The warrior base table and its seven growth and expedition tables load as a block. None
        // of their callbacks read another table.
        yield return CoroutineManager.StartCoroutineEx(WarriorData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(WarriorLimitGrowData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(WarriorAtkGrowData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(WarriorHpGrowData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(WarriorRestoreGrowData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(WarriorDefGrowData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(WarriorExpGrowData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(WarriorExpeditionData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(FormulaData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(SkillData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(StatusData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(StatusValueData.LoadData()).coroutine;
        ++mNowLoadFile;
        // AIData's callback builds AIGroupTable from the rows it has just stored.
        yield return CoroutineManager.StartCoroutineEx(AIData.LoadData()).coroutine;
        ++mNowLoadFile;
        // DramaGroupData must stay before DramaData. Its callback rebuilds DramaGroupTable with
        // empty lists, and DramaData's callback only fills lists for groups already present.
        // Swapping the two would leave every group list empty.
        yield return CoroutineManager.StartCoroutineEx(DramaGroupData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(DramaData.LoadData()).coroutine;
        ++mNowLoadFile;
        // DramaTalkData rebuilds DramaTalkInfoData by itself and does not read the drama tables
        // loaded before it.
        yield return CoroutineManager.StartCoroutineEx(DramaTalkData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(DramaCalendarData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(EnemyGridData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(StageAwardData.LoadData()).coroutine;
        ++mNowLoadFile;
        // The PvP rank and nation growth tables are keyed by Lv rather than ID.
        yield return CoroutineManager.StartCoroutineEx(PvPRankData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(PvPNationGrowData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(PvPSeasonData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(PvPSeasonAwardData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(PlayerGrowData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(ExchangeData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(StoreData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(MoneyData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(SPLotteryData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(PreferentialData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(UIDrawCtrlData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(GiftData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(LoginAwardData.LoadData()).coroutine;
        ++mNowLoadFile;
        yield return CoroutineManager.StartCoroutineEx(OpenUrlInGameData.LoadData()).coroutine;
        // The counter ends at 38 here, matching mTotalFile, so LoadProgress reads 1.
        ++mNowLoadFile;
    }

    /// <summary>門腳本資料</summary>
    private static void EndLoadGateData(TGateData[] data)
    {
        // Clearing first makes a reload replace the table's contents rather than merge with the
        // old rows.
        GateData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            // Rows with a repeated ID keep the first occurrence, because DictionaryEx.Add ignores
            // repeats.
            GateData.Add(data[nIndex].ID, data[nIndex]);
        }
        // Passes the full unfiltered array, so GProtocol receives every row, including any whose
        // ID repeated an earlier one and was skipped above.
        MonoSingleton<GProtocol>.Inst.LoadGateData(data);
    }

    /// <summary>武將資料</summary>
    private static void EndLoadWarriorData(TWarriorData[] data)
    {
        // Same clear-then-add pattern as the other tables: rows are keyed by ID and the first
        // occurrence wins.
        WarriorData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            WarriorData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>武將限制成長資料</summary>
    private static void EndLoadWarriorLimitGrowData(TWarriorLimitGrowData[] data)
    {
        // Keyed by each row's ID, like the other warrior growth tables below.
        WarriorLimitGrowData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            WarriorLimitGrowData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>武將攻擊成長資料</summary>
    private static void EndLoadWarriorAtkGrowData(TWarriorAtkGrowData[] data)
    {
        WarriorAtkGrowData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            WarriorAtkGrowData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>武將生命值成長資料</summary>
    private static void EndLoadWarriorHpGrowData(TWarriorHpGrowData[] data)
    {
        WarriorHpGrowData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            WarriorHpGrowData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>武將恢復力成長資料</summary>
    private static void EndLoadWarriorRestoreGrowData(TWarriorRestoreGrowData[] data)
    {
        WarriorRestoreGrowData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            WarriorRestoreGrowData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>武將防禦力成長資料</summary>
    private static void EndLoadWarriorDefGrowData(TWarriorDefGrowData[] data)
    {
        WarriorDefGrowData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            WarriorDefGrowData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>武將經驗成長資料</summary>
    private static void EndLoadWarriorExpGrowData(TWarriorExpGrowData[] data)
    {
        WarriorExpGrowData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            WarriorExpGrowData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>武將編隊資料</summary>
    private static void EndLoadWarriorExpeditionData(TWarriorExpeditionData[] data)
    {
        WarriorExpeditionData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            WarriorExpeditionData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>公式</summary>
    private static void EndLoadFormulaData(TFormulaData[] data)
    {
        // Keyed by ID; looking up a formula ID that is not present throws through the indexer.
        FormulaData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            FormulaData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>技能</summary>
    private static void EndLoadSkillData(TSkillData[] data)
    {
        SkillData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            SkillData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>狀態</summary>
    private static void EndLoadStatusData(TStatusData[] data)
    {
        StatusData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            StatusData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>狀態效果</summary>
    private static void EndLoadStatusValueData(TStatusValueData[] data)
    {
        StatusValueData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            StatusValueData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>AI</summary>
    private static void EndLoadAIData(TAIData[] data)
    {
        // Keyed by ID; the group table below is derived from what this loop stores.
        AIData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            AIData.Add(data[nIndex].ID, data[nIndex]);
        }

        // Rebuilt from scratch from the stored rows rather than the raw array, so an AI row
        // dropped as a duplicate ID never appears in a group.
        AIGroupTable.Clear();
        var aEnumerator = AIData.Values.GetEnumerator();
        while (aEnumerator.MoveNext())
        {
            // Creates a group's list the first time its GroupID is seen.
            if (!AIGroupTable.ContainsKey(aEnumerator.Current.GroupID))
            {
                AIGroupTable.Add(aEnumerator.Current.GroupID, new List<ushort>());
            }
            // Example: AI 1 and AI 2 in group 5 plus AI 3 in group 7 give {5: [1, 2], 7: [3]}. The
            // Contains check keeps each list free of repeats.
            if (!AIGroupTable[aEnumerator.Current.GroupID].Contains(aEnumerator.Current.ID))
            {
                AIGroupTable[aEnumerator.Current.GroupID].Add(aEnumerator.Current.ID);
            }
        }
    }

    /// <summary>劇情群組</summary>
    private static void EndLoadDramaGroupData(TDramaGroupData[] data)
    {
        DramaGroupData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            DramaGroupData.Add(data[nIndex].ID, data[nIndex]);
        }

        // Clearing here also discards the drama IDs that EndLoadDramaData added, so reloading this
        // table needs DramaData reloaded after it.
        DramaGroupTable.Clear();
        var aEnumerator = DramaGroupData.Values.GetEnumerator();
        while (aEnumerator.MoveNext())
        {
            // Creates only one empty list per group ID; EndLoadDramaData fills these lists later.
            if (!DramaGroupTable.ContainsKey(aEnumerator.Current.ID))
            {
                DramaGroupTable.Add(aEnumerator.Current.ID, new List<ushort>());
            }
        }
    }

    /// <summary>劇情</summary>
    private static void EndLoadDramaData(TDramaData[] data)
    {
        DramaData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            DramaData.Add(data[nIndex].ID, data[nIndex]);
        }

        // Does not clear DramaGroupTable; it appends to the lists that EndLoadDramaGroupData
        // created.
        var aEnumerator = DramaData.Values.GetEnumerator();
        while (aEnumerator.MoveNext())
        {
            // A drama whose DramaGroupID has no entry in DramaGroupTable is placed in no group.
            // The Contains check stops a drama ID from being listed twice in its group.
            if (DramaGroupTable.ContainsKey(aEnumerator.Current.DramaGroupID) && !DramaGroupTable[aEnumerator.Current.DramaGroupID].Contains(aEnumerator.Current.ID))
            {
                DramaGroupTable[aEnumerator.Current.DramaGroupID].Add(aEnumerator.Current.ID);
            }
        }
    }

    /// <summary>劇情對話</summary>
    private static void EndLoadDramaTalkData(TDramaTalkData[] data)
    {
        DramaTalkData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            DramaTalkData.Add(data[nIndex].ID, data[nIndex]);
        }

        // Built from the stored rows; each row becomes one TDramaTalkInfo that carries only its
        // StringID and LookID.
        DramaTalkInfoData.Clear();
        var aEnumerator = DramaTalkData.Values.GetEnumerator();
        while (aEnumerator.MoveNext())
        {
            TDramaTalkInfo aInfo = new TDramaTalkInfo();
            aInfo.StringID = aEnumerator.Current.StringID;
            aInfo.LookID = aEnumerator.Current.LookID;

            // Talk entries are grouped under their DramaID, and a drama's list is created when its
            // first row is seen.
            if (!DramaTalkInfoData.ContainsKey(aEnumerator.Current.DramaID))
            {
                DramaTalkInfoData.Add(aEnumerator.Current.DramaID, new List<TDramaTalkInfo>());
            }

            // There is no duplicate check here: every stored talk row adds one entry, appended in
            // the order in which DramaTalkData's values enumerate.
            DramaTalkInfoData[aEnumerator.Current.DramaID].Add(aInfo);
        }
    }

    /// <summary>劇情行事曆</summary>
    private static void EndLoadDramaCalendarData(TDramaCalendarData[] data)
    {
        DramaCalendarData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            DramaCalendarData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>敵方陣型</summary>
    private static void EndLoadEnemyGridData(TEnemyGridData[] data)
    {
        EnemyGridData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            EnemyGridData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>關卡獎勵</summary>
    private static void EndLoadStageAwardData(TStageAwardData[] data)
    {
        StageAwardData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            StageAwardData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>PVP等級</summary>
    private static void EndLoadPvPRankData(TPvPRankData[] data)
    {
        PvPRankData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            // Keyed by Lv; if two rows share a level, the first is kept.
            PvPRankData.Add(data[nIndex].Lv, data[nIndex]);
        }
    }

    /// <summary>PVP國家等級</summary>
    private static void EndLoadPvPNationGrowData(TPvPNationGrowData[] data)
    {
        PvPNationGrowData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            PvPNationGrowData.Add(data[nIndex].Lv, data[nIndex]);
        }
    }

    /// <summary>PVP賽季</summary>
    private static void EndLoadPvPSeasonData(TPvPSeasonData[] data)
    {
        PvPSeasonData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            // Keyed by ID; the season reward table loads right after this one.
            PvPSeasonData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>PVP獎勵</summary>
    private static void EndLoadPvPSeasonAwardData(TPvPSeasonAwardData[] data)
    {
        PvPSeasonAwardData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            PvPSeasonAwardData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>主角等級</summary>
    private static void EndLoadPlayerGrowData(TPlayerGrowData[] data)
    {
        PlayerGrowData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            // Keyed by Lv, so lookups use the player level as the key.
            PlayerGrowData.Add(data[nIndex].Lv, data[nIndex]);
        }
    }

    /// <summary>兌換</summary>
    private static void EndLoadExchangeData(TExchangeData[] data)
    {
        ExchangeData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            ExchangeData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>商店</summary>
    private static void EndLoadStoreData(TStoreData[] data)
    {
        StoreData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            // Keyed by StoneNum rather than an ID, so rows that share a StoneNum collapse to the
            // first.
            StoreData.Add(data[nIndex].StoneNum, data[nIndex]);
        }
    }
    
    /// <summary>貨幣</summary>
    private static void EndLoadMoneyData(TMoneyData[] data)
    {
        MoneyData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            // Keyed by Index, a byte, like the SPLottery table.
            MoneyData.Add(data[nIndex].Index, data[nIndex]);
        }
    }

    /// <summary>
    /// Fills SPLotteryData, keyed by each row's Index.
    /// </summary>
    private static void EndLoadSPLottery(TSPLotteryData[] data)
    {
        SPLotteryData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            SPLotteryData.Add(data[nIndex].Index, data[nIndex]);
        }
    }

    /// <summary>
    /// Fills PreferentialData, keyed by each row's TotalMoney.
    /// </summary>
    private static void EndLoadPreferential(TPreferentialData[] data)
    {
        PreferentialData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            PreferentialData.Add(data[nIndex].TotalMoney, data[nIndex]);
        }
    }

    /// <summary>
    /// Fills UIDrawCtrlData, keyed by each row's ID.
    /// </summary>
    private static void EndLoadUIDrawCtrl(TUIDrawCtrlData[] data)
    {
        UIDrawCtrlData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            UIDrawCtrlData.Add(data[nIndex].ID, data[nIndex]);
        }
    }
    
    /// <summary>101禮包</summary>
    private static void EndLoadGiftData(TGiftData[] data)
    {
        GiftData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            GiftData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>教學資料</summary>
    private static void EndLoadTutorialData(TTutorialData[] data)
    {
        TutorialData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            TutorialData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>
    /// Fills LoadingTipsData; this is the first table StartLoad loads.
    /// </summary>
    private static void EndLoadLoadingTipsData(TLoadingTipsData[] data)
    {
        LoadingTipsData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            LoadingTipsData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>
    /// Fills LoginAwardData from the rows of the Bingo file, keyed by ID.
    /// </summary>
    private static void EndLoadLoginAwardData(TLoginAwardData[] data)
    {
        LoginAwardData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            LoginAwardData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>
    /// Fills TargetRewardData, keyed by ID.
    /// </summary>
    private static void EndLoadTargetRewardData(TTargetReward[] data)
    {
        TargetRewardData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            TargetRewardData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>瀏覽器</summary>
    private static void EndOpenUrlInGameData(TOpenUrlInGame[] data)
    {
        // Keyed by a byte ID, using the same clear-then-add pattern.
        OpenUrlInGameData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            OpenUrlInGameData.Add(data[nIndex].ID, data[nIndex]);
        }
    }

    /// <summary>送審版本表</summary>
    private static void EndTSubmittalsVersion(TSubmittalsVersion[] data)
    {
        // Loaded fifth in StartLoad, so this table is filled before the warrior and battle tables.
        SubmittalsVersionData.Clear();
        for (int nIndex = 0; nIndex < data.Length; ++nIndex)
        {
            SubmittalsVersionData.Add(data[nIndex].ID, data[nIndex]);
        }
    }
}
