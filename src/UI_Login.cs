using UnityEngine;

/// <summary>
/// Login screen opened from the title screen: log in with an account, register a new one, or log
/// in with Facebook. Every path ends in GProtocol.SendLogin, whose 1/1 reply closes this screen.
/// </summary>
public class UI_Login : UI_Base
{
    public TweenPosition PositionTweener;

    public UIInput Input_AC;
    public UIInput Input_PW;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
    }

    protected override void OnOpenUI(object[] paramList)
    {
        SetSaveAccountVale();

        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    /// <summary>
    /// Fills both fields with the account and password kept from the last login.
    /// </summary>
    public void SetSaveAccountVale()
    {
        Input_AC.value = Singleton<GRole>.Inst.GameSetting.Account;
        Input_PW.value = Singleton<GRole>.Inst.GameSetting.PassWord;
    }

    public void Button_Login_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (!InputIsValid())
            return;

        MonoSingleton<GProtocol>.Inst.SendLogin(ELoginKind.Account, Input_AC.value, Input_PW.value);
    }

    public void Button_Register_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        if (!InputIsValid())
            return;

        MonoSingleton<GProtocol>.Inst.SendLogin(ELoginKind.Rigister, Input_AC.value, Input_PW.value);
    }

    public void Button_Facebook_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        Facebook.FacebookDelegate FBLoginMethod = FBLoginCallback;
        FB.Login(string.Empty, FBLoginMethod);
    }

    /// <summary>
    /// Logs in with the Facebook user id and access token; without a Facebook session the error
    /// is shown and nothing is sent.
    /// </summary>
    void FBLoginCallback(FBResult result)
    {
        if (FB.IsLoggedIn == false)
        {
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_FBnotLogin);
            return;
        }

        MonoSingleton<GProtocol>.Inst.SendLogin(ELoginKind.Facebook, FB.UserId, FB.AccessToken);
    }

    /// <summary>
    /// Both fields must be filled; an empty account or password shows its error and nothing is
    /// sent.
    /// </summary>
    private bool InputIsValid()
    {
        if (string.IsNullOrEmpty(Input_AC.value))
        {
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_Illegal_Account);
            return false;
        }

        if (string.IsNullOrEmpty(Input_PW.value))
        {
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_PassWordErr);
            return false;
        }

        return true;
    }
}
