/*
 * Four date-time serialization modes, implicitly numbered zero to three in order.
 */
namespace Newtonsoft.Json.Converters
{
	public enum JsonDateTimeSerializationMode
	{
		Local,

		Utc,

		Unspecified,

		RoundtripKind
	}
}
