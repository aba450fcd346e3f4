/// <summary>
/// Exchange entry holding a warrior, a start date split into parts, a title and a coin count.
/// </summary>
public struct TExchangeData
{
	public byte ID;
	public ushort WarriorID;
	public ushort StartYear;
	public ushort StartMonth;
	public ushort StartDay;
	public uint TitleNo;
	public ushort PVPCoin;
}
