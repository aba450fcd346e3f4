/*
 * Handler that takes a TNetMsg by ref, so changes reach the caller's message.
 */
namespace WelbeTec.PacketHandler
{
	public delegate void TCommandProc(ref TNetMsg msg);
}
