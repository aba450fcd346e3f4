/// <summary>
/// Expedition id paired with a ushort level limit.
/// </summary>
public struct TWarriorExpeditionData
{
	public ushort ID;
	public ushort LimitLv;
}
