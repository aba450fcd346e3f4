/*
 * Decode outcome, with Success as zero and the two error codes following it.
 */
namespace WelbeTec.PacketHandler
{
	public enum EDecodeResult
	{
		Success,

		ERR_Length,

		ERR_HeaderCode,
	}
}
