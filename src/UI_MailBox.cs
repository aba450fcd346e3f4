/*
 * Lists the role's mails in a scrolling item grid and handles reading, claiming and deleting them.
 * UIDragItemController builds the row objects, InitItemController caches them as MailItem entries,
 * and the controller calls UpdateItemController to fill each visible row. Clicking a row opens
 * UI_MailInfo with CheckResult as its callback; the delete buttons lead through confirm dialogs to
 * CheckDeleteResult or CheckDeleteAll. mCurrentMailInfo and mCurrentMailIndex carry the chosen
 * mail from the click to the callback, and StoreSys.DeleteMailList holds the indexes to send.
 */
using UnityEngine;

public class UI_MailBox : UI_Base
{
  public TweenPosition PositionTweener;
  public UIDragItemController ItemController;
  /// <summary>
  /// Cached component references for each row object, indexed like the controller's item grid.
  /// </summary>
  private UI_MailBox.MailItem[,] mMailItemAy;
  /// <summary>
  /// SaveIndex of the last mail clicked; it is sent when that mail is claimed or deleted.
  /// </summary>
  private byte mCurrentMailIndex;
  private TMailInfo mCurrentMailInfo = new TMailInfo();

  protected override void OnLoadComplete()
  {
    this.PositionTweener.duration = 0.3f;
    // The callbacks are assigned before Initialize so that the item grid reaches
    // InitItemController.
    this.ItemController.OnInitializeEnd = new DragItemControllerInitEnd(this.InitItemController);
    this.ItemController.OnItemUpdate = new DragItemUpdateProc(this.UpdateItemController);
    this.ItemController.Initialize();
  }

  protected override void OnOpenUI(object[] paramList)
  {
    this.UpdateUI();
    base.OnOpenUI(paramList);
    this.PositionTweener.PlayForward();
  }

  protected override bool OnCloseUI(object[] paramList)
  {
    this.PositionTweener.PlayReverse();
    return true;
  }

  private void InitItemController(GameObject[,] items)
  {
    this.mMailItemAy = new UI_MailBox.MailItem[items.GetLength(0), items.GetLength(1)];
    for (int index1 = 0; index1 < items.GetLength(0); ++index1)
    {
      for (int index2 = 0; index2 < items.GetLength(1); ++index2)
      {
        this.mMailItemAy[index1, index2] = new UI_MailBox.MailItem();
        this.mMailItemAy[index1, index2].EventTrigger = items[index1, index2].GetComponent<UIEventTrigger>();
        // Each row prefab must have children with these exact names.
        this.mMailItemAy[index1, index2].Button_Del = items[index1, index2].transform.FindChild("Button_Del").GetComponent<UIButton>();
        this.mMailItemAy[index1, index2].Label_MailTitle = items[index1, index2].transform.FindChild("Label_MailTitle").GetComponent<UILabel>();
        this.mMailItemAy[index1, index2].Label_MailContent = items[index1, index2].transform.FindChild("Label_MailContent").GetComponent<UILabel>();
        this.mMailItemAy[index1, index2].Label_MailTime = items[index1, index2].transform.FindChild("Label_MailTime").GetComponent<UILabel>();
        this.mMailItemAy[index1, index2].Label_MailState = items[index1, index2].transform.FindChild("Label_MailState").GetComponent<UILabel>();
        this.mMailItemAy[index1, index2].Sprite_MailKind = items[index1, index2].transform.FindChild("Sprite_MailKind").GetComponent<UISprite>();
      }
    }
  }

  private bool UpdateItemController(int dataIndex, int lineIndex, int itemIndex)
  {
    // An index outside the mail list reports false and leaves the row unchanged.
    if (dataIndex < 0 || dataIndex >= Singleton<GRole>.Inst.MailList.Count)
      return false;
    // Reads the list from its end. With 5 mails, dataIndex 0 shows entry 4 and dataIndex 4 shows
    // entry 0.
    TMailInfo mailInfo = Singleton<GRole>.Inst.MailList[Singleton<GRole>.Inst.MailList.Count - dataIndex - 1];
    // Both the delete button and the row trigger carry the mail, so either click handler knows
    // which mail was chosen.
    this.mMailItemAy[lineIndex, itemIndex].Button_Del.ButtonInfo = (object) mailInfo;
    this.mMailItemAy[lineIndex, itemIndex].EventTrigger.TriggerInfo = (object) mailInfo;
    string str = string.Empty;
    str = GFunction.Get_Award_String((EAward) mailInfo.AwardKind, mailInfo.Value);
    this.mMailItemAy[lineIndex, itemIndex].Label_MailTitle.text = Singleton<GString>.Inst[60129U];
    this.mMailItemAy[lineIndex, itemIndex].Label_MailContent.text = str;
    // When State is true, the row shows the state label, the delete button and the read icon.
    // Otherwise these are hidden and the unread icon is shown, so only mails with State set can be
    // deleted from their row.
    if (mailInfo.State)
    {
      this.mMailItemAy[lineIndex, itemIndex].Label_MailState.gameObject.SetActive(true);
      this.mMailItemAy[lineIndex, itemIndex].Button_Del.gameObject.SetActive(true);
      this.mMailItemAy[lineIndex, itemIndex].Sprite_MailKind.spriteName = "Comrade_Letter_read";
    }
    else
    {
      this.mMailItemAy[lineIndex, itemIndex].Label_MailState.gameObject.SetActive(false);
      this.mMailItemAy[lineIndex, itemIndex].Button_Del.gameObject.SetActive(false);
      this.mMailItemAy[lineIndex, itemIndex].Sprite_MailKind.spriteName = "Comrade_Letter_Unread";
    }
    this.mMailItemAy[lineIndex, itemIndex].Label_MailTime.text = Singleton<TimeSys>.Inst.GetPreLoginTime(mailInfo.SendTime, string.Empty);
    return true;
  }

  public void OpenMail_OnClick()
  {
    Singleton<AudioMgr>.Inst.PlaySound(19);
    if (((UIEventTrigger) UIEventTrigger.current).TriggerInfo == null)
      return;
    // The clicked mail stays in these fields until CheckResult acts on it.
    this.mCurrentMailInfo = (TMailInfo) ((UIEventTrigger) UIEventTrigger.current).TriggerInfo;
    this.mCurrentMailIndex = this.mCurrentMailInfo.SaveIndex;
    this.OpenMailInfo();
  }

  public void DelButton_OnClick()
  {
    Singleton<AudioMgr>.Inst.PlaySound(19);
    if (UIButton.current.ButtonInfo == null)
      return;
    this.mCurrentMailInfo = (TMailInfo) UIButton.current.ButtonInfo;
    this.mCurrentMailIndex = this.mCurrentMailInfo.SaveIndex;
    MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[7]
    {
      (object) string.Empty,
      (object) string.Empty,
      (object) Singleton<GString>.Inst[60138U],
      (object) Singleton<GString>.Inst[60009U],
      (object) Singleton<GString>.Inst[60002U],
      (object) string.Empty,
      (object) new CheckBoxCallback(this.CheckDeleteResult)
    });
  }

  /// <summary>
  /// Yes on a mail with State false sends the claim, and No on a mail with State true asks to
  /// confirm deleting it. Any other combination only closes the info window.
  /// </summary>
  public void CheckResult(ECheckBoxResult result, object param)
  {
    MonoSingleton<UIMgr>.Inst.CloseUI<UI_MailInfo>();
    switch (result)
    {
      case ECheckBoxResult.True:
        if (this.mCurrentMailInfo.State)
          break;
        this.SendGetMail();
        break;
      case ECheckBoxResult.False:
        if (!this.mCurrentMailInfo.State)
          break;
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[7]
        {
          (object) string.Empty,
          (object) string.Empty,
          (object) Singleton<GString>.Inst[60138U],
          (object) Singleton<GString>.Inst[60009U],
          (object) Singleton<GString>.Inst[60002U],
          (object) string.Empty,
          (object) new CheckBoxCallback(this.CheckDeleteResult)
        });
        break;
    }
  }

  public void CheckDeleteResult(ECheckBoxResult result, object param)
  {
    MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
    if (result != ECheckBoxResult.True)
      return;
    // A single deletion reuses the shared list, filled with just this mail's SaveIndex.
    Singleton<StoreSys>.Inst.DeleteMailList.Clear();
    Singleton<StoreSys>.Inst.DeleteMailList.Add(this.mCurrentMailIndex);
    this.SendDeleteMail();
  }

  public void DeleteAllButton_OnClick()
  {
    Singleton<AudioMgr>.Inst.PlaySound(19);
    Singleton<StoreSys>.Inst.DeleteMailList.Clear();
    // Collects only mails with State set. If there are none, a centre message is shown instead of
    // the confirm dialog.
    for (int index = 0; index < Singleton<GRole>.Inst.MailList.Count; ++index)
    {
      if (Singleton<GRole>.Inst.MailList[index].State)
        Singleton<StoreSys>.Inst.DeleteMailList.Add(Singleton<GRole>.Inst.MailList[index].SaveIndex);
    }
    if (Singleton<StoreSys>.Inst.DeleteMailList.Count > 0)
      MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[7]
      {
        (object) string.Empty,
        (object) string.Empty,
        (object) Singleton<GString>.Inst[60343U],
        (object) Singleton<GString>.Inst[60009U],
        (object) Singleton<GString>.Inst[60002U],
        (object) string.Empty,
        (object) new CheckBoxCallback(this.CheckDeleteAll)
      });
    else
      MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60344U]);
  }

  public void CheckDeleteAll(ECheckBoxResult result, object param)
  {
    MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
    if (result == ECheckBoxResult.True)
      this.SendDeleteMail();
    else
      Singleton<StoreSys>.Inst.DeleteMailList.Clear();
  }

  private void SendGetMail()
  {
    PacketData data = new PacketData();
    data.Push(this.mCurrentMailIndex);
    MonoSingleton<GProtocol>.Inst.SendMsg((byte) 5, (byte) 11, data, true);
  }

  private void SendDeleteMail()
  {
    PacketData data = new PacketData();
    // The payload is the count as one byte followed by each SaveIndex.
    data.Push((byte) Singleton<StoreSys>.Inst.DeleteMailList.Count);
    for (int index = 0; index < Singleton<StoreSys>.Inst.DeleteMailList.Count; ++index)
      data.Push(Singleton<StoreSys>.Inst.DeleteMailList[index]);
    MonoSingleton<GProtocol>.Inst.SendMsg((byte) 5, (byte) 12, data, true);
  }

  public void UpdateUI()
  {
    UI_Previous ui = (UI_Previous) MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
    if ((Object) ui != (Object) null)
      ui.UpdateMessage(Singleton<GString>.Inst[60137U] + string.Format(Singleton<GString>.Inst[60049U], (object) Singleton<GRole>.Inst.MailList.Count, (object) (byte) 100));
    this.ItemController.UpdateTo(0, 0);
  }

  public void UpdateNowView()
  {
    this.ItemController.Refresh();
  }

  public void OpenMailInfo()
  {
    // The info window reports Yes or No to CheckResult and reads the mail from the second
    // parameter.
    MonoSingleton<UIMgr>.Inst.OpenUI<UI_MailInfo>(new object[2]
    {
      (object) new CheckBoxCallback(this.CheckResult),
      (object) this.mCurrentMailInfo
    });
  }

  private class MailItem
  {
    public UIEventTrigger EventTrigger;
    public UIButton Button_Del;
    public UILabel Label_MailTitle;
    public UILabel Label_MailContent;
    public UILabel Label_MailTime;
    public UILabel Label_MailState;
    public UISprite Sprite_MailKind;
  }
}
