/*
 * Three object creation options, with Auto as the zero default.
 */
namespace Newtonsoft.Json
{
	public enum ObjectCreationHandling
	{
		Auto,

		Reuse,

		Replace
	}
}
