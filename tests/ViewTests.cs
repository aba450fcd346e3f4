/*
 * Checks that every view the UI manager loads exists and loads without loader complaints. The
 * source of src/UIMgr.cs is scraped for LoadUI<T>() calls, whose views are JSON bundles under
 * data/v1/ResourcesAndroid, and for LoadUI<T>(false) calls, whose views are FirstUI prefabs under
 * Assets/Resources. Each view's event wiring is matched by reflection against the handler types.
 * The view is then loaded through Resources or AssetBundle and must carry a component of its
 * class, while console output is captured to catch loader reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shipped view files: the FirstUI prefabs under Assets/Resources and the screen bundles under
/// data/v1/ResourcesAndroid, read through the engine's view loader.
/// </summary>
[Collection("Engine")]
public class ViewTests : IDisposable
{
    private readonly string mRepo;
    private readonly string mTemp;

    public ViewTests()
    {
        Player.Reset();
        mRepo = RepoRoot();
        mTemp = Path.Combine(Path.GetTempPath(), "views-" + Guid.NewGuid().ToString("N"));
        Application.SetPaths(Path.Combine(mTemp, "persistent"), Path.Combine(mTemp, "streaming"));
        // Resources loads from the repository's Assets/Resources for the life of each test, and
        // Dispose sets it back to null.
        Resources.Root = Path.Combine(mRepo, "Assets", "Resources");
    }

    public void Dispose()
    {
        Player.Reset();
        Resources.Root = null;
        // mTemp is never created here. The DirectoryNotFoundException that Delete then throws is
        // an IOException, so it is swallowed as well.
        try { Directory.Delete(mTemp, true); } catch (IOException) { }
    }

    /// <summary>
    /// Returns the ancestor that contains data, not the data folder itself.
    /// </summary>
    private static string RepoRoot()
    {
        for (DirectoryInfo aDir = new DirectoryInfo(AppContext.BaseDirectory); aDir != null; aDir = aDir.Parent)
        {
            if (File.Exists(Path.Combine(aDir.FullName, "data", "ResourcePath.txt")))
                return aDir.FullName;
        }
        throw new DirectoryNotFoundException("data/ResourcePath.txt");
    }

    private GameObject LoadBundleView(string uiName)
    {
        AssetBundle aBundle = AssetBundle.CreateFromFile(Path.Combine(mRepo, "data", "v1", "ResourcesAndroid", uiName + ".json"));
        // The bundle file keeps the underscore of the class name, while the asset inside uses a
        // space: UI_Welcome.json holds the object UI Welcome.
        return (GameObject)aBundle.Load(uiName.Replace("UI_", "UI "), typeof(GameObject));
    }

    /// <summary>
    /// Every "Type.Method" a view wires must name a method of the handler's type that takes no
    /// arguments, or, for an entry {"method": ..., "args": [...]}, one GameObject per argument,
    /// since that is how the event is delivered.
    /// </summary>
    private static void AssertHandlers(string file, JContainer view)
    {
        // Selects every element, at any depth, of an array held by a property whose name starts
        // with on. Each element is either a plain string or an object with method and args.
        foreach (JToken aEntry in view.Descendants().Where(v => v.Parent is JArray a && a.Parent is JProperty p && p.Name.StartsWith("on")))
        {
            JArray aArgs = aEntry is JObject aObject ? (JArray)aObject["args"] : new JArray();
            string aText = (string)(aEntry is JObject ? aEntry["method"] : aEntry);
            // Splits at the last dot, so Ns.Type.Method looks up type Ns.Type. With no dot, or
            // only a leading dot, the type stays null and the assert fails.
            int aDot = aText.LastIndexOf('.');
            Type aType = aDot > 0 ? typeof(UI_Base).Assembly.GetType(aText.Substring(0, aDot)) : null;
            // Only the count of args matters, and the search includes public and non-public
            // methods: two args require Method(GameObject, GameObject), and none requires
            // Method().
            MethodInfo aMethod = aType?.GetMethod(aText.Substring(aDot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, aArgs.Select(a => typeof(GameObject)).ToArray(), null);
            Assert.True(aMethod != null, file + ": no handler " + aText);
        }
    }

    [Fact]
    public void EveryScreenUIMgrLoadsHasAViewRootedInItsClass()
    {
        string aSource = File.ReadAllText(Path.Combine(mRepo, "src", "UIMgr.cs"));
        // The patterns do not overlap: () matches only calls with no argument, and (false) only
        // the FirstUI ones, of which five are expected.
        List<string> aDownloaded = Regex.Matches(aSource, @"LoadUI<(\w+)>\(\)").Select(m => m.Groups[1].Value).ToList();
        List<string> aFirst = Regex.Matches(aSource, @"LoadUI<(\w+)>\(false\)").Select(m => m.Groups[1].Value).ToList();
        Assert.Contains("UI_Welcome", aDownloaded);
        Assert.Equal(5, aFirst.Count);

        // Console output is redirected during the loads so loader reports can be checked
        // afterwards. The finally block restores the writer even when an assert fails.
        StringWriter aLog = new StringWriter();
        TextWriter aOut = Console.Out;
        Console.SetOut(aLog);
        try
        {
            foreach (string aName in aFirst)
            {
                string aFile = Path.Combine(Resources.Root, "FirstUI", aName.Replace("UI_", "UI ") + ".json");
                AssertHandlers(aFile, JObject.Parse(File.ReadAllText(aFile)));
                GameObject aView = Resources.Load("FirstUI/" + aName.Replace("UI_", "UI ")) as GameObject;
                Assert.True(aView != null && aView.GetComponent(aName) != null, aName);
            }
            foreach (string aName in aDownloaded)
            {
                string aFile = Path.Combine(mRepo, "data", "v1", "ResourcesAndroid", aName + ".json");
                Assert.True(File.Exists(aFile), aFile);
                JObject aBundle = JObject.Parse(File.ReadAllText(aFile));
                // A bundle must hold exactly one top-level property, named after the view with a
                // space.
                Assert.Equal(new[] { aName.Replace("UI_", "UI ") }, aBundle.Properties().Select(p => p.Name).ToArray());
                AssertHandlers(aFile, aBundle);
                GameObject aView = LoadBundleView(aName);
                Assert.True(aView != null && aView.GetComponent(aName) != null, aName);
            }
        }
        finally
        {
            Console.SetOut(aOut);
        }
        // Unknown component types, fields and paths are reported by the loader as "View '...'".
        Assert.DoesNotContain("View '", aLog.ToString());
    }
}
