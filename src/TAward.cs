/// <summary>
/// Award kind and int value, paired with a ushort GetRate.
/// </summary>
public struct TAward
{
	public EAward Kind;
	public int Value;
	public ushort GetRate;
}
