/// <summary>
/// Tutorial id with uint title and content values.
/// </summary>
public struct TTutorialData
{
	public ushort ID;
	public uint Title;
	public uint Content;
}
