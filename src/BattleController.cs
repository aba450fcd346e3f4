/*
 * Runs a turn-based battle between up to five friendly and five enemy warriors. FixedUpdate steps
 * a phase state machine forward whenever State_CheckComplete reports that the attack buttons,
 * skill casts, number pop-ups and warrior animations have settled. The player chains adjacent
 * attack buttons through DragListController callbacks, and Attack_Select_End charges FP, applies
 * heart and combo effects and moves the battle into an attack phase. Fire, Water and Rock buttons
 * act at each round end, and UpdateFightAttr totals per-side stats such as max HP and defense.
 * BattleStart must run before FixedUpdate leaves End, and BattleEnd or a revive closes the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns both warrior rows, the attack button grid and the phase state. Friendly slot 0 and enemy
/// slot 0 act as side leaders: round FP, status damage from special buttons, heart cures and
/// attack-completion flags all go through them.
/// </summary>
public class BattleController : MonoBehaviour
{
    // 前台战斗动画
    public Sprite Sprite_AtkButton_Fighter;
    public Sprite Sprite_AtkButton_Witcher;
    public Sprite Sprite_AtkButton_Defender;
    public Sprite Sprite_AtkButton_Healer;
    public Sprite Sprite_AtkButton_Heart;
    public Sprite Sprite_AtkButton_Lock;
    public Sprite Sprite_AtkButton_Fire;
    public Sprite Sprite_AtkButton_Water;
    public Sprite Sprite_AtkButton_Rock;
    public Sprite Sprite_AtkButton_BlackHeart;
    public Texture[] Texture_SkillBG;
    /// <summary>
    /// Overwritten in Awake from the camera and screen width, so the Inspector value only matters
    /// until Awake runs.
    /// </summary>
    public float WarriorHorizontalSpace;
    public float WarriorVerticalSpace;
    public float WarriorVerticalOffset;
    public Transform WarriorRoot;
    /// <summary>
    /// Exactly five slots, all read without null checks, so every slot must be assigned. Unused
    /// slots are initialised with empty fight data and filtered through Available.
    /// </summary>
    public BattleWarriorController[] FriendlyWarriors = new BattleWarriorController[5];
    /// <summary>
    /// Counts only the entries in the friendly data whose ID exists in GData.WarriorData.
    /// UpdateFightAttr scans just the first FriendlyNum slots.
    /// </summary>
    public int FriendlyNum;
    /// <summary>
    /// -1 means no enemy is focused. Otherwise it holds the WarriorIndex that Get_Target prefers
    /// for single-target picks.
    /// </summary>
    public int FocusEnemyIndex = -1;
    public GameObject FriendEffect;
    /// <summary>
    /// Same five-slot rules as FriendlyWarriors. Slot 0 also decides EnemyKind and IsPvP.
    /// </summary>
    public BattleWarriorController[] EnemyWarriors = new BattleWarriorController[5];
    public int EnemyNum;
    public GameObject EnemyEffect;
    // 前台战斗操作
    public float AtkButtonSpace;
    public Transform AtkButtonRoot;
    /// <summary>
    /// Twelve buttons. The code treats each run of three indices (0–2, 3–5, …) as one vertical
    /// group, and only indices 0–2 and 9–11 carry bonus arrows.
    /// </summary>
    public BattleAtkButtonController[] AtkButtons = new BattleAtkButtonController[12];
    public DragListController DragController;
    /// <summary>
    /// One line per gap between consecutive dragged buttons, which is one fewer than the
    /// twelve-button drag maximum. The slot after the last button is reused for the gray line to
    /// the pointer.
    /// </summary>
    public LineRenderer[] DragLines = new LineRenderer[11];
    public Material Material_GrayLine;
    public Material Material_BlueLine;
    public Material Material_YellowLine;
    public SpriteRenderer Background;
    public GameObject GuideMask_Row;
    public GameObject GuideMask_Column;
    public GameObject GuideMask_All;
    public LineRenderer GuideDragLine;
    // 战斗控制
    private BattleState mState = BattleState.End;
    /// <summary>
    /// Snapshot of AutoBattle taken when PlayerRound last ran. FixedUpdate uses it to re-run
    /// PlayerRound once if auto battle is switched on mid-round.
    /// </summary>
    private bool mAIRound;
    public ushort Round
    {
        get
        {
            return mRound;
        }
    }
    /// <summary>
    /// Incremented only in PlayerRoundStart, so one player half plus one enemy half counts as one
    /// round.
    /// </summary>
    private ushort mRound = 0;
    public BattleState State
    {
        get
        {
            return mState;
        }
    }
    private bool mInfiniteLock;
    /// <summary>
    /// End of the current infinite-attack window. While it lies in the future, drags cost no FP and
    /// the player stays in PlayerRound after each attack; at or before now there is no window.
    /// </summary>
    private DateTime mInfiniteAttackTime = Singleton<TimeSys>.Inst.Now;
    public int InfiniteLeftSecond
    {
        get
        {
            // Seconds component of the span to the deadline, which is zero or negative once the
            // deadline has passed.
            return (mInfiniteAttackTime - Singleton<TimeSys>.Inst.Now).Seconds;
        }
    }
    /// <summary>
    /// -1 when no skill is in progress. A non-negative value blocks State_CheckComplete, new drags
    /// and further skill requests until a callback resets it.
    /// </summary>
    public int SkillWarriorIndex = -1;
    public EController EnemyKind
    {
        get
        {
            // Falls back to Computer when enemy slot 0 is unassigned.
            return EnemyWarriors[0] != null ? EnemyWarriors[0].Kind : EController.Computer;
        }
    }
    public byte RoundMaxComboCareer
    {
        get
        {
            return mRoundMaxComboCareer;
        }
    }
    /// <summary>
    /// Reset to 0 at the start of each half-round and set to the largest single-career count of the
    /// latest chain.
    /// </summary>
    private byte mRoundMaxComboCareer;
    /// <summary>
    /// Each array is a permutation of the three arrows set in Awake. Slot 0 goes to the highest
    /// button of the left or right group, slot 2 to the lowest.
    /// </summary>
    private EBonusArrow[] mBonusArrow_Left = new EBonusArrow[3];
    private EBonusArrow[] mBonusArrow_Right = new EBonusArrow[3];
    public bool BattleDebug_MinHurt;
    public bool BattleDebug_MaxHurt;
    public bool BattleDebug_FreeSkill;

    public bool IsPvP
    {
        get
        {
            // Unlike EnemyKind, this reads enemy slot 0 without a null guard.
            return EnemyWarriors[0].Kind == EController.OtherPlayer;
        }
    }

    public uint PlayerHP
    {
        get
        {
            // Player HP is kept in the stage's temporary settings rather than on this component,
            // so it carries from battle to battle within a stage. It is one total for the whole
            // friendly side.
            return Singleton<GRole>.Inst.GameSetting.StageTemporary.HP;
        }
        set
        {
            // Only the HP position receives the new value; the other arguments are -1, false or
            // null.
            Singleton<GRole>.Inst.GameSetting.SetStageTemporary(-1, -1, -1, -1, -1, -1, -1, false, -1, value, -1, -1, -1, -1, -1, null, null);
        }
    }
    private uint mPlayerMaxHP;
    public uint PlayerMaxHP
    {
        get
        {
            // Reports at least 1 even before UpdateFightAttr has summed anything. UpdateFightAttr
            // itself compares against the raw field.
            return (uint)Mathf.Max(1, mPlayerMaxHP);
        }
    }
    private uint mPlayerRestore;
    public uint PlayerRestore
    {
        get
        {
            return mPlayerRestore;
        }
    }
    private int mPlayerRestoreAdd;
    public int PlayerRestoreAdd
    {
        get
        {
            return mPlayerRestoreAdd;
        }
    }
    private float mPlayerRestoreRateAdd;
    public float PlayerRestoreRateAdd
    {
        get
        {
            return mPlayerRestoreRateAdd;
        }
    }
    /// <summary>
    /// Default 1 matches what UpdateFightAttr produces for a side with no warriors: 0 minus (0 -
    /// 1).
    /// </summary>
    private float mPlayerComboCureRateAdd = 1;
    public float PlayerComboCureRateAdd
    {
        get
        {
            return mPlayerComboCureRateAdd;
        }
    }
    private uint mPlayerDefense;
    public uint PlayerDefense
    {
        get
        {
            return mPlayerDefense;
        }
    }
    private int mPlayerDefenseAdd;
    public int PlayerDefenseAdd
    {
        get
        {
            return mPlayerDefenseAdd;
        }
    }
    /// <summary>
    /// Same default as the value UpdateFightAttr yields for an empty side; computed values are
    /// clamped to 0.01–1.
    /// </summary>
    private float mPlayerDefenseRateAdd = 1;
    public float PlayerDefenseRateAdd
    {
        get
        {
            return mPlayerDefenseRateAdd;
        }
    }
    private ushort mPlayerDodgeRateAdd;
    public ushort PlayerDodgeRateAdd
    {
        get
        {
            return mPlayerDodgeRateAdd;
        }
    }

    /// <summary>
    /// Unlike PlayerHP, the opponent's HP total lives directly on this component.
    /// </summary>
    public uint OtherPlayerHP;
    private uint mOtherPlayerMaxHP;
    public uint OtherPlayerMaxHP
    {
        get
        {
            return (uint)Mathf.Max(1, mOtherPlayerMaxHP);
        }
    }
    private uint mOtherPlayerRestore;
    public uint OtherPlayerRestore
    {
        get
        {
            return mOtherPlayerRestore;
        }
    }
    private int mOtherPlayerRestoreAdd;
    public int OtherPlayerRestoreAdd
    {
        get
        {
            return mOtherPlayerRestoreAdd;
        }
    }
    private float mOtherPlayerRestoreRateAdd;
    public float OtherPlayerRestoreRateAdd
    {
        get
        {
            return mOtherPlayerRestoreRateAdd;
        }
    }
    private float mOtherPlayerComboCureRateAdd = 1;
    public float OtherPlayerComboCureRateAdd
    {
        get
        {
            return mOtherPlayerComboCureRateAdd;
        }
    }
    private uint mOtherPlayerDefense;
    public uint OtherPlayerDefense
    {
        get
        {
            return mOtherPlayerDefense;
        }
    }
    private int mOtherPlayerDefenseAdd;
    public int OtherPlayerDefenseAdd
    {
        get
        {
            return mOtherPlayerDefenseAdd;
        }
    }
    private float mOtherPlayerDefenseRateAdd = 1;
    public float OtherPlayerDefenseRateAdd
    {
        get
        {
            return mOtherPlayerDefenseRateAdd;
        }
    }
    private ushort mOtherPlayerDodgeRateAdd;
    public ushort OtherPlayerDodgeRateAdd
    {
        get
        {
            return mOtherPlayerDodgeRateAdd;
        }
    }

    /// <summary>
    /// BattleStart records the starting HP of both sides here and zeroes the hurt and cure totals.
    /// </summary>
    public uint mVerificationInitPlayerHP;
    public uint mVerificationHurtPlayerHP;
    public uint mVerificationPlayerCureHP;
    public uint mVerificationInitOtherPlayerHP;
    public uint mVerificationHurtOtherPlayerHP;
    public uint mVerificationOtherPlayerCureHP;

    // Unity
    private void Awake()
    {
        // Both groups start with the same three arrows, so later shuffles only reorder identical
        // sets.
        mBonusArrow_Left[0] = EBonusArrow.Up;
        mBonusArrow_Right[0] = EBonusArrow.Up;
        mBonusArrow_Left[1] = EBonusArrow.Down;
        mBonusArrow_Right[1] = EBonusArrow.Down;
        mBonusArrow_Left[2] = EBonusArrow.Right;
        mBonusArrow_Right[2] = EBonusArrow.Right;

        // Requires buttons 0 and 1 to sit in different rows of the same group; if they were level,
        // the spacing would be 0 and every adjacency check would fail.
        AtkButtonSpace = Mathf.Abs(AtkButtons[0].transform.parent.localPosition.y - AtkButtons[1].transform.parent.localPosition.y);

        // Derived from the world x at one sixth of the screen width, halved and divided by the
        // camera's x scale.
        WarriorHorizontalSpace = Mathf.Abs(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 6, 0, 0)).x - Camera.main.ScreenToViewportPoint(new Vector3(0, 0, 0)).x) / 2 / Camera.main.transform.localScale.x;
        // The side-wide effect anchors sit 1.5 spacings left and right of centre, at the warriors'
        // vertical offset.
        FriendEffect.transform.localPosition = new Vector3(WarriorHorizontalSpace * -1.5f, WarriorVerticalOffset, 0);
        EnemyEffect.transform.localPosition = new Vector3(WarriorHorizontalSpace * 1.5f, WarriorVerticalOffset, 0);

        // A chain may be one to twelve buttons long. BattleStart sets the same limits again.
        DragController.MinItem = 1;
        DragController.MaxItem = 12;
        // Check vets each new button, Change refreshes the lines and the FP preview, and End
        // resolves the finished chain.
        DragController.DragCheck += new DragListCheck(Attack_Select_Check);
        DragController.EndCallBack += new DragListCallBack(Attack_Select_End);
        DragController.ChangeCallBack += new DragListChange(Attack_Select_Change);
    }

    private void FixedUpdate()
    {
        // Each phase waits for State_CheckComplete and then calls the method for the next phase,
        // so the cycle runs PlayerRoundStart, PlayerRound, PlayerRoundEnd, EnemyRoundStart,
        // EnemyRound, EnemyRoundEnd and back. Start, End and WaitForEnd are handled here or
        // elsewhere.
        switch (mState)
        {
            case BattleState.Start:
                if (State_CheckComplete())
                {
                    Debug.Log("Player Round Start");
                    PlayerRoundStart();
                }
                break;
            case BattleState.PlayerRoundStart:
                if (State_CheckComplete())
                {
                    Debug.Log("Player Round");
                    PlayerRound();
                }
                break;
            case BattleState.PlayerRound:
                if (State_CheckComplete())
                {
                    Debug.Log("Player Round End");
                    PlayerRoundEnd();
                }
                else if (!Singleton<GRole>.Inst.GameSetting.AutoBattle)
                {
                    // Redrawn every physics step so the gray line keeps following the pointer
                    // during a manual drag.
                    Attack_Select_DrawLine();
                }
                else if (!mAIRound)
                {
                    // Auto battle was switched on after this round began. Re-entering PlayerRound
                    // lets the warriors' OnRound run again with mAIRound now true, so this happens
                    // once per round.
                    PlayerRound();
                }
                break;
            // Reached only after a chain ends outside an infinite window. Once the attack
            // finishes, the player's half goes straight to PlayerRoundEnd.
            case BattleState.PlayerAttack:
                if (State_CheckComplete())
                {
                    Debug.Log("Player Attack End");
                    PlayerRoundEnd();
                }
                else if (!Singleton<GRole>.Inst.GameSetting.AutoBattle)
                {
                    Attack_Select_DrawLine();
                }
                break;
            case BattleState.PlayerRoundEnd:
                if (State_CheckComplete())
                {
                    Debug.Log("Enemy Round Start");
                    EnemyRoundStart();
                }
                break;
            case BattleState.EnemyRoundStart:
                if (State_CheckComplete())
                {
                    Debug.Log("Enemy Round");
                    EnemyRound();
                }
                break;
            // An enemy chain moves EnemyRound to EnemyAttack, and both finish through the same
            // check.
            case BattleState.EnemyRound:
            case BattleState.EnemyAttack:
                if (State_CheckComplete())
                {
                    Debug.Log("Enemy Round End");
                    EnemyRoundEnd();
                }
                break;
            case BattleState.EnemyRoundEnd:
                if (State_CheckComplete())
                {
                    Debug.Log("Player Round Start");
                    PlayerRoundStart();
                }
                break;
            // CheckBattleEnd and CheckRoundLimit put the battle here; BattleEnd runs once
            // animations settle and sets End, which stops the machine.
            case BattleState.WaitForEnd:
                if (State_CheckComplete())
                {
                    Debug.Log("Battle End");
                    BattleEnd();
                }
                break;
        }
    }

    // 检测战斗阶段完成
    private bool State_CheckComplete()
    {
        // 检测攻击按钮是否完成
        for (int i = 0; i < AtkButtons.Length; i++)
        {
            // Any button still animating blocks every phase.
            if (!AtkButtons[i].Ready)
            {
                return false;
            }
        }
        // 检测技能释放是否完成
        if (SkillWarriorIndex >= 0)
        {
            // A skill still being cast or shown holds the current phase.
            return false;
        }
        // 检测武将获取FP是否完成
        if (mState != BattleState.PlayerRoundStart &&
            mState != BattleState.EnemyRoundStart &&
            Singleton<StageMgr>.Inst.UIBattle.ShowingNumber)
        {
            return false;
        }

        // aFriendlyState or aEnemyState selects which side's warriors are tested. aCheckState
        // chooses the rule: false means every available warrior must report StateComplete, true
        // means the first one that does ends the phase.
        bool aFriendlyState = false;
        bool aEnemyState = false;
        bool aCheckState = false;
        // Start, WaitForEnd and End leave both flags false, so those phases complete as soon as
        // nothing blocks above and no warrior is Showing.
        switch (mState)
        {
            case BattleState.PlayerRoundStart:
            case BattleState.PlayerRoundEnd:
                aFriendlyState = true;
                aCheckState = false;
                break;
            case BattleState.PlayerRound:
                // The player's round ends only when no infinite window is open and FP has run out.
                return InfiniteLeftSecond <= 0 && Singleton<StageMgr>.Inst.FP == 0;
            case BattleState.PlayerAttack:
                // During an infinite window no friendly warrior is tested and the result falls
                // through to false, so the attack phase holds until the window expires.
                aFriendlyState = mInfiniteAttackTime <= Singleton<TimeSys>.Inst.Now;
                aCheckState = true;
                break;
            case BattleState.EnemyRoundStart:
            case BattleState.EnemyRoundEnd:
                aEnemyState = true;
                aCheckState = false;
                break;
            case BattleState.EnemyRound:
                aEnemyState = true;
                aCheckState = false;
                break;
            case BattleState.EnemyAttack:
                aEnemyState = true;
                aCheckState = true;
                break;
        }
        // 检测武将回合过程是否完成
        for (int i = 0; i < FriendlyWarriors.Length; i++)
        {
            if (!FriendlyWarriors[i].Available)
            {
                continue;
            }
            // 退出条件
            if (FriendlyWarriors[i].Showing)
            {
                return false;
            }
            // Warriors are scanned in slot order, and the first one that is Showing or matches
            // decides. Example in PlayerAttack: if slot 0 has StateComplete true, the result is
            // true even if slot 2 is still busy.
            if (aFriendlyState && FriendlyWarriors[i].StateComplete == aCheckState)
            {
                return aCheckState;
            }
        }
        for (int i = 0; i < EnemyWarriors.Length; i++)
        {
            if (!EnemyWarriors[i].Available)
            {
                continue;
            }
            // 退出条件
            if (EnemyWarriors[i].Showing)
            {
                return false;
            }
            if (aEnemyState && EnemyWarriors[i].StateComplete == aCheckState)
            {
                return aCheckState;
            }
        }
        // No warrior decided: an all-complete phase (aCheckState false) has succeeded, while an
        // any-complete phase (aCheckState true) has found no finisher yet.
        return !aCheckState;
    }

    /// <summary>
    /// Resets the per-battle state, builds both rows and the button grid, and then totals side
    /// stats. Any earlier battle must have reached End first, or FixedUpdate keeps running the old
    /// phases.
    /// </summary>
    public void BattleStart(TWarriorFightData[] friendlyData, TWarriorFightData[] enemyData, EController enemyKind = EController.Computer)
    {
        Debug.Log("Battle Start");
        // Auto battle stays as set only after the guide is finished and against a computer enemy;
        // otherwise it is forced off.
        Singleton<GRole>.Inst.GameSetting.AutoBattle = Singleton<GRole>.Inst.Guide_End && enemyKind == EController.Computer ? Singleton<GRole>.Inst.GameSetting.AutoBattle : false;
        mRound = 0;
        SkillWarriorIndex = -1;
        FocusEnemyIndex = -1;
        mInfiniteLock = false;
        mInfiniteAttackTime = Singleton<TimeSys>.Inst.Now;
        // Setting Start here lets FixedUpdate begin polling; the first player round starts once
        // Start passes State_CheckComplete.
        mState = BattleState.Start;
        GuideMask_Row.SetActive(!Singleton<GRole>.Inst.Guide_End);
        GuideMask_Column.SetActive(!Singleton<GRole>.Inst.Guide_End);
        GuideMask_All.SetActive(!Singleton<GRole>.Inst.Guide_End);
        DragController.MinItem = 1;
        DragController.MaxItem = 12;
        // Must run before Attack_Bonus_Reset, which reads the freshly initialised button positions
        // to place the arrows.
        Initialization(friendlyData, enemyData, enemyKind);
        // true shuffles both arrow groups for this battle, or lays them out in fixed order while
        // the guide is running.
        Attack_Bonus_Reset(true);
        FocusTarget(null);
        for (int i = 0; i < FriendlyWarriors.Length; i++)
        {
            if (FriendlyWarriors[i].Available)
            {
                FriendlyWarriors[i].OnBattleStart();
            }
        }
        for (int i = 0; i < EnemyWarriors.Length; i++)
        {
            if (EnemyWarriors[i].Available)
            {
                EnemyWarriors[i].OnBattleStart();
            }
        }
        // Opponent totals are only rebuilt in PvP. Against a computer, the OtherPlayer fields keep
        // whatever they held before.
        UpdateFightAttr(EController.Player);
        if (enemyKind == EController.OtherPlayer)
        {
            UpdateFightAttr(EController.OtherPlayer);
        }
        // Snapshot of both sides' HP taken after UpdateFightAttr, so it includes any adjustment
        // from a max HP change.
        mVerificationInitPlayerHP = PlayerHP;
        mVerificationInitOtherPlayerHP = OtherPlayerHP;
        mVerificationHurtPlayerHP = 0;
        mVerificationPlayerCureHP = 0;
        mVerificationHurtOtherPlayerHP = 0;
        mVerificationOtherPlayerCureHP = 0;
    }

    /// <summary>
    /// Lets every warrior close out, then picks the result screen. In PvP the higher HP wins;
    /// against a computer, any remaining player HP counts as a win and grants the award.
    /// </summary>
    public void BattleEnd()
    {
        mState = BattleState.End;
        for (int i = 0; i < FriendlyWarriors.Length; i++)
        {
            if (FriendlyWarriors[i].Available)
            {
                FriendlyWarriors[i].OnBattleEnd();
            }
        }
        for (int i = 0; i < EnemyWarriors.Length; i++)
        {
            if (EnemyWarriors[i].Available)
            {
                EnemyWarriors[i].OnBattleEnd();
            }
        }
        if (IsPvP)
        {
            // A tie in PvP goes to the player.
            if (PlayerHP >= OtherPlayerHP)
            {
                Singleton<StageMgr>.Inst.UIBattle.VictoryShow_Start(EController.OtherPlayer);
            }
            else
            {
                Singleton<StageMgr>.Inst.UIBattle.DefeatShow_Start();
            }
        }
        else
        {
            // Against a computer, a battle that ends with the player still alive counts as a win.
            if (PlayerHP == 0)
            {
                Singleton<StageMgr>.Inst.UIBattle.DefeatShow_Start();
            }
            else
            {
                Singleton<StageMgr>.Inst.GetAward(true);
            }
        }
    }

    /// <summary>
    /// Begins the player's half. It first checks for an ended battle, then counts the round and
    /// grants the leader FP, and in PvP stops the battle at the round cap.
    /// </summary>
    private void PlayerRoundStart()
    {
        // Cleared before the end checks so a chain from the previous half does not leak into this
        // one.
        mRoundMaxComboCareer = 0;
        if (CheckBattleEnd(EController.Player))
        {
            return;
        }
        if (CheckBattleEnd(EnemyKind))
        {
            return;
        }
        // Only the player's half advances the round counter.
        GFunction.Inc(ref mRound, (ushort)1);
        // The stage-wide counter stops at uint.MaxValue instead of wrapping.
        Singleton<StageMgr>.Inst.RoundCount = Singleton<StageMgr>.Inst.RoundCount < uint.MaxValue ? Singleton<StageMgr>.Inst.RoundCount + 1 : Singleton<StageMgr>.Inst.RoundCount;
        if (Round > 1 || Singleton<StageMgr>.Inst.RoundCount > 1)
        {
            // The FP grant is skipped only when this is both the battle's first round and the
            // stage's first round. PvE grants 1 FP; PvP grants Round - 1 clamped to 1–5, e.g.
            // round 2 gives 1, round 4 gives 3, round 9 gives 5.
            FriendlyWarriors[0].CureFP(IsPvP ? (ushort)Mathf.Clamp(Round - 1, 1, 5) : (ushort)1, 0, 0);
        }
        // In PvP, reaching round 255 switches to WaitForEnd before the state becomes
        // PlayerRoundStart, so BattleEnd compares HP.
        if (IsPvP && CheckRoundLimit())
        {
            return;
        }
        mState = BattleState.PlayerRoundStart;
        for (int i = 0; i < FriendlyWarriors.Length; i++)
        {
            if (FriendlyWarriors[i].Available)
            {
                // Round-start handlers run as coroutines. The phase completes only after each
                // available warrior sets StateComplete.
                CoroutineManager.StartCoroutineEx(FriendlyWarriors[i].OnRoundStart());
            }
        }
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.BattleRoundStart);
    }

    /// <summary>
    /// Opens player input: warriors get OnRound, skill use is refreshed, and every button becomes
    /// pressable.
    /// </summary>
    private void PlayerRound()
    {
        if (CheckBattleEnd(EController.Player))
        {
            return;
        }
        if (CheckBattleEnd(EnemyKind))
        {
            return;
        }
        mState = BattleState.PlayerRound;
        // Recorded so FixedUpdate can tell whether this round began under auto battle.
        mAIRound = Singleton<GRole>.Inst.GameSetting.AutoBattle;
        for (int i = 0; i < FriendlyWarriors.Length; i++)
        {
            if (FriendlyWarriors[i].Available)
            {
                FriendlyWarriors[i].OnRound();
            }
        }
        // Called with false on entry to the player's round.
        Singleton<StageMgr>.Inst.UIBattle.UpdateAllowSkill(false);
        for (int i = 0; i < AtkButtons.Length; i++)
        {
            AtkButtons[i].SetActive(true);
        }
    }

    /// <summary>
    /// Closes the player's half. Special buttons act before the warriors' round-end hooks, input is
    /// disabled, and any half-drawn chain is dropped.
    /// </summary>
    private void PlayerRoundEnd()
    {
        mState = BattleState.PlayerRoundEnd;
        // Runs while mState is already PlayerRoundEnd, which is how ActiveSpecialAtkButton knows
        // the friendly leader takes the effects.
        ActiveSpecialAtkButton();
        for (int i = 0; i < FriendlyWarriors.Length; i++)
        {
            if (FriendlyWarriors[i].Available)
            {
                FriendlyWarriors[i].OnRoundEnd();
            }
        }
        for (int i = 0; i < AtkButtons.Length; i++)
        {
            AtkButtons[i].SetActive(false);
        }
        // Cancels any drag in progress and redraws through StageMgr's Battle reference so leftover
        // lines are cleared.
        DragController.DragCancel();
        Singleton<StageMgr>.Inst.Battle.Attack_Select_DrawLine();
    }

    /// <summary>
    /// Begins the enemy half with the same end checks as the player's. It does not advance Round,
    /// and FP is granted only in PvP from round 2 onward.
    /// </summary>
    private void EnemyRoundStart()
    {
        mRoundMaxComboCareer = 0;
        if (CheckBattleEnd(EController.Player))
        {
            return;
        }
        if (CheckBattleEnd(EnemyKind))
        {
            return;
        }
        mState = BattleState.EnemyRoundStart;
        if (Round > 1 && IsPvP)
        {
            // Same scale as the player's PvP grant: Round - 1 clamped to 1–5.
            EnemyWarriors[0].CureFP(((ushort)Mathf.Clamp(Round - 1, 1, 5)), 0, 0);
        }
        for (int i = 0; i < EnemyWarriors.Length; i++)
        {
            if (EnemyWarriors[i].Available)
            {
                CoroutineManager.StartCoroutineEx(EnemyWarriors[i].OnRoundStart());
            }    
        }
    }

    /// <summary>
    /// Hands control to each available enemy warrior's OnRound; the enemy's chain then comes back
    /// through Attack_Select_End.
    /// </summary>
    private void EnemyRound()
    {
        if (CheckBattleEnd(EController.Player))
        {
            return;
        }
        if (CheckBattleEnd(EnemyKind))
        {
            return;
        }
        mState = BattleState.EnemyRound;
        for (int i = 0; i < EnemyWarriors.Length; i++)
        {
            if (EnemyWarriors[i].Available)
            {
                EnemyWarriors[i].OnRound();
            }
        }
    }

    /// <summary>
    /// Mirrors PlayerRoundEnd for the enemy, except that buttons and drag lines are left untouched.
    /// </summary>
    private void EnemyRoundEnd()
    {
        mState = BattleState.EnemyRoundEnd;
        ActiveSpecialAtkButton();
        for (int i = 0; i < EnemyWarriors.Length; i++)
        {
            if (EnemyWarriors[i].Available)
            {
                EnemyWarriors[i].OnRoundEnd();
            }
        }
    }

    /// <summary>
    /// Applies Fire, Water and Rock button effects to the side whose half just ended, in that
    /// order. Water and Rock can reshape the grid before the next half.
    /// </summary>
    private void ActiveSpecialAtkButton()
    {
        // A computer enemy's half ending triggers none of these effects.
        if (State == BattleState.EnemyRoundEnd && EnemyKind == EController.Computer)
        {
            return;
        }
        // 火元素特殊按钮
        for (int i = 0; i < AtkButtons.Length; i++)
        {
            if (AtkButtons[i].Career == ECareer.Fire)
            {
                EffectController.PlayOnce("Effect_00180", 10, AtkButtons[i].transform, Vector3.zero, 1, null);
                if (State == BattleState.PlayerRoundEnd)
                {
                    // Each Fire button costs the ending side 7% of its max HP, dealt by the leader
                    // to itself as status damage. Example: PlayerMaxHP 1000 with two Fire buttons
                    // costs 70 + 70 = 140 HP.
                    FriendlyWarriors[0].Hurt(FriendlyWarriors[0], EHurtSource.Status, EElement.None, GFunction.RoundToUInt(PlayerMaxHP * 0.07f), 0);
                }
                else if (State == BattleState.EnemyRoundEnd && EnemyKind == EController.OtherPlayer)
                {
                    EnemyWarriors[0].Hurt(EnemyWarriors[0], EHurtSource.Status, EElement.None, GFunction.RoundToUInt(OtherPlayerMaxHP * 0.07f), 0);
                }
            }
        }
        // 水元素特殊按钮
        HashSet<int> aWaterButtons = new HashSet<int>();
        // Each Water button drains 1 FP from the ending side, but never takes FP below 1, then
        // turns one random non-Water neighbour into Water.
        for (int i = 0; i < AtkButtons.Length; i++)
        {
            if (aWaterButtons.Contains(i))
            {
                continue;
            }
            if (AtkButtons[i].Career == ECareer.Water)
            {
                if (State == BattleState.PlayerRoundEnd)
                {
                    // FP of 1 or 0 is left alone, so Water alone can never empty the pool.
                    if (FriendlyWarriors[0].FP > 1)
                    {
                        FriendlyWarriors[0].HurtFP(1);
                    }
                }
                else if (State == BattleState.EnemyRoundEnd && EnemyKind == EController.OtherPlayer)
                {
                    if (EnemyWarriors[0].FP > 1)
                    {
                        EnemyWarriors[0].HurtFP(1);
                    }
                }
                // 搜集互相链接的水元素按钮
                List<int> aLinkedButtons = new List<int>();
                // Neighbours are non-Water buttons whose parent lies within 1.2 spacings, which
                // includes the buttons directly above and below.
                for (int j = 0; j < AtkButtons.Length; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    if (AtkButtons[j].Career == ECareer.Water)
                    {
                        continue;
                    }
                    if (Vector3.Distance(AtkButtons[i].transform.parent.localPosition, AtkButtons[j].transform.parent.localPosition) > AtkButtonSpace * 1.2f)
                    {
                        continue;
                    }
                    aLinkedButtons.Add(j);
                }
                if (aLinkedButtons.Count > 0)
                {
                    EffectController.PlayOnce("Effect_00181", 10, AtkButtons[i].transform, Vector3.zero, 1, null);
                    // UnityEngine.Random.Range with int bounds excludes the upper bound, so every
                    // candidate index is reachable.
                    int aIndex = aLinkedButtons[UnityEngine.Random.Range(0, aLinkedButtons.Count)];
                    AtkButtons[aIndex].Reset(ECareer.Water, false, true);
                    // Buttons converted here are skipped when the loop reaches them, so each Water
                    // button spreads only one step per round end.
                    aWaterButtons.Add(aIndex);
                }
            }
        }
        // 岩石元素特殊按钮
        List<int> aRockButtons = new List<int>();
        // Each Rock button crushes the nearest-found non-Rock button below it in its own group. A
        // Rock with nothing below breaks itself, deals damage and shields the rest of its group
        // for this pass.
        for (int i = 0; i < AtkButtons.Length; i++)
        {
            bool aIgnoreButton = false;
            for (int j = 0; j < aRockButtons.Count; j++)
            {
                // Integer division groups indices 0–2, 3–5 and so on. Once a Rock in a group has
                // broken, later buttons in that group are skipped.
                if (i / 3 == aRockButtons[j] / 3)
                {
                    aIgnoreButton = true;
                    break;
                }
            }
            if (aIgnoreButton)
            {
                continue;
            }
            if (AtkButtons[i].Career == ECareer.Rock)
            {
                EffectController.PlayOnce("Effect_00182", 10, AtkButtons[i].transform, Vector3.zero, 1, null);
                bool aNoBreak = true;
                // A candidate must be within 0.2 spacings horizontally, which means the same
                // group, and at most 1.5 spacings lower.
                for (int j = 0; j < AtkButtons.Length; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    Vector3 aDistance = AtkButtons[i].transform.parent.localPosition - AtkButtons[j].transform.parent.localPosition;
                    if (Mathf.Abs(aDistance.x) > AtkButtonSpace * 0.2f)
                    {
                        continue;
                    }
                    if (Mathf.Abs(aDistance.y) > AtkButtonSpace * 1.5f)
                    {
                        continue;
                    }
                    // Candidates above the Rock are ignored; one at the same height still counts.
                    if (aDistance.y < 0)
                    {
                        continue;
                    }
                    aNoBreak = false;
                    // A Rock below still marks aNoBreak false, so a Rock resting on another Rock
                    // does nothing this pass.
                    if (AtkButtons[j].Career == ECareer.Rock)
                    {
                        continue;
                    }
                    AtkButtons[j].Reset(ECareer.None, true, true);
                    break;
                }
                // Only a Rock with no button at all below it breaks.
                if (aNoBreak)
                {
                    aRockButtons.Add(i);
                    AtkButtons[i].Reset(ECareer.None, true, true);
                    if (State == BattleState.PlayerRoundEnd)
                    {
                        // A broken Rock costs 20% of max HP. Example: PlayerMaxHP 1000 loses 200.
                        FriendlyWarriors[0].Hurt(FriendlyWarriors[0], EHurtSource.Status, EElement.None, GFunction.RoundToUInt(PlayerMaxHP * 0.2f), 0);
                    }
                    else if (State == BattleState.EnemyRoundEnd && EnemyKind == EController.OtherPlayer)
                    {
                        EnemyWarriors[0].Hurt(EnemyWarriors[0], EHurtSource.Status, EElement.None, GFunction.RoundToUInt(OtherPlayerMaxHP * 0.2f), 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the focus box to an enemy, or clears it for null. Tapping the enemy that already has
    /// focus toggles focus off.
    /// </summary>
    public void FocusTarget(BattleWarriorController target)
    {
        int aPreEnemyIndex = FocusEnemyIndex;
        if (target == null)
        {
            FocusEnemyIndex = -1;
            Singleton<StageMgr>.Inst.UIBattle.Sprite_EnemyFocusBox.gameObject.SetActive(false);
            return;
        }
        // While the guide runs, taps are ignored until the guide reaches its focus step.
        if (!Singleton<GRole>.Inst.Guide_End && !Singleton<GRole>.Inst.Guide_Focus)
        {
            return;
        }
        // Focus is cleared before the remaining checks, so a rejected tap still removes any
        // earlier focus.
        FocusEnemyIndex = -1;
        Singleton<StageMgr>.Inst.UIBattle.Sprite_EnemyFocusBox.gameObject.SetActive(false);
        // During the guide's focus step only the enemy in slot 0 can be focused.
        if (!Singleton<GRole>.Inst.Guide_End && Singleton<GRole>.Inst.Guide_Focus && target.WarriorIndex != 0)
        {
            return;
        }
        if (target.Dead)
        {
            return;
        }
        // Compared against the value saved before clearing, so a repeat tap leaves focus cleared.
        if (aPreEnemyIndex == target.WarriorIndex)
        {
            return;
        }
        FocusEnemyIndex = target.WarriorIndex;
        Singleton<StageMgr>.Inst.UIBattle.Sprite_EnemyFocusBox.transform.localPosition = target.transform.position / 0.1953125f / 0.01f;
        Singleton<StageMgr>.Inst.UIBattle.Sprite_EnemyFocusBox.gameObject.SetActive(true);
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.BattleFocus);
    }

    /// <summary>
    /// Plays once on the side-wide anchor placed in Awake, raised two units.
    /// </summary>
    public void ShowEffect(string effect, bool isEnemy)
    {
        EffectController.PlayOnce(effect, 0, isEnemy ? EnemyEffect.transform : FriendEffect.transform, Vector3.up * 2, 1);
    }

    /// <summary>
    /// With hint false, it reserves the skill and opens a confirm dialog only if the skill is
    /// castable now. With hint true, it shows a read-only dialog only when the skill cannot be
    /// cast.
    /// </summary>
    public void Skill_CheckUse(int warriorIndex, bool hint)
    {
        if (Singleton<GRole>.Inst.GameSetting.AutoBattle)
        {
            return;
        }
        if (SkillWarriorIndex >= 0)
        {
            return;
        }
        if (warriorIndex >= FriendlyWarriors.Length)
        {
            return;
        }
        if (!FriendlyWarriors[warriorIndex].Available)
        {
            return;
        }
        ushort aActiveSkillID = FriendlyWarriors[warriorIndex].ActiveSkillID;
        if (!GData.SkillData.ContainsKey(aActiveSkillID))
        {
            return;
        }
        TSkillData aSkillData = GData.SkillData[aActiveSkillID];
        bool aAllow = false;
        // A skill is castable only during the player's own round, with HP above 0, and when the
        // warrior's own check accepts it.
        if (mState == BattleState.PlayerRound && PlayerHP > 0 && FriendlyWarriors[warriorIndex].Skill_CheckCanUse(aSkillData))
        {
            aAllow = true;
        }
        // In hint mode a castable skill shows nothing here.
        if (hint)
        {
            if (aAllow)
            {
                return;
            }
        }
        else
        {
            if (!aAllow)
            {
                return;
            }
            // Reserving the index before the dialog opens blocks new drags and phase changes while
            // the player decides.
            SkillWarriorIndex = warriorIndex;
        }
        uint aCostPower = 0;
        ushort aCostFP = 0;
        FriendlyWarriors[warriorIndex].Skill_GetCost(aSkillData, ref aCostPower, ref aCostFP);
        // Hints show the warrior's remaining delay, and the text built below adds the skill's full
        // delay, e.g. "2/5".
        byte aCastDelay = hint ? FriendlyWarriors[warriorIndex].Skill_GetCastDelay(aActiveSkillID) : aSkillData.CastDelay;
        // The explain text is filled from the warrior's effective stats, computed as (base + add)
        // × rate in long arithmetic, and from its max HP.
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckSkill>(new object[] {
            Singleton<GString>.Inst[aSkillData.Name],
            GFunction.ParseSkillExplain(Singleton<GString>.Inst[aSkillData.Explain],
            ((long)FriendlyWarriors[warriorIndex].Power + FriendlyWarriors[warriorIndex].PowerAdd) * FriendlyWarriors[warriorIndex].PowerRateAdd,
            ((long)FriendlyWarriors[warriorIndex].Restore + FriendlyWarriors[warriorIndex].RestoreAdd) * FriendlyWarriors[warriorIndex].RestoreRateAdd,
            ((long)FriendlyWarriors[warriorIndex].Defense + FriendlyWarriors[warriorIndex].DefenseAdd) * FriendlyWarriors[warriorIndex].DefenseRateAdd,
            FriendlyWarriors[warriorIndex].FightAttribute.MaxHP),
            aCostFP,
            aCastDelay + (hint ? "/" + aSkillData.CastDelay : string.Empty),
            hint ? null : new CheckBoxCallback(Skill_CheckCallback)
        });
    }

    /// <summary>
    /// Handles the confirm dialog. Any answer but True, or a warrior or skill that is no longer
    /// valid, releases the reservation.
    /// </summary>
    private void Skill_CheckCallback(ECheckBoxResult result, object param)
    {
        // Closed first so every early return leaves no dialog behind.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckSkill>();
        if (result != ECheckBoxResult.True)
        {
            SkillWarriorIndex = -1;
            return;
        }
        if (SkillWarriorIndex < 0 || SkillWarriorIndex >= FriendlyWarriors.Length)
        {
            SkillWarriorIndex = -1;
            return;
        }
        if (!FriendlyWarriors[SkillWarriorIndex].Available)
        {
            SkillWarriorIndex = -1;
            return;
        }
        if (!GData.WarriorData.ContainsKey(FriendlyWarriors[SkillWarriorIndex].WarriorID))
        {
            SkillWarriorIndex = -1;
            return;
        }
        ushort aActiveSkillID = FriendlyWarriors[SkillWarriorIndex].ActiveSkillID;
        if (!GData.SkillData.ContainsKey(aActiveSkillID))
        {
            SkillWarriorIndex = -1;
            return;
        }
        // Starts the skill banner, which leads to Skill_UIShowEndCallback.
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.BattleSkill);
        Singleton<StageMgr>.Inst.UIBattle.SkillShow_Start(FriendlyWarriors[SkillWarriorIndex].WarriorID, GData.SkillData[aActiveSkillID].Name);
    }

    /// <summary>
    /// Runs after the banner finishes. A failed Skill_Use releases the reservation at once; on
    /// success the reservation holds until Skill_WarriorShowEndCallback.
    /// </summary>
    public void Skill_UIShowEndCallback()
    {
        if (SkillWarriorIndex < 0 || SkillWarriorIndex >= FriendlyWarriors.Length)
        {
            SkillWarriorIndex = -1;
            return;
        }
        if (!FriendlyWarriors[SkillWarriorIndex].Available)
        {
            SkillWarriorIndex = -1;
            return;
        }
        if (!FriendlyWarriors[SkillWarriorIndex].Skill_Use(FriendlyWarriors[SkillWarriorIndex].ActiveSkillID, null))
        {
            SkillWarriorIndex = -1;
            return;
        }
    }

    /// <summary>
    /// Ignores calls from any warrior other than the one holding the reservation.
    /// </summary>
    public void Skill_WarriorShowEndCallback(int warriorIndex)
    {
        if (SkillWarriorIndex != warriorIndex)
        {
            return;
        }
        SkillWarriorIndex = -1;
        // Only the player's side is tested here; enemy deaths are caught by the next phase's end
        // checks.
        CheckBattleEnd(EController.Player);
    }

    /// <summary>
    /// Decides whether a button may join the current chain. It rejects all input while dialogs,
    /// auto battle, skills or the infinite lock are active, or outside the player's round.
    /// </summary>
    private bool Attack_Select_Check(Component[] walkSteps, Component newStep)
    {
        if (MonoSingleton<UIMgr>.Inst.Visible<UI_CheckBox>())
        {
            return false;
        }
        if (MonoSingleton<UIMgr>.Inst.Visible<UI_StageMenu>())
        {
            return false;
        }
        if (Singleton<GRole>.Inst.GameSetting.AutoBattle)
        {
            return false;
        }
        if (mState != BattleState.PlayerRound)
        {
            Debug.Log("Attack ERR: State = " + mState.ToString());
            return false;
        }
        if (PlayerHP == 0)
        {
            Debug.Log("Attack ERR: Dead");
            return false;
        }
        if (SkillWarriorIndex >= 0)
        {
            Debug.Log("Attack ERR: Skill");
            return false;
        }
        if (mInfiniteLock)
        {
            Debug.Log("Attack ERR: Infinite Lock");
            return false;
        }
        // The first button of a chain is accepted without an adjacency test and without the step
        // sound.
        if (walkSteps.Length == 0)
        {
            return true;
        }
        BattleAtkButtonController aLastStep = (BattleAtkButtonController)walkSteps[walkSteps.Length - 1];
        BattleAtkButtonController aCurrentStep = (BattleAtkButtonController)newStep;
        // Each new button must be within 1.5 spacings of the previous one on both axes, so
        // diagonal steps pass as well as straight ones.
        if (Mathf.Abs(aLastStep.transform.parent.localPosition.x - aCurrentStep.transform.parent.localPosition.x) > AtkButtonSpace * 1.5f)
        {
            return false;
        }
        if (Mathf.Abs(aLastStep.transform.parent.localPosition.y - aCurrentStep.transform.parent.localPosition.y) > AtkButtonSpace * 1.5f)
        {
            return false;
        }
        Singleton<AudioMgr>.Inst.PlaySound(5);
        return true;
    }

    /// <summary>
    /// Previews the FP cost: one point for the first button and one more at every change of career
    /// along the chain.
    /// </summary>
    public void Attack_Select_Change(Component[] atkButtons)
    {
        Attack_Select_DrawLine();
        byte aCostFP = 0;
        // During an infinite window the preview stays 0, matching the free attacks in
        // Attack_Select_End.
        if (mInfiniteAttackTime <= Singleton<TimeSys>.Inst.Now)
        {
            BattleAtkButtonController aLastAtkButton = null;
            for (int i = 0; i < atkButtons.Length; i++)
            {
                BattleAtkButtonController aAtkButton = (BattleAtkButtonController)atkButtons[i];
                // Example: Fighter, Fighter, Witcher, Fighter costs 3, since each career change
                // starts a new run.
                if (aLastAtkButton == null || aAtkButton.Career != aLastAtkButton.Career)
                {
                    GFunction.Inc(ref aCostFP, (byte)1);
                }
                aLastAtkButton = aAtkButton;
            }
        }
        Singleton<StageMgr>.Inst.UIBattle.UpdateCostFP(aCostFP);
    }

    /// <summary>
    /// Resolves a finished chain for whichever side owns the current phase. It counts careers,
    /// charges FP, shows combo and arrow bonuses, consumes the buttons, changes phase and then
    /// triggers heals and attacks.
    /// </summary>
    public IEnumerator Attack_Select_End(Component[] atkButtons)
    {
        byte aFighterCount = 0;
        byte aWitcherCount = 0;
        byte aDefenderCount = 0;
        byte aHealerCount = 0;
        byte aCureCount = 0;
        byte aEnemyCureCount = 0;
        EBonusArrow aBonusArrowStart = EBonusArrow.None;
        EBonusArrow aBonusArrowEnd = EBonusArrow.None;
        // Any state other than PlayerRound is treated as the enemy's chain.
        BattleWarriorController[] aWarriors = mState == BattleState.PlayerRound ? FriendlyWarriors : EnemyWarriors;
        byte aCostFP = 0;
        BattleAtkButtonController aLastAtkButton = null;
        for (int i = 0; i < atkButtons.Length; i++)
        {
            BattleAtkButtonController aAtkButton = (BattleAtkButtonController)atkButtons[i];
            switch (aAtkButton.Career)
            {
                case ECareer.Fighter:
                    GFunction.Inc(ref aFighterCount, (byte)1);
                    break;
                case ECareer.Witcher:
                    GFunction.Inc(ref aWitcherCount, (byte)1);
                    break;
                case ECareer.Defender:
                    GFunction.Inc(ref aDefenderCount, (byte)1);
                    break;
                case ECareer.Healer:
                    GFunction.Inc(ref aHealerCount, (byte)1);
                    break;
                case ECareer.Heart:
                    GFunction.Inc(ref aCureCount, (byte)1);
                    break;
                case ECareer.BlackHeart:
                    GFunction.Inc(ref aEnemyCureCount, (byte)1);
                    break;
            }
            // Start and end arrows come from the first and last buttons. A one-button chain leaves
            // the end arrow at None.
            if (i == 0)
            {
                aBonusArrowStart = aAtkButton.BonusArrow;
            }
            else if (i == atkButtons.Length - 1)
            {
                aBonusArrowEnd = aAtkButton.BonusArrow;
            }
            // Same run-based count as the preview in Attack_Select_Change.
            if (aLastAtkButton == null || aAtkButton.Career != aLastAtkButton.Career)
            {
                GFunction.Inc(ref aCostFP, (byte)1);
            }
            aLastAtkButton = aAtkButton;
        }
        // The player pays nothing during an infinite window. The enemy side always pays from the
        // other player's FP pool.
        if (mState == BattleState.PlayerRound)
        {
            if (InfiniteLeftSecond <= 0)
            {
                if (Singleton<StageMgr>.Inst.FP < aCostFP)
                {
                    // Too little FP stops the chain before anything is consumed; the buttons and
                    // phase stay as they were.
                    yield break;
                }
                FriendlyWarriors[0].HurtFP(aCostFP);
            }
        }
        else
        {
            if (Singleton<StageMgr>.Inst.OtherPlayerFP < aCostFP)
            {
                yield break;
            }
            EnemyWarriors[0].HurtFP(aCostFP);
        }
        // Only the four fighting careers count toward the round's top combo; hearts are excluded.
        mRoundMaxComboCareer = (byte)Mathf.Max(aFighterCount, aWitcherCount, aDefenderCount, aHealerCount);
        bool aFighterShowed = false;
        bool aWitcherShowed = false;
        bool aDefenderShowed = false;
        bool aHealerShowed = false;
        bool aCureShowed = false;
        // Walks the chain backwards so each career's combo label appears once, on its last button
        // in drag order.
        for (int i = atkButtons.Length - 1; i >= 0; i--)
        {
            BattleAtkButtonController aAtkButton = (BattleAtkButtonController)atkButtons[i];
            byte aNowCombo = 0;
            switch (aAtkButton.Career)
            {
                case ECareer.Fighter:
                    aNowCombo = aFighterShowed ? (byte)0 : aFighterCount;
                    aFighterShowed = true;
                    break;
                case ECareer.Witcher:
                    aNowCombo = aWitcherShowed ? (byte)0 : aWitcherCount;
                    aWitcherShowed = true;
                    break;
                case ECareer.Defender:
                    aNowCombo = aDefenderShowed ? (byte)0 : aDefenderCount;
                    aDefenderShowed = true;
                    break;
                case ECareer.Healer:
                    aNowCombo = aHealerShowed ? (byte)0 : aHealerCount;
                    aHealerShowed = true;
                    break;
                case ECareer.Heart:
                    aNowCombo = aCureShowed ? (byte)0 : aCureCount;
                    aCureShowed = true;
                    break;
            }
            // Combos of one are not shown. A career combo shows only if the side has an available
            // warrior of that career, while hearts always show.
            if (aNowCombo > 1)
            {
                for (int j = 0; j < aWarriors.Length; j++)
                {
                    if (aAtkButton.Career == ECareer.Heart || (aWarriors[j].Available && aWarriors[j].Career == aAtkButton.Career))
                    {
                        Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.Bonus, GFunction.Get_Battle_ComboAdd(aNowCombo) + 1, aAtkButton.transform.position / 0.1953125f / 0.01f, 0, false, 1, EElement.None);
                        break;
                    }
                }
            }
        }
        // Arrow bonus needs at least two buttons, a real end arrow equal to the start arrow, and a
        // single career run (cost at most 1).
        bool aArrowBonus = atkButtons.Length > 1 && aBonusArrowEnd != EBonusArrow.None && aBonusArrowStart == aBonusArrowEnd;
        if (aArrowBonus && aCostFP <= 1)
        {
            ushort aAddFP = 0;
            // Lengths 2–3 give no FP, 4–6 give 4, 7–9 give 7 and 10–12 give 9.
            switch (atkButtons.Length)
            {
                case 4:
                case 5:
                case 6:
                    aAddFP = 4;
                    break;
                case 7:
                case 8:
                case 9:
                    aAddFP = 7;
                    break;
                case 10:
                case 11:
                case 12:
                    aAddFP = 9;
                    break;
            }
            if (aAddFP > 0)
            {
                if (mState == BattleState.PlayerRound)
                {
                    FriendlyWarriors[0].CureFP(aAddFP, 0, 0);
                }
                else
                {
                    EnemyWarriors[0].CureFP(aAddFP, 0, 0);
                }
                BattleAtkButtonController aAtkButton = (BattleAtkButtonController)atkButtons[atkButtons.Length - 1];
                // The number pops up beside the arrow on the side of the group where the chain
                // ended. An end in the middle groups shows no side number.
                if (aAtkButton.AtkButtonIndex < 3)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (mBonusArrow_Left[j] == aBonusArrowEnd)
                        {
                            Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.Bonus, aAddFP, new Vector3(Singleton<StageMgr>.Inst.UIBattle.Sprite_BonusArrow_Left[j].transform.localPosition.x, Singleton<StageMgr>.Inst.UIBattle.Sprite_BonusArrow_Left[j].transform.localPosition.y + Singleton<StageMgr>.Inst.UIBattle.Sprite_BonusArrow_Left[j].transform.parent.localPosition.y), 0, false, 1, EElement.None);
                        }
                    }
                }
                else if (aAtkButton.AtkButtonIndex >= 9)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (mBonusArrow_Right[j] == aBonusArrowEnd)
                        {
                            Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.Bonus, aAddFP, new Vector3(Singleton<StageMgr>.Inst.UIBattle.Sprite_BonusArrow_Right[j].transform.localPosition.x, Singleton<StageMgr>.Inst.UIBattle.Sprite_BonusArrow_Right[j].transform.localPosition.y + Singleton<StageMgr>.Inst.UIBattle.Sprite_BonusArrow_Right[j].transform.parent.localPosition.y), 0, false, 1, EElement.None);
                        }
                    }
                }
                // Looks up where the end arrow currently sits in each group for the bonus display.
                int aLeftIndex = -1;
                int aRightIndex = -1;
                for (int j = 0; j < 3; j++)
                {
                    if (mBonusArrow_Left[j] == aBonusArrowEnd)
                    {
                        aLeftIndex = j;
                    }
                    if (mBonusArrow_Right[j] == aBonusArrowEnd)
                    {
                        aRightIndex = j;
                    }
                }
                if (aLeftIndex != -1 && aRightIndex != -1)
                {
                    Singleton<StageMgr>.Inst.UIBattle.ShowAttackBonus(aLeftIndex, aRightIndex, mState);
                }
            }
        }
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.BattleAttack);
        Singleton<AudioMgr>.Inst.PlaySound(4);
        // Every button in the chain is consumed, whatever its career.
        for (int i = 0; i < atkButtons.Length; i++)
        {
            ((BattleAtkButtonController)atkButtons[i]).Reset(ECareer.None, true, true);
        }
        // With no infinite window the player moves to PlayerAttack and input is locked. In a
        // window the state stays PlayerRound so the player can keep chaining.
        if (mState == BattleState.PlayerRound)
        {
            if (mInfiniteAttackTime <= Singleton<TimeSys>.Inst.Now)
            {
                mState = BattleState.PlayerAttack;
                for (int i = 0; i < AtkButtons.Length; i++)
                {
                    AtkButtons[i].SetActive(false);
                }
            }
        }
        else
        {
            mState = BattleState.EnemyAttack;
        }
        // Redistributes the existing arrows by the buttons' current heights without shuffling.
        Attack_Bonus_Reset();
        // Both player states are tested because an infinite window leaves the state at
        // PlayerRound.
        if (aCureCount > 0)
        {
            if (mState == BattleState.PlayerRound || mState == BattleState.PlayerAttack)
            {
                if (FriendlyWarriors[0].Available)
                {
                    FriendlyWarriors[0].AttackCure(aCureCount);
                }
            }
            else
            {
                if (EnemyWarriors[0].Available)
                {
                    EnemyWarriors[0].AttackCure(aCureCount);
                }
            }
        }
        // Black hearts heal the opposing side by 10% of max HP per black heart.
        if (aEnemyCureCount > 0)
        {
            if (mState == BattleState.PlayerRound || mState == BattleState.PlayerAttack)
            {
                if (EnemyKind == EController.Computer)
                {
                    for (int i = 0; i < EnemyWarriors.Length; i++)
                    {
                        if (!EnemyWarriors[i].Available)
                        {
                            continue;
                        }
                        // Against a computer each available enemy heals on its own scale. Example:
                        // MaxHP 500 and two black hearts heal 100 each.
                        EnemyWarriors[i].Cure(FriendlyWarriors[0], EHurtSource.Attack, GFunction.RoundToUInt(0.1f * EnemyWarriors[i].MaxHP * aEnemyCureCount), 0);
                    }
                }
                else
                {
                    if (EnemyWarriors[0].Available)
                    {
                        EnemyWarriors[0].Cure(FriendlyWarriors[0], EHurtSource.Attack, GFunction.RoundToUInt(0.1f * OtherPlayerMaxHP * aEnemyCureCount), 0);
                    }
                }
            }
            else
            {
                if (FriendlyWarriors[0].Available)
                {
                    FriendlyWarriors[0].Cure(EnemyWarriors[0], EHurtSource.Attack, GFunction.RoundToUInt(0.1f * PlayerMaxHP * aEnemyCureCount), 0);
                }
            }
        }
        // Each available warrior whose career appears in the chain attacks with its career's
        // count, and combos from successful attacks are summed.
        byte aTotalCombo = 0;
        for (int i = 0; i < aWarriors.Length; i++)
        {
            if (aWarriors[i].Available)
            {
                byte aCombo = 0;
                switch (aWarriors[i].Career)
                {
                    case ECareer.Fighter:
                        aCombo = aFighterCount;
                        break;
                    case ECareer.Witcher:
                        aCombo = aWitcherCount;
                        break;
                    case ECareer.Defender:
                        aCombo = aDefenderCount;
                        break;
                    case ECareer.Healer:
                        aCombo = aHealerCount;
                        break;
                }
                if (aCombo > 0)
                {
                    // aArrowBonus is passed on even when the bonus granted no FP, as with a 2–3
                    // button chain.
                    if (aWarriors[i].Attack(null, aCombo, aArrowBonus))
                    {
                        GFunction.Inc(ref aTotalCombo, aCombo);
                    }
                }
            }
        }
        // With no successful attack, one leader is marked complete so State_CheckComplete can end
        // the attack phase: the friendly leader in PlayerAttack, otherwise the enemy leader.
        if (aTotalCombo == 0)
        {
            if (mState == BattleState.PlayerAttack)
            {
                if (FriendlyWarriors[0].Available)
                {
                    FriendlyWarriors[0].StateComplete = true;
                }
            }
            else
            {
                if (EnemyWarriors[0].Available)
                {
                    EnemyWarriors[0].StateComplete = true;
                }
            }
            yield break;
        }
    }

    /// <summary>
    /// Redraws the chain lines from an explicit list or, when none is given, from DragController's
    /// current list, and shows the guide's slide line while the guide animates.
    /// </summary>
    public void Attack_Select_DrawLine(List<BattleAtkButtonController> dragList = null)
    {
        if (dragList == null && DragController != null)
        {
            dragList = new List<BattleAtkButtonController>();
            for (int i = 0; i < DragController.DragList.Count; i++)
            {
                dragList.Add((BattleAtkButtonController)DragController.DragList[i]);
            }
        }
        // Slots beyond the chain are hidden. An empty list hides them all.
        for (int i = 0; i < DragLines.Length; i++)
        {
            bool aActive = false;
            if (dragList != null && dragList.Count > 0 && i < dragList.Count)
            {
                if (i < dragList.Count - 1)
                {
                    // Segments between dragged buttons are yellow, and blue during EnemyRound.
                    DragLines[i].material = mState != BattleState.EnemyRound ? Material_YellowLine : Material_BlueLine;
                    // Both ends are shifted one unit along z from the button positions.
                    DragLines[i].SetPosition(0, dragList[i].transform.position + new Vector3(0, 0, 1));
                    DragLines[i].SetPosition(1, dragList[i + 1].transform.position + new Vector3(0, 0, 1));
                    aActive = true;
                }
                else if (mState != BattleState.EnemyRound && !Singleton<GRole>.Inst.GameSetting.AutoBattle)
                {
                    // The last button trails a gray line to the pointer, but only for a manual
                    // player drag.
                    DragLines[i].material = Material_GrayLine;
                    DragLines[i].SetPosition(0, dragList[i].transform.position + new Vector3(0, 0, 1));
                    DragLines[i].SetPosition(1, Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 0, 1));
                    aActive = true;
                }
            }
            DragLines[i].gameObject.SetActive(aActive);
        }
        // The guide line follows the slide tweener only while it is active and enabled; otherwise
        // it is hidden.
        UI_Guide aGuide = (UI_Guide)MonoSingleton<UIMgr>.Inst.GetUI<UI_Guide>();
        if (aGuide != null && aGuide.SlideTweener.gameObject.activeInHierarchy && aGuide.SlideTweener.enabled)
        {
            GuideDragLine.material = Material_BlueLine;
            GuideDragLine.SetPosition(0, aGuide.SlideTweener.from * 0.1953125f * 0.01f + new Vector3(0, 0, 1));
            GuideDragLine.SetPosition(1, aGuide.SlideTweener.transform.position + new Vector3(0, 0, 1));
            GuideDragLine.gameObject.SetActive(true);
        }
        else
        {
            GuideDragLine.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With random true, shuffles or fixes each group's arrows. In every case it gives the three
    /// edge buttons of each group the arrow for their height rank and updates the side sprites.
    /// </summary>
    private void Attack_Bonus_Reset(bool random = false)
    {
        if (random)
        {
            for (int i = 0; i < 3; i++)
            {
                // While the guide runs, arrows take a fixed order from the enum values i + 1
                // instead of a shuffle.
                if (!Singleton<GRole>.Inst.Guide_End)
                {
                    mBonusArrow_Left[i] = (EBonusArrow)(i + 1);
                }
                else
                {
                    // Swaps each slot with a random one; every result is a permutation of the same
                    // three arrows.
                    int aIndex = UnityEngine.Random.Range(0, mBonusArrow_Left.Length);
                    EBonusArrow aTmp = mBonusArrow_Left[i];
                    mBonusArrow_Left[i] = mBonusArrow_Left[aIndex];
                    mBonusArrow_Left[aIndex] = aTmp;
                }
            }
        }
        for (int i = 0; i < 3; i++)
        {
            // Rank = number of other buttons in the group that sit higher. Example: heights 3, 1
            // and 2 give ranks 0, 2 and 1, so the highest button gets slot 0.
            int aSortIndex = 0;
            for (int j = 0; j < 3; j++)
            {
                if (i != j)
                {
                    if (AtkButtons[i].Position.y < AtkButtons[j].Position.y)
                    {
                        aSortIndex++;
                    }
                }
            }
            AtkButtons[i].BonusArrow = mBonusArrow_Left[aSortIndex];
            // The sprite at index i shows the arrow stored at slot i, not the one assigned to
            // button i.
            Singleton<StageMgr>.Inst.UIBattle.Sprite_BonusArrow_Left[i].spriteName = GFunction.Get_BonusArrow_Sprite(mBonusArrow_Left[i]);
        }
        if (random)
        {
            for (int i = 0; i < 3; i++)
            {
                if (!Singleton<GRole>.Inst.Guide_End)
                {
                    mBonusArrow_Right[i] = (EBonusArrow)(i + 1);
                }
                else
                {
                    int aIndex = UnityEngine.Random.Range(0, mBonusArrow_Right.Length);
                    EBonusArrow aTmp = mBonusArrow_Right[i];
                    mBonusArrow_Right[i] = mBonusArrow_Right[aIndex];
                    mBonusArrow_Right[aIndex] = aTmp;
                }
            }
        }
        for (int i = 0; i < 3; i++)
        {
            int aSortIndex = 0;
            for (int j = 0; j < 3; j++)
            {
                // Same ranking as the left group, applied to the last three buttons.
                if (AtkButtons.Length - 3 + i != AtkButtons.Length - 3 + j)
                {
                    if (AtkButtons[AtkButtons.Length - 3 + i].Position.y < AtkButtons[AtkButtons.Length - 3 + j].Position.y)
                    {
                        aSortIndex++;
                    }
                }
            }
            AtkButtons[AtkButtons.Length - 3 + i].BonusArrow = mBonusArrow_Right[aSortIndex];
            Singleton<StageMgr>.Inst.UIBattle.Sprite_BonusArrow_Right[i].spriteName = GFunction.Get_BonusArrow_Sprite(mBonusArrow_Right[i]);
        }
    }

    /// <summary>
    /// Re-rolls buttons to a given career. filter 0 selects every button, values up to 9999 are
    /// cast to a byte flag set of careers, and larger values pick one random flag.
    /// </summary>
    public void ChangeAtkButton(ushort filter = 0, ECareer career = 0, bool showEffect = true)
    {
        byte aFilter = 0;
        // Range(1, 5) with ints yields 1 to 4, so exactly one of four flag positions is set.
        if (filter > 9999)
        {
            GFunction.Set_ByteFlag(ref aFilter, UnityEngine.Random.Range(1, 5), true);
        } 
        else
        {
            aFilter = (byte)filter;
        }
        // A button is reset when no filter is set or when GFunction.Check_ByteFlag accepts its
        // current career.
        for (int i = 0; i < AtkButtons.Length; i++)
        {
            // 选择此按钮
            if (aFilter == 0 || GFunction.Check_ByteFlag(aFilter, (int)AtkButtons[i].Career))
            {
                AtkButtons[i].Reset(career, false, showEffect);
            }
        }
    }

    /// <summary>
    /// Starts an infinite-attack window lasting time milliseconds, preceded by a two-second lock
    /// during which drags are refused.
    /// </summary>
    public IEnumerator InfiniteAttackStart(uint time)
    {
        mInfiniteLock = true;
        // The window is not open yet during this wait, so any drag is blocked by mInfiniteLock.
        yield return new WaitForSeconds(2);
        mInfiniteLock = false;
        // Measured from when the lock lifts, not from the call.
        mInfiniteAttackTime = Singleton<TimeSys>.Inst.Now.AddMilliseconds(time);
    }

    /// <summary>
    /// Returns living warriors of the chosen side that exist in GData and pass the career and
    /// element filters. getCount 1 prefers focus, then a shielded warrior, then element advantage;
    /// larger counts are trimmed at random.
    /// </summary>
    public List<BattleWarriorController> Get_Target(EElement element,
        bool getEnemy = true, int getCount = 1, byte careerFilter = 0, byte elementFilter = 0)
    {
        List<BattleWarriorController> tTarget = new List<BattleWarriorController>();

        BattleWarriorController[] tWarriors = getEnemy ? EnemyWarriors : FriendlyWarriors;

        // 指定敌人
        if (getCount == 1)
        {
            // Focus applies only to enemy searches, and only when the focused warrior still
            // qualifies.
            if (getEnemy && GFunction.Check_Battle_WarriorIndex(FocusEnemyIndex))
            {
                if (tWarriors[FocusEnemyIndex].Available)
                {
                    if (GData.WarriorData.ContainsKey(tWarriors[FocusEnemyIndex].WarriorID))
                    {
                        if (tWarriors[FocusEnemyIndex].HP > 0)
                        {
                            if (careerFilter == 0 || GFunction.Check_ByteFlag(careerFilter, (int)tWarriors[FocusEnemyIndex].Career))
                            {
                                if (elementFilter == 0 || GFunction.Check_ByteFlag(elementFilter, (int)tWarriors[FocusEnemyIndex].Element))
                                {
                                    tTarget.Add(tWarriors[FocusEnemyIndex]);
                                }
                            }
                        }
                    }
                }
            }
            if (tTarget.Count > 0)
            {
                return tTarget;
            }
            // The single-target fallback takes the first eligible warrior that has a Shield status
            // and returns at once.
            for (int i = 0; i < tWarriors.Length; i++)
            {
                if (tTarget.Contains(tWarriors[i]))
                {
                    continue;
                }
                if (!tWarriors[i].Available)
                {
                    continue;
                }
                if (!GData.WarriorData.ContainsKey(tWarriors[i].WarriorID))
                {
                    continue;
                }
                if (tWarriors[i].HP <= 0)
                {
                    continue;
                }
                if (careerFilter > 0 && !GFunction.Check_ByteFlag(careerFilter, (int)tWarriors[i].Career))
                {
                    continue;
                }
                if (elementFilter > 0 && !GFunction.Check_ByteFlag(elementFilter, (int)tWarriors[i].Element))
                {
                    continue;
                }
                // 存在护盾
                if (tWarriors[i].Status_Have(EStatus.Shield) == null)
                {
                    // Warriors without a shield are skipped here; they are still considered in the
                    // element search below.
                    continue;
                }
                tTarget.Add(tWarriors[i]);
                return tTarget;
            }
        }

        // 按照元素克制表查找
        for (int i = 0; i < tWarriors.Length; i++)
        {
            if (tTarget.Contains(tWarriors[i]))
            {
                continue;
            }
            if (!tWarriors[i].Available)
            {
                continue;
            }
            if (!GData.WarriorData.ContainsKey(tWarriors[i].WarriorID))
            {
                continue;
            }
            if (tWarriors[i].HP <= 0)
            {
                continue;
            }
            if (careerFilter > 0 && !GFunction.Check_ByteFlag(careerFilter, (int)tWarriors[i].Career))
            {
                continue;
            }
            if (elementFilter > 0 && !GFunction.Check_ByteFlag(elementFilter, (int)tWarriors[i].Element))
            {
                continue;
            }
            // For one target, the first eligible warrior is kept unless a later one passes
            // Check_Element_Buster against element, which replaces it and stops the search.
            if (getCount == 1)
            {
                if (tTarget.Count == 0)
                {
                    tTarget.Add(tWarriors[i]);
                }
                else if (GFunction.Check_Element_Buster(element, tWarriors[i].Element))
                {
                    tTarget.Clear();
                    tTarget.Add(tWarriors[i]);
                    break;
                }
            }
            else
            {
                tTarget.Add(tWarriors[i]);
            }
        }

        // 多目标筛到如果大于指定数量，再随机的方式筛到指定数量
        while (tTarget.Count > getCount)
        {
            // Trims to getCount at random. Example: five eligible and getCount 3 drop two at
            // random; getCount 0 empties the list.
            tTarget.RemoveAt(UnityEngine.Random.Range(0, tTarget.Count));
        }

        return tTarget;
    }

    /// <summary>
    /// Only available warriors are matched, on their WarriorID.
    /// </summary>
    public bool HaveWarrior(ushort warriorID, bool getEnemy)
    {
        if (getEnemy)
        {
            for (int i = 0; i < EnemyWarriors.Length; i++)
            {
                if (EnemyWarriors[i].Available && EnemyWarriors[i].WarriorID == warriorID)
                {
                    return true;
                }
            }
        }
        else
        {
            for (int i = 0; i < FriendlyWarriors.Length; i++)
            {
                if (FriendlyWarriors[i].Available && FriendlyWarriors[i].WarriorID == warriorID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Stops a battle that reaches round 255, unless it is already ending. Returns true only when
    /// it switched to WaitForEnd.
    /// </summary>
    public bool CheckRoundLimit()
    {
        if (Round < 255)
        {
            return false;
        }
        if (mState == BattleState.WaitForEnd || mState == BattleState.End)
        {
            return false;
        }
        mState = BattleState.WaitForEnd;
        return true;
    }

    /// <summary>
    /// Returns true only for the call that switches to WaitForEnd, so the kill count is added once
    /// per battle.
    /// </summary>
    public bool CheckBattleEnd(EController kind)
    {
        // Once the battle is ending or ended this always answers false, which also lets a revive
        // restart rounds from End.
        if (mState == BattleState.WaitForEnd || mState == BattleState.End)
        {
            return false;
        }
        // 检测战斗是否结束
        switch (kind)
        {
            case EController.Player:
                if (PlayerHP > 0)
                {
                    return false;
                }
                break;
            case EController.OtherPlayer:
                if (OtherPlayerHP > 0)
                {
                    return false;
                }
                break;
            case EController.Computer:
                // A side with no available enemies counts as defeated as well.
                for (int i = 0; i < EnemyWarriors.Length; i++)
                {
                    if (EnemyWarriors[i].Available)
                    {
                        if (!EnemyWarriors[i].Dead)
                        {
                            return false;
                        }
                    }
                }
                // Kills are added only on Enemy or Award grids, capped at 65535.
                if (Singleton<StageMgr>.Inst.Stage.Role.NowGrid.GridKind == EGrid.Enemy ||
                    Singleton<StageMgr>.Inst.Stage.Role.NowGrid.GridKind == EGrid.Award)
                {
                    Singleton<StageMgr>.Inst.KillCount = ((ushort)Mathf.Clamp(Singleton<StageMgr>.Inst.KillCount + EnemyNum, 0, 65535));
                }
                break;
        }
        // Reaches here when the checked side has no HP left or no living enemies.
        mState = BattleState.WaitForEnd;
        return true;
    }

    /// <summary>
    /// Offers a paid continue against a computer. In PvP it goes straight to the decline path and
    /// ends the battle.
    /// </summary>
    public void Revive_Check()
    {
        // Also the callback after buying cash, so it closes that store screen before asking again.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_StoreBuyCash>();
        if (EnemyKind == EController.Computer)
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[] {
                string.Empty,
                string.Empty,
                string.Format(Singleton<GString>.Inst[60078u], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.StageContinue)),
                Singleton<GString>.Inst[60009u],
                Singleton<GString>.Inst[60010u],
                string.Empty,
                new CheckBoxCallback(Revive_CheckCallback)
            });
        }
        else
        {
            // PvP has no continue; this behaves as if the player declined.
            Revive_CheckCallback(ECheckBoxResult.False, null);
        }
    }

    /// <summary>
    /// On True it checks whether cash must be bought first, and sends the revive request only if
    /// not, leaving the dialog open. Any other answer closes it and ends the battle as a loss.
    /// </summary>
    private void Revive_CheckCallback(ECheckBoxResult result, object param)
    {
        if (result == ECheckBoxResult.True)
        {
            // If cash is needed, Revive_Check is handed over so the offer reappears afterwards.
            if (!Singleton<StoreSys>.Inst.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.StageContinue), Singleton<GString>.Inst[60388u], new StoreBuyCashCallback(Revive_Check)))
            {
                MonoSingleton<GProtocol>.Inst.SendMsg(4, 2, new PacketData(), true);
            }
            return;
        }
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        Singleton<StageMgr>.Inst.EndBattle(false, Round);
    }

    /// <summary>
    /// Applies a granted revive: closes the dialog, restores leader FP, fills HP and starts a fresh
    /// player round.
    /// </summary>
    public void Revive_ProtocolCallback()
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        FriendlyWarriors[0].CureFP(10, 0.5f, 0);
        PlayerHP = PlayerMaxHP;
        // Works from End because CheckBattleEnd returns false in that state, letting the round
        // start normally.
        PlayerRoundStart();
    }

    /// <summary>
    /// Rebuilds one side's totals from its available warriors' fight attributes. Flat values are
    /// summed, rates are combined additively, and the side's HP is adjusted to the new max.
    /// </summary>
    public void UpdateFightAttr(EController updateKind = EController.Player)
    {
        // The old max is kept so that a full-HP side can grow with a higher max.
        uint aPreMaxHPAttr = 0;
        if (updateKind == EController.Player)
        {
            aPreMaxHPAttr = mPlayerMaxHP;
            mPlayerMaxHP = 0;
        }
        else
        {
            aPreMaxHPAttr = mOtherPlayerMaxHP;
            mOtherPlayerMaxHP = 0;
        }
        if (updateKind == EController.Player)
        {
            mPlayerRestore = 0;
        }
        else
        {
            mOtherPlayerRestore = 0;
        }
        if (updateKind == EController.Player)
        {
            mPlayerRestoreAdd = 0;
        }
        else
        {
            mOtherPlayerRestoreAdd = 0;
        }
        if (updateKind == EController.Player)
        {
            mPlayerRestoreRateAdd = 0;
        }
        else
        {
            mOtherPlayerRestoreRateAdd = 0;
        }
        if (updateKind == EController.Player)
        {
            mPlayerComboCureRateAdd = 0;
        }
        else
        {
            mOtherPlayerComboCureRateAdd = 0;
        }
        if (updateKind == EController.Player)
        {
            mPlayerDefense = 0;
        }
        else
        {
            mOtherPlayerDefense = 0;
        }
        if (updateKind == EController.Player)
        {
            mPlayerDefenseAdd = 0;
        }
        else
        {
            mOtherPlayerDefenseAdd = 0;
        }
        if (updateKind == EController.Player)
        {
            mPlayerDefenseRateAdd = 0;
        }
        else
        {
            mOtherPlayerDefenseRateAdd = 0;
        }
        if (updateKind == EController.Player)
        {
            mPlayerDodgeRateAdd = 0;
        }
        else
        {
            mOtherPlayerDodgeRateAdd = 0;
        }
        // Scans at most five slots and stops at the side's warrior count; unavailable slots inside
        // that range are skipped.
        for (int i = 0; i < 5; i++)
        {
            if (updateKind == EController.Player)
            {
                if (i >= FriendlyNum)
                {
                    break;
                }
                if (!FriendlyWarriors[i].Available)
                {
                    continue;
                }
            }
            else
            {
                if (i >= EnemyNum)
                {
                    break;
                }
                if (!EnemyWarriors[i].Available)
                {
                    continue;
                }
            }
            if (updateKind == EController.Player)
            {
                GFunction.Inc(ref mPlayerMaxHP, FriendlyWarriors[i].FightAttribute.MaxHP);
            }
            else
            {
                GFunction.Inc(ref mOtherPlayerMaxHP, EnemyWarriors[i].FightAttribute.MaxHP);
            }
            if (updateKind == EController.Player)
            {
                GFunction.Inc(ref mPlayerRestore, FriendlyWarriors[i].FightAttribute.Restore);
            }
            else
            {
                GFunction.Inc(ref mOtherPlayerRestore, EnemyWarriors[i].FightAttribute.Restore);
            }
            if (updateKind == EController.Player)
            {
                // Add values are signed and summed directly.
                mPlayerRestoreAdd += FriendlyWarriors[i].FightAttribute.RestoreAdd;
            }
            else
            {
                mOtherPlayerRestoreAdd += EnemyWarriors[i].FightAttribute.RestoreAdd;
            }
            if (updateKind == EController.Player)
            {
                mPlayerRestoreRateAdd += FriendlyWarriors[i].FightAttribute.RestoreRateAdd;
            }
            else
            {
                mOtherPlayerRestoreRateAdd += EnemyWarriors[i].FightAttribute.RestoreRateAdd;
            }
            if (updateKind == EController.Player)
            {
                mPlayerComboCureRateAdd += FriendlyWarriors[i].FightAttribute.ComboCureRateAdd;
            }
            else
            {
                mOtherPlayerComboCureRateAdd += EnemyWarriors[i].FightAttribute.ComboCureRateAdd;
            }
            if (updateKind == EController.Player)
            {
                GFunction.Inc(ref mPlayerDefense, FriendlyWarriors[i].FightAttribute.Defense);
            }
            else
            {
                GFunction.Inc(ref mOtherPlayerDefense, EnemyWarriors[i].FightAttribute.Defense);
            }
            if (updateKind == EController.Player)
            {
                mPlayerDefenseAdd += FriendlyWarriors[i].FightAttribute.DefenseAdd;
            }
            else
            {
                mOtherPlayerDefenseAdd += EnemyWarriors[i].FightAttribute.DefenseAdd;
            }
            if (updateKind == EController.Player)
            {
                mPlayerDefenseRateAdd += FriendlyWarriors[i].FightAttribute.DefenseRateAdd;
            }
            else
            {
                mOtherPlayerDefenseRateAdd += EnemyWarriors[i].FightAttribute.DefenseRateAdd;
            }
            if (updateKind == EController.Player)
            {
                GFunction.Inc(ref mPlayerDodgeRateAdd, FriendlyWarriors[i].FightAttribute.DodgeRateAdd);
            }
            else
            {
                GFunction.Inc(ref mOtherPlayerDodgeRateAdd, EnemyWarriors[i].FightAttribute.DodgeRateAdd);
            }
        }
        // Rates near 1 are combined additively: their sum minus (count - 1). Example: 1.1, 1.2 and
        // 1.0 for three warriors give 3.3 - 2 = 1.3.
        if (updateKind == EController.Player)
        {
            mPlayerRestoreRateAdd = mPlayerRestoreRateAdd - (FriendlyNum - 1);
        }
        else
        {
            mOtherPlayerRestoreRateAdd = mOtherPlayerRestoreRateAdd - (EnemyNum - 1);
        }
        if (updateKind == EController.Player)
        {
            mPlayerComboCureRateAdd = mPlayerComboCureRateAdd - (FriendlyNum - 1);
        }
        else
        {
            mOtherPlayerComboCureRateAdd = mOtherPlayerComboCureRateAdd - (EnemyNum - 1);
        }
        if (updateKind == EController.Player)
        {
            // Defense rate is kept between 0.01 and 1.
            mPlayerDefenseRateAdd = Mathf.Clamp(mPlayerDefenseRateAdd - (FriendlyNum - 1), 0.01f, 1);
        }
        else
        {
            mOtherPlayerDefenseRateAdd = Mathf.Clamp(mOtherPlayerDefenseRateAdd - (EnemyNum - 1), 0.01f, 1);
        }
        if (updateKind == EController.Player)
        {
            // HP rises with the max only if it was exactly full. Example: 800/800 with a new max
            // of 900 becomes 900, while 700/800 stays 700.
            if (PlayerHP > 0 && PlayerHP == aPreMaxHPAttr && aPreMaxHPAttr < mPlayerMaxHP)
            {
                PlayerHP += (mPlayerMaxHP - aPreMaxHPAttr);
            }
            // A lower max caps HP. Example: 800 with a new max of 700 becomes 700.
            if (PlayerHP > mPlayerMaxHP)
            {
                PlayerHP = mPlayerMaxHP;
            }
        }
        else
        {
            if (OtherPlayerHP > 0 && OtherPlayerHP == aPreMaxHPAttr && aPreMaxHPAttr < mOtherPlayerMaxHP)
            {
                OtherPlayerHP += (mOtherPlayerMaxHP - aPreMaxHPAttr);
            }
            if (OtherPlayerHP > mOtherPlayerMaxHP)
            {
                OtherPlayerHP = mOtherPlayerMaxHP;
            }
        }
    }

    /// <summary>
    /// Hides the drag lines, counts valid warriors, fills all five slots on each side and resets
    /// the buttons. A null enemyData leaves the enemy row untouched.
    /// </summary>
    private void Initialization(TWarriorFightData[] friendlyData, TWarriorFightData[] enemyData, EController enemyKind = EController.Computer)
    {
        GuideDragLine.gameObject.SetActive(false);
        for (int i = 0; i < DragLines.Length; i++)
        {
            DragLines[i].gameObject.SetActive(false);
        }
        // Entries whose ID is missing from GData.WarriorData still occupy a slot but are not
        // counted.
        FriendlyNum = 0;
        for (int i = 0; i < friendlyData.Length; i++)
        {
            if (GData.WarriorData.ContainsKey(friendlyData[i].ID))
            {
                FriendlyNum++;
            }
        }
        for (int i = 0; i < 5; i++)
        {
            // Missing slots get empty fight data so every slot is initialised. The last argument
            // is true only when no enemy data was given.
            FriendlyWarriors[i].Initialization(i, EController.Player, i < friendlyData.Length ? friendlyData[i] : new TWarriorFightData(true), enemyData == null);
        }
        EnemyNum = 0;
        if (enemyData != null)
        {
            for (int i = 0; i < enemyData.Length; i++)
            {
                if (GData.WarriorData.ContainsKey(enemyData[i].ID))
                {
                    EnemyNum++;
                }
            }
        }
        if (enemyData != null)
        {
            for (int i = 0; i < 5; i++)
            {
                EnemyWarriors[i].Initialization(i, enemyKind, i < enemyData.Length ? enemyData[i] : new TWarriorFightData(true), false);
            }
        }
        for (int i = 0; i < 12; i++)
        {
            // Careers carry over from a previous battle once StageMgr.HaveBattle is set; otherwise
            // the grid starts with no career.
            AtkButtons[i].Initialization(i, Singleton<StageMgr>.Inst.HaveBattle ? AtkButtons[i].Career : ECareer.None);
            AtkButtons[i].SetActive(false);
        }
        // Only a computer battle marks the stage as having had a battle, so later battles keep the
        // grid.
        if (enemyKind == EController.Computer)
        {
            Singleton<StageMgr>.Inst.HaveBattle = true;
        }
        Background.sprite = Singleton<StageMgr>.Inst.Sprite_BattleBG;
    }
}
