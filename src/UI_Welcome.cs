/*
 * Runs the title screen: opening shows the login background, rewinds three tweens and starts the
 * logo tween. The start button checks resource versions before opening UI_Login.
 */
using UnityEngine;
using System.Collections;

public class UI_Welcome : UI_Base
{
    public TweenPosition Tween_Logo;
    public TweenAlpha Tween_Start;
    public TweenAlpha Tween_UI;
    public UISprite Sprite_LOGO;

    protected override void OnOpenUI(object[] paramList)
    {
        MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.Login);

        // Each tween is rewound and disabled so that reopening replays it from the start.
        Tween_Logo.ResetToBeginning();
        Tween_Logo.enabled = false;
        Tween_Start.ResetToBeginning();
        Tween_Start.enabled = false;
        Tween_UI.ResetToBeginning();
        Tween_UI.enabled = false;
        Sprite_LOGO.spriteName = "HKTS_Legend";
        base.OnOpenUI(paramList);

        Tween_Logo.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // Only plays the fade-out tween and returns true, without calling base.OnCloseUI.
        Tween_UI.PlayForward();
        return true;
    }

    public void Sprite_Start_OnClick()
    {
        CoroutineManager.StartCoroutineEx(CheckVersion(new System.Action(()=>
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_Login>();
        })));
    }

    public IEnumerator CheckVersion(System.Action DoLogin)
    {
        // The resource path is loaded before the version check, and login opens only after both
        // have finished.
        yield return CoroutineManager.StartCoroutineEx(RMSGlobal.LoadResourcePath()).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.CheckVersionState()).coroutine;

        if(DoLogin != null)
        {
            DoLogin();
        }
    }
}
