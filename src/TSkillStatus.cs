/// <summary>
/// Status entry holding a target kind, an id, a value and a byte layer.
/// </summary>
public struct TSkillStatus
{
	public EStatusTarget TargetKind;
	public ushort ID;
	public ushort Value;
	public byte Layer;
}
