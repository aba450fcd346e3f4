/// <summary>
/// Same layout as TGiftData: byte id, byte kind and ushort quantity.
/// </summary>
public struct TLoginAwardData
{
	public byte ID;
	public byte Kind;
	public ushort Num;
}
