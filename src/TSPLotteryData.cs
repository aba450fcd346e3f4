/// <summary>
/// Lottery entry with a title, a sprite, and open and over dates split into separate fields.
/// </summary>
public struct TSPLotteryData
{
	public byte Index;
	public ushort Title;
	public byte Sprite;
	public ushort Open_Year;
	public ushort Open_Month;
	public ushort Open_Day;
	public ushort Over_Year;
	public ushort Over_Month;
	public ushort Over_Day;
}
