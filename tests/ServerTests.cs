using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using WelbeTec.PacketHandler;
using Xunit;

/// <summary>
/// The game-server stand-in, spoken to through the client's own ClientSocket.
/// </summary>
public class ServerTests : IDisposable
{
	private GameServer mServer;
	private ClientSocket mSocket;
	private List<TNetMsg> mReceived = new List<TNetMsg>();

	public ServerTests()
	{
		mServer = new GameServer(Program.FindDataRoot(Directory.GetCurrentDirectory()), 0);
		mServer.Start();
		mSocket = new ClientSocket(GameServer.HeaderCode, GameServer.HeaderCode, GameServer.XORByte, (ref TNetMsg msg) => mReceived.Add(msg));
		TGateData gate = new TGateData(true);
		gate.IPAddress = "127.0.0.1";
		gate.Port = mServer.Port;
		mSocket.LoadServerList(new TGateData[] { gate });
		Assert.True(mSocket.Connect());
	}

	public void Dispose()
	{
		mSocket.Finalization();
		mServer.Stop();
	}

	/// <summary>
	/// Reads until a message with this pair arrives and returns it.
	/// </summary>
	private PacketData Wait(byte msgNo, byte subNo)
	{
		DateTime end = DateTime.Now.AddSeconds(5);
		while (DateTime.Now < end)
		{
			mSocket.SocketRead();
			TNetMsg msg = mReceived.Find(m => m.MsgNo == msgNo && m.SubNo == subNo);
			if (msg != null)
			{
				mReceived.Remove(msg);
				return msg.Packet;
			}
			Thread.Sleep(10);
		}
		throw new TimeoutException("no " + msgNo + " - " + subNo);
	}

	private void Login(ELoginKind kind, string account, string password)
	{
		PacketData packet = new PacketData();
		packet.Push("0.01.00");
		packet.Push("1");
		packet.Push((byte)kind);
		packet.Push(account);
		packet.Push(password);
		Assert.True(mSocket.SendMsg(1, 1, packet));
	}

	[Fact]
	public void WrongPasswordIsRefusedAndRightOneLogsIn()
	{
		Login(ELoginKind.Account, "test", "wrong");
		Assert.Equal(EProtocolResult.ERR_PassWordErr, (EProtocolResult)Wait(1, 1).GetByte());

		// The refused login ended the connection; the next attempt reconnects.
		Assert.True(mSocket.Connect());
		Login(ELoginKind.Account, "test", "1234");
		PacketData reply = Wait(1, 1);
		Assert.Equal(EProtocolResult.Success, (EProtocolResult)reply.GetByte());
		Assert.Equal("test", reply.GetString());
		reply.GetString();
		Assert.Equal(0, reply.GetByte());
		reply.GetByte();
		TRoleData role = reply.GetType<TRoleData>(true);
		Assert.Equal("Tester", role.Name);
		Assert.Equal(500, role.Warriors.Length);
		Assert.Equal(1, role.Warriors[role.DeployData[0]].WarriorID);
		Assert.True(Wait(1, 6).GetDouble() > 40000);
		Wait(5, 254).DeCompress();
	}

	[Fact]
	public void NewAccountCreatesItsRoleAndLogsInWithIt()
	{
		Login(ELoginKind.Rigister, "new", "pw");
		PacketData reply = Wait(1, 1);
		Assert.Equal(EProtocolResult.Success, (EProtocolResult)reply.GetByte());
		reply.GetString();
		reply.GetString();
		Assert.Equal(1, reply.GetByte());

		PacketData create = new PacketData();
		create.Push("Newcomer");
		create.Push((byte)ECareer.Witcher);
		mSocket.SendMsg(1, 2, create);
		Assert.Equal(EProtocolResult.Success, (EProtocolResult)Wait(1, 2).GetByte());
		reply = Wait(1, 1);
		Assert.Equal(EProtocolResult.Success, (EProtocolResult)reply.GetByte());
		reply.GetString();
		reply.GetString();
		Assert.Equal(0, reply.GetByte());
		reply.GetByte();
		TRoleData role = reply.GetType<TRoleData>(true);
		Assert.Equal("Newcomer", role.Name);
		Assert.Equal(9, role.Warriors[0].WarriorID);
	}

	[Fact]
	public void TeamEditIsAnsweredWithItsOwnPair()
	{
		Login(ELoginKind.Account, "test", "1234");
		Wait(1, 1);
		PacketData packet = new PacketData();
		packet.Push((byte)1);
		packet.Push((byte)2);
		packet.Push((short)2);
		packet.Push((short)0);
		mSocket.SendMsg(3, 4, packet);
		PacketData reply = Wait(3, 4);
		Assert.Equal(EProtocolResult.Success, (EProtocolResult)reply.GetByte());
		Assert.Equal(1, reply.GetByte());
		Assert.Equal(2, reply.GetByte());
		Assert.Equal(2, reply.GetShort());
		Assert.Equal(0, reply.GetShort());
	}
}
