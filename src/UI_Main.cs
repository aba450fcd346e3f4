/*
 * Drives the main hub screen: it shows the role's stats and per-feature badge counts, routes the
 * hub buttons to other screens, and loops a scrolling marquee. Opening picks a background,
 * refreshes every label and badge, then slides the top and bottom panels in. When that slide
 * finishes, the marquee starts and any queued screen opens. Closing stops the marquee and slides
 * the panels out, and a queued screen opens only after that tween ends. Each frame refreshes the
 * energy countdown, turns a held press on the top bar into an EXP hint, and recounts the
 * expedition badge while an expedition is active.
 */
using Holoville.HOTween;
using UnityEngine;

public class UI_Main : UI_Base {
	Holoville.HOTween.Tweener mMarqueeTweener;
	public UIWidget Widget_Marquee;
	public UILabel Label_Marquee;
	/// <summary>
	/// String-table ids shown in turn by the marquee, wrapping back to the first after the last.
	/// </summary>
	uint[] mMarqueeString = new uint[]{100002, 100003, 100004, 100005, 100006, 60480, 60481, 60482, 60483, 60484};
	/// <summary>
	/// Starts at -1 so the first Marquee_InStart advances to index 0.
	/// </summary>
	int mMarqueeIndex = -1;

	public UILabel Label_Name;
	public UILabel Label_LV;
	public UIProgressBar ProgressBar_EXP;
	public UILabel Label_EN;
	public UIProgressBar ProgressBar_EN;
	public UILabel Label_EN_RestoreTime;
	public UILabel Label_Cash;
	public UILabel Label_Money;
	public UILabel Label_PvP;

	public UIWarriorHead WarriorHead;

	public UISprite Sprite_Button_Warrior;
	public UISprite Sprite_Button_Draw;

	public TweenPosition TopPositionTweener;
	public TweenPosition ButtomPositionTweener;
	public TweenAlpha AlphaTweener_Normal;
	public TweenAlpha AlphaTweener_WarriorBag;
	public TweenAlpha AlphaTweener_WarriorInfo;
	public TweenAlpha AlphaTweener_LoginAward;

	public UILabel Label_FriendHint;
	public UILabel Label_DrawHint;
	public UILabel Label_Label_TargetRewardHint;
	public UILabel Label_Store_Hint;
	public UILabel Label_WarriorExpeditionHint;

	/// <summary>
	/// Set by Top_OnPress and cleared on release or once the hint has been shown, so a single hold
	/// opens the hint at most once.
	/// </summary>
	bool mPressed = false;
	System.DateTime mPressTime = new System.DateTime();

	/// <summary>
	/// Name of a screen to open after this one finishes opening or closing; empty means none.
	/// </summary>
	string mNextUI = string.Empty;

	protected override void OnLoadComplete() {
		TopPositionTweener.ResetToBeginning();
		TopPositionTweener.enabled = false;
		ButtomPositionTweener.ResetToBeginning();
		ButtomPositionTweener.enabled = false;
	}

	/// <summary>
	/// paramList[0] is an optional EBackground (default Normal) and paramList[1] an optional screen
	/// name to open once the open tween completes.
	/// </summary>
	protected override void OnOpenUI(params object[] paramList) {
		MonoSingleton<BGMgr>.Inst.ShowBG(paramList.Length >= 1 ? (EBackground)paramList[0] : EBackground.Normal);
		mNextUI = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
		UpdateInfo();
		UpdateWarriorHead();
		UpdateFriendHint();
		UpdateDrawHint();
		UpdateTargetReward();
		UpdateStoreHint();
		UpdateWarriorExpedition();
		base.OnOpenUI(paramList);
		StartTween();
	}

	protected override void OnOpenTweenFinish() {
		Marquee_InStart();
		// When the store's warrior index list is empty and GuideAfterLogin returns true, the
		// queued screen is skipped.
		if ((Singleton<StoreSys>.Inst.WarriorIndexList.Count == 0) && Singleton<GRole>.Inst.GuideAfterLogin()) return;
		if (mNextUI != string.Empty) MonoSingleton<UIMgr>.Inst.OpenUI(mNextUI);
	}

	/// <summary>
	/// paramList[0] here is the screen to open after the close tween. It replaces any value left
	/// over from opening.
	/// </summary>
	protected override bool OnCloseUI(params object[] paramList) {
		mNextUI = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
		Marquee_Reset();
		UI_Previous uiPrevious = MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>() as UI_Previous;
		if (uiPrevious != null) {
			uiPrevious.Clear();
			uiPrevious.SetVisible(false, true);
		}
		TopPositionTweener.PlayReverse();
		ButtomPositionTweener.PlayReverse();
		return true;
	}

	protected override void OnCloseTweenFinish() {
		Singleton<TextureManager>.Inst.Drop(typeof(UI_Main).ToString());
		// A CardId of 0 also opens UI_Welcome, before any queued screen.
		if (Singleton<GRole>.Inst.RoleData.CardId == 0) MonoSingleton<UIMgr>.Inst.OpenUI<UI_Welcome>();
		if (mNextUI != string.Empty) MonoSingleton<UIMgr>.Inst.OpenUI(mNextUI);
	}

	/// <summary>
	/// Energy countdown is shown only while energy is below the level's maximum and the next
	/// restore is still in the future; otherwise it reads "0:00".
	/// </summary>
	void Update() {
		if (Singleton<GRole>.Inst.RoleData.Energy < GFunction.Get_Role_MaxEN(Singleton<GRole>.Inst.RoleData.Level) &&
				Singleton<GRole>.Inst.Energy_NextRestoreTime > Singleton<TimeSys>.Inst.Now) {
			System.TimeSpan timeSpan = Singleton<GRole>.Inst.Energy_NextRestoreTime - Singleton<TimeSys>.Inst.Now;
			// Example: 125 seconds left gives "2:05", with seconds padded to two digits.
			Label_EN_RestoreTime.text = string.Format("{0}:{1}", timeSpan.Minutes, timeSpan.Seconds.ToString("00"));
		} else {
			Label_EN_RestoreTime.text = string.Format("{0}:{1}", 0, 0.ToString("00"));
		}
		if (mPressed) {
			// After 0.6 seconds of holding, a hint at (-230, 370) shows the EXP earned within the
			// current level and the EXP still needed for the next one.
			if ((System.DateTime.Now - mPressTime).TotalSeconds >= 0.6f) {
				MonoSingleton<UIMgr>.Inst.OpenUI<UI_Hint>(Singleton<GString>.Inst[60320] + (Singleton<GRole>.Inst.RoleData.Exp - GFunction.Get_Role_Exp(Singleton<GRole>.Inst.RoleData.Level)) + "\n" +
					Singleton<GString>.Inst[60321] + (GFunction.Get_Role_NextExp(Singleton<GRole>.Inst.RoleData.Level) - Singleton<GRole>.Inst.RoleData.Exp),
					new Vector3(-230, 370));
				mPressed = false;
			}
		}
		// Recounted every frame only while ExpeditionKind is non-zero.
		if (Singleton<GRole>.Inst.RoleData.ExpeditionKind != 0) UpdateWarriorExpedition();
	}

	public void StartTween() {
		TopPositionTweener.PlayForward();
		ButtomPositionTweener.PlayForward();
	}

	public void UpdateInfo() {
		Label_Name.text = Singleton<GRole>.Inst.RoleData.Name;
		// EXP progress is measured from the current level's threshold. Example: Exp 150, level
		// threshold 100, next threshold 300 gives 50 / 200 = 0.25.
		float exp = Mathf.Max(Singleton<GRole>.Inst.RoleData.Exp - GFunction.Get_Role_Exp(Singleton<GRole>.Inst.RoleData.Level), 0);
		// The span is floored at 1 so the division below never divides by zero.
		uint NextExp = System.Math.Max(GFunction.Get_Role_NextExp(Singleton<GRole>.Inst.RoleData.Level) - GFunction.Get_Role_Exp(Singleton<GRole>.Inst.RoleData.Level), 1u);
		ProgressBar_EXP.value = exp / NextExp;
		Label_LV.text = Singleton<GRole>.Inst.RoleData.Level.ToString();
		float en = Singleton<GRole>.Inst.RoleData.Energy;
		// Maximum energy is floored at 1 for the same reason.
		ProgressBar_EN.value = en / Mathf.Max((int)GFunction.Get_Role_MaxEN(Singleton<GRole>.Inst.RoleData.Level), 1);
		ProgressBar_EN.ForceUpdate();
		Label_EN.text = Singleton<GRole>.Inst.RoleData.Energy + "/" + GFunction.Get_Role_MaxEN(Singleton<GRole>.Inst.RoleData.Level);
		Label_Cash.text = Singleton<GRole>.Inst.RoleData.Cash.ToString();
		// "#,#" with invariant culture turns 1234567 into "1,234,567"; zero and below use plain
		// ToString because "#,#" formats 0 as an empty string.
		Label_Money.text = Singleton<GRole>.Inst.RoleData.Money > 0 ? Singleton<GRole>.Inst.RoleData.Money.ToString("#,#", System.Globalization.CultureInfo.InvariantCulture)
																																: Singleton<GRole>.Inst.RoleData.Money.ToString();
		Label_PvP.text = Singleton<GRole>.Inst.RoleData.PvP_Ticket.ToString();
	}
	/// <summary>
	/// Shows the warrior in slot 0 of the deploy in use. Both the deploy index and that slot's
	/// warrior index are validated before they are used to index the arrays.
	/// </summary>
	public void UpdateWarriorHead() {
		if (!GFunction.Check_Role_DeployIndex(Singleton<GRole>.Inst.RoleData.Deploy_UseIndex)) return;
		if (!GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.RoleData.Deploy_UseIndex].WarriorIndex[0])) return;
		WarriorHead.Refresh(Singleton<GRole>.Inst.RoleData.Warriors[Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.RoleData.Deploy_UseIndex].WarriorIndex[0]].WarriorID,
												Singleton<GRole>.Inst.RoleData.Warriors[Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.RoleData.Deploy_UseIndex].WarriorIndex[0]].LV,
												Singleton<GRole>.Inst.RoleData.Warriors[Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.RoleData.Deploy_UseIndex].WarriorIndex[0]].LimitLV, typeof(UI_Main).ToString());
	}

	public void UpdateFriendHint() {
		// Badge total is pending friend checks plus received gifts plus unread letters. Above 99
		// it shows "99+", and at 0 it is hidden.
		int FriendHintNum = Singleton<GRole>.Inst.CheckFriendList.Count + Singleton<GRole>.Inst.GiveMeGiftList.Count + Singleton<StoreSys>.Inst.GetUnreadLetterNum();
		Label_FriendHint.gameObject.SetActive(FriendHintNum > 0);
		if (FriendHintNum > 99) Label_FriendHint.text = "99+";
		else Label_FriendHint.text = FriendHintNum.ToString();
	}

	public void UpdateDrawHint() {
		// Integer division counts how many friend-point draws are affordable. Example: 250 coins
		// at 100 each gives 2, to which the soul-exchange count is added.
		int DrawHint = Singleton<GRole>.Inst.RoleData.Friend_Coin / Singleton<StoreSys>.Inst.GetMoneyData(EMoney.FriendPointBuyWarrior) +
										Singleton<StoreSys>.Inst.GetSoulExchangeNum();
		Label_DrawHint.gameObject.SetActive(DrawHint > 0);
		if (DrawHint > 99) Label_DrawHint.text = "99+";
		else Label_DrawHint.text = DrawHint.ToString();
	}

	public void UpdateTargetReward() {
		UI_TargetReward uiTargetReward = MonoSingleton<UIMgr>.Inst.GetUI<UI_TargetReward>() as UI_TargetReward;
		int TargetRewardHint = uiTargetReward.CheckReceive();
		Label_Label_TargetRewardHint.gameObject.SetActive(TargetRewardHint > 0);
		if (TargetRewardHint > 99) Label_Label_TargetRewardHint.text = "99+";
		else Label_Label_TargetRewardHint.text = TargetRewardHint.ToString();
	}

	public void UpdateWarriorExpedition() {
		UI_WarriorExpedition uiWarriorExpedition = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorExpedition>() as UI_WarriorExpedition;
		int Num = uiWarriorExpedition.CheckCanHarvest();
		Label_WarriorExpeditionHint.gameObject.SetActive(Num > 0);
		if (Num > 99) Label_WarriorExpeditionHint.text = "99+";
		else Label_WarriorExpeditionHint.text = Num.ToString();
	}

  public void UpdateStoreHint() {
    UI_StorePreferential uiStorePreferential = MonoSingleton<UIMgr>.Inst.GetUI<UI_StorePreferential>() as UI_StorePreferential;
    int StoreHint = uiStorePreferential.CheckReceive();
    Label_Store_Hint.gameObject.SetActive(StoreHint > 0);
    if (StoreHint > 99) Label_Store_Hint.text = "99+";
    else Label_Store_Hint.text = StoreHint.ToString();
  }
  /// <summary>
  /// Each hub button plays the same sound. It then does nothing while ShowLocked is true or the
  /// target screen, or for Drama a conflicting PvP screen, is already visible.
  /// </summary>
  public void Button_Drama_OnClick() {
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (ShowLocked()) return;
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_DramaGroup>() || MonoSingleton<UIMgr>.Inst.Visible<UI_PvP>() ||
				MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_ChooseNation>()) return;

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>();
	}

	public void Button_Warrior_OnClick() {
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// The guide step advances before the lock check, so it fires even when the click opens
		// nothing.
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorStart);
		if (ShowLocked()) return;
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Warrior>()) return;

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Warrior>();
	}

	public void Button_Draw_OnClick() {
		Singleton<AudioMgr>.Inst.PlaySound(19);
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.DrawStart);
		if (ShowLocked()) return;
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Draw>()) return;

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Draw>();
	}

	public void Button_Store_OnClick() {
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (ShowLocked()) return;
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Store>()) return;

    MonoSingleton<UIMgr>.Inst.OpenUI<UI_Store>();
	}

  public void Button_Friend_OnClick() {
    Singleton<AudioMgr>.Inst.PlaySound(19);
    if (ShowLocked()) return;
    if (MonoSingleton<UIMgr>.Inst.Visible<UI_Social>()) return;

    MonoSingleton<UIMgr>.Inst.OpenUI<UI_Social>();
	}

  public void Button_Other_OnClick() {
    Singleton<AudioMgr>.Inst.PlaySound(19);
    if (ShowLocked()) return;
    if (MonoSingleton<UIMgr>.Inst.Visible<UI_Other>()) return;

    MonoSingleton<UIMgr>.Inst.OpenUI<UI_Other>();
  }

  /// <summary>
  /// Press and release are paired. A release before 0.6 seconds cancels the pending hint, and a
  /// release afterwards closes it.
  /// </summary>
  public void Top_OnPress() {
		if (ShowLocked()) return;
		mPressed = true;
		mPressTime = System.DateTime.Now;
	}

	public void Top_OnRelease() {
		mPressed = false;
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_Hint>();
	}

	/// <summary>
	/// Stops the current marquee tween and puts an empty label at x = half the widget width.
	/// Example: width 400 places it at 200.
	/// </summary>
	public void Marquee_Reset() {
		if (mMarqueeTweener != null) mMarqueeTweener.Kill();
		Label_Marquee.text = string.Empty;
		Label_Marquee.transform.localPosition = new Vector3(Widget_Marquee.width >> 1, 0, 0);
	}

	public void Marquee_InStart() {
		Marquee_Reset();
		// Example: at index 9 of 10 entries this wraps to 0.
		mMarqueeIndex = mMarqueeIndex + 1 < mMarqueeString.Length ? mMarqueeIndex + 1 : 0;
		Label_Marquee.text = Singleton<GString>.Inst[mMarqueeString[mMarqueeIndex]];
		// Scrolls left until x = half width minus label width. Example: widget 400 and label 300
		// gives 200 - 300 = -100.
		Vector3 TargetPosition = new Vector3((Widget_Marquee.width >> 1) - Label_Marquee.width, 0, 0);
		if (mMarqueeTweener != null) mMarqueeTweener.Kill();
    // Duration scales with text length at 0.15 seconds per character, so 20 characters take 3
    // seconds. On completion the out phase starts.
    mMarqueeTweener = HOTween.To(Label_Marquee.transform, Label_Marquee.text.Length * 0.15f,
			new TweenParms().Prop("localPosition", TargetPosition).Ease(EaseType.Linear).OnComplete(Marquee_InFinished));
	}

	public void Marquee_InFinished() {
    CoroutineManager.StartCoroutineEx(Marquee_OutStart());
	}

	/// <summary>
	/// Holds the text for 2 seconds, then scrolls it out over 1 second to -(half width) - label
	/// width. Completion restarts the cycle with the next string.
	/// </summary>
	public System.Collections.IEnumerator Marquee_OutStart() {
		yield return new WaitForSeconds(2);
		Vector3 TargetPosition = new Vector3(-(Widget_Marquee.width >> 1) - Label_Marquee.width, 0, 0);
		if (mMarqueeTweener != null) mMarqueeTweener.Kill();
    mMarqueeTweener = HOTween.To(Label_Marquee.transform, 1,
			new TweenParms().Prop("localPosition", TargetPosition).Ease(EaseType.Linear).OnComplete(Marquee_OutFinished));
	}

	public void Marquee_OutFinished() {
		Marquee_InStart();
	}

	/// <summary>
	/// Returns true while a stage-end screen is visible, a visible lottery result has not reached
	/// End, a visible warrior info panel is locked, or the expedition screen is visible. Hub
	/// buttons and the top-bar press are ignored in those cases.
	/// </summary>
	public bool ShowLocked() {
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_StageEnd>()) return true;

		UI_LotteryResult uiLotteryResult = MonoSingleton<UIMgr>.Inst.GetUI<UI_LotteryResult>() as UI_LotteryResult;
		if (uiLotteryResult != null && uiLotteryResult.Visible && uiLotteryResult.LotteryResultState != UI_LotteryResult.EResultState.End) return true;

		UI_WarriorInfo uiWarriorInfo = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorInfo>() as UI_WarriorInfo;
		if (uiWarriorInfo != null && uiWarriorInfo.Visible && uiWarriorInfo.Locked) return true;

		UI_WarriorExpedition uiWarriorExpedition = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorExpedition>() as UI_WarriorExpedition;
		if (uiWarriorExpedition != null && uiWarriorExpedition.Visible) return true;

		return false;
	}
}
