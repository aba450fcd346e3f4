/*
 * Three reference loop choices, with Error as the zero default.
 */
namespace Newtonsoft.Json
{
	public enum ReferenceLoopHandling
	{
		Error,

		Ignore,

		Serialize
	}
}
