/*
 * Shows a player-profile popup whose buttons depend on the EUIFriendInfo kind passed when it
 * opens. OnOpenUI reads up to four parameters (kind, player, callback, friend points) and fills
 * the labels from the player and their leader warrior's data. It then picks a two-, three- or
 * four-button layout and which info panel to show. Every button handler first closes the popup,
 * then acts according to mKind. Depending on the kind, that means opening warrior info, sending a
 * friend application, or reporting True, False or Cancel through the callback.
 */
using UnityEngine;

public class UI_FriendInfo : UI_Base
{
    public UIWarriorHead WarriorHead;
    public UILabel Label_LoginTime;
    public UILabel Label_PlayerLv;
    public UILabel Label_PlayerID;
    public UILabel Label_PlayerName;
    public UILabel Label_WarriorName;
    public UILabel Label_FriendPoint;
    public UILabel Label_Hp;
    public UILabel Label_Attack;
    public UILabel Label_Restore;
    public UILabel Label_Button_WarriorInfo;
    public UILabel Label_Button_Yes;
    public UILabel Label_Button_No;
    public UILabel Label_Button_Back;
    public GameObject AssistInfo;
    public GameObject LeaderInfo;
    public UISprite Sprite_Button_WarriorInfo;
    public UISprite Sprite_Button_Yes;
    public UIButton Button_No;
    public UIButton Button_Back;
    private EUIFriendInfo mKind;
    private CheckBoxCallback mCallback;
    /// <summary>
    /// The friend-point count shown in Label_FriendPoint; it is 0 when no fourth parameter is
    /// given.
    /// </summary>
    private int mFriendPoint;
    /// <summary>
    /// Replaced on every open, and null when fewer than two parameters are passed.
    /// </summary>
    private TPlayerInfo mFriendInfo = new TPlayerInfo();

    protected override void OnOpenUI(object[] paramList)
    {
        // Missing parameters fall back to defaults: Normal kind, null player, null callback and 0
        // points. For example, opening with {FriendList, info} leaves mCallback null.
        this.mKind = ((paramList.Length >= 1) ? ((EUIFriendInfo)paramList[0]) : EUIFriendInfo.Normal);
        this.mFriendInfo = ((paramList.Length >= 2) ? ((TPlayerInfo)paramList[1]) : null);
        this.mCallback = ((paramList.Length >= 3) ? ((CheckBoxCallback)paramList[2]) : null);
        this.mFriendPoint = ((paramList.Length >= 4) ? ((int)paramList[3]) : 0);
        // With no player, or a leader id that is not in GData.WarriorData, the method returns
        // before base.OnOpenUI and updates no labels.
        if (this.mFriendInfo == null)
        {
            return;
        }
        if (!GData.WarriorData.ContainsKey(this.mFriendInfo.LeaderData.ID))
        {
            return;
        }
        TWarriorData tWarriorData = GData.WarriorData[this.mFriendInfo.LeaderData.ID];
        this.WarriorHead.Refresh(this.mFriendInfo.LeaderData.ID, this.mFriendInfo.LeaderData.LV, this.mFriendInfo.LeaderData.LimitLV, typeof(UI_FriendInfo).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
        // Shows the last login relative to now, formatted with string 60100.
        this.Label_LoginTime.text = Singleton<TimeSys>.Inst.GetPreLoginTime(this.mFriendInfo.LoginTime, Singleton<GString>.Inst[60100u]);
        this.Label_PlayerLv.text = "LV " + this.mFriendInfo.Level.ToString();
        this.Label_PlayerName.text = this.mFriendInfo.Name;
        this.Label_PlayerID.text = "ID " + this.mFriendInfo.CardID.ToString();
        this.Label_WarriorName.text = Singleton<GString>.Inst[(uint)tWarriorData.Name];
        // String 60118 is formatted with the friend-point count.
        this.Label_FriendPoint.text = string.Format(Singleton<GString>.Inst[60118u], this.mFriendPoint);
        this.Label_Hp.text = GFunction.Get_Warrior_HP(this.mFriendInfo.LeaderData).ToString();
        this.Label_Attack.text = GFunction.Get_Warrior_Power(this.mFriendInfo.LeaderData).ToString();
        this.Label_Restore.text = GFunction.Get_Warrior_Restore(this.mFriendInfo.LeaderData).ToString();
        // Both panels are hidden first, and each case then turns on exactly one of them.
        this.LeaderInfo.SetActive(false);
        this.AssistInfo.SetActive(false);
        switch (this.mKind)
        {
        case EUIFriendInfo.Normal:
            this.SetTwoButton(Singleton<GString>.Inst[60001u], Singleton<GString>.Inst[60002u]);
            this.LeaderInfo.SetActive(true);
            break;
        case EUIFriendInfo.FriendList:
            // Bit 1 of StateFlag decides the layout. When it is set, the second button reads 60259
            // and the third button is disabled. Otherwise the second reads 60081 and the third is
            // enabled.
            if (GFunction.Check_ByteFlag(this.mFriendInfo.StateFlag, 1))
            {
                this.SetFourButton(Singleton<GString>.Inst[60006u], Singleton<GString>.Inst[60259u], Singleton<GString>.Inst[60121u], false, Singleton<GString>.Inst[60000u]);
            }
            else
            {
                this.SetFourButton(Singleton<GString>.Inst[60006u], Singleton<GString>.Inst[60081u], Singleton<GString>.Inst[60121u], true, Singleton<GString>.Inst[60000u]);
            }
            this.LeaderInfo.SetActive(true);
            break;
        case EUIFriendInfo.SearchFriend:
            this.SetThreeButton(Singleton<GString>.Inst[60006u], Singleton<GString>.Inst[60099u], Singleton<GString>.Inst[60000u], true);
            this.LeaderInfo.SetActive(true);
            break;
        case EUIFriendInfo.AssistChoose:
            this.SetThreeButton(Singleton<GString>.Inst[60006u], Singleton<GString>.Inst[60001u], Singleton<GString>.Inst[60002u], true);
            this.LeaderInfo.SetActive(true);
            // Opening in this kind moves the guide forward at the AssistCheckOpen trigger.
            Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AssistCheckOpen);
            break;
        case EUIFriendInfo.AssistAdd:
            this.SetTwoButton(Singleton<GString>.Inst[60001u], Singleton<GString>.Inst[60002u]);
            this.AssistInfo.SetActive(true);
            // Opening in this kind moves the guide forward at the AddFriendOpen trigger.
            Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AddFriendOpen);
            break;
        }
        base.OnOpenUI(paramList);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        Singleton<TextureManager>.Inst.Drop(typeof(UI_FriendInfo).ToString());
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Hides No and Back, so only the WarriorInfo and Yes buttons keep their labels.
    /// </summary>
    private void SetTwoButton(string btnOne, string btnTwo)
    {
        this.Button_No.gameObject.SetActive(false);
        this.Button_Back.gameObject.SetActive(false);
        this.Label_Button_WarriorInfo.text = btnOne;
        this.Label_Button_Yes.text = btnTwo;
    }

    private void SetThreeButton(string btnOne, string btnTwo, string btnThree, bool btnThreeEnabled)
    {
        this.Button_No.gameObject.SetActive(true);
        // The third button is always shown but may be greyed out, depending on btnThreeEnabled.
        this.Button_No.isEnabled = btnThreeEnabled;
        this.Button_Back.gameObject.SetActive(false);
        this.Label_Button_WarriorInfo.text = btnOne;
        this.Label_Button_Yes.text = btnTwo;
        this.Label_Button_No.text = btnThree;
    }

    private void SetFourButton(string btnOne, string btnTwo, string btnThree, bool btnThreeEnabled, string btnFour)
    {
        this.Button_No.gameObject.SetActive(true);
        this.Button_No.isEnabled = btnThreeEnabled;
        this.Button_Back.gameObject.SetActive(true);
        this.Label_Button_WarriorInfo.text = btnOne;
        this.Label_Button_Yes.text = btnTwo;
        this.Label_Button_No.text = btnThree;
        this.Label_Button_Back.text = btnFour;
    }

    /// <summary>
    /// The popup is closed before acting; mFriendInfo is still read afterwards because the fields
    /// are not cleared on close.
    /// </summary>
    public void Button_WarriorInfo_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendInfo>(new object[0]);
        switch (this.mKind)
        {
        case EUIFriendInfo.Normal:
        case EUIFriendInfo.FriendList:
        case EUIFriendInfo.SearchFriend:
        case EUIFriendInfo.AssistChoose:
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(new object[]
            {
                this.mFriendInfo.LeaderData
            });
            break;
        // In AssistAdd the first button sends a friend application to the shown player instead of
        // opening warrior info.
        case EUIFriendInfo.AssistAdd:
            Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AddFriendAccept);
            Singleton<GRole>.Inst.SendApplyFriend(this.mFriendInfo.CardID);
            break;
        }
    }

    public void Button_Yes_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendInfo>(new object[0]);
        switch (this.mKind)
        {
        case EUIFriendInfo.Normal:
        case EUIFriendInfo.FriendList:
        case EUIFriendInfo.SearchFriend:
        case EUIFriendInfo.AssistChoose:
            // A null callback means the popup just closes with no result reported.
            if (this.mCallback != null)
            {
                this.mCallback(ECheckBoxResult.True, this.mFriendInfo);
            }
            break;
        case EUIFriendInfo.AssistAdd:
            break;
        default:
            break;
        }
    }

    public void Button_No_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendInfo>(new object[0]);
        switch (this.mKind)
        {
        case EUIFriendInfo.Normal:
        case EUIFriendInfo.FriendList:
        case EUIFriendInfo.SearchFriend:
        case EUIFriendInfo.AssistChoose:
            if (this.mCallback != null)
            {
                this.mCallback(ECheckBoxResult.False, this.mFriendInfo);
            }
            break;
        case EUIFriendInfo.AssistAdd:
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Only the FriendList kind reports Cancel, and it passes a null player; every other kind just
    /// closes.
    /// </summary>
    public void Button_Back_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_FriendInfo>(new object[0]);
        EUIFriendInfo eUIFriendInfo = this.mKind;
        if (eUIFriendInfo != EUIFriendInfo.FriendList)
        {
        }
        else
        {
            if (this.mCallback != null)
            {
                this.mCallback(ECheckBoxResult.Cancel, null);
            }
        }
    }
}
