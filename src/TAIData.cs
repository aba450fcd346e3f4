/// <summary>
/// Value record in which copying shares the Conditions array, and a default instance holds null
/// there.
/// </summary>
public struct TAIData
{
	public ushort ID;
	public ushort GroupID;
	public byte CastDelay;
	public TAICondition[] Conditions;
	public ushort SkillID;
	public EAITarget Target;
	public ushort TargetConditionA;
	public ushort TargetConditionB;
	public short AddFlagA;
	public short AddFlagB;
}
