using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A whole game run for the job tests: the game server and the asset server on free ports, the scene
/// the host builds, and GameMgr's start-up up to the welcome screen. Jobs are then played by taps.
/// </summary>
public class GameRun : IDisposable
{
    public readonly GameServer Server;
    private readonly string mTemp;

    /// <summary>
    /// changeRole: changes the seed account's role (stubs/Server/Seed.json) for this run only.
    /// </summary>
    public GameRun(Action<JObject> changeRole = null)
    {
        Player.Reset();
        ClearSingletons();
        GameMgr.LoadState = GameMgr.ELoadState.None;
        RMSGlobal.DataVersion = string.Empty;
        mTemp = Path.Combine(Path.GetTempPath(), "gamerun-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(mTemp, "persistent"));
        Directory.CreateDirectory(Path.Combine(mTemp, "streaming"));
        Application.SetPaths(Path.Combine(mTemp, "persistent"), Path.Combine(mTemp, "streaming"));

        string aData = Program.FindDataRoot(AppContext.BaseDirectory);
        string aSeedFile = null;
        if (changeRole != null)
        {
            aSeedFile = Path.Combine(mTemp, "Seed.json");
            JObject aSeed = JObject.Parse(File.ReadAllText(Path.Combine(aData, "..", "stubs", "Server", "Seed.json")));
            changeRole((JObject)aSeed["Accounts"][0]["Role"]);
            File.WriteAllText(aSeedFile, aSeed.ToString());
        }
        Server = new GameServer(aData, 0, aSeedFile);
        Server.Start();
        TestAssets.Serve(aData);
        File.WriteAllText(Path.Combine(TestAssets.Root, "v1", "Data", "IP.json"),
            "{\"1\":{\"ID\":1,\"IPAddress\":\"127.0.0.1\",\"Port\":" + Server.Port + "}}");

        new GameObject("UIController").tag = "UIController";
        new GameObject("GameMgr").AddComponent<GameMgr>();
        GameObject aCamera = new GameObject("Main Camera");
        aCamera.tag = "MainCamera";
        aCamera.AddComponent<Camera>();
        Assert.True(RunUntil(() => Visible<UI_Welcome>(), 60f), "start-up stopped at " + GameMgr.LoadState);
    }

    public void Dispose()
    {
        Player.Reset();
        ClearSingletons();
        Server.Stop();
        try { Directory.Delete(mTemp, true); } catch (IOException) { }
    }

    /// <summary>
    /// Drops every Singleton instance, so that a run starts as a new process would.
    /// </summary>
    private static void ClearSingletons()
    {
        foreach (Type aType in typeof(GameMgr).Assembly.GetTypes())
        {
            for (Type aBase = aType.BaseType; aBase != null; aBase = aBase.BaseType)
            {
                if (aBase.IsGenericType && aBase.GetGenericTypeDefinition() == typeof(Singleton<>) && aBase.GetGenericArguments()[0] == aType)
                {
                    aBase.GetMethod("DestroyInst", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
                    break;
                }
            }
        }
    }

    public static bool RunUntil(Func<bool> done, float seconds)
    {
        Stopwatch aWatch = Stopwatch.StartNew();
        while (!done())
        {
            if (aWatch.Elapsed.TotalSeconds > seconds)
                return false;
            Player.Step(0.05f);
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>
    /// Runs the frames for that many seconds of game time.
    /// </summary>
    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.05f)
        {
            Player.Step(0.05f);
            Thread.Sleep(1);
        }
    }

    public static bool Visible<T>()
    {
        return MonoSingleton<UIMgr>.Inst.Visible<T>();
    }

    public static T Screen<T>() where T : UI_Base
    {
        return (T)MonoSingleton<UIMgr>.Inst.GetUI<T>();
    }

    /// <summary>
    /// The texts of the centre messages now shown.
    /// </summary>
    public static string[] CenterMessages()
    {
        if (!Visible<UI_CenterMsg>())
            return new string[0];
        return Screen<UI_CenterMsg>().GetComponentsInChildren<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
    }

    /// <summary>
    /// Taps the object at this path below the screen's root, after the screen's tweens have run.
    /// </summary>
    public static void Tap<T>(string path) where T : UI_Base
    {
        Transform aTarget = path == "" ? Screen<T>().transform : Screen<T>().transform.Find(path);
        Assert.True(aTarget != null, typeof(T).Name + "/" + path + " not found");
        Player.Tap(aTarget.gameObject);
        Wait(1f);
    }

    /// <summary>
    /// The start and an account login with the seed account, ending on the main screen.
    /// </summary>
    public void Login(string account = "test", string password = "1234")
    {
        Tap<UI_Welcome>("Sprite_Start");
        Assert.True(RunUntil(() => Visible<UI_Login>(), 10f), "no login screen");
        UI_Login aLogin = Screen<UI_Login>();
        aLogin.Input_AC.value = account;
        aLogin.Input_PW.value = password;
        Tap<UI_Login>("Button_Login");
        Assert.True(RunUntil(() => Visible<UI_Main>(), 20f), "no main screen");
        Wait(2f);
    }
}
