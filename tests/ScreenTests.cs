using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using WelbeTec.PacketHandler;
using Xunit;

/// <summary>
/// The screens UIMgr loads by name, driven by taps as a player would: each screen is built from its
/// view, and its requests are read off the wire by a listener that stands in for the game server.
/// </summary>
[Collection("Engine")]
public class ScreenTests : IDisposable
{
    private readonly string mTemp;
    private TcpListener mListener;
    private Socket mServer;
    private PacketData mServerBuf = new PacketData();

    public ScreenTests()
    {
        Player.Reset();
        mTemp = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(mTemp, "FirstUI"));
        Resources.Root = mTemp;
        // The boot-time screens the handlers rely on: centre messages and the request mask.
        WriteView("FirstUI/UI CenterMsg", "{ \"name\": \"UI CenterMsg\", \"components\": [ { \"type\": \"UI_CenterMsg\", \"fields\": { \"MessageObj\": \"Msg\" } } ]," +
            " \"children\": [ { \"name\": \"Msg\", \"components\": [ { \"type\": \"UILabel\" } ] } ] }");
        WriteView("FirstUI/UI Waiting", "{ \"name\": \"UI Waiting\", \"components\": [ { \"type\": \"UI_Waiting\" } ] }");
        GameObject aUIRoot = new GameObject("UI Root");
        aUIRoot.tag = "UIController";
        CoroutineManager.StartCoroutineEx(MonoSingleton<UIMgr>.Inst.LoadFirstUI());
        Player.Run(0.5f);
    }

    public void Dispose()
    {
        if (mServer != null)
            mServer.Close();
        if (mListener != null)
            mListener.Stop();
        Player.Reset();
        Resources.Root = null;
        try { Directory.Delete(mTemp, true); } catch (IOException) { }
    }

    private void WriteView(string path, string json)
    {
        File.WriteAllText(Path.Combine(mTemp, path + ".json"), json);
    }

    /// <summary>
    /// Builds a screen from its view the way UIMgr does: instantiate, then CompleteLoad.
    /// </summary>
    private T Screen<T>(string json) where T : UI_Base
    {
        string aName = typeof(T).Name.Replace("UI_", "UI ");
        WriteView(aName, json);
        GameObject aObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(aName));
        T aScreen = aObj.GetComponent<T>();
        aScreen.CompleteLoad();
        return aScreen;
    }

    private static GameObject Child(Component screen, string name)
    {
        return screen.transform.FindChild(name).gameObject;
    }

    /// <summary>
    /// Points GProtocol at a local listener that plays the game server.
    /// </summary>
    private void Listen()
    {
        mListener = new TcpListener(IPAddress.Loopback, 0);
        mListener.Start();
        TGateData aGate = new TGateData(true);
        aGate.ID = 1;
        aGate.IPAddress = "127.0.0.1";
        aGate.Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
        MonoSingleton<GProtocol>.Inst.LoadGateData(new TGateData[] { aGate });
    }

    /// <summary>
    /// Runs frames until the client's next request arrives and returns it decoded.
    /// </summary>
    private TNetMsg Receive()
    {
        Stopwatch aWatch = Stopwatch.StartNew();
        TNetMsg aMsg = null;
        byte[] aChunk = new byte[4096];
        while (aWatch.Elapsed.TotalSeconds < 20)
        {
            if (mServer == null && mListener.Pending())
                mServer = mListener.AcceptSocket();
            if (mServer != null && mServer.Available > 0)
            {
                int aRead = mServer.Receive(aChunk);
                mServerBuf.Append(aChunk, 0, aRead);
            }
            if (mServer != null && ClientSocket.DecodeFrame(54321, 0, ref aMsg, ref mServerBuf) == EDecodeResult.Success && aMsg != null)
                return aMsg;
            Player.Step(0.1f);
            Thread.Sleep(2);
        }
        throw new TimeoutException("no request reached the server");
    }

    private void Reply(byte msgNo, byte subNo, PacketData packet)
    {
        mServer.Send(ClientSocket.EncodeFrame(54321, 0, msgNo, subNo, packet));
        for (int i = 0; i < 10; i++)
        {
            Thread.Sleep(10);
            Player.Step(0.05f);
        }
    }

    private UI_Login LoginScreen()
    {
        return Screen<UI_Login>("{ \"name\": \"UI Login\", \"components\": [ { \"type\": \"UI_Login\", \"fields\": { \"Input_AC\": \"Input_AC\", \"Input_PW\": \"Input_PW\" } } ]," +
            " \"children\": [ { \"name\": \"Input_AC\", \"components\": [ { \"type\": \"UIInput\" } ] }, { \"name\": \"Input_PW\", \"components\": [ { \"type\": \"UIInput\" } ] }," +
            " { \"name\": \"Button_Login\", \"components\": [ { \"type\": \"UISprite\" }, { \"type\": \"UIEventTrigger\", \"fields\": { \"onClick\": [ \"UI_Login.Button_Login_OnClick\" ] } } ] } ] }");
    }

    /// <summary>
    /// Logs in through the login screen and answers 1/1 with an existing account, so queued
    /// requests go out.
    /// </summary>
    private void LogIn()
    {
        Listen();
        UI_Login aLogin = LoginScreen();
        aLogin.SetVisible(true);
        aLogin.Input_AC.value = "player01";
        aLogin.Input_PW.value = "secret";
        Player.Tap(Child(aLogin, "Button_Login"));
        Assert.Equal(1, Receive().SubNo);
        PacketData aReply = new PacketData();
        aReply.Push((byte)EProtocolResult.Success);
        aReply.Push("player01");
        aReply.Push(string.Empty);
        aReply.Push((byte)1);
        Reply(1, 1, aReply);
    }

    [Fact]
    public void LoginWithEmptyPasswordIsRefusedWithoutSending()
    {
        Listen();
        UI_Login aLogin = LoginScreen();
        aLogin.SetVisible(true);
        aLogin.Input_AC.value = "player01";
        aLogin.Input_PW.value = string.Empty;

        Player.Tap(Child(aLogin, "Button_Login"));
        Player.Run(4f);

        Assert.False(mListener.Pending());
        Assert.False(MonoSingleton<UIMgr>.Inst.Visible<UI_Waiting>());
        Assert.True(MonoSingleton<UIMgr>.Inst.Visible<UI_CenterMsg>());
    }

    [Fact]
    public void LoginWithAccountSendsKindAccountAndCredentials()
    {
        Listen();
        UI_Login aLogin = LoginScreen();
        aLogin.SetVisible(true);
        aLogin.Input_AC.value = "player01";
        aLogin.Input_PW.value = "secret";

        Player.Tap(Child(aLogin, "Button_Login"));
        TNetMsg aMsg = Receive();

        Assert.Equal(1, aMsg.MsgNo);
        Assert.Equal(1, aMsg.SubNo);
        Assert.Equal("0.01.00", aMsg.Packet.GetString());
        aMsg.Packet.GetString();
        Assert.Equal((byte)ELoginKind.Account, aMsg.Packet.GetByte());
        Assert.Equal("player01", aMsg.Packet.GetString());
        Assert.Equal("secret", aMsg.Packet.GetString());
        Assert.True(MonoSingleton<UIMgr>.Inst.Visible<UI_Waiting>());
    }

    [Fact]
    public void FriendSearchSendsTheTypedCardId()
    {
        LogIn();
        UI_FriendSearch aSearch = Screen<UI_FriendSearch>("{ \"name\": \"UI FriendSearch\", \"components\": [ { \"type\": \"UI_FriendSearch\" } ]," +
            " \"children\": [ { \"name\": \"Button_Search\", \"components\": [ { \"type\": \"UISprite\" }, { \"type\": \"UIEventTrigger\", \"fields\": { \"onClick\": [ \"UI_FriendSearch.Button_Search_OnClick\" ] } } ] } ] }");
        aSearch.SetVisible(true);
        aSearch.Input_CardID.value = "700123";

        Player.Tap(Child(aSearch, "Button_Search"));
        TNetMsg aMsg = Receive();

        Assert.Equal(5, aMsg.MsgNo);
        Assert.Equal(1, aMsg.SubNo);
        Assert.Equal(700123u, aMsg.Packet.GetUInt());
    }

    [Fact]
    public void GuideTapRunsTheStepsEndCallbackOnce()
    {
        UI_Guide aGuide = Screen<UI_Guide>("{ \"name\": \"UI Guide\", \"components\": [ { \"type\": \"UI_Guide\" } ]," +
            " \"children\": [ { \"name\": \"Sprite_Mask\", \"components\": [ { \"type\": \"UISprite\" }, { \"type\": \"UIEventTrigger\", \"fields\": { \"onClick\": [ \"UI_Guide.Guide_OnClick\" ] } } ] } ] }");
        int aCalled = 0;
        GuideEndCallBack aEnd = () => aCalled++;

        aGuide.SetVisible(true, new Vector3(0, 0, 0), 120, 60, false, true, "tap", EGuideTalkPos.Center, EArrowTween.Normal, aEnd, false);
        Assert.True(Child(aGuide, "Sprite_Mask").activeSelf);
        Assert.Equal(120, aGuide.Widget_Focus.width);
        Assert.Equal("tap", aGuide.Label_Talk.text);

        Player.Tap(Child(aGuide, "Sprite_Mask"));
        Player.Tap(Child(aGuide, "Sprite_Mask"));

        Assert.Equal(1, aCalled);
    }
}
