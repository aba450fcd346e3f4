/// <summary>
/// String id and look id pair, the same fields as in TDramaTalkData.
/// </summary>
public struct TDramaTalkInfo
{
	public uint StringID;
	public ushort LookID;
}
