/*
 * Two member serialization modes, with OptOut as zero and OptIn as one.
 */
namespace Newtonsoft.Json
{
	public enum MemberSerialization
	{
		OptOut,

		OptIn
	}
}
