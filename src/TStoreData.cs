/// <summary>
/// Store entry holding a stone count, a multiple, an active type, start and over dates, flags and a
/// string number.
/// </summary>
public struct TStoreData
{
	public ushort StoneNum;
	public ushort Multiple;
	public byte ActiveType;
	public ushort StartYear;
	public byte StartMonth;
	public byte StartDay;
	public ushort OverYear;
	public byte OverMonth;
	public byte OverDay;
	public ushort Flag;
	public byte MultipleHint;
	public uint StrNo;
}
