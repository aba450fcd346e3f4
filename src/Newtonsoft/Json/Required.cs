/*
 * Three requirement levels: Default is zero, AllowNull one and Always two.
 */
namespace Newtonsoft.Json
{
	public enum Required
	{
		Default,

		AllowNull,

		Always
	}
}
