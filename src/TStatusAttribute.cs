/// <summary>
/// Attribute kind paired with a ushort value.
/// </summary>
public struct TStatusAttribute
{
	public EAttribute Kind;
	public ushort Value;
}
