/// <summary>
/// Byte index paired with a ushort value, so the value is at most 65535.
/// </summary>
public struct TMoneyData
{
	public byte Index;
	public ushort Value;
}
