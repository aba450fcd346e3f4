/*
 * Null value choice, with Include as the zero default and Ignore as one.
 */
namespace Newtonsoft.Json
{
	public enum NullValueHandling
	{
		Include,

		Ignore
	}
}
