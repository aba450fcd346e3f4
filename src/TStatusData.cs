/// <summary>
/// Status definition holding flags, a kind, a group, stacking, and effect and icon ids.
/// </summary>
public struct TStatusData
{
	public ushort ID;
	public bool NoGood;
	public bool CannotClear;
	public EStatus Kind;
	public byte GroupID;
	public bool CanStack;
	public ushort EffectID;
	public ushort IconID;
}
