/*
 * Enums for battle number kinds, controllers and hurt sources. None of them sets explicit values,
 * so each counts up from zero.
 */
using UnityEngine;

public enum EBattleNumber
{
                                    Hurt,
                                    Cure,
                                    HurtFP,
                                    CureFP,
                                    Bonus
}

public enum EController
{
    Player,
    Computer,
    OtherPlayer,
}

public enum EHurtSource
{
    Attack,
    Skill,
    Status,
}
