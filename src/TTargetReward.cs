/// <summary>
/// Target kind and value paired with an award kind and a uint amount.
/// </summary>
public struct TTargetReward
{
	public ushort ID;
	public ushort ForeverFlag;
	public byte TargetKind;
	public uint TargetValue;
	public EAward AwardKind;
	public uint AwardValue;
}
