/*
 * Drives a menu panel of miscellaneous actions. Each public *_OnClick handler plays the default
 * button sound and then either opens another UI through UIMgr or starts a two-step flow. Gift card
 * and rename open an edit box whose callback checks the text and sends a packet through GProtocol.
 * Facebook binding and logout open a check box whose callback acts only on a True result. Opening
 * the panel also empties the UI_Previous back stack, slides the panel in and refreshes the
 * target-reward badge.
 */
using UnityEngine;
using FullInspector;

public class UI_Other : UI_Base 
{
	public GameObject ItemExchangeObj = null;

	public TweenPosition PositionTweener = null;

	public UILabel Label_Label_TargetRewardHint = null;
	
	
	//----------------------------------------

	protected override void OnLoadComplete()
	{
		PositionTweener.duration = 0.3f;
	}
	
	protected override void OnOpenUI(object[] paramList)
	{
        // The item exchange entry is shown only while GData.SubmittalsVersionData has no key 1.
        ItemExchangeObj.SetActive(GData.SubmittalsVersionData.ContainsKey(1) == false);
		UI_Previous UIPrevious = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
		// Clear with no argument empties the whole back stack, so the header bar hides its back
		// button while this panel is open.
		if(UIPrevious != null) UIPrevious.Clear();
		
		base.OnOpenUI(paramList);
		PositionTweener.PlayForward();
		
		// Runs on every open, so the badge shows the count UI_TargetReward reports at that moment.
		CheckTargetRewardHint();
	}
	
	protected override bool OnCloseUI(object[] paramList)
	{
		PositionTweener.PlayReverse();
		return true;
	}
	
	//----------------------------------------
    public void Broadcast_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_TextArea>(60274, Singleton<GString>.Inst[100000]);
    }

	public void Illustrator_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        UI_CollectionBook ui = (UI_CollectionBook)MonoSingleton<UIMgr>.Inst.GetUI<UI_CollectionBook>();
        // The flag can only be set on an instance that is already loaded; when GetUI returns null
        // the UI is simply opened.
        if (ui != null) ui.Reset = true;
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_CollectionBook>();
	}
	
	public void Setting_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Setting>();
	}
	
	public void LoginAward_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_LoginAward>();
	}
	
	public void TargetReward_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_TargetReward>();
	}
	
	public void Tutorial_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Tutorial>();
	}
	
	public void Contract_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_TextArea>(60288, Singleton<GString>.Inst[91783]);
	}
	
	public void GiftCard_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_EditBox>(Singleton<GString>.Inst[60278], Singleton<GString>.Inst[60284], Singleton<GString>.Inst[60001], Singleton<GString>.Inst[60002], new EditBoxCallback(GiftCard_Callback));
	}
	
	void GiftCard_Callback(string GiftCardID)
	{
		// A null or empty card ID is rejected locally with ERR_CardError, and no packet is sent.
		if(string.IsNullOrEmpty(GiftCardID))
		{
			MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_CardError);
		}
		else
		{
			// The packet is a leading byte 0 followed by the card string, sent as Role/UseCard;
			// the edit box is left open here.
			PacketData data = new PacketData();
			data.Push((byte)0);
			data.Push(GiftCardID);
			MonoSingleton<GProtocol>.Inst.SendMsg((byte)EProtocolType.Role, (byte)ERoleSubType.UseCard, data);
		}
	}
	
	public void EditName_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_EditBox>(Singleton<GString>.Inst[60339], Singleton<GString>.Inst[60154], Singleton<GString>.Inst[60001], Singleton<GString>.Inst[60002], new EditBoxCallback(EditName_Callback));
	}
	
	void EditName_Callback(string text)
	{
        // The pattern accepts only CJK ideographs from U+4E00 to U+9FA5, ASCII letters, digits and
        // underscore. When CheckSpecialChar returns true, only the centered message is shown and
        // nothing is sent.
        if (TextChecker.CheckSpecialChar(text, @"^[\u4E00-\u9FA5a-zA-Z0-9_]*$"))
        {
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[72]);
        }
        else if (TextChecker.Check(text, @"^[\u4E00-\u9FA5a-zA-Z0-9_]*$", 1, 14) == false)
        {
            // The second check uses the same pattern with the bounds 1 and 14; failing it reports
            // ERR_Login_IllegalName.
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_Login_IllegalName);
        }
        else
        {
            // An unchanged name only closes the edit box and sends no request. Any other valid
            // name is sent alone as Account/ChangeName, and the edit box stays open.
            if (Singleton<GRole>.Inst.RoleData.Name == text)
            {
                MonoSingleton<UIMgr>.Inst.CloseUI<UI_EditBox>();
            }
            else
            {
                PacketData data = new PacketData();
                data.Push(text);
                MonoSingleton<GProtocol>.Inst.SendMsg((byte)EProtocolType.Account, (byte)EAccountSubType.ChangeName, data);
            }
        }
	}	
	
	public void FBBind_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, Singleton<GString>.Inst[60355], Singleton<GString>.Inst[60001], Singleton<GString>.Inst[60002], string.Empty, new CheckBoxCallback(Bind));
	}
	
	void Bind(ECheckBoxResult result, object param)
	{
		// The check box is closed first for every result, so the False case needs no work of its
		// own.
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
		
		switch(result)
		{							
		case ECheckBoxResult.True:
			
            Facebook.FacebookDelegate FBBindMethod = FBBindCallback;
			// FB.Login is called with an empty scope string and reports back to FBBindCallback.
			FB.Login(string.Empty, FBBindMethod);

			break;
			
		case ECheckBoxResult.False:
			break;
		}	
	}
	
    void FBBindCallback(FBResult result)
	{					
        // Both dialogs are closed whatever the login outcome, before the login state is checked.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_EditBox>();

        // A failed or cancelled login stops here, so BindFB is sent only for a logged-in session,
        // with the access token as its only payload.
        if (FB.IsLoggedIn == false) return;

        Debug.LogWarning("FB UserId : " + FB.UserId);

        PacketData data = new PacketData();
        data.Push(FB.AccessToken);
        MonoSingleton<GProtocol>.Inst.SendMsg((byte)EProtocolType.Account, (byte)EAccountSubType.BindFB, data);
	}
	
	public void Logout_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, Singleton<GString>.Inst[60346], Singleton<GString>.Inst[60001], Singleton<GString>.Inst[60002], string.Empty, new CheckBoxCallback(CheckLogout));
	}
	
	public void CheckLogout(ECheckBoxResult result, object param)
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
		
		switch(result)
		{							
		case ECheckBoxResult.True:
			// Confirming sends Account/Logout with an empty packet; no local state changes here.
			MonoSingleton<GProtocol>.Inst.SendMsg((byte)EProtocolType.Account, (byte)EAccountSubType.Logout, new PacketData());
			break;
			
		case ECheckBoxResult.False:
			break;
		}				
	}
	
	public void CheckTargetRewardHint()
	{
		UI_TargetReward pTargetReward = (UI_TargetReward)MonoSingleton<UIMgr>.Inst.GetUI<UI_TargetReward>();
		// The count returned by CheckReceive drives the badge; zero or less hides it.
		int scores = pTargetReward.CheckReceive();
		Label_Label_TargetRewardHint.gameObject.SetActive(scores > 0);
		// The text is capped at two digits: a count of 150 shows "99+", and a count of 7 shows
		// "7".
		if(scores > 99)
		{
            Label_Label_TargetRewardHint.text = "99+";
		}
		else
		{
            Label_Label_TargetRewardHint.text = scores.ToString();
		}
	}

	public void OpenUrl_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_OpenUrlInGame>();
	}
}
