using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Records what the engine stand-in's frame loop does to it: coroutine steps, Update calls, and references
/// that Instantiate must copy and point at the clone.
/// </summary>
public class EngineProbe : MonoBehaviour
{
    public List<string> Log = new List<string>();
    public int Updates;
    public int Number;
    public GameObject Child;
    public List<Transform> Parts = new List<Transform>();
    public EngineProbe Widget;

    void Update() { Updates++; }

    public IEnumerator Outer()
    {
        Log.Add("outer start");
        yield return StartCoroutine(Inner());
        Log.Add("outer end");
    }

    IEnumerator Inner()
    {
        yield return new WaitForSeconds(1f);
        Log.Add("inner end");
    }
}

/// <summary>
/// The engine stand-in's rules the game's scripts rely on: coroutine waits, Instantiate, the active flag,
/// PlayerPrefs on disk, and views loaded through Resources.Load.
/// </summary>
[Collection("Engine")]
public class EngineTests : System.IDisposable
{
    readonly string mTemp = Path.Combine(Path.GetTempPath(), "enginetests-" + System.Guid.NewGuid().ToString("N"));
    readonly string mRootBefore = Resources.Root;

    public EngineTests()
    {
        Player.Reset();
        Application.SetPaths(Path.Combine(mTemp, "persistent"), Path.Combine(mTemp, "streaming"));
    }

    public void Dispose()
    {
        Player.Reset();
        Resources.Root = mRootBefore;
        Directory.Delete(mTemp, true);
    }

    [Fact]
    public void YieldedCoroutineWaitsForTheNestedOneOnGameTime()
    {
        EngineProbe probe = new GameObject("Probe").AddComponent<EngineProbe>();
        probe.StartCoroutine(probe.Outer());
        Player.Step(0.5f);
        Player.Step(0.4f);
        Assert.Equal(new[] { "outer start" }, probe.Log);
        Player.Step(0.2f);
        Player.Step(0.1f);
        Assert.Equal(new[] { "outer start", "inner end", "outer end" }, probe.Log);
    }

    [Fact]
    public void InstantiateCopiesFieldsAndChildrenAndRemapsInnerReferences()
    {
        GameObject source = new GameObject("Item");
        EngineProbe probe = source.AddComponent<EngineProbe>();
        GameObject child = new GameObject("Icon");
        child.transform.parent = source.transform;
        probe.Number = 7;
        probe.Child = child;
        probe.Parts.Add(child.transform);
        probe.Widget = probe;

        GameObject clone = (GameObject)Object.Instantiate(source);
        EngineProbe copy = clone.GetComponent<EngineProbe>();

        Assert.Equal(7, copy.Number);
        Transform icon = clone.transform.Find("Icon");
        Assert.NotNull(icon);
        Assert.Same(icon.gameObject, copy.Child);
        Assert.Same(icon, copy.Parts[0]);
        Assert.Same(copy, copy.Widget);
        Assert.Same(child, probe.Child);
    }

    [Fact]
    public void InactiveObjectGetsNoUpdate()
    {
        GameObject parent = new GameObject("Parent");
        GameObject go = new GameObject("Child");
        go.transform.parent = parent.transform;
        EngineProbe probe = go.AddComponent<EngineProbe>();
        Player.Step(0.1f);
        parent.SetActive(false);
        Player.Step(0.1f);
        Player.Step(0.1f);
        Assert.Equal(1, probe.Updates);
        parent.SetActive(true);
        Player.Step(0.1f);
        Assert.Equal(2, probe.Updates);
    }

    [Fact]
    public void PlayerPrefsSurviveARestart()
    {
        PlayerPrefs.SetInt("Volume", 3);
        PlayerPrefs.SetString("Account", "abc");
        Player.Reset();
        Assert.Equal(3, PlayerPrefs.GetInt("Volume", 0));
        Assert.Equal("abc", PlayerPrefs.GetString("Account", ""));
        PlayerPrefs.DeleteAll();
        Player.Reset();
        Assert.Equal(0, PlayerPrefs.GetInt("Volume", 0));
    }

    [Fact]
    public void ViewLoadsWithPathFieldsAndABlankChildForAnUnnamedComponentField()
    {
        Directory.CreateDirectory(Path.Combine(mTemp, "Res", "FirstUI"));
        File.WriteAllText(Path.Combine(mTemp, "Res", "FirstUI", "UI Probe.json"),
            "{ \"name\": \"UI Probe\", \"components\": [ { \"type\": \"EngineProbe\", \"fields\": { \"Number\": 5, \"Child\": \"Icon\" } } ]," +
            "  \"children\": [ { \"name\": \"Icon\" } ] }");
        Resources.Root = Path.Combine(mTemp, "Res");

        GameObject template = (GameObject)Resources.Load("FirstUI/UI Probe");
        GameObject view = (GameObject)Object.Instantiate(template);
        EngineProbe probe = view.GetComponent<EngineProbe>();

        Assert.Equal(5, probe.Number);
        Assert.Same(view.transform.Find("Icon").gameObject, probe.Child);
        Assert.NotNull(probe.Widget);
        Assert.Same(view.transform.Find("Widget"), probe.Widget.transform);
        Player.Step(0.1f);
        Assert.Equal(1, probe.Updates);
        Assert.Equal(0, template.GetComponent<EngineProbe>().Updates);
    }
}
