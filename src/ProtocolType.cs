/// <summary>
/// Message numbers (msgNo) and sub-numbers (subNo) that screens pass to GProtocol.SendMsg by name.
/// They match the (msgNo, subNo) pairs whose replies GProtocol registers.
/// </summary>
public enum EProtocolType
{
    Account = 1,
    Role = 2,
};

public enum EAccountSubType
{
    Logout = 3,
    BindFB = 4,
    ChangeName = 8,
};

public enum ERoleSubType
{
    UseCard = 1,
};

public enum EC2GChannel
{
    Data = 1,
};

public enum EC2GData
{
    CloseGame = 9,
    RestartGame = 11,
};

public enum EMsg
{
    C2G_Frame = 254,
};

public enum EC2G_Frame
{
    LeaveGame = 7,
};

public enum ECommand
{
    Warrior = 3,
};

public enum WarriorSubCommand
{
    Team = 7,
    ExpeditionCalcuLate = 10,
};

public enum EWarrior_cs
{
    EnhanceCS = 3,
};

/// <summary>
/// msgNo constants passed to SendMsg without a cast.
/// </summary>
public static class SC
{
    public const byte PvPBattle = 4;
}

public static class NetPackID
{
    public const byte WarriorCS = 3;
}
