/// <summary>
/// Pairs a skill condition kind with its ushort value.
/// </summary>
public struct TSkillCondition
{
	public ESkillCondition Kind;
	public ushort Value;
}
