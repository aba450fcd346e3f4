/*
 * Exposes a line number and position alongside a HasLineInfo check.
 */
namespace Newtonsoft.Json
{
	public interface IJsonLineInfo
	{
		bool HasLineInfo();

		int LineNumber
		{
			get;
		}

		int LinePosition
		{
			get;
		}
	}
}
