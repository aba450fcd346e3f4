/// <summary>
/// Career, element and nation kinds, each with None at zero; ECareer ends with BlackHeart at 10.
/// </summary>
public enum ECareer
{
    None,
    Fighter,
    Witcher,
    Defender,
    Healer,
    Heart,
    Lock,
    Fire,
    Water,
    Rock,
    BlackHeart,
}

public enum EElement
{
    None,
    Metal,
    Wood,
    Water,
    Fire,
    Earth,
}

public enum ENation
{
    None,
    Wei,
    Shu,
    Wu,
}
