using System;
using System.IO;
using System.Reflection;
using Holoville.HOTween;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Records the NGUI handler calls a view wires to it, with the current trigger/tween at call time.
/// </summary>
public class NguiProbe : MonoBehaviour
{
    public int Calls;
    public object Info;

    public void Clicked()
    {
        Calls++;
        Info = UIEventTrigger.current != null ? UIEventTrigger.current.TriggerInfo : null;
    }

    public void Finished()
    {
        Calls++;
        Info = UITweener.current != null ? UITweener.current.TriggerInfo : null;
    }
}

/// <summary>
/// The NGUI and HOTween stand-ins as the scripts use them: tween-finished handlers, taps on
/// event triggers wired in a view, and HOTween moves with their completion callback.
/// </summary>
[Collection("Engine")]
public class NguiTests
{
    public NguiTests()
    {
        Player.Reset();
    }

    [Fact]
    public void ComboTweenFinishCallsComboShowEndOnceWithTheTween()
    {
        GameObject root = new GameObject("UI Battle");
        UI_Battle battle = root.AddComponent<UI_Battle>();
        battle.enabled = false;
        NguiProbe probe = root.AddComponent<NguiProbe>();
        GameObject label = new GameObject("Label_Combo");
        label.transform.parent = new GameObject("Combo").transform;
        label.transform.parent.parent = root.transform;
        battle.Label_Combo = label.AddComponent<UILabel>();
        TweenScale tween = label.AddComponent<TweenScale>();
        tween.duration = 0.5f;
        tween.to = new Vector3(2f, 2f, 2f);
        tween.onFinished.Add((EventDelegate)EventDelegate.FromView(new JValue("UI_Battle.ComboShow_End"), label));
        tween.onFinished.Add((EventDelegate)EventDelegate.FromView(new JValue("NguiProbe.Finished"), label));
        label.SetActive(false);

        battle.ComboShow_Start(3);
        Transform combo = label.transform.parent;
        Assert.Equal(2, combo.childCount);
        for (int i = 0; i < 4; i++) Player.Step(0.1f);
        Assert.Equal(0, probe.Calls);
        Assert.True(combo.GetChild(1).localScale.x > 1.5f);

        for (int i = 0; i < 5; i++) Player.Step(0.1f);
        Assert.Equal(1, probe.Calls);
        Assert.Equal(3, probe.Info);
        Assert.Equal(0, typeof(UI_Battle).GetField("mComboCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(battle));
        Assert.Equal(1, combo.childCount);
        Assert.Null(UITweener.current);
    }

    [Fact]
    public void TapOnViewTriggerCallsItsHandlerWithTriggerInfo()
    {
        string dir = Path.Combine(Path.GetTempPath(), "ngui-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string rootBefore = Resources.Root;
        try
        {
            File.WriteAllText(Path.Combine(dir, "Probe View.json"),
                "{ \"name\": \"Probe View\", \"components\": [ { \"type\": \"NguiProbe\" } ], \"children\": [" +
                " { \"name\": \"Item\", \"components\": [ { \"type\": \"UISprite\" }," +
                " { \"type\": \"UIEventTrigger\", \"fields\": { \"onClick\": [ \"NguiProbe.Clicked\" ] } } ] } ] }");
            Resources.Root = dir;
            GameObject view = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Probe View"));
            Player.Step(0.02f);
            view.transform.Find("Item").GetComponent<UIEventTrigger>().TriggerInfo = (byte)7;

            Player.Tap(view.transform.Find("Item").gameObject);

            NguiProbe probe = view.GetComponent<NguiProbe>();
            Assert.Equal(1, probe.Calls);
            Assert.Equal((byte)7, probe.Info);
            Assert.Null(UIEventTrigger.current);
        }
        finally
        {
            Resources.Root = rootBefore;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void HOTweenMoveReachesItsEndAndCallsOnCompleteOnce()
    {
        GameObject go = new GameObject("Mover");
        int completed = 0;
        Tweener tweener = HOTween.To(go.transform, 1f, new TweenParms().Prop("localPosition", new Vector3(10f, 0f, 0f)).Ease(EaseType.Linear).OnComplete(() => completed++));

        for (int i = 0; i < 5; i++) Player.Step(0.1f);
        Assert.InRange(go.transform.localPosition.x, 4.9f, 5.1f);
        Assert.False(tweener.isComplete);

        for (int i = 0; i < 8; i++) Player.Step(0.1f);
        Assert.Equal(new Vector3(10f, 0f, 0f), go.transform.localPosition);
        Assert.True(tweener.isComplete);
        Assert.Equal(1, completed);
    }
}
