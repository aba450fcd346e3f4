/// <summary>
/// Talk entry linking an id, a drama id, a string id and a look id.
/// </summary>
public struct TDramaTalkData
{
	public ushort ID;
	public ushort DramaID;
	public uint StringID;
	public ushort LookID;
}
