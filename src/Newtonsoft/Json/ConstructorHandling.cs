/*
 * Two constructor handling options, with Default as zero and so the enum's default.
 */
namespace Newtonsoft.Json
{
	public enum ConstructorHandling
	{
		Default,

		AllowNonPublicDefaultConstructor
	}
}
