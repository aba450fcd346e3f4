/// <summary>
/// One message as it goes over the socket: the two message numbers that pick its handler, and its
/// payload.
/// </summary>
public class TNetMsg
{
	public byte MsgNo;
	public byte SubNo;
	public PacketData Packet;
}
