/// <summary>
/// Gift entry holding a byte id and kind with a ushort quantity.
/// </summary>
public struct TGiftData
{
	public byte ID;
	public byte Kind;
	public ushort Num;
}
