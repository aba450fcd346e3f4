/// <summary>
/// Tip id paired with a uint Content value.
/// </summary>
public struct TLoadingTipsData
{
	public ushort ID;
	public uint Content;
}
