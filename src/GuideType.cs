/// <summary>
/// Guide types: trigger points named for screens and battle moments, talk box positions, arrow
/// tween styles and a parameterless end callback. Trigger values are implicit and run from
/// UIGuideClick at 0 to LoginAward at 56, so inserting a member renumbers every later trigger.
/// </summary>
public enum EGuideTrigger
{
                                    UIGuideClick,
                                    /// <summary>
                                    /// Many screens have a Start trigger followed by an Open
                                    /// trigger, as with DramaGroupStart (1) and DramaGroupOpen (2),
                                    /// so each pair holds adjacent values.
                                    /// </summary>
                                    DramaGroupStart,
                                    DramaGroupOpen,
                                    DramaStart,
                                    DramaOpen,
                                    AssistStart,
                                    AssistOpen,
                                    AssistCheckOpen,
                                    StageDeployStart,
                                    StageDeployOpen,
                                    StageAchieveStart,
                                    StageAchieveOpen,
                                    StageStart,
                                    StageOpen,
                                    /// <summary>
                                    /// StageEnemy is 14 and StageDice is 16. The two auto dice
                                    /// triggers that follow are 17 and 18.
                                    /// </summary>
                                    StageEnemy,
                                    StageAward,
                                    StageDice,
                                    AutoEnemyDice,
                                    AutoAwardDice,
                                    /// <summary>
                                    /// Battle triggers form one contiguous block, from
                                    /// BattleRoundStart at 19 to BattleSkill at 24.
                                    /// </summary>
                                    BattleRoundStart,
                                    BattleAttack,
                                    BattleHurt,
                                    BattleFocus,
                                    BattleSkillCheck,
                                    BattleSkill,
                                    StageEndOpen,
                                    StageEndAchieveOpen,
                                    AddFriendOpen,
                                    AddFriendAccept,
                                    AddFriendDone,
                                    DrawStart,
                                    DrawOpen,
                                    CheckOpen,
                                    FishStart,
                                    FishOpen,
                                    FishAccept,
                                    LotteryResult,
                                    WarriorStart,
                                    WarriorOpen,
                                    WarriorDeployStart,
                                    WarriorDeployOpen,
                                    WarriorBagStart,
                                    WarriorBagOpen,
                                    WarriorBagSelect,
                                    /// <summary>
                                    /// Combine, evolution and enhance each have four triggers in
                                    /// the same order, Start, Open, Accept and Done. Combine runs
                                    /// from 44 to 47.
                                    /// </summary>
                                    WarriorCombineStart,
                                    WarriorCombineOpen,
                                    WarriorCombineAccept,
                                    WarriorCombineDone,
                                    WarriorEvolutionStart,
                                    WarriorEvolutionOpen,
                                    WarriorEvolutionAccept,
                                    WarriorEvolutionDone,
                                    WarriorEnhanceStart,
                                    WarriorEnhanceOpen,
                                    WarriorEnhanceAccept,
                                    WarriorEnhanceDone,
                                    LoginAward,
}

public enum EGuideTalkPos
{
    /// <summary>
    /// Top is zero, so an unassigned talk position reads as Top.
    /// </summary>
    Top,
    Center,
    Bottom,
}

public enum EArrowTween
{
    /// <summary>
    /// None is zero, so a default EArrowTween has no tween.
    /// </summary>
    None,
    Normal,
    Horizontal,
    Vertical,
}

public delegate void GuideEndCallBack();
