/*
 * Missing member choice, with Ignore as the zero default and Error as one.
 */
namespace Newtonsoft.Json
{
	public enum MissingMemberHandling
	{
		Ignore,

		Error
	}
}
