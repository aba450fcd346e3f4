using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens UIMgr loads by name, driven by taps as a player would: each screen is built from its
/// view, and a listener that stands in for the game server shows whether a request went out.
/// </summary>
[Collection("Engine")]
public class ScreenTests : IDisposable
{
    private readonly string mTemp;
    private TcpListener mListener;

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

    private UI_Login LoginScreen()
    {
        return Screen<UI_Login>("{ \"name\": \"UI Login\", \"components\": [ { \"type\": \"UI_Login\", \"fields\": { \"Input_AC\": \"Input_AC\", \"Input_PW\": \"Input_PW\" } } ]," +
            " \"children\": [ { \"name\": \"Input_AC\", \"components\": [ { \"type\": \"UIInput\" } ] }, { \"name\": \"Input_PW\", \"components\": [ { \"type\": \"UIInput\" } ] }," +
            " { \"name\": \"Button_Login\", \"components\": [ { \"type\": \"UISprite\" }, { \"type\": \"UIEventTrigger\", \"fields\": { \"onClick\": [ \"UI_Login.Button_Login_OnClick\" ] } } ] } ] }");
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
