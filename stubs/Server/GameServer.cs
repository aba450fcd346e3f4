// Stand-in for the game's server: TCP on 127.0.0.1 speaking the client's packet format (ClientSocket's
// frame codec and PacketData's records), with accounts and roles held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using WelbeTec.PacketHandler;

/// <summary>
/// Accepts clients and answers each request with the handler Protocol_NNN_MMM(session, data) of its
/// (msgNo, subNo), the way GProtocol routes the replies. A handler answers with Reply (the pair a
/// waiting mask expects) and Push (state pushes). All handlers run under one lock.
/// </summary>
public partial class GameServer
{
	public const ushort HeaderCode = 54321;
	public const byte XORByte = 0;

	private delegate void ServerProtocolProc(TServerSession session, PacketData data);

	private readonly string mDataRoot;
	private readonly int mRequestedPort;
	private readonly object mLock = new object();
	private readonly Dictionary<int, ServerProtocolProc> mProtocolProc = new Dictionary<int, ServerProtocolProc>();
	private readonly List<TServerSession> mSessions = new List<TServerSession>();
	private TcpListener mListener;
	private volatile bool mRunning;
	private JObject mWarriorTable;
	private JObject mDramaTable;
	private JObject mPlayerGrowTable;
	private JObject mTargetRewardTable;

	public int Port { get; private set; }

	/// <summary>
	/// dataRoot is the data/ folder (tables under v1/Data). The seed is seedFile, else the setting
	/// GAME_SEED_FILE, else the first Seed.json or stubs/Server/Seed.json found walking up from the
	/// program's folder.
	/// </summary>
	public GameServer(string dataRoot, int port, string seedFile = null)
	{
		mDataRoot = dataRoot;
		mRequestedPort = port;
		Port = port;
		mWarriorTable = LoadTable("Warrior");
		mDramaTable = LoadTable("Drama");
		mPlayerGrowTable = LoadTable("PlayerGrow");
		mTargetRewardTable = LoadTable("TargetReward");
		// GData's PvP rank rows, which the game's PvP reward functions (GRole.PvP_GetAwardScore)
		// read; a client in the same process loads the same rows.
		foreach (TPvPRankData rank in LoadTable("PvPRank").ToObject<Dictionary<byte, TPvPRankData>>().Values)
			GData.PvPRankData.Add(rank.Lv, rank);
		LoadSeed(seedFile ?? Environment.GetEnvironmentVariable("GAME_SEED_FILE") ?? FindSeed(AppContext.BaseDirectory));
		foreach (MethodInfo method in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			string[] parts = method.Name.Split('_');
			if (parts.Length == 3 && parts[0] == "Protocol")
				mProtocolProc[int.Parse(parts[1]) * 256 + int.Parse(parts[2])] = (ServerProtocolProc)Delegate.CreateDelegate(typeof(ServerProtocolProc), this, method);
		}
	}

	public void Start()
	{
		mListener = new TcpListener(IPAddress.Loopback, mRequestedPort);
		mListener.Start();
		Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
		mRunning = true;
		Thread thread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" };
		thread.Start();
		Console.WriteLine("[game] listening on 127.0.0.1:" + Port);
	}

	public void Stop()
	{
		mRunning = false;
		if (mListener != null)
			mListener.Stop();
		lock (mLock)
		{
			foreach (TServerSession session in mSessions)
				session.Close();
			mSessions.Clear();
		}
	}

	private static string FindSeed(string dir)
	{
		for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
		{
			foreach (string path in new string[] { Path.Combine(d.FullName, "Seed.json"), Path.Combine(d.FullName, "stubs", "Server", "Seed.json") })
			{
				if (File.Exists(path))
					return path;
			}
		}
		throw new FileNotFoundException("Seed.json not found (set GAME_SEED_FILE)");
	}

	private JObject LoadTable(string key)
	{
		string path = Path.Combine(mDataRoot, "v1", "Data", key + ".json");
		return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
	}

	private void AcceptLoop()
	{
		while (mRunning)
		{
			Socket socket;
			try
			{
				socket = mListener.AcceptSocket();
			}
			catch (Exception)
			{
				return;
			}
			socket.NoDelay = true;
			TServerSession session = new TServerSession(socket);
			lock (mLock)
				mSessions.Add(session);
			Thread thread = new Thread(() => ReadLoop(session)) { IsBackground = true, Name = "GameServer session" };
			thread.Start();
		}
	}

	/// <summary>
	/// Reads frames with ClientSocket.DecodeFrame and runs each request's handler.
	/// </summary>
	private void ReadLoop(TServerSession session)
	{
		PacketData recBuf = new PacketData();
		byte[] buffer = new byte[8192];
		try
		{
			while (true)
			{
				int read = session.Socket.Receive(buffer);
				if (read <= 0)
					break;
				recBuf.Append(buffer, 0, read);
				while (true)
				{
					TNetMsg msg = null;
					EDecodeResult result = ClientSocket.DecodeFrame(HeaderCode, XORByte, ref msg, ref recBuf);
					if (result != EDecodeResult.Success)
						throw new IOException("bad frame: " + result);
					if (msg == null)
						break;
					Dispatch(session, msg);
				}
			}
		}
		catch (Exception ex)
		{
			if (mRunning)
				Console.WriteLine("[game] session closed: " + ex.Message);
		}
		lock (mLock)
			mSessions.Remove(session);
		session.Close();
	}

	private void Dispatch(TServerSession session, TNetMsg msg)
	{
		ServerProtocolProc proc;
		lock (mLock)
		{
			if (!mProtocolProc.TryGetValue(msg.MsgNo * 256 + msg.SubNo, out proc))
			{
				Console.WriteLine("[game] no handler for " + msg.MsgNo + " - " + msg.SubNo);
				return;
			}
			// A request from a session that has not logged in is only answered by the login.
			if (session.Account == null && msg.MsgNo * 256 + msg.SubNo != 1 * 256 + 1)
			{
				Console.WriteLine("[game] " + msg.MsgNo + " - " + msg.SubNo + " before login");
				return;
			}
			// A handler that fails (a short packet, a request the account's state does not allow) is
			// logged and the session goes on, as GProtocol does with its handlers.
			try
			{
				proc(session, msg.Packet);
			}
			catch (Exception ex)
			{
				Console.WriteLine("[game] " + msg.MsgNo + " - " + msg.SubNo + " failed: " + ex.Message);
			}
		}
	}

	#region Sending
	private static void Reply(TServerSession session, byte msgNo, byte subNo, PacketData data)
	{
		session.Send(ClientSocket.EncodeFrame(HeaderCode, XORByte, msgNo, subNo, data));
	}

	private static void Push(TServerSession session, byte msgNo, byte subNo, PacketData data)
	{
		Reply(session, msgNo, subNo, data);
	}

	/// <summary>
	/// A packet holding only a result byte.
	/// </summary>
	private static PacketData Result(EProtocolResult result)
	{
		PacketData data = new PacketData();
		data.Push((byte)result);
		return data;
	}

	private static double Now()
	{
		return DateTime.Now.ToOADate();
	}
	#endregion
}

/// <summary>
/// One connected client and the account it logged in with.
/// </summary>
public class TServerSession
{
	public Socket Socket;
	public TServerAccount Account;
	private readonly object mSendLock = new object();

	public TServerSession(Socket socket)
	{
		Socket = socket;
	}

	public void Send(byte[] frame)
	{
		lock (mSendLock)
		{
			try
			{
				int sent = 0;
				while (sent < frame.Length)
					sent += Socket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
			}
			catch (Exception)
			{
				Close();
			}
		}
	}

	public void Close()
	{
		try
		{
			Socket.Close();
		}
		catch (Exception)
		{
		}
	}
}
