/// <summary>
/// Layer an effect is drawn on (EffectController.PlayOnce's layer argument).
/// </summary>
public enum EffectHeight
{
    UI = GConst.Unity_Layer_UserInterface,
};

/// <summary>
/// GString text IDs of the exit-game check box.
/// </summary>
public enum ETipStrID : uint
{
    Exit = 60514,
    Back = 60515,
};

public enum ECheckBoxStrID : uint
{
    藉由此紐離開遊戲 = 60516,
};

/// <summary>
/// Stage layout constants.
/// </summary>
public static class GD
{
    public const int MAX_STAGE_ROW_GRID = GConst.Stage_GridPerRow;
}

/// <summary>
/// Bit index in TWarriorSaveData.StateFlag of a warrior that may not be spent as material
/// (locked).
/// </summary>
public static class EWarriorFlag
{
    public const int Disable = GConst.Warrior_StateFlag_Lock;
}

/// <summary>
/// How many warriors each expedition kind takes (UI_WarriorBag.ExpeditionWarriorNum, at most 4).
/// </summary>
public static class TWarriorExpeditionWarriorHeadSize
{
    public const int CITE_SIZE = 4;
    public const int TOWNSHIP_SIZE = 3;
    public const int VILLAGE_SIZE = 2;
}

/// <summary>
/// Empty values for a warrior head: no warrior, no level, no limit level.
/// </summary>
public enum EWarriorID
{
    None = 0,
};

public enum WarriorInfo
{
    None = 0,
};

public enum WarriorInGame
{
    None = 0,
};
