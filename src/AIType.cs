/// <summary>
/// Declares AI target-selection kinds and condition kinds, plus a value struct that pairs one
/// condition Kind with two ushort operands, ValueA and ValueB, each in the range 0 to 65535.
/// </summary>
public enum EAITarget
{
    None = 0,
    Enemy_HP_Least,
    Enemy_HP_Most,
    Player_StatusLayer_GT,
    Player_StatusLayer_LE,
    Player_Status_NA,
};
public enum EAICondition
{
    /// <summary>
    /// None is explicitly 0, so a default-initialized TAICondition has Kind None.
    /// </summary>
    None = 0,
    Random,
    HP_GT,
    HP_LE,
    StatusLayer_Enemy_GT,
    StatusLayer_Enemy_LE,
    Status_Enemy_NA,
    StatusLayer_Player_GT,
    StatusLayer_Player_LE,
    Status_Player_NA,
    StatusLayer_Player_All_GT,
    StatusLayer_Player_All_LE,
    Status_Player_All_NA,
    AIFlag_GT,
    AIFlag_EQ,
    StatusKind_EQ,
    Round_EQ,
    Enemy_Dead,
    FP,
    Career_EQ,
    Element_EQ,
    DeadOrAlive_GT,
    AtkButton_EQ,
};
public struct TAICondition
{
    public EAICondition Kind;
    public ushort       ValueA;
    public ushort       ValueB;
};
