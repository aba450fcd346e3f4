/*
 * Plays the reveal sequence for newly drawn warriors, read from StoreSys.WarriorIndexList as
 * indexes into the role's Warriors list. OnOpenUI picks the single or multi layout and requests
 * each warrior model from WarriorMgr; the models arrive later in UpdateWarrior. OnOpenUI also sets
 * the state to Start, and WaitClose then shows the eggs and moves the state to Open. Once the open
 * tween ends, Update runs a timed state machine through Open, PlayWarriorEffect, an optional
 * PlayRareEffect and WatchInfo, opening UI_WarriorInfo where a warrior calls for it. The state,
 * mIndex and mNextTime persist across closing and reopening. Only a close with the state at End
 * clears the draw list and destroys the spawned models.
 */
using System.Collections;
using UnityEngine;

public class UI_LotteryResult : UI_Base
{
  public TweenPosition PositionTweener;
  public GameObject More;
  public GameObject One;
  public GameObject Warrior;
  public GameObject WarriorEffect;
  public GameObject RareEffect;
  public UISprite Sprite_Itme;
  public UISprite Sprite_NameBG;
  public UILabel Label_WarriorName;
  /// <summary>
  /// Seconds spent in the current timed state. Each state waits until this exceeds 0.5, then resets
  /// it to 0, so at 60 frames per second a step advances on about the 31st frame.
  /// </summary>
  private float mNextTime;
  /// <summary>
  /// Slot of the multi-draw result being revealed. The reveal continues only while this is below 10
  /// and below the draw list length.
  /// </summary>
  private byte mIndex;
  /// <summary>
  /// True only between the end of the open tween and the end of the close tween; Update does
  /// nothing while it is false.
  /// </summary>
  private bool mIsShow;
  /// <summary>
  /// Starts at End so the first OnOpenUI begins a fresh draw.
  /// </summary>
  private UI_LotteryResult.EResultState mLotteryResultState = UI_LotteryResult.EResultState.End;
  /// <summary>
  /// The ten-entry arrays are filled in OnLoadComplete from children whose names end in 0 to 9, so
  /// the prefab must provide ten of each.
  /// </summary>
  private GameObject[] mEggAy = new GameObject[10];
  private UISprite[] mSpriteEggAy = new UISprite[10];
  private GameObject[] mWarriorAy = new GameObject[10];
  private UIEventTrigger[] mWarriorEventTriggerAy = new UIEventTrigger[10];
  private GameObject[] mWarriorEffectAy = new GameObject[10];
  /// <summary>
  /// Set by SetSpriteRare from the single warrior's star count. An empty value means the single
  /// reveal calls EffectEnd directly instead of waiting in PlayRareEffect.
  /// </summary>
  public string RareEffectName = string.Empty;

  public UI_LotteryResult.EResultState LotteryResultState
  {
    get
    {
      return this.mLotteryResultState;
    }
  }

  protected override void OnLoadComplete()
  {
    // Caches the egg sprites under More and hides them until WaitClose shows one per result.
    for (int index = 0; index < this.mEggAy.Length; ++index)
    {
      string str = "More/grandpa" + index.ToString();
      this.mEggAy[index] = this.gameObject.transform.FindChild(str).gameObject;
      this.mSpriteEggAy[index] = this.mEggAy[index].GetComponent<UISprite>();
      this.mEggAy[index].gameObject.SetActive(false);
    }
    // Caches each warrior slot, its click trigger and the effect anchor that shares its suffix.
    for (int index = 0; index < this.mEggAy.Length; ++index)
    {
      string str = "More/warrior" + index.ToString();
      this.mWarriorAy[index] = this.gameObject.transform.FindChild(str).gameObject;
      this.mEggAy[index].gameObject.SetActive(false);
      this.mWarriorEventTriggerAy[index] = this.mWarriorAy[index].GetComponent<UIEventTrigger>();
      str = "More/warriorEffect" + index.ToString();
      this.mWarriorEffectAy[index] = this.gameObject.transform.FindChild(str).gameObject;
    }
    this.PositionTweener.duration = 0.3f;
  }

  protected override void OnOpenUI(object[] paramList)
  {
    // An empty draw list leaves nothing to reveal, so the draw window opens instead.
    if (Singleton<StoreSys>.Inst.WarriorIndexList.Count == 0)
    {
      MonoSingleton<UIMgr>.Inst.OpenUI<UI_Draw>(new object[0]);
    }
    else
    {
      // Exactly one result uses the One layout; any other count uses More.
      this.One.SetActive(Singleton<StoreSys>.Inst.WarriorIndexList.Count == 1);
      this.More.SetActive(!(Singleton<StoreSys>.Inst.WarriorIndexList.Count == 1));
      // Only a finished sequence restarts here. Reopening in any other state resumes the sequence
      // where it stopped.
      if (this.mLotteryResultState == UI_LotteryResult.EResultState.End)
      {
        // Model requests may complete later. The index passed with each request tells
        // UpdateWarrior which slot the model belongs in. Entries that fail the role or data checks
        // get no model.
        for (int index = 0; index < Singleton<StoreSys>.Inst.WarriorIndexList.Count && index < this.mWarriorAy.Length; ++index)
        {
          if (GFunction.Check_Role_WarriorIndex(Singleton<StoreSys>.Inst.WarriorIndexList[index]))
          {
            if (GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[(int) Singleton<StoreSys>.Inst.WarriorIndexList[index]].WarriorID))
              Singleton<WarriorMgr>.Inst.GetWarrior(GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[(int) Singleton<StoreSys>.Inst.WarriorIndexList[index]].WarriorID].LookID, new WarriorMgr.EndCallback(this.UpdateWarrior), index);
          }
        }
        this.SetSpriteRare();
        this.SetWarriorEventTrigger();
        // Reset so the multi reveal starts at the first slot.
        this.mIndex = (byte) 0;
        this.mLotteryResultState = UI_LotteryResult.EResultState.Start;
      }
      else if (this.mLotteryResultState == UI_LotteryResult.EResultState.WatchInfo)
      {
        // Coming back from the info window resumes at Open. In the multi reveal, mIndex has
        // already moved past the warrior that was shown.
        this.mLotteryResultState = UI_LotteryResult.EResultState.Open;
      }
      MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.WarriorBag, (Sprite) null);
      base.OnOpenUI(paramList);
      this.PositionTweener.PlayForward();
      // WaitClose acts only if the state is still Start after its delay, so a resumed sequence is
      // not reset.
      CoroutineManager.StartCoroutineEx(this.WaitClose());
    }
  }

  private IEnumerator WaitClose()
  {
    yield return (object) new WaitForSeconds(0.15f);
    if (this.mLotteryResultState == UI_LotteryResult.EResultState.Start)
    {
      // Shows one egg per result, capped at ten. It hides every warrior slot and the single
      // warrior so that no model is visible before its reveal.
      for (int index = 0; index < Singleton<StoreSys>.Inst.WarriorIndexList.Count && index < this.mEggAy.Length; ++index)
        this.mEggAy[index].gameObject.SetActive(true);
      for (int index = 0; index < this.mWarriorAy.Length; ++index)
        this.mWarriorAy[index].gameObject.SetActive(false);
      this.Sprite_Itme.gameObject.SetActive(true);
      this.Warrior.SetActive(false);
      this.mLotteryResultState = UI_LotteryResult.EResultState.Open;
    }
  }

  private void SetSpriteRare()
  {
    // Depends on One.activeSelf, so OnOpenUI must set the layout before calling this.
    if (this.One.activeSelf)
    {
      // With a single result, nothing changes if the entry fails the role index check or has no
      // warrior data.
      if (Singleton<StoreSys>.Inst.WarriorIndexList.Count == 0 || !GFunction.Check_Role_WarriorIndex(Singleton<StoreSys>.Inst.WarriorIndexList[0]) || !GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[(int) Singleton<StoreSys>.Inst.WarriorIndexList[0]].WarriorID))
        return;
      TWarriorData twarriorData = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[(int) Singleton<StoreSys>.Inst.WarriorIndexList[0]].WarriorID];
      this.Sprite_Itme.spriteName = GFunction.Get_AwardWarrior_Sprite(twarriorData.Star);
      this.Label_WarriorName.text = Singleton<GString>.Inst[(uint) twarriorData.Name];
      // Stars 3, 4 and 5 each get their own rare effect; any other star count gets none.
      switch (twarriorData.Star)
      {
        case 3:
          this.RareEffectName = "Effect_00052";
          break;
        case 4:
          this.RareEffectName = "Effect_00053";
          break;
        case 5:
          this.RareEffectName = "Effect_00054";
          break;
        default:
          this.RareEffectName = string.Empty;
          break;
      }
      // The name backdrop and label stay hidden until the PlayWarriorEffect step finishes.
      this.Sprite_NameBG.gameObject.SetActive(false);
      this.Label_WarriorName.gameObject.SetActive(false);
    }
    else
    {
      // Multi layout: each egg sprite follows its warrior's star count, and entries that fail the
      // checks keep their previous sprite.
      for (int index = 0; index < Singleton<StoreSys>.Inst.WarriorIndexList.Count && index < this.mSpriteEggAy.Length; ++index)
      {
        if (GFunction.Check_Role_WarriorIndex(Singleton<StoreSys>.Inst.WarriorIndexList[index]) && GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[(int) Singleton<StoreSys>.Inst.WarriorIndexList[index]].WarriorID))
        {
          TWarriorData twarriorData = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[(int) Singleton<StoreSys>.Inst.WarriorIndexList[index]].WarriorID];
          this.mSpriteEggAy[index].spriteName = GFunction.Get_AwardWarrior_Sprite(twarriorData.Star);
        }
      }
    }
  }

  private void SetWarriorEventTrigger()
  {
    // Each slot's trigger stores its role warrior index so WarriorHead_Click can open that
    // warrior's info. Invalid entries keep whatever value they held before.
    for (int index = 0; index < Singleton<StoreSys>.Inst.WarriorIndexList.Count && index < this.mWarriorEventTriggerAy.Length; ++index)
    {
      if (GFunction.Check_Role_WarriorIndex(Singleton<StoreSys>.Inst.WarriorIndexList[index]))
        this.mWarriorEventTriggerAy[index].TriggerInfo = (object) Singleton<StoreSys>.Inst.WarriorIndexList[index];
    }
  }

  protected override bool OnCloseUI(object[] paramList)
  {
    this.PositionTweener.PlayReverse();
    return true;
  }

  protected override void OnOpenTweenFinish()
  {
    this.mIsShow = true;
  }

  protected override void OnCloseTweenFinish()
  {
    this.mIsShow = false;
    EffectController.BreakEffect(string.Empty);
    // Cleanup happens only after a finished sequence. Closing in order to show the info window
    // keeps the list and the models so the sequence can resume.
    if (this.mLotteryResultState != UI_LotteryResult.EResultState.End)
      return;
    // With the list cleared, the next OnOpenUI in the End state opens the draw window.
    Singleton<StoreSys>.Inst.WarriorIndexList.Clear();
    for (int index = 0; index < this.mWarriorAy.Length; ++index)
    {
      // Object.Destroy removes objects at the end of the frame, so childCount stays fixed while
      // the loop indexes through the children.
      for (int childIndex = 0; childIndex < this.mWarriorAy[index].transform.childCount; ++childIndex)
        Object.Destroy((Object) this.mWarriorAy[index].transform.GetChild(childIndex).gameObject);
    }
    for (int index = 0; index < this.mWarriorEffectAy.Length; ++index)
    {
      for (int childIndex = 0; childIndex < this.mWarriorEffectAy[index].transform.childCount; ++childIndex)
        Object.Destroy((Object) this.mWarriorEffectAy[index].transform.GetChild(childIndex).gameObject);
    }
    for (int childIndex = 0; childIndex < this.Warrior.transform.childCount; ++childIndex)
      Object.Destroy((Object) this.Warrior.transform.GetChild(childIndex).gameObject);
    Singleton<WarriorMgr>.Inst.CheckUnload(false);
  }

  private void UpdateWarrior(GameObject warrior, int index)
  {
    // The callback can arrive after the list has changed, so the index is checked again against
    // the current list.
    if ((Object) warrior == (Object) null || index < 0 || index >= Singleton<StoreSys>.Inst.WarriorIndexList.Count)
      return;
    ushort key1 = Singleton<StoreSys>.Inst.WarriorIndexList[index];
    ushort warriorId = Singleton<GRole>.Inst.RoleData.Warriors[(int) key1].WarriorID;
    if (!GData.WarriorData.ContainsKey(warriorId))
      return;
    // Spawns a copy of the model handed over by WarriorMgr instead of reparenting that object.
    Transform transform = ((GameObject) Object.Instantiate((Object) warrior)).transform;
    // A single result goes under Warrior; otherwise the model goes under the slot that matches the
    // request index.
    transform.parent = this.One.activeSelf ? this.Warrior.transform : this.mWarriorAy[index].transform;
    transform.localPosition = Vector3.zero;
    // One result is shown at 1.6 times scale, several at 1.2.
    if (Singleton<StoreSys>.Inst.WarriorIndexList.Count == 1)
      transform.localScale = Vector3.one * 1.6f;
    else
      transform.localScale = Vector3.one * 1.2f;
    RoleController component = transform.GetComponent<RoleController>();
    component.StageWalk = false;
    component.Evolution = GData.WarriorData[warriorId].Evolution;
  }

  private void Update()
  {
    if (!this.mIsShow)
      return;
    if (this.One.activeSelf)
      this.OpenOneEgg();
    else
      this.OpenMoreEgg();
  }

  private void OpenOneEgg()
  {
    switch (this.mLotteryResultState)
    {
      case UI_LotteryResult.EResultState.Open:
        // Single reveal: after 0.5 s, hides the item sprite and plays the reveal effect at
        // WarriorEffect.
        this.mNextTime += Time.deltaTime;
        if ((double) this.mNextTime <= 0.5)
          break;
        this.mNextTime = 0.0f;
        this.Sprite_Itme.gameObject.SetActive(false);
        this.mLotteryResultState = UI_LotteryResult.EResultState.PlayWarriorEffect;
        EffectController.PlayOnce("Effect_00010", 10, this.WarriorEffect.transform, Vector3.zero, 1f, (EffectEndCallback) null);
        break;
      case UI_LotteryResult.EResultState.PlayWarriorEffect:
        this.mNextTime += Time.deltaTime;
        if ((double) this.mNextTime <= 0.5)
          break;
        this.mNextTime = 0.0f;
        // After another 0.5 s, shows the warrior and its name. With a rare effect, the state waits
        // in PlayRareEffect until EffectEnd runs as the effect's callback; otherwise EffectEnd is
        // called at once.
        this.Warrior.SetActive(true);
        this.Sprite_NameBG.gameObject.SetActive(true);
        this.Label_WarriorName.gameObject.SetActive(true);
        if (this.RareEffectName != string.Empty)
        {
          this.mLotteryResultState = UI_LotteryResult.EResultState.PlayRareEffect;
          EffectEndCallback callback = new EffectEndCallback(this.EffectEnd);
          EffectController.PlayOnce(this.RareEffectName, 10, this.RareEffect.transform, Vector3.zero, 1f, callback);
          break;
        }
        this.EffectEnd();
        break;
      case UI_LotteryResult.EResultState.WatchInfo:
        this.mNextTime += Time.deltaTime;
        if ((double) this.mNextTime <= 0.5)
          break;
        this.mNextTime = 0.0f;
        // The state becomes End before the info window opens, so the reveal does not repeat and
        // the next close does the cleanup.
        this.mLotteryResultState = UI_LotteryResult.EResultState.End;
        this.OpendGetWarriorInfo(Singleton<StoreSys>.Inst.WarriorIndexList[0]);
        break;
    }
  }

  private void EffectEnd()
  {
    // Runs when the rare effect ends, or directly when there is no rare effect.
    this.mLotteryResultState = UI_LotteryResult.EResultState.WatchInfo;
  }

  private void OpenMoreEgg()
  {
    switch (this.mLotteryResultState)
    {
      case UI_LotteryResult.EResultState.Open:
        this.mNextTime += Time.deltaTime;
        if ((double) this.mNextTime <= 0.5)
          break;
        this.mNextTime = 0.0f;
        // Once mIndex passes the last result or the tenth slot, the multi reveal ends. For
        // example, with 3 results, mIndex reaching 3 sets End.
        if ((int) this.mIndex < 0 || (int) this.mIndex >= 10 || (int) this.mIndex >= Singleton<StoreSys>.Inst.WarriorIndexList.Count)
        {
          this.mLotteryResultState = UI_LotteryResult.EResultState.End;
          break;
        }
        this.mEggAy[(int) this.mIndex].gameObject.SetActive(false);
        this.mLotteryResultState = UI_LotteryResult.EResultState.PlayWarriorEffect;
        EffectController.PlayOnce("Effect_00010", 10, this.mWarriorEffectAy[(int) this.mIndex].transform, Vector3.zero, 1f, (EffectEndCallback) null);
        break;
      case UI_LotteryResult.EResultState.PlayWarriorEffect:
        this.mNextTime += Time.deltaTime;
        if ((double) this.mNextTime <= 0.5)
          break;
        this.mNextTime = 0.0f;
        if ((int) this.mIndex < 0 || (int) this.mIndex >= 10 || (int) this.mIndex >= Singleton<StoreSys>.Inst.WarriorIndexList.Count)
          break;
        // Shows the revealed warrior. If Check_ByteFlag reports flag 3 set in its StateFlag, the
        // state moves to WatchInfo to open its info; otherwise the next slot comes up through
        // Open.
        this.mWarriorAy[(int) this.mIndex].gameObject.SetActive(true);
        if (GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[(int) Singleton<StoreSys>.Inst.WarriorIndexList[(int) this.mIndex]].StateFlag, 3))
        {
          this.mLotteryResultState = UI_LotteryResult.EResultState.WatchInfo;
          break;
        }
        ++this.mIndex;
        this.mLotteryResultState = UI_LotteryResult.EResultState.Open;
        break;
      case UI_LotteryResult.EResultState.WatchInfo:
        this.mNextTime += Time.deltaTime;
        if ((double) this.mNextTime <= 0.5)
          break;
        this.mNextTime = 0.0f;
        if ((int) this.mIndex < 0 || (int) this.mIndex >= 10 || (int) this.mIndex >= Singleton<StoreSys>.Inst.WarriorIndexList.Count)
          break;
        // Opens info for the current slot and advances mIndex while staying in WatchInfo; OnOpenUI
        // later turns WatchInfo back into Open.
        this.OpendGetWarriorInfo(Singleton<StoreSys>.Inst.WarriorIndexList[(int) this.mIndex]);
        ++this.mIndex;
        break;
    }
  }

  private void OpendGetWarriorInfo(ushort warriorIndex)
  {
    // An entry that fails the checks skips the info window and returns to Open so the reveal goes
    // on.
    if (!GFunction.Check_Role_WarriorIndex(warriorIndex))
    {
      this.mLotteryResultState = UI_LotteryResult.EResultState.Open;
    }
    else
    {
      if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[(int) warriorIndex].WarriorID))
        this.mLotteryResultState = UI_LotteryResult.EResultState.Open;
      else
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(new object[3]
        {
          (object) GFunction.Get_Warrior_FightData(Singleton<GRole>.Inst.RoleData.Warriors[(int) warriorIndex].WarriorID, Singleton<GRole>.Inst.RoleData.Warriors[(int) warriorIndex].LV, Singleton<GRole>.Inst.RoleData.Warriors[(int) warriorIndex].LimitLV),
          (object) (short) warriorIndex,
          (object) true
        });
    }
  }

  public void WarriorHead_Click()
  {
    // Ignores clicks while mIndex is still inside the results, that is while the multi reveal is
    // running, and ignores slots that have no stored index.
    if ((int) this.mIndex >= 0 && (int) this.mIndex < 10 && (int) this.mIndex < Singleton<StoreSys>.Inst.WarriorIndexList.Count || ((UIEventTrigger) UIEventTrigger.current).TriggerInfo == null)
      return;
    this.mLotteryResultState = UI_LotteryResult.EResultState.WatchInfo;
    this.OpendGetWarriorInfo((ushort) ((UIEventTrigger) UIEventTrigger.current).TriggerInfo);
  }

  public enum EResultState
  {
    Start,
    Open,
    PlayWarriorEffect,
    PlayRareEffect,
    WatchInfo,
    End,
  }
}
