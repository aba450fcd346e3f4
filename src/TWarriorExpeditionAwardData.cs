/// <summary>
/// Award kind with a uint amount, unlike the int Value in TAward.
/// </summary>
public struct TWarriorExpeditionAwardData
{
	public EAward Kind;
	public uint Num;
}
