/*
 * Social hub panel with buttons that each play sound 19 and open one panel: friend list, friend
 * applications, search, received gifts or mailbox. It also shows three badge counters. On open it
 * clears the UI_Previous message, refreshes the badges and slides in. SetHintLabel reads two list
 * counts from GRole and the unread letter count from StoreSys. It applies the same rule to each:
 * hidden at zero or below, the number itself from 1 to 99, and "99+" above that.
 */
using UnityEngine;

public class UI_Social : UI_Base
{
    //----------------------------------------------
    //Public

    public TweenPosition PositionTweener;

    public UISprite Sprite_ApplyHint;
    public UILabel  Label_ApplyHint;

    public UISprite Sprite_GiftHint;
    public UILabel  Label_GiftHint;

    public UISprite Sprite_MailHint;
    public UILabel  Label_MailHint;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
    }

    protected override void OnOpenUI(object[] paramList)
    {
        // UI_Previous may not be loaded. Its message is only cleared when the lookup returns an
        // instance.
        UI_Previous previous = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
        if (previous != null)
        {
            previous.Clear(string.Empty);
        }

		// Badges are set before the base open and the tween, so they are correct as soon as the
		// panel appears.
		SetHintLabel();
        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

	//UI Event Function

	//FriendList BtnClick
	public void Button_FriendList_OnClick()
    {		
		Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendList>();
    }

	//FriendApply BtnClick
	public void Button_FriendAdd_OnClick()
    {
		Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendApply>();
    }

	//FriendSearch BtnClick
	public void Button_FriendSearch_OnClick()
    {
		Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendSearch>();
    }

    public void Button_Gift_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendGetGift>();
    }

    public void Button_MailBox_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_MailBox>();
    }

    /// <summary>
    /// Public so other code can refresh the badges while the panel is open. Each badge's sprite and
    /// label are always toggled together.
    /// </summary>
    public void SetHintLabel()
    {
        // Application badge. A count of 0 hides it, 37 shows "37", and 150 shows "99+".
        int value = Singleton<GRole>.Inst.CheckFriendList.Count;
        if (value <= 0)
        {
            Sprite_ApplyHint.gameObject.SetActive(false);
            Label_ApplyHint.gameObject.SetActive(false);
        }
        else if (value > 99)
        {
            // The text is capped at "99+", so the badge never shows more than three characters.
            Sprite_ApplyHint.gameObject.SetActive(true);
            Label_ApplyHint.gameObject.SetActive(true);
            Label_ApplyHint.text = "99+";
        }
        else
        {
            Sprite_ApplyHint.gameObject.SetActive(true);
            Label_ApplyHint.gameObject.SetActive(true);
            Label_ApplyHint.text = value.ToString();
        }
        
        // Gift badge, using the same thresholds as the application badge.
        value = Singleton<GRole>.Inst.GiveMeGiftList.Count;
        if (value <= 0)
        {
            Sprite_GiftHint.gameObject.SetActive(false);
            Label_GiftHint.gameObject.SetActive(false);
        }
        else if (value > 99)
        {
            Sprite_GiftHint.gameObject.SetActive(true);
            Label_GiftHint.gameObject.SetActive(true);
            Label_GiftHint.text = "99+";
        }
        else 
        { 
            Sprite_GiftHint.gameObject.SetActive(true);
            Label_GiftHint.gameObject.SetActive(true);
            Label_GiftHint.text = value.ToString();
        }
        
        // Mail badge, using the unread letter count and the same thresholds.
        value = Singleton<StoreSys>.Inst.GetUnreadLetterNum();
        if (value <= 0)
        {
            Sprite_MailHint.gameObject.SetActive(false);
            Label_MailHint.gameObject.SetActive(false);
        }
        else if (value > 99)
        {
            Sprite_MailHint.gameObject.SetActive(true);
            Label_MailHint.gameObject.SetActive(true);
            Label_MailHint.text = "99+";
        }
        else 
        {
            Sprite_MailHint.gameObject.SetActive(true);
            Label_MailHint.gameObject.SetActive(true);
            Label_MailHint.text = value.ToString();
        }
    }
}
