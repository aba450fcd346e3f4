// Stand-in for the game's servers: the program that runs the asset server and the game server on this machine.
using System;
using System.IO;
using System.Reflection;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        string aDataRoot = Environment.GetEnvironmentVariable("GAME_DATA_ROOT");
        if (string.IsNullOrEmpty(aDataRoot))
            aDataRoot = FindDataRoot(Directory.GetCurrentDirectory());
        if (aDataRoot == null || !Directory.Exists(aDataRoot))
        {
            Console.Error.WriteLine("data folder not found (set GAME_DATA_ROOT)");
            return 1;
        }
        LoadGameData(Path.Combine(aDataRoot, "v1", "Data"));
        int aAssetPort = ReadPort("ASSET_PORT", 7000);
        int aGamePort = ReadPort("GAME_PORT", 7010);

        AssetServer aAssets = new AssetServer(aDataRoot, aAssetPort);
        aAssets.Start();
        GameServer aGame = new GameServer(aDataRoot, aGamePort);
        aGame.Start();
        Console.WriteLine("ready asset=http://127.0.0.1:" + aAssets.Port + "/ game=127.0.0.1:" + aGame.Port);
        Console.Out.Flush();

        ManualResetEvent aStop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; aStop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => aStop.Set();
        aStop.WaitOne();
        aGame.Stop();
        aAssets.Stop();
        return 0;
    }

    /// <summary>The first folder named data (holding v1/) found walking up from dir.</summary>
    public static string FindDataRoot(string dir)
    {
        for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
        {
            string aPath = Path.Combine(d.FullName, "data");
            if (Directory.Exists(Path.Combine(aPath, "v1")))
                return aPath;
        }
        return null;
    }

    /// <summary>
    /// Fills the game's tables (GData) from dir's tables, through the same bytes and loader the game
    /// uses, so that the game server's calls to the game's functions (GFunction) read the rows the
    /// screens read. In one process with the game, the game's own load fills them instead.
    /// </summary>
    private static void LoadGameData(string dir)
    {
        foreach (FieldInfo aField in typeof(GData).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            Type aType = aField.FieldType;
            if (!aType.IsGenericType || aType.GetGenericTypeDefinition() != typeof(GData.DictionaryEx<,>))
                continue;
            object aTable = aField.GetValue(null);
            string aKey = (string)aType.GetField("mFileName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aTable);
            string aPath = Path.Combine(dir, aKey + ".json");
            if (!File.Exists(aPath))
                continue;
            try
            {
                byte[] aBytes = AssetServer.PackTable(aKey, File.ReadAllBytes(aPath));
                object aRows = typeof(DataConverter).GetMethod("LoadTableData").MakeGenericMethod(aType.GetGenericArguments()[1]).Invoke(null, new object[] { aBytes, 0, aBytes.Length });
                ((Delegate)aType.GetField("mCallback", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aTable)).DynamicInvoke(aRows);
            }
            catch (Exception e)
            {
                Console.WriteLine("[game] table " + aKey + " not loaded: " + (e.InnerException ?? e).Message);
            }
        }
    }

    private static int ReadPort(string name, int fallback)
    {
        int aPort;
        string aValue = Environment.GetEnvironmentVariable(name);
        return int.TryParse(aValue, out aPort) ? aPort : fallback;
    }
}
