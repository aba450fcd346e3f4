/*
 * Round-trip tests for the packet codec and the client socket. Values pushed into a PacketData are
 * read back in push order by the Get calls, and whole records go through PushType and GetType.
 * EncodeFrame and DecodeFrame wrap a packet with a header and a message and sub number. The socket
 * tests make a ClientSocket connect to a loopback TcpListener, feed it bytes from the accepted
 * socket in chosen splits, and call SocketRead in a loop that gives up after five seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WelbeTec.PacketHandler;
using Xunit;

public class PacketTests
{
	[Fact]
	public void LoginPacketSurvivesFrameAndCanBeSentTwice()
	{
		// Get calls carry no field tags, so the reads below must follow this push order exactly.
		var packet = new PacketData();
		packet.Push("0.01.00");
		packet.Push("12.5");
		packet.Push((byte)ELoginKind.Account);
		// A non-ASCII name checks that multi-byte text survives the frame unchanged.
		packet.Push("玩家01");
		packet.Push("pw");

		// Encoding the same packet twice must give identical bytes, so EncodeFrame must leave the
		// packet it is given unchanged.
		var frame = ClientSocket.EncodeFrame(54321, 0x5A, 1, 1, packet);
		Assert.Equal(frame, ClientSocket.EncodeFrame(54321, 0x5A, 1, 1, packet));

		// DecodeFrame takes both the message and the buffer by ref, so either may be replaced by
		// the call.
		var recBuf = new PacketData();
		recBuf.Append(frame, 0, frame.Length);
		TNetMsg msg = null;
		Assert.Equal(EDecodeResult.Success, ClientSocket.DecodeFrame(54321, 0x5A, ref msg, ref recBuf));
		Assert.Equal((byte)1, msg.MsgNo);
		Assert.Equal((byte)1, msg.SubNo);
		Assert.Equal("0.01.00", msg.Packet.GetString());
		Assert.Equal("12.5", msg.Packet.GetString());
		Assert.Equal(ELoginKind.Account, (ELoginKind)msg.Packet.GetByte());
		Assert.Equal("玩家01", msg.Packet.GetString());
		Assert.Equal("pw", msg.Packet.GetString());
		// Zero remaining shows the frame carried nothing beyond the five pushed values.
		Assert.Equal(0, msg.Packet.Remaining);
	}

	[Fact]
	public void RoleDataRecordRoundTrips()
	{
		var role = new TRoleData();
		role.CardId = 123456;
		role.Name = "趙雲";
		// Values sit at high indexes of the record's arrays, so a round trip that shortened any
		// array would lose them.
		role.ForeverFlag[1999] = 7;
		role.Warriors[499].WarriorID = 321;
		role.Warriors[499].GetTime = 41234.5;
		role.DeployData[19] = 499;
		role.PvP_Nation = ENation.Wu;
		role.LoginAward[8].IsGet = true;
		role.TotalSaveMoney = 9999;

		var packet = new PacketData();
		packet.PushType(role, true);
		var read = packet.GetType<TRoleData>(true);

		// Nothing left over means GetType read exactly what PushType wrote.
		Assert.Equal(0, packet.Remaining);
		Assert.Equal(123456u, read.CardId);
		Assert.Equal("趙雲", read.Name);
		Assert.Equal(7, read.ForeverFlag[1999]);
		Assert.Equal(321, read.Warriors[499].WarriorID);
		Assert.Equal(41234.5, read.Warriors[499].GetTime);
		Assert.Equal(499, read.DeployData[19]);
		Assert.Equal(ENation.Wu, read.PvP_Nation);
		Assert.True(read.LoginAward[8].IsGet);
		Assert.Equal(9999u, read.TotalSaveMoney);
	}

	[Fact]
	public void FixedSizeRecordFillsPreallocatedArraysAndTruncatedGivesNull()
	{
		var info = new TPlayerInfo();
		info.Name = "A";
		info.LeaderData.ID = 42;
		info.WantGift[1] = 3;
		var packet = new PacketData();
		packet.PushType(info);
		// The trailing 9 checks that GetType stops at the record's end and leaves the next value
		// readable.
		packet.Push((byte)9);

		var read = packet.GetType<TPlayerInfo>();
		Assert.Equal(42, read.LeaderData.ID);
		// {0, 3}: index 1 carries the 3 and index 0 keeps its default.
		Assert.Equal(new byte[] { 0, 3 }, read.WantGift);
		Assert.Equal(9, packet.GetByte());

		// Dropping the last two bytes removes the trailing 9 and one byte of the record, so
		// GetType is expected to give null rather than a partial record.
		var truncated = new PacketData(packet.ToArray(), 0, packet.Length - 2);
		Assert.Null(truncated.GetType<TPlayerInfo>());
	}

	[Fact]
	public void SocketDispatchesEachWholeFrameOnce()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			var received = new List<TNetMsg>();
			var socket = new ClientSocket(54321, 54321, 0, (ref TNetMsg msg) => received.Add(msg));
			// The listener was started on port 0, so the server list takes whatever port it was
			// given.
			socket.AddDataToSeverList("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port);
			Assert.True(socket.Connect());
			using var server = listener.AcceptSocket();

			// Client to server: the server side decodes with the same codec.
			var login = new PacketData();
			login.Push((ushort)77);
			Assert.True(socket.SendMsg(3, 8, login));
			var serverBuf = new PacketData();
			TNetMsg request = null;
			var chunk = new byte[64];
			// TCP may split a frame, so the server appends 64-byte chunks and retries DecodeFrame
			// until it yields a message.
			while (request == null)
			{
				int read = server.Receive(chunk);
				serverBuf.Append(chunk, 0, read);
				ClientSocket.DecodeFrame(54321, 0, ref request, ref serverBuf);
			}
			Assert.Equal(77, request.Packet.GetUShort());

			var first = new PacketData();
			first.Push(5u);
			var a = ClientSocket.EncodeFrame(54321, 0, 1, 6, first);
			var b = ClientSocket.EncodeFrame(54321, 0, 4, 255, new PacketData());
			// Only 8 bytes of frame a arrive, so SocketRead must dispatch nothing yet.
			server.Send(a, 0, 8, SocketFlags.None);
			Thread.Sleep(100);
			socket.SocketRead();
			Assert.Empty(received);

			// The rest of a and all of b go in one send, so one read can hold the end of one frame
			// and a whole second one; both must come out in order, each once.
			var rest = new byte[a.Length - 8 + b.Length];
			Buffer.BlockCopy(a, 8, rest, 0, a.Length - 8);
			Buffer.BlockCopy(b, 0, rest, a.Length - 8, b.Length);
			server.Send(rest);
			var clock = Stopwatch.StartNew();
			while (received.Count < 2 && clock.ElapsedMilliseconds < 5000)
			{
				socket.SocketRead();
				Thread.Sleep(10);
			}
			// This extra read would show any repeated dispatch as a third message.
			socket.SocketRead();

			Assert.Equal(2, received.Count);
			Assert.Equal((byte)6, received[0].SubNo);
			Assert.Equal(5u, received[0].Packet.GetUInt());
			Assert.Equal((byte)4, received[1].MsgNo);
			Assert.Equal((byte)255, received[1].SubNo);
			Assert.True(socket.Connected);
		}
		finally
		{
			listener.Stop();
		}
	}

	[Fact]
	public void WrongHeaderCodeDropsConnection()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			var received = 0;
			var socket = new ClientSocket(54321, 54321, 0, (ref TNetMsg msg) => received++);
			socket.AddDataToSeverList("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port);
			Assert.True(socket.Connect());
			using var server = listener.AcceptSocket();

			server.Send(ClientSocket.EncodeFrame(12345, 0, 1, 6, new PacketData()));
			var clock = Stopwatch.StartNew();
			while (socket.Connected && clock.ElapsedMilliseconds < 5000)
			{
				socket.SocketRead();
				Thread.Sleep(10);
			}

			Assert.False(socket.Connected);
			Assert.Equal(0, received);
		}
		finally
		{
			listener.Stop();
		}
	}

	[Fact]
	public void DeCompressInflatesPayloadInPlace()
	{
		var plain = new PacketData();
		plain.Push((byte)3);
		plain.Push("好友");
		var compressed = new MemoryStream();
		// The ZLibStream is disposed before ToArray so the compressed data is complete; ToArray
		// still works on the closed MemoryStream.
		using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal))
		{
			zlib.Write(plain.ToArray(), 0, plain.Length);
		}
		var bytes = compressed.ToArray();

		var packet = new PacketData(bytes, 0, bytes.Length);
		packet.DeCompress();

		Assert.Equal(3, packet.GetByte());
		Assert.Equal("好友", packet.GetString());
		Assert.Equal(0, packet.Remaining);
	}
}
