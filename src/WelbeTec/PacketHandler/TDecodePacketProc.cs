/*
 * Takes both message and buffer by ref and reports an EDecodeResult.
 */
namespace WelbeTec.PacketHandler
{
	public delegate EDecodeResult TDecodePacketProc(ref TNetMsg Cmd, ref PacketData RecBuf);
}
