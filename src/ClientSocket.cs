using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using WelbeTec.PacketHandler;

/// <summary>
/// TCP link to the game server. Messages are framed both ways as (little-endian): u16 header code,
/// u16 frame length (the 6 header bytes included), u8 MsgNo, u8 SubNo, body; the body bytes are
/// XORed with the XOR byte when it is not 0. SocketRead polls without blocking and hands each whole
/// frame to the command proc. EncodeFrame/DecodeFrame are the one codec, used by the server side too.
/// </summary>
public class ClientSocket
{
	public const int HeaderSize = 6;
	public const int MaxFrameLength = ushort.MaxValue;
	/// <summary>
	/// Milliseconds Connect waits for each server.
	/// </summary>
	private const int ConnectTimeout = 2000;

	private ushort mRecHeaderCode;
	private ushort mSendHeaderCode;
	private byte mXORByte;
	private TCommandProc mCommandProc;
	private TDecodePacketProc mDecodePacketProc;
	private List<TGateData> mServerList = new List<TGateData>();
	private Socket mSocket;
	/// <summary>
	/// Received bytes not yet handed on as whole frames.
	/// </summary>
	private PacketData mRecBuf = new PacketData();
	private byte[] mReadBuffer = new byte[8192];

	public ClientSocket(ushort recHeaderCode, ushort sendHeaderCode, byte xorByte, TCommandProc proc)
	{
		mRecHeaderCode = recHeaderCode;
		mSendHeaderCode = sendHeaderCode;
		mXORByte = xorByte;
		mCommandProc = proc;
		mDecodePacketProc = DecodePacket;
	}

	/// <summary>
	/// A socket has been opened and not closed since.
	/// </summary>
	public bool Available
	{
		get { return mSocket != null; }
	}

	public bool Connected
	{
		get { return mSocket != null && mSocket.Connected; }
	}

	/// <summary>
	/// Replaces the server list; Connect tries them in this order.
	/// </summary>
	public void LoadServerList(TGateData[] gateData)
	{
		mServerList.Clear();
		if (gateData != null)
		{
			mServerList.AddRange(gateData);
		}
	}

	/// <summary>
	/// The added server is tried first by the next Connect (an existing entry for it moves to the front).
	/// </summary>
	public void AddDataToSeverList(string ip, ushort port)
	{
		mServerList.RemoveAll(server => server.IPAddress == ip && server.Port == port);
		var gate = new TGateData(true);
		gate.IPAddress = ip;
		gate.Port = port;
		mServerList.Insert(0, gate);
	}

	/// <summary>
	/// Closes any open socket, then tries each server in list order, waiting ConnectTimeout for each.
	/// </summary>
	public bool Connect()
	{
		Disconnect();
		foreach (var server in mServerList)
		{
			var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
			try
			{
				if (socket.ConnectAsync(server.IPAddress, server.Port).Wait(ConnectTimeout) && socket.Connected)
				{
					socket.NoDelay = true;
					mSocket = socket;
					mRecBuf = new PacketData();
					Debug.Log(string.Format("Connect {0}:{1}", server.IPAddress, server.Port));
					return true;
				}
			}
			catch (Exception ex)
			{
				Debug.LogWarning(string.Format("Connect {0}:{1} failed, {2}", server.IPAddress, server.Port, ex.GetBaseException().Message));
			}
			socket.Close();
		}
		return false;
	}

	/// <summary>
	/// Sends one framed message; the packet is not changed, so it can be sent again. False when not
	/// connected or the send failed (the socket is then closed).
	/// </summary>
	public bool SendMsg(byte msgNo, byte subNo, PacketData packet)
	{
		if (Connected == false)
		{
			return false;
		}
		try
		{
			var frame = EncodeFrame(mSendHeaderCode, mXORByte, msgNo, subNo, packet);
			int sent = 0;
			while (sent < frame.Length)
			{
				sent += mSocket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
			}
			Debug.Log(string.Format("Send {0} - {1}", msgNo, subNo));
			return true;
		}
		catch (Exception ex)
		{
			Debug.LogError(string.Format("Send {0} - {1} failed, {2}", msgNo, subNo, ex.Message));
			Disconnect();
			return false;
		}
	}

	/// <summary>
	/// Takes whatever has arrived without blocking and calls the command proc once per whole frame.
	/// A bad header code or length drops the buffer and closes the socket, as does the server
	/// closing it.
	/// </summary>
	public void SocketRead()
	{
		if (mSocket == null)
		{
			return;
		}
		bool closed = false;
		try
		{
			while (mSocket.Available > 0)
			{
				int read = mSocket.Receive(mReadBuffer, 0, mReadBuffer.Length, SocketFlags.None);
				mRecBuf.Append(mReadBuffer, 0, read);
			}
			// Readable with nothing to read means the server closed the connection.
			closed = mSocket.Poll(0, SelectMode.SelectRead) && mSocket.Available == 0;
		}
		catch (Exception ex)
		{
			Debug.LogError("SocketRead failed, " + ex.Message);
			closed = true;
		}
		// A handler may disconnect, which drops the rest of the buffer.
		while (mSocket != null)
		{
			TNetMsg msg = null;
			var result = mDecodePacketProc(ref msg, ref mRecBuf);
			if (result != EDecodeResult.Success)
			{
				Debug.LogError("SocketRead " + result);
				Disconnect();
				return;
			}
			if (msg == null)
			{
				break;
			}
			mCommandProc(ref msg);
		}
		if (closed && mSocket != null)
		{
			Debug.LogWarning("Server closed the connection");
			Disconnect();
		}
	}

	/// <summary>
	/// Closes the socket and drops the bytes received but not handed on.
	/// </summary>
	public void Disconnect()
	{
		if (mSocket != null)
		{
			try
			{
				mSocket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception)
			{
			}
			mSocket.Close();
			mSocket = null;
		}
		mRecBuf = new PacketData();
	}

	public void Finalization()
	{
		Disconnect();
		mServerList.Clear();
	}

	private EDecodeResult DecodePacket(ref TNetMsg Cmd, ref PacketData RecBuf)
	{
		return DecodeFrame(mRecHeaderCode, mXORByte, ref Cmd, ref RecBuf);
	}

	/// <summary>
	/// One whole frame: header code, frame length, msgNo, subNo, then the packet's written bytes
	/// (XORed when xorByte is not 0).
	/// </summary>
	public static byte[] EncodeFrame(ushort headerCode, byte xorByte, byte msgNo, byte subNo, PacketData packet)
	{
		int bodyLength = packet == null ? 0 : packet.Length;
		int frameLength = HeaderSize + bodyLength;
		if (frameLength > MaxFrameLength)
		{
			throw new ArgumentException(string.Format("packet {0} - {1} is {2} bytes, the frame holds at most {3}", msgNo, subNo, bodyLength, MaxFrameLength - HeaderSize));
		}
		var frame = new byte[frameLength];
		frame[0] = (byte)headerCode;
		frame[1] = (byte)(headerCode >> 8);
		frame[2] = (byte)frameLength;
		frame[3] = (byte)(frameLength >> 8);
		frame[4] = msgNo;
		frame[5] = subNo;
		if (bodyLength > 0)
		{
			Buffer.BlockCopy(packet.RawBuffer, 0, frame, HeaderSize, bodyLength);
		}
		if (xorByte != 0)
		{
			for (int i = HeaderSize; i < frameLength; ++i)
			{
				frame[i] ^= xorByte;
			}
		}
		return frame;
	}

	/// <summary>
	/// Takes the first whole frame from the unread bytes of recBuf (fill it with recBuf.Append):
	/// Success with msg set and the frame read, Success with msg null while the frame is incomplete,
	/// ERR_HeaderCode when it does not start with headerCode, ERR_Length when its length is shorter
	/// than the header.
	/// </summary>
	public static EDecodeResult DecodeFrame(ushort headerCode, byte xorByte, ref TNetMsg msg, ref PacketData recBuf)
	{
		msg = null;
		if (recBuf.Remaining < HeaderSize)
		{
			return EDecodeResult.Success;
		}
		var buffer = recBuf.RawBuffer;
		int start = recBuf.Position;
		if ((ushort)(buffer[start] | (buffer[start + 1] << 8)) != headerCode)
		{
			return EDecodeResult.ERR_HeaderCode;
		}
		int frameLength = buffer[start + 2] | (buffer[start + 3] << 8);
		if (frameLength < HeaderSize)
		{
			return EDecodeResult.ERR_Length;
		}
		if (recBuf.Remaining < frameLength)
		{
			return EDecodeResult.Success;
		}
		var body = new PacketData(buffer, start + HeaderSize, frameLength - HeaderSize);
		if (xorByte != 0)
		{
			var bodyBuffer = body.RawBuffer;
			for (int i = 0; i < body.Length; ++i)
			{
				bodyBuffer[i] ^= xorByte;
			}
		}
		msg = new TNetMsg();
		msg.MsgNo = buffer[start + 4];
		msg.SubNo = buffer[start + 5];
		msg.Packet = body;
		recBuf.Skip(frameLength);
		return EDecodeResult.Success;
	}
}
