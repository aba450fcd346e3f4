/*
 * Shows one mail's award and text and reports the player's Yes or No choice to the callback it was
 * opened with. OnOpenUI stores that callback and the TMailInfo. SetView then fills the award icon
 * or warrior head, the title, the content and the button labels from the mail's award kind, mail
 * kind and State. The buttons only forward a result, and acting on it, closing included, is left
 * to the callback.
 */
using UnityEngine;

public class UI_MailInfo : UI_Base
{
  public UISprite Sprite_Award;
  public UILabel Label_MailTitle;
  public UILabel Label_ContentTitle;
  public UILabel Label_Content;
  public UILabel Label_Button_Yes;
  public UILabel Label_Button_No;
  public CheckBoxCallback mCallback;
  public TMailInfo mMailInfo;
  public UIWarriorHead WarriorGiftOne;

  protected override void OnOpenUI(params object[] paramList)
  {
    // Expects the callback first and the mail second, as UI_MailBox.OpenMailInfo passes them.
    this.mCallback = (CheckBoxCallback) paramList[0];
    this.mMailInfo = (TMailInfo) paramList[1];
    this.UpdateView();
    base.OnOpenUI(paramList);
  }

  public void UpdateView()
  {
    this.SetView((EMailKind) this.mMailInfo.MailKind);
  }

  private void SetView(EMailKind kind)
  {
    // Award kind 1 shows a warrior head with Value as the warrior ID; every other kind shows the
    // award sprite.
    if (this.mMailInfo.AwardKind == (byte) 1)
    {
      this.WarriorGiftOne.gameObject.SetActive(true);
      this.Sprite_Award.gameObject.SetActive(false);
      this.WarriorGiftOne.Refresh((ushort) this.mMailInfo.Value, (byte) 1, 1, typeof (UI_FriendGetGift).ToString(), false, false, false, false, false, EWarriorInfo.Lv, 0, false, false, false);
    }
    else
    {
      this.WarriorGiftOne.gameObject.SetActive(false);
      this.Sprite_Award.gameObject.SetActive(true);
      this.Sprite_Award.spriteName = GFunction.Get_Award_Sprite((EAward) this.mMailInfo.AwardKind);
    }
    // A kind not listed here keeps the labels' previous text. For the kinds that check it, a
    // nonzero StrNo picks the content title text in place of the default.
    switch (kind)
    {
      case EMailKind.Reparation:
        this.Label_MailTitle.text = Singleton<GString>.Inst[60129U];
        if (this.mMailInfo.StrNo != 0)
        {
          this.Label_ContentTitle.text = Singleton<GString>.Inst[(uint) this.mMailInfo.StrNo];
          break;
        }
        this.Label_ContentTitle.text = Singleton<GString>.Inst[60133U];
        break;
      case EMailKind.LoginAward:
        this.Label_MailTitle.text = Singleton<GString>.Inst[60129U];
        this.Label_ContentTitle.text = Singleton<GString>.Inst[60276U];
        break;
      case EMailKind.PVPAward:
      case EMailKind.RankAward:
        this.Label_MailTitle.text = Singleton<GString>.Inst[60378U];
        this.Label_ContentTitle.text = Singleton<GString>.Inst[60380U];
        break;
      case EMailKind.Money:
        this.Label_MailTitle.text = Singleton<GString>.Inst[60129U];
        this.Label_ContentTitle.text = Singleton<GString>.Inst[60463U];
        break;
      case EMailKind.CB:
      case EMailKind.Event:
        this.Label_MailTitle.text = Singleton<GString>.Inst[60129U];
        if (this.mMailInfo.StrNo != 0)
        {
          this.Label_ContentTitle.text = Singleton<GString>.Inst[(uint) this.mMailInfo.StrNo];
          break;
        }
        this.Label_ContentTitle.text = Singleton<GString>.Inst[60461U];
        break;
      case EMailKind.Preferential:
        this.Label_MailTitle.text = Singleton<GString>.Inst[60129U];
        this.Label_ContentTitle.text = Singleton<GString>.Inst[60507U];
        break;
    }
    // A warrior award counts as one; other awards show Value as the amount.
    if (this.mMailInfo.AwardKind == (byte) 1)
      this.Label_Content.text = string.Format(Singleton<GString>.Inst[60134U], (object) 1);
    else
      this.Label_Content.text = string.Format(Singleton<GString>.Inst[60134U], (object) this.mMailInfo.Value);
    // The button texts depend on State, matching UI_MailBox.CheckResult, which claims on Yes when
    // State is false and offers deletion on No when it is true.
    if (this.mMailInfo.State)
    {
      this.Label_Button_Yes.text = Singleton<GString>.Inst[60001U];
      this.Label_Button_No.text = Singleton<GString>.Inst[60121U];
    }
    else
    {
      this.Label_Button_Yes.text = Singleton<GString>.Inst[60111U];
      this.Label_Button_No.text = Singleton<GString>.Inst[60002U];
    }
  }

  public void Button_Yes_OnClick()
  {
    Singleton<AudioMgr>.Inst.PlaySound(19);
    if (this.mCallback == null)
      return;
    this.mCallback(ECheckBoxResult.True, (object) null);
  }

  public void Button_No_OnClick()
  {
    Singleton<AudioMgr>.Inst.PlaySound(19);
    if (this.mCallback == null)
      return;
    this.mCallback(ECheckBoxResult.False, (object) null);
  }

  public void Button_CloseInfo_OnClick()
  {
    // Closes the window without calling the callback.
    MonoSingleton<UIMgr>.Inst.CloseUI<UI_MailInfo>();
  }
}
