/// <summary>
/// Wraps a single byte ID.
/// </summary>
public struct TSubmittalsVersion
{
	public byte ID;
}
