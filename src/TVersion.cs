/// <summary>
/// Executable and data version strings, both null in a default instance.
/// </summary>
public struct TVersion
{
	public string ExeVer;
	public string DataVer;
}
