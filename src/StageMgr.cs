using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 關卡管理
/// Runs a stage from the 4/1 reply to its result: the board (StageController, UI_Stage), the
/// battles on it and PvP battles (BattleController, UI_Battle), the grid awards, and the reports
/// whose replies end the run (4/3 clear, 254/7 leave → 4/4, 4/103 PvP result).
/// The run's state lives in GRole's GameSetting.StageTemporary, which keeps it in PlayerPrefs, so a
/// run can go on after a restart.
/// </summary>
public class StageMgr : Singleton<StageMgr>
{
    /// <summary>
    /// Scene objects: the board and the battlefield, found by their tags or made from the "Stage"
    /// and "Battle" prefabs. Only one of them is active at a time.
    /// </summary>
    public StageController Stage;
    public BattleController Battle;
    public UI_Stage UIStage;
    public UI_Battle UIBattle;

    /// <summary>
    /// Warrior models (NPC_%05d) and their LookIDs, at the same index.
    /// </summary>
    public List<GameObject> RMS_Warriors = new List<GameObject>();
    public List<ushort> RMS_Warriors_Table = new List<ushort>();
    /// <summary>
    /// Grid object prefabs (TStageGridData.Item / TriggedItem) and their names, at the same index.
    /// </summary>
    public List<GameObject> RMS_Objects = new List<GameObject>();
    public List<string> RMS_Objects_Table = new List<string>();

    public Sprite Sprite_StageBG;
    public Sprite Sprite_BattleBG;
    public Sprite Sprite_Ground;
    public Sprite Sprite_Fog;
    public Material Material_Ground;

    /// <summary>
    /// Alpha of the ground material; StageController.Update swings it between 0.5 and 1.
    /// </summary>
    public float GroundAlpha = 1f;
    public bool GroundFadeIn = false;

    /// <summary>
    /// Seconds UI_BattleFade stays closed after BattleFadeCallback, while the battle sets up.
    /// </summary>
    public float BattleFadeWait = 1f;

    //prefab names of the board and the battlefield
    const string StagePrefabName = "Stage";
    const string BattlePrefabName = "Battle";
    //ground and fog art of every grid
    const string GroundSpriteName = "Battlefield_Monopoly_BOX01";
    const string FogSpriteName = "Battlefield_Monopoly_BOX02";
    const string GroundMaterialName = "Battlefield_Monopoly_Ground";

    //地圖資料
    TStageData mStageData;
    //對手行動力 (PvP)
    ushort mOtherPlayerFP = 0;
    //正在處理的獎勵
    TStageGridAward mAward;
    //獎勵來自戰鬥
    bool mAwardFromBattle;
    //PvP 期間暫放的關卡暫存資料
    TStageTemporary mPvPStageTemporary;

    #region 關卡暫存資料
    private TGameSetting Setting
    {
        get { return Singleton<GRole>.Inst.GameSetting; }
    }

    public ushort StepCount
    {
        get { return Setting.StageTemporary.StepCount; }
        set { Setting.SetStageTemporary(stepCount: value); }
    }

    public ushort KillCount
    {
        get { return Setting.StageTemporary.KillCount; }
        set { Setting.SetStageTemporary(killCount: value); }
    }

    public ushort SkillCount
    {
        get { return Setting.StageTemporary.SkillCount; }
        set { Setting.SetStageTemporary(skillCount: value); }
    }

    public ushort PvPCount
    {
        get { return Setting.StageTemporary.PvPCount; }
    }

    public ushort CashCount
    {
        get { return Setting.StageTemporary.CashCount; }
    }

    public uint RoundCount
    {
        get { return Setting.StageTemporary.RoundCount; }
        set { Setting.SetStageTemporary(roundCount: value); }
    }

    /// <summary>
    /// Only ever becomes true within a run (SetStageTemporary ignores false).
    /// </summary>
    public bool HaveBattle
    {
        get { return Setting.StageTemporary.HaveBattle; }
        set { Setting.SetStageTemporary(haveBattle: value); }
    }

    public ushort NowGridIndex
    {
        get { return Setting.StageTemporary.NowGridIndex; }
        set { Setting.SetStageTemporary(nowGridIndex: value); }
    }

    public ushort FP
    {
        get { return Setting.StageTemporary.FP; }
    }

    public ushort OtherPlayerFP
    {
        get { return mOtherPlayerFP; }
    }

    public ushort[] ChooseAwardGridIndex
    {
        get { return Setting.StageTemporary.ChooseAwardGridIndex; }
    }

    public List<TStageGridAward> GridAwards
    {
        get { return Setting.StageTemporary.GridAwards; }
    }

    public TWarriorFightData[] Deploy
    {
        get { return Setting.StageTemporary.Deploy; }
    }

    public uint[] UseSkillRound
    {
        get { return Setting.StageTemporary.UseSkillRound; }
    }

    public void SetFP(int fp)
    {
        Setting.SetStageTemporary(fightPoint: Mathf.Clamp(fp, 0, 65535));
    }

    public void SetOtherPlayerFP(int fp)
    {
        mOtherPlayerFP = (ushort)Mathf.Clamp(fp, 0, 65535);
    }
    #endregion

    #region 載入
    /// <summary>
    /// Start-up: the board and battlefield objects, the screens they drive, and the grid art that
    /// every stage shares. Both scene objects are left inactive.
    /// </summary>
    public IEnumerator StartLoad()
    {
        GameObject stageObject = null;
        yield return CoroutineManager.StartCoroutineEx(LoadController(GConst.Unity_Tag_StageController, StagePrefabName, (obj) => stageObject = obj)).coroutine;
        if (stageObject != null)
        {
            Stage = stageObject.GetComponent<StageController>();
            stageObject.SetActive(false);
        }

        GameObject battleObject = null;
        yield return CoroutineManager.StartCoroutineEx(LoadController(GConst.Unity_Tag_BattleController, BattlePrefabName, (obj) => battleObject = obj)).coroutine;
        if (battleObject != null)
        {
            Battle = battleObject.GetComponent<BattleController>();
            battleObject.SetActive(false);
        }

        UIStage = MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>() as UI_Stage;
        UIBattle = MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>() as UI_Battle;

        ResObj aRMSObject = new ResObj();
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<Sprite>(GroundSpriteName, aRMSObject)).coroutine;
        Sprite_Ground = aRMSObject.Obj as Sprite;

        aRMSObject = new ResObj();
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<Sprite>(FogSpriteName, aRMSObject)).coroutine;
        Sprite_Fog = aRMSObject.Obj as Sprite;

        aRMSObject = new ResObj();
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<Material>(GroundMaterialName, aRMSObject)).coroutine;
        Material_Ground = aRMSObject.Obj as Material;
    }

    /// <summary>
    /// The object with the tag from the scene; without one, an instance of the prefab, given the
    /// tag. Hands null on when neither exists.
    /// </summary>
    private IEnumerator LoadController(string tag, string prefabName, System.Action<GameObject> result)
    {
        GameObject obj = GameObject.FindGameObjectWithTag(tag);
        if (obj == null)
        {
            ResObj aRMSObject = new ResObj();
            yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<GameObject>(prefabName, aRMSObject)).coroutine;
            if (aRMSObject.Obj != null)
            {
                obj = Object.Instantiate(aRMSObject.Obj) as GameObject;
                if (obj != null)
                {
                    obj.name = prefabName;
                    obj.tag = tag;
                }
            }
            else
            {
                Debug.LogWarning(prefabName + " Resource Not Found !!");
            }
            aRMSObject.DelObj();
        }
        result(obj);
    }

    /// <summary>
    /// Adds the warrior models (NPC_%05d) of the LookIDs not loaded yet. A model that fails to
    /// load is left out of both lists.
    /// </summary>
    private IEnumerator LoadWarriors(List<ushort> lookIDs)
    {
        for (int i = 0; i < lookIDs.Count; i++)
        {
            if (RMS_Warriors_Table.Contains(lookIDs[i]))
                continue;

            ResObj aRMSObject = new ResObj();
            yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<GameObject>(GConst.FileName_Warrior + lookIDs[i].ToString("00000"), aRMSObject)).coroutine;
            GameObject warrior = aRMSObject.Obj as GameObject;
            if (warrior != null && !RMS_Warriors_Table.Contains(lookIDs[i]))
            {
                RMS_Warriors.Add(warrior);
                RMS_Warriors_Table.Add(lookIDs[i]);
            }
        }
    }

    /// <summary>
    /// Adds the grid object prefabs not loaded yet.
    /// </summary>
    private IEnumerator LoadObjects(List<string> names)
    {
        for (int i = 0; i < names.Count; i++)
        {
            if (RMS_Objects_Table.Contains(names[i]))
                continue;

            ResObj aRMSObject = new ResObj();
            yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<GameObject>(names[i], aRMSObject)).coroutine;
            GameObject obj = aRMSObject.Obj as GameObject;
            if (obj != null && !RMS_Objects_Table.Contains(names[i]))
            {
                RMS_Objects.Add(obj);
                RMS_Objects_Table.Add(names[i]);
            }
        }
    }

    /// <summary>
    /// LookIDs of the given warriors that are in the warrior table, each once, added to list.
    /// </summary>
    private static void AddLookIDs(List<ushort> list, TWarriorFightData[] warriors)
    {
        if (warriors == null)
            return;

        for (int i = 0; i < warriors.Length; i++)
        {
            if (!GData.WarriorData.ContainsKey(warriors[i].ID))
                continue;
            ushort lookID = GData.WarriorData[warriors[i].ID].LookID;
            if (!list.Contains(lookID))
                list.Add(lookID);
        }
    }
    #endregion

    #region 關卡
    /// <summary>
    /// After the 4/1 reply: builds the drama's map from StageTemporary. dramaChange is true when the
    /// saved run was replaced by the server's (a new run); otherwise the saved run goes on from
    /// its grid, dice, counters and awards.
    /// </summary>
    public IEnumerator StartStage(bool dramaChange)
    {
        ushort dramaID = Setting.StageTemporary.DramaID;
        if (!GData.DramaData.ContainsKey(dramaID) || Stage == null || Battle == null)
        {
            MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>(EUIWaiting.Battle);
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_DramaID);
            yield break;
        }
        TDramaData drama = GData.DramaData[dramaID];

        // 地圖資料: TextAsset STAGE_%05d (Resources path Stage/Data/STAGE_%05d)
        ResObj aRMSObject = new ResObj();
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<TextAsset>(GConst.FileName_Stage_Data + drama.StageDataID.ToString("00000"), aRMSObject)).coroutine;
        TStageData stageData = null;
        try
        {
            stageData = GFunction.StageConvert(aRMSObject.Obj as TextAsset);
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
        aRMSObject.DelObj();
        if (stageData == null)
        {
            MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>(EUIWaiting.Battle);
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_StageID);
            yield break;
        }
        mStageData = stageData;

        // 背景: STAGE_BG_%03d for the board, BATTLE_BG_%03d for its battles
        aRMSObject = new ResObj();
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<Sprite>(GConst.FileName_Stage_BG + stageData.Background_Sprite.ToString("000"), aRMSObject)).coroutine;
        Sprite_StageBG = aRMSObject.Obj as Sprite;
        aRMSObject = new ResObj();
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<Sprite>(GConst.FileName_Battle_BG + stageData.Background_Sprite.ToString("000"), aRMSObject)).coroutine;
        Sprite_BattleBG = aRMSObject.Obj as Sprite;

        // 角色與物件: the team, every enemy the map can bring (enemy and boss grids, enemy
        // awards) and the grid objects
        List<ushort> lookIDs = new List<ushort>();
        List<string> objects = new List<string>();
        AddLookIDs(lookIDs, Deploy);
        for (int i = 0; i < stageData.Grids.Count; i++)
        {
            TStageGridData grid = stageData.Grids[i];
            if ((grid.Kind == EGrid.Enemy || grid.Kind == EGrid.Boss) && GData.EnemyGridData.ContainsKey(grid.Value))
                AddLookIDs(lookIDs, GData.EnemyGridData[grid.Value].Warriors);
            if (!string.IsNullOrEmpty(grid.Item) && !objects.Contains(grid.Item))
                objects.Add(grid.Item);
            if (!string.IsNullOrEmpty(grid.TriggedItem) && !objects.Contains(grid.TriggedItem))
                objects.Add(grid.TriggedItem);
        }
        for (int i = 0; i < GridAwards.Count; i++)
        {
            if (GridAwards[i].Kind == EAward.Enemy && GData.EnemyGridData.ContainsKey((ushort)GridAwards[i].Value))
                AddLookIDs(lookIDs, GData.EnemyGridData[(ushort)GridAwards[i].Value].Warriors);
        }
        yield return CoroutineManager.StartCoroutineEx(LoadWarriors(lookIDs)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(LoadObjects(objects)).coroutine;

        mAward = null;
        mAwardFromBattle = false;
        GroundAlpha = 1f;
        GroundFadeIn = false;

        // The board is active while it is built, so the role's components wake up before its first
        // grid event. Initialization starts the battle service and calls ShowStage.
        Battle.gameObject.SetActive(false);
        Stage.gameObject.SetActive(true);
        Stage.Initialization(stageData, dramaChange, drama.DiceMaxValue);

        Singleton<AudioMgr>.Inst.PlayMusic(stageData.Background_Music);
    }

    /// <summary>
    /// Shows the board and UI_Stage. isNew starts the drama talk from its first line and, for a
    /// new run, fills the team's HP and the drama's starting FP; rollDice rolls all three dice.
    /// </summary>
    public void ShowStage(bool isNew, bool rollDice)
    {
        if (Battle != null)
            Battle.gameObject.SetActive(false);
        Stage.gameObject.SetActive(true);

        if (isNew)
        {
            if (Battle != null && Battle.PlayerHP == 0)
                Battle.PlayerHP = Battle.PlayerMaxHP;
            if (FP == 0 && GData.DramaData.ContainsKey(Setting.StageTemporary.DramaID))
                SetFP(GData.DramaData[Setting.StageTemporary.DramaID].DefaultFightPoint);
        }

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_Stage>(isNew, rollDice);
    }

    /// <summary>
    /// Leaves the battlefield for the board and lets the role walk on.
    /// </summary>
    private void ReturnToStage()
    {
        if (Battle != null && Battle.gameObject.activeSelf)
        {
            MonoSingleton<UIMgr>.Inst.CloseUI<UI_Battle>();
            ShowStage(false, false);
        }
        if (Stage != null && Stage.Role != null)
            Stage.Role.StartMove();
    }

    /// <summary>
    /// Ends the run on screen: closes the board and battle screens and hides both scene objects.
    /// loser is the side that lost (OtherPlayer: a PvP battle). finished is true when the server
    /// has ended the run (4/3, 4/4, 4/103): the saved run is cleared and UI_Main opens under the
    /// result. With finished false (restart) the saved run is kept for the next 4/1.
    /// </summary>
    public void EndStage(EController loser, bool finished)
    {
        mAward = null;
        mAwardFromBattle = false;

        MonoSingleton<UIMgr>.Inst.CloseUI<UI_ChooseAward>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_BattleFade>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_Battle>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_Stage>();

        if (Battle != null)
            Battle.gameObject.SetActive(false);
        if (Stage != null)
            Stage.gameObject.SetActive(false);

        if (mPvPStageTemporary != null)
        {
            // A PvP battle ran on its own StageTemporary; the stage run put aside comes back.
            Setting.SetStageTemporary(stageTemporary: mPvPStageTemporary);
            mPvPStageTemporary = null;
        }
        else if (finished)
        {
            Setting.SetStageTemporary(stageTemporary: new TStageTemporary());
        }

        if (finished)
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_Main>();
    }
    #endregion

    #region 獎勵
    /// <summary>
    /// The award of a grid from GridAwards through StageAwardTable, or null. The last award covers
    /// the five grids of the boss row; other grids (grid not None or Boss) need their own entry.
    /// includeGot also hands on awards already taken.
    /// </summary>
    public TStageGridAward GetAward_GetAwardData(ushort gridIndex, bool includeGot, EGrid grid = EGrid.None)
    {
        ushort awardIndex;
        if (!Setting.StageAwardTable.TryGetValue(gridIndex, out awardIndex) || awardIndex >= GridAwards.Count)
            return null;

        TStageGridAward award = GridAwards[awardIndex];
        if (grid != EGrid.None && grid != EGrid.Boss && award.GridIndex != gridIndex)
            return null;
        if (!includeGot && award.Get)
            return null;
        return award;
    }

    /// <summary>
    /// Takes the award of the role's grid: marks it got, applies FP, HP and dice awards, and shows
    /// it on the grid (board) or in UI_Battle (after a won battle); GetAward_ShowCallback goes on.
    /// </summary>
    public void GetAward(bool fromBattle)
    {
        if (!fromBattle)
        {
            Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AutoAwardDice);
            // If a guide step takes over, it calls GetAward again when done.
            if (Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageAward)) { return; }
        }

        mAwardFromBattle = fromBattle;
        StageGridController nowGrid = Stage.Role.NowGrid;
        mAward = GetAward_GetAwardData(nowGrid.GridIndex, false, nowGrid.GridKind);
        if (mAward == null)
        {
            GetAward_ShowCallback(fromBattle);
            return;
        }

        Setting.SetStageTemporary(getAwardGridIndex: mAward.GridIndex);
        if (mAward.GridIndex < Stage.Grids.Count)
            Stage.Grids[mAward.GridIndex].UpdateObject();

        switch (mAward.Kind)
        {
            case EAward.FightPoint:
                SetFP(FP + mAward.Value);
                break;
            case EAward.HealthPoint:
                Battle.PlayerHP = (uint)Mathf.Clamp((long)Battle.PlayerHP + mAward.Value, 0, Battle.PlayerMaxHP);
                break;
            case EAward.Dice:
                // ±1 and ±5 change every die, 0 rolls them again (UI_Stage.UpdateDice).
                if (UIStage != null)
                    UIStage.UpdateDice(-1, mAward.Value);
                break;
        }

        if (fromBattle)
            UIBattle.AwardShow_Start(mAward.Kind, mAward.Value);
        else
            nowGrid.AwardShow_Start(mAward.Kind, mAward.Value);
    }

    /// <summary>
    /// After the award show. A warrior award takes a free ChooseAwardGridIndex slot; with all five
    /// taken, UI_ChooseAward lets the player drop one and calls GetAward_End.
    /// </summary>
    public void GetAward_ShowCallback(bool fromBattle)
    {
        mAwardFromBattle = fromBattle;
        if (mAward != null && mAward.Kind == EAward.Warrior && GData.WarriorData.ContainsKey((ushort)mAward.Value))
        {
            ushort gridIndex = Stage.Role.NowGrid.GridIndex;
            if (System.Array.IndexOf(ChooseAwardGridIndex, (ushort)0) >= 0)
            {
                Setting.SetStageTemporary(addAwardGridIndex: gridIndex);
            }
            else
            {
                MonoSingleton<UIMgr>.Inst.OpenUI<UI_ChooseAward>((ushort)mAward.Value);
                return;
            }
        }
        GetAward_End();
    }

    /// <summary>
    /// Ends the award: after a battle the victory show follows (then EndBattle), an enemy award
    /// brings a battle, anything else lets the role walk on.
    /// </summary>
    public void GetAward_End()
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_ChooseAward>();
        if (UIStage != null)
            UIStage.UpdateAward();

        TStageGridAward award = mAward;
        mAward = null;

        if (mAwardFromBattle)
        {
            mAwardFromBattle = false;
            UIBattle.VictoryShow_Start(EController.Computer);
            return;
        }

        if (award != null && award.Kind == EAward.Enemy)
        {
            if (GetEnemyData().ID == 0)
                BattleFadeCallback();
            else
                MonoSingleton<UIMgr>.Inst.OpenUI<UI_BattleFade>(new FadeInCallback(BattleFadeCallback), BattleFadeWait);
            return;
        }

        Stage.Role.StartMove();
    }
    #endregion

    #region 戰鬥
    /// <summary>
    /// The enemy of the role's grid: the grid's enemy (enemy and boss grids; an enemy grid whose
    /// award is got is beaten) or the enemy of an enemy award. ID 0 when there is none.
    /// </summary>
    public TEnemyGridData GetEnemyData()
    {
        if (Stage == null || Stage.Role == null || Stage.Role.NowGrid == null)
            return new TEnemyGridData(true);

        StageGridController grid = Stage.Role.NowGrid;
        ushort enemyID = 0;
        switch (grid.GridKind)
        {
            case EGrid.Enemy:
                {
                    TStageGridAward award = GetAward_GetAwardData(grid.GridIndex, true, EGrid.Enemy);
                    if (award == null || !award.Get)
                        enemyID = grid.GridValue;
                }
                break;
            case EGrid.Boss:
                enemyID = grid.GridValue;
                break;
            case EGrid.Award:
                {
                    TStageGridAward award = GetAward_GetAwardData(grid.GridIndex, true, EGrid.Award);
                    if (award != null && award.Kind == EAward.Enemy)
                        enemyID = (ushort)award.Value;
                }
                break;
        }

        if (enemyID != 0 && GData.EnemyGridData.ContainsKey(enemyID))
            return GData.EnemyGridData[enemyID];
        return new TEnemyGridData(true);
    }

    /// <summary>
    /// Runs while UI_BattleFade covers the screen: the battle with the grid's enemy, or with none
    /// the same as a won battle.
    /// </summary>
    public void BattleFadeCallback()
    {
        TEnemyGridData enemy = GetEnemyData();
        if (enemy.ID == 0)
        {
            EndBattle(true, 0);
            return;
        }
        CoroutineManager.StartCoroutineEx(StartBattle(EController.Computer, Deploy, enemy.Warriors));
    }

    /// <summary>
    /// Loads the warriors' models, hides the board and starts the battle with UI_Battle. A PvP
    /// battle (OtherPlayer) runs on a StageTemporary of its own, both sides at full HP; the stage
    /// run is put aside until EndStage.
    /// </summary>
    public IEnumerator StartBattle(EController enemyKind, TWarriorFightData[] friendly, TWarriorFightData[] enemy)
    {
        if (Battle == null)
            yield break;

        List<ushort> lookIDs = new List<ushort>();
        AddLookIDs(lookIDs, friendly);
        AddLookIDs(lookIDs, enemy);
        yield return CoroutineManager.StartCoroutineEx(LoadWarriors(lookIDs)).coroutine;

        if (enemyKind == EController.OtherPlayer)
        {
            if (mPvPStageTemporary == null)
                mPvPStageTemporary = Setting.StageTemporary;
            Setting.SetStageTemporary(stageTemporary: new TStageTemporary());
            SetOtherPlayerFP(0);
        }

        MonoSingleton<UIMgr>.Inst.CloseUI<UI_Stage>();
        if (Stage != null)
            Stage.gameObject.SetActive(false);
        Battle.gameObject.SetActive(true);

        Battle.BattleStart(friendly, enemy, enemyKind);
        if (enemyKind == EController.OtherPlayer)
        {
            Battle.PlayerHP = Battle.PlayerMaxHP;
            Battle.OtherPlayerHP = Battle.OtherPlayerMaxHP;
        }

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_Battle>(friendly, enemy, enemyKind);
    }

    /// <summary>
    /// After a battle's result show. PvP: the result report 4/103. A lost stage battle: leaving
    /// the stage (as UI_StageMenu does). A won boss battle: the clear report 4/3. Any other win:
    /// back to the board.
    /// </summary>
    public void EndBattle(bool win, ushort round)
    {
        if (Battle != null && Battle.gameObject.activeSelf && Battle.IsPvP)
        {
            SendPvPResult(win, round);
            return;
        }

        if (!win)
        {
            MonoSingleton<GProtocol>.Inst.SendMsg((byte)EMsg.C2G_Frame, (byte)EC2G_Frame.LeaveGame, new PacketData(), true);
            return;
        }

        if (Stage != null && Stage.Role != null && Stage.Role.NowGrid != null && Stage.Role.NowGrid.GridKind == EGrid.Boss)
        {
            SendStageClear(round);
            return;
        }

        ReturnToStage();
    }

    /// <summary>
    /// 4/3 關卡通關: u16 dramaID, u16 step, u16 kill, u16 skill, u32 rounds, u16 boss battle
    /// rounds, bool haveBattle, u32 HP, u32 max HP, 5 × u16 chosen warrior award grids, u8 n +
    /// n × u16 grids of the awards got, u32 × 3 HP checks (start, hurt, cure of the last battle).
    /// </summary>
    private void SendStageClear(ushort bossRound)
    {
        TStageTemporary temporary = Setting.StageTemporary;
        PacketData packet = new PacketData();
        packet.Push(temporary.DramaID);
        packet.Push(temporary.StepCount);
        packet.Push(temporary.KillCount);
        packet.Push(temporary.SkillCount);
        packet.Push(temporary.RoundCount);
        packet.Push(bossRound);
        packet.Push(temporary.HaveBattle);
        packet.Push(temporary.HP);
        packet.Push(Battle.PlayerMaxHP);
        for (int i = 0; i < temporary.ChooseAwardGridIndex.Length; i++)
        {
            packet.Push(temporary.ChooseAwardGridIndex[i]);
        }
        List<ushort> gotGrids = new List<ushort>();
        for (int i = 0; i < temporary.GridAwards.Count && gotGrids.Count < byte.MaxValue; i++)
        {
            if (temporary.GridAwards[i].Get)
                gotGrids.Add(temporary.GridAwards[i].GridIndex);
        }
        packet.Push((byte)gotGrids.Count);
        for (int i = 0; i < gotGrids.Count; i++)
        {
            packet.Push(gotGrids[i]);
        }
        packet.Push(Battle.mVerificationInitPlayerHP);
        packet.Push(Battle.mVerificationHurtPlayerHP);
        packet.Push(Battle.mVerificationPlayerCureHP);
        MonoSingleton<GProtocol>.Inst.SendMsg(4, 3, packet, true);
    }

    /// <summary>
    /// 4/103 PvP 結果: bool win, u16 rounds, u32 × 6 HP checks (start, hurt, cure of the player,
    /// then of the other player).
    /// </summary>
    private void SendPvPResult(bool win, ushort round)
    {
        PacketData packet = new PacketData();
        packet.Push(win);
        packet.Push(round);
        packet.Push(Battle.mVerificationInitPlayerHP);
        packet.Push(Battle.mVerificationHurtPlayerHP);
        packet.Push(Battle.mVerificationPlayerCureHP);
        packet.Push(Battle.mVerificationInitOtherPlayerHP);
        packet.Push(Battle.mVerificationHurtOtherPlayerHP);
        packet.Push(Battle.mVerificationOtherPlayerCureHP);
        MonoSingleton<GProtocol>.Inst.SendMsg(4, 103, packet, true);
    }
    #endregion
}
