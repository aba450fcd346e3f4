/*
 * Runs the game's start-up against a local asset server that the test process starts once on
 * module load and reaches through http_proxy. TestAssets owns a temporary Root that each test
 * refills with Serve before it builds the scene. StartupTests resets Player, the application
 * paths, the RMS singleton and DataVersion for each test, so tests share only the server. Tests
 * drive the engine by stepping Player until a condition holds or a wall-clock limit passes. One
 * test serves the repository's data folder, one serves only a version file, and one asks the
 * server for a packed table and parses its bytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The asset-server stand-in shared by the test process. HttpClient reads http_proxy once, when the
/// first WWW is made, so the variable is set and the server started when the test assembly loads.
/// Tests fill Root with the files they serve.
/// </summary>
public static class TestAssets
{
    /// <summary>
    /// A new Guid per process keeps two test runs from sharing one folder.
    /// </summary>
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
    public static AssetServer Server;

#pragma warning disable CA2255
    [ModuleInitializer]
#pragma warning restore CA2255
    internal static void Start()
    {
        Directory.CreateDirectory(Root);
        Server = new AssetServer(Root, 0);
        Server.Start();
        // Port is read only after Start, because the proxy address is built from it.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Port);
        Environment.SetEnvironmentVariable("no_proxy", null);
        Environment.SetEnvironmentVariable("NO_PROXY", null);
    }

    /// <summary>
    /// Empties Root and copies source (a data folder) into it when given.
    /// </summary>
    public static void Serve(string source)
    {
        // Only top-level entries are listed, so folders are deleted recursively and files one by
        // one.
        foreach (string aEntry in Directory.GetFileSystemEntries(Root))
        {
            if (Directory.Exists(aEntry))
                Directory.Delete(aEntry, true);
            else
                File.Delete(aEntry);
        }
        // With null, Root stays empty and the test writes its own files.
        if (source == null)
            return;
        foreach (string aFile in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            // The relative path keeps the layout, so source/v1/Data/IP.json lands at
            // Root/v1/Data/IP.json. File.Copy does not overwrite, which works because Root was
            // emptied above.
            string aTarget = Path.Combine(Root, Path.GetRelativePath(source, aFile));
            Directory.CreateDirectory(Path.GetDirectoryName(aTarget));
            File.Copy(aFile, aTarget);
        }
    }
}

/// <summary>
/// Start-up through GameMgr against the asset-server stand-in, the version check, and the data
/// tables the asset server packs from JSON.
/// </summary>
[Collection("Engine")]
public class StartupTests : IDisposable
{
    private readonly string mTemp;

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test in the
    /// Engine collection.
    /// </summary>
    public StartupTests()
    {
        Player.Reset();
        mTemp = Path.Combine(Path.GetTempPath(), "startup-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(mTemp, "persistent"));
        Directory.CreateDirectory(Path.Combine(mTemp, "streaming"));
        Application.SetPaths(Path.Combine(mTemp, "persistent"), Path.Combine(mTemp, "streaming"));
        // Dropping RMS and clearing DataVersion keeps a prior test's version state from reaching
        // this one.
        Singleton<RMS>.DestroyInst();
        RMSGlobal.DataVersion = string.Empty;
    }

    public void Dispose()
    {
        Player.Reset();
        // An IOException from a file still in use is ignored so cleanup cannot fail the test.
        try { Directory.Delete(mTemp, true); } catch (IOException) { }
    }

    /// <summary>
    /// The scene the host builds: the object tagged UIController, the root holding GameMgr and the
    /// main camera.
    /// </summary>
    private static void StartGame()
    {
        new GameObject("UIController").tag = "UIController";
        new GameObject("GameMgr").AddComponent<GameMgr>();
        GameObject aCamera = new GameObject("Main Camera");
        aCamera.tag = "MainCamera";
        aCamera.AddComponent<Camera>();
    }

    /// <summary>
    /// Checks done before each step and returns false once real elapsed time passes seconds. Each
    /// round advances 0.05 simulated seconds and sleeps 5 ms so work off the main thread can
    /// progress.
    /// </summary>
    private static bool RunUntil(Func<bool> done, float seconds)
    {
        Stopwatch aWatch = Stopwatch.StartNew();
        while (!done())
        {
            if (aWatch.Elapsed.TotalSeconds > seconds)
                return false;
            Player.Step(0.05f);
            Thread.Sleep(5);
        }
        return true;
    }

    private static string RepoDataRoot()
    {
        // Walks up from the test binaries until a parent holds data/ResourcePath.txt.
        for (DirectoryInfo aDir = new DirectoryInfo(AppContext.BaseDirectory); aDir != null; aDir = aDir.Parent)
        {
            string aData = Path.Combine(aDir.FullName, "data");
            if (File.Exists(Path.Combine(aData, "ResourcePath.txt")))
                return aData;
        }
        throw new DirectoryNotFoundException("data/ResourcePath.txt");
    }

    [Fact]
    public void StartUpLoadsEverythingAndOpensWelcome()
    {
        TestAssets.Serve(RepoDataRoot());
        StartGame();

        Assert.True(RunUntil(() => GameMgr.LoadState == GameMgr.ELoadState.Complete, 30f), "start-up stopped at " + GameMgr.LoadState);
        // One more frame after Complete before checking the UI.
        Player.Step(0.05f);

        Assert.True(MonoSingleton<UIMgr>.Inst.Visible<UI_Welcome>());
        Assert.Equal(EVersionState.Normal, Singleton<RMS>.Inst.RMSData.VersionState);
        // GateData is indexed here by row ID 1.
        Assert.Equal("127.0.0.1", GData.GateData[1].IPAddress);
        Assert.True(File.Exists(Path.Combine(mTemp, "persistent", "ResourceList.txt")));

        // An effect that no bundle holds ends as a failed load.
        ResourceCache<GameObject> aMissing = new ResourceCache<GameObject>("Effect_99999");
        Assert.True(RunUntil(() => aMissing.State == EResourceState.Ready || aMissing.State == EResourceState.Fail, 10f));
        Assert.Equal(EResourceState.Fail, aMissing.State);
    }

    [Fact]
    public void MissingGameVersionShowsDialogAndStopsStartUp()
    {
        TestAssets.Serve(null);
        File.WriteAllText(Path.Combine(TestAssets.Root, "ResourcePath.txt"), "[{\"ExeVer\":\"0.00.09\",\"DataVer\":\"v1\"}]");
        StartGame();

        Assert.True(RunUntil(() => MonoSingleton<UIMgr>.Inst.Visible<UI_CheckBox>(), 30f));
        // Steps about one more second with its result ignored, so the asserts below check that
        // start-up stayed at the String state.
        RunUntil(() => false, 1f);

        UI_CheckBox aBox = (UI_CheckBox)MonoSingleton<UIMgr>.Inst.GetUI<UI_CheckBox>();
        Assert.Equal(GString.GameVersionError, aBox.Label_Content.text);
        Assert.Equal(EVersionState.GameVersionError, Singleton<RMS>.Inst.RMSData.VersionState);
        Assert.Equal(GameMgr.ELoadState.String, GameMgr.LoadState);

        // The tap goes to the parent of the button's label.
        Player.Tap(aBox.Label_Button_1.transform.parent.gameObject);
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void TableRowFromJsonReadsBackThroughDataConverter()
    {
        string aData = Path.Combine(mTemp, "data");
        Directory.CreateDirectory(Path.Combine(aData, "v1", "Data"));
        File.WriteAllText(Path.Combine(aData, "v1", "Data", "IP.json"),
            "{\"1\":{\"ID\":1,\"IPAddress\":\"127.0.0.1\",\"Port\":7010},\"2\":{\"ID\":2,\"IPAddress\":\"localhost\",\"Port\":7011}}");
        AssetServer aServer = new AssetServer(aData, 0);

        // The request names IP.bin while only IP.json exists, so the server answers with the table
        // it packs from the JSON.
        byte[] aBytes = aServer.GetFile(RMSGlobal.SERVER_PATH + "/v1/Data/IP.bin?12.5");

        TGateData[] aRows = DataConverter.LoadTableData<TGateData>(aBytes, 0, aBytes.Length);
        Assert.Equal(2, aRows.Length);
        // Rows keep the JSON order, so index 1 is the row with ID 2.
        Assert.Equal((ushort)2, aRows[1].ID);
        Assert.Equal("localhost", aRows[1].IPAddress);
        Assert.Equal(7011, aRows[1].Port);
        // A file with no source on disk comes back as null.
        Assert.Null(aServer.GetFile("/v1/Data/Missing.bin"));
    }
}
