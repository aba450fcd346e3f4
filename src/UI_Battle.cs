/*
 * Drives the battle screen's HUD: it mirrors player and opponent HP, FP and round counters read
 * from StageMgr, lays out warrior cards with status icons, seal marks and skill-ready highlights,
 * and plays floating numbers, the combo counter and the skill, award, victory, defeat and
 * attack-bonus presentations. OnLoadComplete builds the status-icon grids once. OnOpenUI then
 * fills the cards from the fight data and zeroes every cached display value. Update polls StageMgr
 * each frame and refreshes a label only when its cached value differs. Battle logic calls the
 * public *Show_Start methods; the matching end methods, reached directly or through effect and
 * tween completion callbacks, restore the Friendly and Enemy panels and report back to StageMgr or
 * its Battle. Textures picked for this screen are registered under the class name and dropped
 * again in OnCloseUI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;


/// <summary>
/// Screen class whose lifecycle hooks (OnLoadComplete, OnOpenUI, OnCloseUI) come from UI_Base; the
/// public handler methods are wired to buttons, tweens and effect callbacks.
/// </summary>
public class UI_Battle : UI_Base
{
    #region 共用
    /// <summary>
    /// Three arrow sprites per side; ShowAttackBonus indexes them with values 0 to 2 and rejects
    /// anything else.
    /// </summary>
    public UISprite[] Sprite_BonusArrow_Left = new UISprite[3];
    public UISprite[] Sprite_BonusArrow_Right = new UISprite[3];
    /// <summary>
    /// Hidden while infinite FP is running; Update also uses its active state to detect when that
    /// mode starts and ends.
    /// </summary>
    public UISprite Sprite_FightPoint;
    public UILabel Label_FightPoint;
    public UILabel Label_CostFP;
    public UILabel Label_CurrentHP;
    public UILabel Label_MaxHP;
    /// <summary>
    /// Template for floating numbers; it stays inactive and NumberShow_Start clones it under the
    /// same parent for each number shown.
    /// </summary>
    public GameObject Number;
    private int mComboCount = 0;//这里是触发动画+系统设计的Combo数值,1就代表Combo上升
    public UILabel Label_Combo;//这里是纯显示用的Combo，会一直显示直到时间戳断掉为止
    public UIProgressBar ProgressBar_HP;
    #endregion

    #region 自己
    /// <summary>
    /// Friendly and Enemy are hidden during every full-screen show and turned back on by the
    /// matching end method.
    /// </summary>
    public GameObject Friendly;
    /// <summary>
    /// Set in OnOpenUI when the fight list holds more warriors than the active deploy, which
    /// enables the card move for Computer fights.
    /// </summary>
    public bool ChooseFriendWarrior;
    public UIWarriorHead[] Warriors = new UIWarriorHead[5];
    /// <summary>
    /// Each TriggerInfo holds the battle warrior index for that card; it normally equals the card
    /// position but OnOpenUI can swap two of them.
    /// </summary>
    public UIEventTrigger[] Trigger_Warriors = new UIEventTrigger[5];
    public UISprite[] Sprite_Seal = new UISprite[5];
    public GameObject[] Friendlys = new GameObject[5];
    /// <summary>
    /// Five warriors by ten icon slots; the sprites are created in OnLoadComplete, not assigned in
    /// the editor.
    /// </summary>
    public UISprite[,] FriendlyStatus = new UISprite[5, 10];
    #endregion

    #region 敌人
    /// <summary>
    /// Set in OnOpenUI from the third open parameter, defaulting to Computer; OtherPlayer switches
    /// on the PvP widgets and the PvP seal checks.
    /// </summary>
    private EController mEnemyKind;
    public GameObject Enemy;
    public GameObject[] Enemys = new GameObject[5];
    /// <summary>
    /// Same layout as FriendlyStatus, one row of ten icon slots per enemy warrior.
    /// </summary>
    public UISprite[,] EnemyStatus = new UISprite[5, 10];
    public UISprite[] Sprite_Enemy_OneShot = new UISprite[5];
    public UISprite[] Sprite_Enemy_Element = new UISprite[5];
    public UILabel[] Label_Enemy_Round = new UILabel[5];
    public UIProgressBar[] ProgressBar_Enemy_HP = new UIProgressBar[5];
    #endregion

    #region 技能展示
    /// <summary>
    /// Also supplies the atlas that every status icon sprite draws from.
    /// </summary>
    public UISprite Sprite_EnemyFocusBox;
    public GameObject Show_Effect;
    public GameObject Show_Skill;
    public UILabel Label_Skill;
    public UITexture Texture_Warrior;
    public UITexture Texture_SkillBG;
    public TweenPosition PositionTweener_Warrior;
    public TweenPosition PositionTweener_Skill;
    public TweenAlpha AlphaTweener_SkillBG;
    #endregion

    #region PVP
    public UILabel Label_Round_PvP;
    public UILabel Label_FightPoint_PvP;
    public UILabel Label_CurrentHP_PvP;
    public UILabel Label_MaxHP_PvP;
    public UIProgressBar ProgressBar_HP_PvP;
    #endregion

    #region 新手引导
    public UIWidget Widget_Element;
    public UIWidget Widget_Warriors;
    public UIWidget Widget_FP;
    public UIWidget Widget_HP;
    public UIWidget Widget_AtkButton;
    public UIWidget Widget_AtkGuide;
    public UIWidget Widget_ArrowGuide;
    public UIWidget Widget_Enemy;
    #endregion

    #region PVP
    /// <summary>
    /// Four opponent cards; UpdateAllowAttack maps card i straight to EnemyWarriors[i].
    /// </summary>
    public UIWarriorHead[] Warriors_PvP = new UIWarriorHead[4];
    public UISprite[] Sprite_Seal_PvP = new UISprite[4];
    #endregion

    public UIButton Sprite_AutoBattle;
    public UIButton Sprite_AutoBattleHK;
    public GameObject Effect_AutoBattle;

    /// <summary>
    /// The mShow fields cache the last value drawn so Update can compare them with the live
    /// StageMgr values and redraw only on change.
    /// </summary>
    private long mShowHP = 0;
    private long mShowHP_PvP = 0;
    /// <summary>
    /// Holds either the FP amount or the infinite-FP seconds left, depending on which mode Update
    /// last drew.
    /// </summary>
    private int mShowFP = 0;
    private int mShowFP_PvP = 0;
    private ushort mShowRound_PvP = 0;
    /// <summary>
    /// Flips on each random-position number so consecutive numbers drift to alternate sides.
    /// </summary>
    private bool mShowNumberLeft = false;
    /// <summary>
    /// Battle warrior index of the card being held, or -1 when none; Update fires the long-press
    /// action when it has been held long enough.
    /// </summary>
    private int mPressedIndex = -1;
    private DateTime mPressTime;
    /// <summary>
    /// Last highlight state per card, so UpdateAllowSkill only adds or removes the ready effect on
    /// a change.
    /// </summary>
    private bool[] mSkillCanUse = new bool[5];

    public bool ShowingNumber
    {
        get
        {
            // The inactive template is one child of this parent, so a count above one means a
            // spawned number is still alive.
            return Number.transform.parent.childCount > 1;
        }
    }

    /// <summary>
    /// Builds the ten status icon sprites under each of the five friendly and five enemy cards;
    /// this must run before UpdateStatus, which only renames and toggles them.
    /// </summary>
    protected override void OnLoadComplete()
    {
        GameObject aStatus;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                aStatus = new GameObject("Status_" + (j + 1).ToString("00"));
                aStatus.transform.parent = Friendlys[i].transform;
                // Two rows of five 25-unit icons: for example j = 7 gives column 2 and row 1, so x
                // = -25 + 2*25 = 25 and y = 20 + 25 = 45.
                aStatus.transform.localPosition = new Vector3(-25 + j % 5 * 25, 20 + Mathf.FloorToInt(j / 5) * 25, 0);
                aStatus.transform.localScale = Vector3.one;
                aStatus.layer = 8;
                FriendlyStatus[i, j] = aStatus.AddMissingComponent<UISprite>();
                FriendlyStatus[i, j].atlas = Sprite_EnemyFocusBox.atlas;
                // Left blank and hidden until UpdateStatus gives the slot an icon name.
                FriendlyStatus[i, j].spriteName = string.Empty;
                FriendlyStatus[i, j].width = 25;
                FriendlyStatus[i, j].height = 25;
                FriendlyStatus[i, j].depth = 10;
                FriendlyStatus[i, j].gameObject.SetActive(false);

                aStatus = new GameObject("Status_" + (j + 1).ToString("00"));
                aStatus.transform.parent = Enemys[i].transform;
                aStatus.transform.localPosition = new Vector3(-25 + j % 5 * 25, 20 + Mathf.FloorToInt(j / 5) * 25, 0);
                aStatus.transform.localScale = Vector3.one;
                aStatus.layer = 8;
                EnemyStatus[i, j] = aStatus.AddMissingComponent<UISprite>();
                EnemyStatus[i, j].atlas = Sprite_EnemyFocusBox.atlas;
                EnemyStatus[i, j].spriteName = string.Empty;
                EnemyStatus[i, j].width = 25;
                EnemyStatus[i, j].height = 25;
                EnemyStatus[i, j].depth = 10;
                EnemyStatus[i, j].gameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        // HP change also rechecks skill availability, since Skill_CheckCanUse may depend on it.
        if (mShowHP != Singleton<StageMgr>.Inst.Battle.PlayerHP)
        {
            mShowHP = Singleton<StageMgr>.Inst.Battle.PlayerHP;
            UpdateHP();
            UpdateAllowSkill();
        }
        if (mShowHP_PvP != Singleton<StageMgr>.Inst.Battle.OtherPlayerHP)
        {
            mShowHP_PvP = Singleton<StageMgr>.Inst.Battle.OtherPlayerHP;
            UpdateHP_PvP();
        }
        if (mShowFP_PvP != Singleton<StageMgr>.Inst.OtherPlayerFP)
        {
            mShowFP_PvP = Singleton<StageMgr>.Inst.OtherPlayerFP;
            UpdateFP_PvP();
        }
        if (mShowRound_PvP != Singleton<StageMgr>.Inst.Battle.Round)
        {
            mShowRound_PvP = Singleton<StageMgr>.Inst.Battle.Round;
            UpdateRound_PvP();
        }

        // A press that stays down 0.6 seconds triggers Skill_CheckUse with true, while a normal
        // click passes false; resetting the index makes it fire only once per press.
        if (mPressedIndex != -1)
        {
            if ((DateTime.Now - mPressTime).TotalSeconds >= 0.6f)
            {
                Singleton<StageMgr>.Inst.Battle.Skill_CheckUse(mPressedIndex, true);
                mPressedIndex = -1;
            }
        }
        #region FP显示
        // While this is above zero the FP label shows the seconds left instead of the FP amount.
        int aInfiniteLeftSecond = Singleton<StageMgr>.Inst.Battle.InfiniteLeftSecond;
        if (aInfiniteLeftSecond > 0)//无限FP
        {
            // Only the first frame of infinite mode gets here, because the sprite is switched off
            // right after, so the looping effect is started once.
            if (Sprite_FightPoint.gameObject.activeInHierarchy)
            {
                Sprite_FightPoint.gameObject.SetActive(false);
                EffectController.PlayLoop("Effect_00175",
                    0,
                    Label_FightPoint.transform,
                    new Vector3(0, 30, 0));
            }
            if (mShowFP != aInfiniteLeftSecond)
            {
                mShowFP = aInfiniteLeftSecond;
                UpdateFP();
            }
        }
        else
        {
            // Runs once when infinite mode ends: the sprite comes back, the looping effect child
            // is removed, and the battle is asked whether it has ended now that FP counts again.
            if (!Sprite_FightPoint.gameObject.activeInHierarchy)
            {
                Sprite_FightPoint.gameObject.SetActive(true);
                Transform aEffectTrans = Label_FightPoint.transform.FindChild("Effect_00175");
                if (aEffectTrans != null) UnityEngine.Object.Destroy(aEffectTrans.gameObject);
                //FP没数值后检测对战是否结束
                Singleton<StageMgr>.Inst.Battle.CheckBattleEnd(EController.Player);   
            }
            // Right after infinite mode mShowFP still holds seconds, so this comparison usually
            // redraws the real FP on the same frame.
            if (mShowFP != Singleton<StageMgr>.Inst.FP)
            {
                mShowFP = Singleton<StageMgr>.Inst.FP;
                UpdateFP();
                UpdateAllowSkill();
            }
        }
        #endregion
    }

    private void UpdateHP()
    {
        // The max is clamped to at least 1 to avoid dividing by zero; for example 300 HP of 1200
        // gives a bar value of 0.25.
        ProgressBar_HP.value = mShowHP / Mathf.Max((float)Singleton<StageMgr>.Inst.Battle.PlayerMaxHP, 1);
        Label_CurrentHP.text = mShowHP.ToString();
        // The label shows the same clamped max, so a zero max reads as 1.
        Label_MaxHP.text = Mathf.Max((float)Singleton<StageMgr>.Inst.Battle.PlayerMaxHP, 1).ToString();
    }

    private void UpdateHP_PvP()
    {
        ProgressBar_HP_PvP.value = mShowHP_PvP / Mathf.Max((float)Singleton<StageMgr>.Inst.Battle.OtherPlayerMaxHP, 1);
        Label_CurrentHP_PvP.text = mShowHP_PvP.ToString();
        Label_MaxHP_PvP.text = Mathf.Max((float)Singleton<StageMgr>.Inst.Battle.OtherPlayerMaxHP, 1).ToString();
    }

    private void UpdateFP()
    {
        Label_FightPoint.text = mShowFP.ToString();
    }

    public void UpdateCostFP(byte costFP)
    {
        // A cost of 15 shows "-15"; zero clears the label.
        Label_CostFP.text = costFP > 0 ? "-" + costFP.ToString() : string.Empty;
    }

    private void UpdateFP_PvP()
    {
        Label_FightPoint_PvP.text = mShowFP_PvP.ToString();
    }

    /// <summary>
    /// 每次FP改变后检测战斗角色头像是否可攻击
    /// PS：这个方法包含了初始化
    /// </summary>
    public void UpdateAllowSkill(bool initialize = false)
    {
        // Passing initialize = true forces every card to not-usable, which removes any leftover
        // highlight effect when the screen reopens.
        for (int i = 0; i < 5; i++)
        {
            bool aCanUse = false;
            if (!initialize && Trigger_Warriors[i].TriggerInfo != null)
            {
                // TriggerInfo holds the battle warrior index, which may differ from the card
                // position i after the swap in OnOpenUI.
                int aWarriorIndex = (int)Trigger_Warriors[i].TriggerInfo;
                if (GFunction.Check_Battle_WarriorIndex(aWarriorIndex) &&
                    Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[aWarriorIndex].Available)
                {
                    ushort aSkillID = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[aWarriorIndex].ActiveSkillID;
                    // A card counts as usable only if the warrior is valid and available, its
                    // active skill exists in SkillData, and Skill_CheckCanUse accepts it.
                    if (GData.SkillData.ContainsKey(aSkillID) &&
                        Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[aWarriorIndex].Skill_CheckCanUse(GData.SkillData[aSkillID]))
                    {
                        aCanUse = true;
                    }
                }
            }
            if (mSkillCanUse[i] != aCanUse)
            {
                mSkillCanUse[i] = aCanUse;
                // It looks for an existing child of that name, so a second highlight is not
                // started on top of the first.
                Transform aEffect = Trigger_Warriors[i].transform.FindChild("Effect_00007");
                if (aCanUse)
                {
                    if (aEffect == null)
                    {
                        EffectController.PlayLoop("Effect_00007",
                            0,
                            Trigger_Warriors[i].transform,
                            Vector3.zero);
                    }
                }
                else
                {
                    if (aEffect != null) UnityEngine.Object.Destroy(aEffect.gameObject);
                }
            }
        }
    }

    public void UpdateAllowAttack()
    {
        // Shows the seal mark on friendly cards, and on PvP opponent cards only when facing
        // another player; all others are hidden.
        bool aSeal = false;
        for (int i = 0; i < 5; i++)
        {
            aSeal = false;
            if (Trigger_Warriors[i].TriggerInfo != null)
            {
                int aWarriorIndex = (int)Trigger_Warriors[i].TriggerInfo;
                if (GFunction.Check_Battle_WarriorIndex(aWarriorIndex) &&
                    Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[aWarriorIndex].Available &&
                    Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[aWarriorIndex].Status_Have(EStatus.Seal) != null)
                {
                    aSeal = true;
                }
            }
            // Cards with no trigger info or an unavailable warrior are always shown unsealed.
            Sprite_Seal[i].gameObject.SetActive(aSeal);
        }
        for (int i = 0; i < Warriors_PvP.Length; i++)
        {
            aSeal = false;
            if (mEnemyKind == EController.OtherPlayer)
            {
                if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].Available &&
                    Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].Status_Have(EStatus.Seal) != null)
                {
                    aSeal = true;
                }
            }
            Sprite_Seal_PvP[i].gameObject.SetActive(aSeal);
        }
    }

    public void UpdateRound_PvP()
    {
        // Fills the cached round number into the localized format string.
        Label_Round_PvP.text = string.Format(Singleton<GString>.Inst[60247], mShowRound_PvP);
    }

    public void UpdateStatus(bool isEnemy, int warriorIndex)
    {
        // Invalid indices are ignored, so the status arrays are never indexed out of range.
        if (!GFunction.Check_Battle_WarriorIndex(warriorIndex)) return;

        BattleWarriorController aWarrior = isEnemy ?
            Singleton<StageMgr>.Inst.Battle.EnemyWarriors[warriorIndex] :
            Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[warriorIndex];
        UISprite[,] aStatusSprite = isEnemy ? EnemyStatus : FriendlyStatus;

        int aIndex = 0;
        if (aWarrior.Available)
        {
            // Icons fill the slots in the order Status.Keys yields them, skipping statuses with no
            // data or no icon; at most ten are shown and the rest are dropped.
            foreach (ushort aStatusID in aWarrior.Status.Keys)
            {
                if (!GData.StatusData.ContainsKey(aStatusID)) continue;
                else if (GData.StatusData[aStatusID].IconID <= 0) continue;
                // The icon ID is zero-padded to five digits, so IconID 12 becomes
                // "StatusIcon_00012".
                aStatusSprite[warriorIndex, aIndex].spriteName = "StatusIcon_" + GData.StatusData[aStatusID].IconID.ToString("00000");
                aStatusSprite[warriorIndex, aIndex].gameObject.SetActive(true);
                aIndex++;
                if (aIndex >= 10) break;
            }
        }
        // Hides every slot not filled this call, which clears old icons; an unavailable warrior
        // ends up with all ten hidden.
        for (int i = aIndex; i < 10; i++)
        {
            aStatusSprite[warriorIndex, i].gameObject.SetActive(false);
        }
    }

    protected override void OnOpenUI(params object[] paramList)
    {
        // Open parameters: friendly fight data, opponent fight data, then the controller kind;
        // only the first is read unconditionally below.
        TWarriorFightData[] aFriendlyList = paramList.Length >= 1 ? (TWarriorFightData[])paramList[0] : null;
        TWarriorFightData[] aOtherList = paramList.Length >= 2 ? (TWarriorFightData[])paramList[1] : null;
        mEnemyKind = paramList.Length >= 3 ? (EController)paramList[2] : EController.Computer;

        // Index of the first card with no valid warrior; it stays -1 when all five are filled.
        int aLackPlace = -1;
        int aCount = 0;
        for (int i = 0; i < aFriendlyList.Length; i++)
        {
            if (aFriendlyList[i].ID != 0) aCount++;
        }
        int aDeployCount = 0;
        for (int i = 0; i < Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.RoleData.Deploy_UseIndex].WarriorIndex.Length; i++)
        {
            if (Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.RoleData.Deploy_UseIndex].WarriorIndex[i] != -1) aDeployCount++;
        }
        // For example four warriors in the list against three deployed slots sets this true.
        ChooseFriendWarrior = aCount > aDeployCount;

        //战斗中的角色卡片
        for (int i = 0; i < Warriors.Length; i++)
        {
            if (aFriendlyList != null && i < aFriendlyList.Length && GData.WarriorData.ContainsKey(aFriendlyList[i].ID))
            {
                Warriors[i].Refresh(
                    aFriendlyList[i].ID,
                    aFriendlyList[i].LV,
                    aFriendlyList[i].LimitLV,
                    typeof(UI_Battle).ToString());
            }
            else
            {
                // Empty cards are refreshed with ID 65535 and zero levels, the same values used
                // for every empty card in this method.
                if (aLackPlace < 0) aLackPlace = i;
                Warriors[i].Refresh(
                    65535,
                    0,
                    0,
                    typeof(UI_Battle).ToString());
            }
            // Assigned before the swap below so that the swap can overwrite the two affected
            // entries.
            Trigger_Warriors[i].TriggerInfo = i;
        }
        // Against Computer, the warrior just before the first gap moves to the last card: with
        // cards 0 to 3 filled, aLackPlace is 4, card 3 is blanked, and card 4 shows that warrior
        // while its trigger still points at battle index 3.
        if (ChooseFriendWarrior && mEnemyKind == EController.Computer && aLackPlace > 0 && aLackPlace < Warriors.Length)
        {
            Warriors[Warriors.Length - 1].Refresh(
                Warriors[aLackPlace - 1].FightData.ID,
                Warriors[aLackPlace - 1].FightData.LV,
                Warriors[aLackPlace - 1].FightData.LimitLV,
                typeof(UI_Battle).ToString());
            Trigger_Warriors[Warriors.Length - 1].TriggerInfo = aLackPlace - 1;
            Warriors[aLackPlace - 1].Refresh(
                65535,
                0,
                0,
                typeof(UI_Battle).ToString());
            // The blanked card gets index 4, so the two triggers swap rather than both pointing at
            // one warrior.
            Trigger_Warriors[aLackPlace - 1].TriggerInfo = Warriors.Length - 1;
        }

        //PVP显示
        Label_Round_PvP.gameObject.SetActive(mEnemyKind == EController.OtherPlayer);
        Label_FightPoint_PvP.gameObject.SetActive(mEnemyKind == EController.OtherPlayer);
        ProgressBar_HP_PvP.gameObject.SetActive(mEnemyKind == EController.OtherPlayer);
        for (int i = 0; i < Warriors_PvP.Length; i++)
        {
            if (aOtherList != null && i < aOtherList.Length && GData.WarriorData.ContainsKey(aOtherList[i].ID))
            {
                Warriors_PvP[i].Refresh(
                    aOtherList[i].ID,
                    aOtherList[i].LV,
                    aOtherList[i].LimitLV,
                    typeof(UI_Battle).ToString());
            }
            else
            {
                Warriors_PvP[i].Refresh(
                    65535,
                    0,
                    0,
                    typeof(UI_Battle).ToString());
            }
            Warriors_PvP[i].gameObject.SetActive(mEnemyKind == EController.OtherPlayer);
        }

        //回合数据显示
        UpdateAllowSkill(true);
        UpdateAllowAttack();
        mShowHP = 0;
        UpdateHP();
        mShowHP_PvP = 0;
        UpdateHP_PvP();
        mShowFP = 0;
        UpdateFP();
        UpdateCostFP(0);
        mShowFP_PvP = 0;
        UpdateFP_PvP();
        mShowRound_PvP = 0;
        UpdateRound_PvP();
        Label_Combo.gameObject.SetActive(false);
        Number.SetActive(false);
        UpdateAutoBattle();

        // Clears any press left from a previous battle so no stale long press fires.
        mPressedIndex = -1;
        base.OnOpenUI(paramList);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // Closes popups that may still be open from this battle, then releases textures registered
        // under this class name, including the warrior card and skill-show art.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckSkill>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_ChooseAward>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        Singleton<TextureManager>.Inst.Drop(typeof(UI_Battle).ToString());
        EffectController.BreakEffect(string.Empty);
        return base.OnCloseUI(paramList);
    }

    public void Button_Menu_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // The menu sound still plays, but the menu does not open once the battle is ending or
        // over.
        if (Singleton<StageMgr>.Inst.Battle.State == BattleState.End ||
            Singleton<StageMgr>.Inst.Battle.State == BattleState.WaitForEnd) return;
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageMenu>();
    }

    public void Button_Warrior_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (UIEventTrigger.current == null) return;
        if (UIEventTrigger.current.TriggerInfo == null) return;
        // Click path: passes false, unlike the long-press path in Update which passes true.
        Singleton<StageMgr>.Inst.Battle.Skill_CheckUse((int)UIEventTrigger.current.TriggerInfo, false);
    }

    public void Button_Warrior_OnPress()
    {
        if (UIEventTrigger.current == null) return;
        if (UIEventTrigger.current.TriggerInfo == null) return;
        // Stores the warrior index and start time; Update measures the hold from this moment.
        mPressedIndex = (int)UIEventTrigger.current.TriggerInfo;
        mPressTime = DateTime.Now;
    }

    public void Button_Warrior_OnRelease()
    {
        if (UIEventTrigger.current == null) return;
        if (UIEventTrigger.current.TriggerInfo == null) return;
        // Releasing before the 0.6 second mark cancels the long press, and any skill detail popup
        // is closed.
        mPressedIndex = -1;
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckSkill>();
    }

    public void DragCancel_OnHoverOut()
    {
        // Hovering out of the drag area cancels the battle's current drag.
        Singleton<StageMgr>.Inst.Battle.DragController.DragCancel();
    }
    #region Combo NumberShow
    public void ComboShow_Start(int combo)
    {
        //添加Combo数值
        mComboCount += combo;
        //销毁老对象
        for (int i = 0; i < Label_Combo.transform.parent.childCount; i++)
        {
            // Only the template is kept; Unity destroys objects at the end of the frame, so the
            // child count stays stable during this loop.
            if (Label_Combo.transform.parent.GetChild(i) != Label_Combo.transform) UnityEngine.Object.Destroy(Label_Combo.transform.parent.GetChild(i).gameObject);
        }
        //新建
        GameObject aCombo = (GameObject)UnityEngine.Object.Instantiate(Label_Combo.gameObject);
        aCombo.transform.parent = Label_Combo.transform.parent;
        aCombo.transform.localPosition = Label_Combo.transform.localPosition;
        aCombo.transform.localScale = Label_Combo.transform.localScale;
        aCombo.gameObject.SetActive(true);
        // A running total of 3 shows "3Combo".
        aCombo.GetComponent<UILabel>().text = mComboCount.ToString() + "Combo";
        // Tags the clone with the total it showed, so ComboShow_End can tell whether a newer combo
        // has arrived since.
        aCombo.GetComponent<TweenScale>().TriggerInfo = mComboCount;
        aCombo.GetComponent<TweenScale>().ResetToBeginning();
        aCombo.GetComponent<TweenScale>().PlayForward();
    }

    public void ComboShow_End()
    {
        if (UITweener.current == null) return;
        // The total resets only if the finished clone showed the current total, meaning no combo
        // was added after it started.
        if ((int)UITweener.current.TriggerInfo == mComboCount) mComboCount = 0;
        UnityEngine.Object.Destroy(UITweener.current.gameObject);
    }

    public void NumberShow(EBattleNumber kind, float value, Vector3 showPoisition, float delayTime = 0f, bool randomPos = false, float scale = 1f, EElement element = EElement.None)
    {
        // Runs through CoroutineManager so the optional delay can be waited on.
        CoroutineManager.StartCoroutineEx(NumberShow_Start(kind, value, showPoisition, delayTime, randomPos, scale, element));
    }

    private IEnumerator NumberShow_Start(EBattleNumber kind, float value, Vector3 showPoisition, float delayTime, bool randomPos, float scale, EElement element)
    {
        if (delayTime > 0) yield return new WaitForSeconds(delayTime);
        Vector3 aTarget;
        if (randomPos)
        {
            // Random.Range with integer bounds gives a vertical offset from -40 to 39.
            showPoisition += Vector3.up * (float)UnityEngine.Random.Range(-40, 40);
            // The number drifts 40 units sideways, alternating left and right on each
            // random-position call.
            aTarget = showPoisition + (mShowNumberLeft ? Vector3.left : Vector3.right) * 40f;
            mShowNumberLeft = !mShowNumberLeft;
        }
        else
        {
            // Without random placement the number rises 25 units.
            aTarget = showPoisition + Vector3.up * 25f;
        }
        // FP numbers animate in half the time of HP numbers.
        float aDuration = kind == EBattleNumber.CureFP || kind == EBattleNumber.HurtFP ? 0.5f : 1f;
        GameObject aHurt = (GameObject)UnityEngine.Object.Instantiate(Number);
        aHurt.transform.parent = Number.transform.parent;
        aHurt.transform.localPosition = showPoisition;
        aHurt.transform.localScale = Vector3.one * scale;
        aHurt.gameObject.SetActive(true);
        aHurt.GetComponent<TweenPosition>().from = showPoisition;
        aHurt.GetComponent<TweenPosition>().to = aTarget;
        aHurt.GetComponent<TweenPosition>().PlayForward();
        aHurt.GetComponent<TweenPosition>().duration = aDuration;
        for (int i = 0; i < aHurt.transform.childCount; i++)
        {
            Transform aChild = aHurt.transform.GetChild(i);
            bool aShow = false;
            // Picks exactly one child label to show: Hurt uses the label for its element, HurtFP
            // the fire label, Cure the cure label, and CureFP, Bonus and others the water label.
            switch (kind)
            {
                case EBattleNumber.Hurt:
                    switch (element)
                    {
                        case EElement.Metal: aShow = aChild.name == "Label_Number_Metal"; break;
                        case EElement.Wood: aShow = aChild.name == "Label_Number_Wood"; break;
                        case EElement.Water: aShow = aChild.name == "Label_Number_Water"; break;
                        case EElement.Fire: aShow = aChild.name == "Label_Number_Fire"; break;
                        case EElement.Earth: aShow = aChild.name == "Label_Number_Earth"; break;
                        default: aShow = aChild.name == "Label_Number_Other"; break;
                    }
                    break;
                case EBattleNumber.HurtFP: aShow = aChild.name == "Label_Number_Fire"; break;
                case EBattleNumber.Cure: aShow = aChild.name == "Label_Number_Cure"; break;
                default: aShow = aChild.name == "Label_Number_Water"; break;
            }
            aChild.gameObject.SetActive(aShow);
            if (aShow)
            {
                switch (kind)
                {
                    // For example a Cure of 120 reads "+120", while a Bonus of 2 reads "*2".
                    case EBattleNumber.Cure: aChild.GetComponent<UILabel>().text = "+" + value.ToString(); break;
                    case EBattleNumber.HurtFP: aChild.GetComponent<UILabel>().text = "-" + value.ToString(); break;
                    case EBattleNumber.CureFP: aChild.GetComponent<UILabel>().text = "+" + value.ToString(); break;
                    case EBattleNumber.Bonus: aChild.GetComponent<UILabel>().text = "*" + value.ToString(); break;
                    default: aChild.GetComponent<UILabel>().text = value.ToString(); break;
                }
                // Only the visible label fades; NumberShow_End later removes the clone when its
                // tween ends.
                aChild.GetComponent<TweenAlpha>().PlayForward();
            }
        }
    }

    public void NumberShow_End()
    {
        // Called from a tween's finish callback; it destroys the object that tween belongs to,
        // which is a spawned number clone.
        UnityEngine.Object.Destroy(UITweener.current.gameObject);
    }
    #endregion
    #region 动作演出

    public void SkillShow_Start(ushort warriorID, uint skillName)
    {
        Friendly.SetActive(false);
        Enemy.SetActive(false);
        Show_Skill.SetActive(true);
        // The big head texture is registered under this class name, so OnCloseUI releases it.
        Singleton<TextureManager>.Inst.Pick(GFunction.Get_Warrior_BigHead(warriorID), typeof(UI_Battle).ToString(), Texture_Warrior);
        // Picks any of the battle's skill backgrounds at random, since the integer Range excludes
        // the upper bound.
        Texture_SkillBG.mainTexture = Singleton<StageMgr>.Inst.Battle.Texture_SkillBG[UnityEngine.Random.Range(0, Singleton<StageMgr>.Inst.Battle.Texture_SkillBG.Length)];
        Label_Skill.text = Singleton<GString>.Inst[skillName];
        // Each tween is reset before playing so repeated skill shows start from the beginning.
        PositionTweener_Warrior.ResetToBeginning();
        PositionTweener_Warrior.PlayForward();
        PositionTweener_Skill.ResetToBeginning();
        PositionTweener_Skill.PlayForward();
        AlphaTweener_SkillBG.ResetToBeginning();
        AlphaTweener_SkillBG.PlayForward();
        Singleton<AudioMgr>.Inst.PlaySound(7);
    }

    public void SkillShow_End()
    {
        Friendly.SetActive(true);
        Enemy.SetActive(true);
        Show_Skill.SetActive(false);
        // Hands control back to the battle once the skill presentation has finished.
        Singleton<StageMgr>.Inst.Battle.Skill_UIShowEndCallback();
    }

    public void AwardShow_Start(EAward kind, int value)
    {
        // Clears any popups so they do not cover the award presentation.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckSkill>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_ChooseAward>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        Friendly.SetActive(false);
        Enemy.SetActive(false);
        string aAwardEffectName = GFunction.Get_Award_Effect(kind, value);
        
        // An empty effect name or an Enemy award skips the effect and ends the show at once; the
        // sound below still plays in both cases.
        if (aAwardEffectName == string.Empty || kind == EAward.Enemy)
        {
            //这种情况下是没有显示特效的奖励
            AwardShow_End();
        }
        else
        {
            // The effect's completion callback finishes the show, so the award is reported only
            // after the effect has played.
            EffectEndCallback endCallBack = AwardShow_End;
            EffectController.PlayOnce(aAwardEffectName, 0, Singleton<StageMgr>.Inst.Battle.EnemyEffect.transform, Vector3.zero, 1f, endCallBack);
        }

        Singleton<AudioMgr>.Inst.PlaySound(GFunction.Get_Award_Sound(kind));
    }

    private void AwardShow_End()
    {
        Friendly.SetActive(true);
        Enemy.SetActive(true);
        // Reports back to StageMgr after the panels are restored.
        Singleton<StageMgr>.Inst.GetAward_ShowCallback(true);
    }
    #endregion
    public void VictoryShow_Start(EController kind)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckSkill>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_ChooseAward>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        Friendly.SetActive(false);
        Enemy.SetActive(false);
        // The victory effect plays only in PvP or against Computer on a Boss grid; any other win
        // ends at once.
        if (kind == EController.OtherPlayer ||
            (kind == EController.Computer && Singleton<StageMgr>.Inst.Stage.Role.NowGrid.GridKind == EGrid.Boss))
        {
            EffectEndCallback endCallBack = VictoryShow_End;
            EffectController.PlayOnce("Effect_00032", 0, Show_Effect.transform, Vector3.zero, 1f, endCallBack);
            Singleton<AudioMgr>.Inst.PlaySound(14);
        }
        else
        {
            VictoryShow_End();
        }
    }

    public void VictoryShow_End()
    {
        Friendly.SetActive(true);
        Enemy.SetActive(true);
        // Ends the battle as a win and passes the current round count.
        Singleton<StageMgr>.Inst.EndBattle(true, Singleton<StageMgr>.Inst.Battle.Round);
    }

    public void DefeatShow_Start()
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckSkill>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_ChooseAward>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        Friendly.SetActive(false);
        Enemy.SetActive(false);
        EffectEndCallback endCallBack = DefeatShow_End;
        // Defeat always plays its effect, and DefeatShow_End runs when it finishes.
        EffectController.PlayOnce("Effect_00033", 0, Show_Effect.transform, Vector3.zero, 1f, endCallBack);
        Singleton<AudioMgr>.Inst.PlaySound(15);
    }

    public void DefeatShow_End()
    {
        Friendly.SetActive(true);
        Enemy.SetActive(true);
        // After a defeat the battle checks for revival rather than ending outright.
        Singleton<StageMgr>.Inst.Battle.Revive_Check();
    }

    /// <summary>
    /// 显示攻击比例演出
    /// </summary>
    /// <param name="leftIndex">元素加成箭头</param>
    /// <param name="rightIndex">相克加成箭头（攻 = 0，防 = 1，无 = 2）</param>
    public void ShowAttackBonus(int leftIndex, int rightIndex, BattleState mState)
    {
        // Both arrow indices must be 0 to 2; any other value skips the whole presentation.
        if (leftIndex < 0 || leftIndex >= 3 ||
            rightIndex < 0 || rightIndex >= 3) return;
        EffectController.PlayOnce(
            "Effect_00042",
            10,
            Sprite_BonusArrow_Left[leftIndex].transform,
            Vector3.zero,
            1, null);
        EffectController.PlayOnce(
            "Effect_00042",
            10,
            Sprite_BonusArrow_Right[rightIndex].transform,
            Vector3.zero,
            1, null);
        // The target is the player's FP group on the player's round and the PvP FP label
        // otherwise.
        Vector3 aPosition = mState == BattleState.PlayerRound ? Label_FightPoint.transform.parent.localPosition : Label_FightPoint_PvP.transform.localPosition;
        //左侧数值一共有两个演出，第一个是箭头飞过去（Key1箭头重合敌人头像），演出完毕后会触发第二个飞过去的演出，Key1到FightPoint.y的一半
        EffectEndCallback endCallBack;
        Vector3[] aKeys = new Vector3[2];
        // Path end: the target minus the arrow's offset (its own position plus its parent's).
        aKeys[1] = aPosition - (Sprite_BonusArrow_Left[leftIndex].transform.localPosition + Sprite_BonusArrow_Left[leftIndex].transform.parent.localPosition);
        // Halfway key point: for an end of (200, -100, 0) this is (50, -50, 0), so the effect
        // travels a quarter of the way sideways and halfway vertically.
        aKeys[0] = new Vector3(aKeys[1].x * 0.25f, aKeys[1].y * 0.5f, aKeys[1].z * 0.5f);
        if (mState == BattleState.PlayerRound)
        {
            // Each arrow's tween has its own completion callback, so the landing effect plays once
            // per arrow.
            endCallBack = ShowAttackBonusEnd;
            EffectController.PlayTween(
                "Effect_00043",
                10,
                Sprite_BonusArrow_Left[leftIndex].transform,
                Vector3.zero,
                aKeys,
                0.4f,
                1,
                endCallBack);
        }
        else
        {
            endCallBack = PVPShowAttackBonusEnd;
            EffectController.PlayTween(
                "Effect_00043",
                10,
                Sprite_BonusArrow_Left[leftIndex].transform,
                Vector3.zero,
                aKeys,
                0.4f,
                1,
                endCallBack);
        }

        //右侧数值一共有两个演出，第一个是箭头飞过去（Key1箭头重合敌人头像），演出完毕后会触发第二个飞过去的演出，Key1到FightPoint.y的一半
        Vector3[] aKeys2 = new Vector3[2];
        // Same path as the left arrow, measured from the right arrow.
        aKeys2[1] = aPosition - (Sprite_BonusArrow_Right[rightIndex].transform.localPosition + Sprite_BonusArrow_Right[rightIndex].transform.parent.localPosition);
        aKeys2[0] = new Vector3(aKeys2[1].x * 0.25f, aKeys2[1].y * 0.5f, aKeys2[1].z * 0.5f);
        if (mState == BattleState.PlayerRound)
        {
            endCallBack = ShowAttackBonusEnd;
            EffectController.PlayTween(
                "Effect_00043",
                10,
                Sprite_BonusArrow_Right[rightIndex].transform,
                Vector3.zero,
                aKeys2,
                0.4f,
                1,
                endCallBack);
        }
        else
        {
            endCallBack = PVPShowAttackBonusEnd;
            EffectController.PlayTween(
                "Effect_00043",
                10,
                Sprite_BonusArrow_Right[rightIndex].transform,
                Vector3.zero,
                aKeys2,
                0.4f,
                1,
                endCallBack);
        }
    }

    /// <summary>
    /// 攻击比例演出的回调
    /// </summary>
    public void ShowAttackBonusEnd()
    {
        // Landing effect on the player's FP group, played when an arrow tween arrives.
        EffectController.PlayOnce(
            "Effect_00044",
            10,
            Label_FightPoint.transform.parent,
            Vector3.zero,
            1, null);
    }

    public void PVPShowAttackBonusEnd()
    {
        // PvP variant, played on the opponent's FP label.
        EffectController.PlayOnce(
            "Effect_00044",
            10,
            Label_FightPoint_PvP.transform,
            Vector3.zero,
            1, null);
    }

    /// <summary>
    /// 显示治疗效果
    /// </summary>
    public void ShowCure(EController Kind = EController.Player)
    {
        // Player healing flashes the HP bar and the friendly effect point; any other controller
        // gets only the enemy-side effect.
        if (Kind == EController.Player)
        {
            EffectController.PlayOnce(
                "Effect_00045",
                10,
                ProgressBar_HP.transform,
                Vector3.zero,
                1, null);
            EffectController.PlayOnce(
                "Effect_00055",
                10,
                Singleton<StageMgr>.Inst.Battle.FriendEffect.transform,
                Vector3.zero,
                1, null);
        }
        else
        {
            EffectController.PlayOnce(
                "Effect_00055",
                10,
                Singleton<StageMgr>.Inst.Battle.EnemyEffect.transform,
                Vector3.zero,
                1, null);
        }
    }

    public void FightPoint_DoubleClick()
    {
    }

    public void AutoBattle_OnClick()
    {
        //不允许在引导时候操作
        if (!Singleton<GRole>.Inst.Guide_End) return;
        //判断是否处于光印升级状态中（升级态不允许打开）
        if (!Singleton<GRole>.Inst.GameSetting.AutoBattle &&
            Singleton<StageMgr>.Inst.Battle.SkillWarriorIndex >= 0) return;

        //如果继续执行则反转状态和表现并保存传递消息
        Singleton<GRole>.Inst.GameSetting.AutoBattle = !Singleton<GRole>.Inst.GameSetting.AutoBattle;
        // Passing true lets the switch-off effect play; OnOpenUI calls without it, so opening the
        // screen with auto battle off plays nothing.
        UpdateAutoBattle(true);
    }

    private void UpdateAutoBattle(bool showEffect = false)
    {
        // The HK button is shown only against Computer, and Sprite_AutoBattle is hidden right
        // after, so the block below runs only in Computer fights.
        Sprite_AutoBattleHK.gameObject.SetActive(mEnemyKind == EController.Computer);
        Sprite_AutoBattle.gameObject.SetActive(false);
        if (Sprite_AutoBattle.gameObject.activeSelf || Sprite_AutoBattleHK.gameObject.activeSelf)
        {
            // The switch-on effect plays whenever auto battle is on, including on open; both
            // buttons get the stop sprite.
            if (Singleton<GRole>.Inst.GameSetting.AutoBattle)
            {
                EffectController.PlayOnce("Effect_00191",
                    10,
                    Effect_AutoBattle.transform,
                    Vector3.zero);
                Sprite_AutoBattle.normalSprite = "AI_Stop";
                Sprite_AutoBattleHK.normalSprite = "AI_Stop_HK";
            }
            else
            {
                // The switch-off effect plays only when requested, which happens on a click.
                if (showEffect)
                {
                    EffectController.PlayOnce("Effect_00192",
                        10,
                        Effect_AutoBattle.transform,
                        Vector3.zero);
                }
                Sprite_AutoBattle.normalSprite = "AI_Play";
                Sprite_AutoBattleHK.normalSprite = "AI_Play_HK";
            }
        }
    }
}
