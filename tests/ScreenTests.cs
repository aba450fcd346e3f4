/*
 * Builds UI screens from JSON view files written under a temporary Resources root and drives them
 * with Player taps. The constructor resets the engine, writes the CenterMsg and Waiting views,
 * creates the tagged UI root and runs LoadFirstUI for half a second of frames. Each test then
 * writes its own view and instantiates it through Screen. Dispose resets Player and deletes the
 * temporary folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens UIMgr loads by name, driven by taps as a player would: each screen is built from its
/// view.
/// </summary>
[Collection("Engine")]
public class ScreenTests : IDisposable
{
    private readonly string mTemp;

    public ScreenTests()
    {
        // Resetting first clears state left by an earlier test in the Engine collection.
        Player.Reset();
        mTemp = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(mTemp, "FirstUI"));
        // Resources.Load reads from this root, so every view must be written here before it is
        // loaded.
        Resources.Root = mTemp;
        // The boot-time screens the handlers rely on: centre messages and the request mask.
        WriteView("FirstUI/UI CenterMsg", "{ \"name\": \"UI CenterMsg\", \"components\": [ { \"type\": \"UI_CenterMsg\", \"fields\": { \"MessageObj\": \"Msg\" } } ]," +
            " \"children\": [ { \"name\": \"Msg\", \"components\": [ { \"type\": \"UILabel\" } ] } ] }");
        WriteView("FirstUI/UI Waiting", "{ \"name\": \"UI Waiting\", \"components\": [ { \"type\": \"UI_Waiting\" } ] }");
        GameObject aUIRoot = new GameObject("UI Root");
        aUIRoot.tag = "UIController";
        CoroutineManager.StartCoroutineEx(MonoSingleton<UIMgr>.Inst.LoadFirstUI());
        // Half a second of frames lets the LoadFirstUI coroutine finish before a test starts.
        Player.Run(0.5f);
    }

    public void Dispose()
    {
        Player.Reset();
        Resources.Root = null;
        // A failed delete is ignored so cleanup never fails the test.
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
        // UI_Guide becomes "UI Guide", which must match the view's file and name.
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

    [Fact]
    public void GuideTapRunsTheStepsEndCallbackOnce()
    {
        UI_Guide aGuide = Screen<UI_Guide>("{ \"name\": \"UI Guide\", \"components\": [ { \"type\": \"UI_Guide\" } ]," +
            " \"children\": [ { \"name\": \"Sprite_Mask\", \"components\": [ { \"type\": \"UISprite\" }, { \"type\": \"UIEventTrigger\", \"fields\": { \"onClick\": [ \"UI_Guide.Guide_OnClick\" ] } } ] } ] }");
        int aCalled = 0;
        GuideEndCallBack aEnd = () => aCalled++;

        // Width 120 and the text "tap" are checked on the focus widget and talk label just below.
        aGuide.SetVisible(true, new Vector3(0, 0, 0), 120, 60, false, true, "tap", EGuideTalkPos.Center, EArrowTween.Normal, aEnd, false);
        Assert.True(Child(aGuide, "Sprite_Mask").activeSelf);
        Assert.Equal(120, aGuide.Widget_Focus.width);
        Assert.Equal("tap", aGuide.Label_Talk.text);

        Player.Tap(Child(aGuide, "Sprite_Mask"));
        // The second tap checks that the end callback is not run again.
        Player.Tap(Child(aGuide, "Sprite_Mask"));

        Assert.Equal(1, aCalled);
    }
}
