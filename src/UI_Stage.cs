/*
 * Runs the stage board screen: five counter labels, three rollable dice, a drama dialogue strip, a
 * five-slot award preview, the boss alert, floating numbers and a six-choice remote dice. Update
 * polls StageMgr counters every frame. When a die's roll animation stops, Update shows that die's
 * final face and clears its mDrawing flag. UpdateDice writes new values into Stage.Dice and starts
 * the roll visuals, and dice clicks are refused while Drawing is true or the role is walking. A
 * clicked die becomes Stage.MoveStep and is rerolled, while a confirmed remote dice choice is sent
 * as a message and RemoteDiceMove sets MoveStep from a byte.
 */
using System.Collections;
using UnityEngine;

public class UI_Stage : UI_Base
{
	public UILabel Label_StepCount;
	public UILabel Label_KillCount;
    public UILabel Label_FP;
    public UILabel Label_PvPCount;
    public UILabel Label_CashCount;

	public UnityEngine.GameObject Dice_StartPosition;
	public UISprite[] Sprite_Dice = new UISprite[3];
	public UISpriteAnimation SpriteAnimation_DiceStart;
	public UISpriteAnimation SpriteAnimation_Monster;
	public UISpriteAnimation[] SpriteAnimation_Dice = new UISpriteAnimation[3];
	public TweenPosition[] PositionTweener_Dice = new TweenPosition[3];
    public UIButton Sprite_Award;
    public UISprite[] Sprite_Awards = new UISprite[5];
    public UnityEngine.GameObject Award;

    public UnityEngine.GameObject BossWarning;

	public UnityEngine.GameObject DramaTalk;
	public UILabel Label_Talk;
	public UITexture Texture_Talk;
	/// <summary>
	/// Position in the current drama's talk list; -1 means no talk is shown, and DramaTalk_OnClick
	/// advances it by one.
	/// </summary>
	private int mTalkIndex = -1;

	/// <summary>
	/// One flag per die, set when UpdateDice starts that die's roll and cleared in Update after its
	/// sprite animation stops; Drawing is true while any flag stays set.
	/// </summary>
	private bool[] mDrawing = new bool[3];
	public bool Drawing
	{
		get
		{
			for(int i = 0; i < 3; i++)
			{
				if(mDrawing[i])
				{
					return(true);
				}
			}
			return(false);
		}
	}
    public UISprite Sprite_RemoteDiceTalk;
    public UISprite Sprite_RemoteDiceBG;
    public UISprite Sprite_ChooseRemoteDice;
    public UISprite[] Sprite_RemoteDice = new UISprite[6];
    /// <summary>
    /// Zero-based index of the highlighted remote die, or -1 when none is chosen;
    /// RemoteDiceCallback sends it plus one.
    /// </summary>
    private int mChooseRemoteDice = -1;

    public UIWidget Widget_Top;
    public UIWidget Widget_Bottom;
    public UIWidget Widget_Role;
    public UIWidget Widget_Turn;
    public UIWidget Widget_Block;
    public UnityEngine.GameObject Boss;
    public UITexture Texture_Boss;
    public UILabel Label_Boss;
    public TweenScale TweenScale_Boss;
    public TweenAlpha TweenAlpha_Boss;
    public TweenWidth TweenWidth_Boss;
    public UnityEngine.GameObject Number;

    /// <summary>
    /// Last values copied from StageMgr; Update compares against these so the labels are rewritten
    /// only on change.
    /// </summary>
    private ushort mStepCount = 0;
	private ushort mKillCount = 0;
    private int mFP = 0;
    private ushort mPvPCount = 0;
    private ushort mCashCount = 0;
    /// <summary>
    /// Warrior of the first boss grid found in OnOpenUI, 0 when none has known data; ShowBossAlert
    /// skips the banner unless WarriorData holds this ID.
    /// </summary>
    private ushort mBossWarriorID = 0;

	/// <summary>
	/// Each die's position tween is set to fly from the shared start point to where that die sits
	/// in the layout, then rewound, and the die is hidden until its first roll. Each remote die's
	/// trigger carries its array index so RemoteDice_OnClick can tell the six apart.
	/// </summary>
	protected override void OnLoadComplete()
	{
		base.OnLoadComplete();
		for(int i = 0; i < 3; i++)
		{
            PositionTweener_Dice[i].from = Dice_StartPosition.transform.localPosition;
            PositionTweener_Dice[i].to = Sprite_Dice[i].transform.localPosition;
			PositionTweener_Dice[i].ResetToBeginning();
			Sprite_Dice[i].gameObject.SetActive(false);
		}
        for (int i = 0; i < Sprite_RemoteDice.Length; i++)
        {
            Sprite_RemoteDice[i].GetComponent<UIEventTrigger>().TriggerInfo = i;
        }
        ResetBossAlert();
	}

	protected override void OnOpenUI(params object[] paramList)
	{
        // A true first parameter starts the drama talk at its first line; otherwise the strip
        // stays hidden.
        mTalkIndex = (paramList.Length >= 1 && (bool)paramList[0]) ? 0 : -1;
		UpdateDramaTalk();

        Label_Boss.text = string.Empty;
        mBossWarriorID = 0;
        // Takes the first Boss grid whose enemy entry and first warrior both exist; its big head
        // texture is registered under this class's name and released by the Drop in OnCloseUI.
        for (int i = 0; i < Singleton<StageMgr>.Inst.Stage.Grids.Count; i++)
        {
            if (Singleton<StageMgr>.Inst.Stage.Grids[i].GridKind != EGrid.Boss)
            {
                continue;
            }
            if (!GData.EnemyGridData.ContainsKey(Singleton<StageMgr>.Inst.Stage.Grids[i].GridValue))
            {
                continue;
            }
            if (!GData.WarriorData.ContainsKey(GData.EnemyGridData[Singleton<StageMgr>.Inst.Stage.Grids[i].GridValue].Warriors[0].ID))
            {
                continue;
            }
            mBossWarriorID = GData.EnemyGridData[Singleton<StageMgr>.Inst.Stage.Grids[i].GridValue].Warriors[0].ID;
            Singleton<TextureManager>.Inst.Pick(GFunction.Get_Warrior_BigHead(mBossWarriorID), typeof(UI_Stage).ToString(), Texture_Boss);
            break;
        }
        ResetBossAlert();

        // A true second parameter rolls all three dice afresh. Otherwise the stored faces are
        // packed as decimal digits, die i at place 10^i, so Dice {3,5,2} gives 3 + 50 + 200 = 253,
        // which UpdateDice unpacks back into the same faces.
        if (paramList.Length >= 2 ? (bool)paramList[1] : false)
		{
            UpdateDice(-1, 0);
		}
		else
        {
            int diceValue = 0;
            for (int i = 0; i < Singleton<StageMgr>.Inst.Stage.Dice.Length; i++)
            {
                diceValue += Singleton<StageMgr>.Inst.Stage.Dice[i] * Mathf.RoundToInt(Mathf.Pow(10, i));
            }
            UpdateDice(-1, diceValue);
		}
		UpdateCount();
        Award.SetActive(false);
        Sprite_Award.normalSprite = "Battlefield_BUT_Chest";
        UpdateAward();

        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageOpen);

        Number.SetActive(false);

        Sprite_RemoteDiceTalk.gameObject.SetActive(false);
        Sprite_RemoteDiceBG.gameObject.SetActive(false);
        Sprite_ChooseRemoteDice.gameObject.SetActive(false);

		base.OnOpenUI(paramList);
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_ChooseAward>();
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        Singleton<TextureManager>.Inst.Drop(typeof(UI_Stage).ToString());

		return(base.OnCloseUI(paramList));
	}

	private void Update()
	{
		if(mStepCount != Singleton<StageMgr>.Inst.StepCount)
		{
            mStepCount = Singleton<StageMgr>.Inst.StepCount;
            UpdateCount();
        }
		if(mKillCount != Singleton<StageMgr>.Inst.KillCount)
		{
            mKillCount = Singleton<StageMgr>.Inst.KillCount;
			UpdateCount();
        }
        if (mFP != Singleton<StageMgr>.Inst.FP)
        {
            mFP = Singleton<StageMgr>.Inst.FP;
            UpdateCount();
        }
        if (mPvPCount != Singleton<StageMgr>.Inst.PvPCount)
        {
            mPvPCount = Singleton<StageMgr>.Inst.PvPCount;
            UpdateCount();
        }
        if (mCashCount != Singleton<StageMgr>.Inst.CashCount)
        {
            mCashCount = Singleton<StageMgr>.Inst.CashCount;
            UpdateCount();
        }
		// A rolling die shows its stored face only once its sprite animation has finished playing.
		for(int i = 0; i < 3; i++)
		{
			if(mDrawing[i] && !SpriteAnimation_Dice[i].isPlaying)
			{
				Sprite_Dice[i].spriteName = GFunction.Get_Stage_Dice_Sprite(Singleton<StageMgr>.Inst.Stage.Dice[i]);
				mDrawing[i] = false;
			}
		}
	}

    /// <summary>
    /// Every slot is cleared first; a slot gets a sprite only when its grid index has an award
    /// entry of kind Warrior with known warrior data, and the sprite is chosen by that warrior's
    /// star count.
    /// </summary>
    public void UpdateAward()
    {
        for (int i = 0; i < 5; i++)
        {
            Sprite_Awards[i].spriteName = string.Empty;
            ushort gridIndex = Singleton<StageMgr>.Inst.ChooseAwardGridIndex[i];
            if (Singleton<GRole>.Inst.GameSetting.StageAwardTable.ContainsKey(gridIndex))
            {
                TStageGridAward aAward = Singleton<StageMgr>.Inst.GetAward_GetAwardData(gridIndex, true);
                if (aAward.Kind == EAward.Warrior)
                {
                    if (GData.WarriorData.ContainsKey((ushort)aAward.Value))
                    {
                        Sprite_Awards[i].spriteName = GFunction.Get_AwardWarrior_Sprite(GData.WarriorData[(ushort)aAward.Value].Star);
                    }
                }
            }
        }
    }

	/// <summary>
	/// The strip is hidden when no talk is active, when the drama or its talk list is missing, or
	/// when the drama's complete flag is already set in ForeverFlag.
	/// </summary>
	private void UpdateDramaTalk()
	{
		if(mTalkIndex < 0)
		{
			DramaTalk.SetActive(false);
			return;
		}
		if(!GData.DramaData.ContainsKey(Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID))
		{
			DramaTalk.SetActive(false);
			return;
		}
		if(!GData.DramaTalkInfoData.ContainsKey(Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID))
		{
			DramaTalk.SetActive(false);
			return;
		}
		if(GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.ForeverFlag, (int)GData.DramaData[Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID].CompleteFlag))
		{
			DramaTalk.SetActive(false);
			return;
		}

		// Running past the last line closes the strip; if forever flag 26 is not yet held, the
		// remote dice hint bubble shows for three seconds and a message is sent.
		if(mTalkIndex < 0 || mTalkIndex >= GData.DramaTalkInfoData[Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID].Count)
		{
			DramaTalk.SetActive(false);
            if (!Singleton<GRole>.Inst.ForeverFlag_Have(26))
            {
                CoroutineManager.StartCoroutineEx(RemoteDiceShowTalk());
                MonoSingleton<GProtocol>.Inst.SendMsg(1, 12, new PacketData(), false);
            }
			return;
		}

		// The portrait name pads LookID to five digits, so LookID 12 becomes "NPC_H_00012".
		Singleton<TextureManager>.Inst.Pick("NPC_H_" + GData.DramaTalkInfoData[Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID][mTalkIndex].LookID.ToString("00000"), typeof(UI_Stage).ToString(), Texture_Talk);
		Label_Talk.text = Singleton<GString>.Inst[GData.DramaTalkInfoData[Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID][mTalkIndex].StringID]; 
		DramaTalk.SetActive(true);
	}

	private void UpdateCount()
	{
		Label_StepCount.text = "x" + mStepCount;
		Label_KillCount.text = "x" + mKillCount;
        Label_FP.text = "x" + mFP;
        Label_PvPCount.text = "x" + mPvPCount;
        Label_CashCount.text = "x" + mCashCount;
	}

    /// <summary>
    /// An index of -1 changes all three dice, and any other index changes only that die. A nonzero
    /// value below 6 in magnitude is an offset clamped to 1..6, so a die at 5 with value 3 becomes
    /// 6. Any other value is read digit by digit, with die i taking (value / 10^i) % 10. A zero
    /// digit means a random face: 3 to 6 while the guide is unfinished, otherwise 1 to
    /// DiceMaxValue.
    /// </summary>
    public void UpdateDice(int index = -1, int value = 0)
    {
        int[] aDice = Singleton<StageMgr>.Inst.Stage.Dice;

        for (int i = 0; i < 3; i++)
        {
            if (index == -1 || index == i)
            {
                if (value != 0 && Mathf.Abs(value) < 6)
                {
                    aDice[i] = Mathf.Clamp(aDice[i] + value, 1, 6);
                }
                else
                {
                    int v = Mathf.FloorToInt(value / Mathf.Pow(10, i)) % 10;
                    if (v == 0)
                    {
                        if (!Singleton<GRole>.Inst.Guide_End)
                        {
                            aDice[i] = UnityEngine.Random.Range(3, 7);
                        }
                        else
                        {
                            aDice[i] = UnityEngine.Random.Range(1, Singleton<StageMgr>.Inst.Stage.DiceMaxValue + 1);
                        }
                    }
                    else
                    {
                        aDice[i] = v;
                    }
                }

                // Restarting the animation and the fly-in tween and setting mDrawing lets Update
                // reveal the new face once the animation ends.
                Sprite_Dice[i].gameObject.SetActive(true);
				SpriteAnimation_Dice[i].ResetToBeginning();
				PositionTweener_Dice[i].ResetToBeginning();
				PositionTweener_Dice[i].PlayForward();
				mDrawing[i] = true;
			}
        }

		SpriteAnimation_DiceStart.ResetToBeginning();
		SpriteAnimation_Monster.ResetToBeginning();
        Singleton<StageMgr>.Inst.Stage.Dice = aDice;
    }

	public void Button_Dice_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(19);
		if(Drawing)
        {
            return;
		}
		// A click during a roll or while the role walks is dropped, though its sound has already
		// played.
		if(Singleton<StageMgr>.Inst.Stage.Role.IsWalking)
        {
            return;
		}
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.gameObject == null)
        {
            return;
        }

		// The clicked die is matched by its GameObject; its face becomes the move distance, and
		// UpdateDice(i, 0) then gives only that slot a random new face.
		for(int i = 0; i < 3; i++)
		{
			if(Sprite_Dice[i].gameObject == UIEventTrigger.current.gameObject)
			{
                Singleton<StageMgr>.Inst.Stage.MoveStep = Singleton<StageMgr>.Inst.Stage.Dice[i];
                Singleton<StageMgr>.Inst.Stage.Dice[i] = 0;
                UpdateDice(i, 0);
                Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageDice);
				break;
			}
		}
	}

	public void Button_Menu_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // The menu stays closed until the guide has ended.
        if (!Singleton<GRole>.Inst.Guide_End)
        {
            return;
        }
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageMenu>();
	}

	public void DramaTalk_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(19);
        mTalkIndex++;
		UpdateDramaTalk();
	}

    /// <summary>
    /// The chest button switches to its open art while the award panel is shown; AwardMask_OnClick
    /// reverses both changes.
    /// </summary>
    public void Button_Award_OnClick()
    {
        Award.gameObject.SetActive(true);
        Sprite_Award.normalSprite = "Battlefield_BUT_Chest_01";
    }

    public void AwardMask_OnClick()
    {
        Award.gameObject.SetActive(false);
        Sprite_Award.normalSprite = "Battlefield_BUT_Chest";
    }

    /// <summary>
    /// Rewinds and disables every boss tween and hides the banner, so the next ShowBossAlert starts
    /// from the first frame.
    /// </summary>
    public void ResetBossAlert()
    {
        TweenScale_Boss.ResetToBeginning();
        TweenScale_Boss.enabled = false;
        TweenAlpha_Boss.ResetToBeginning();
        TweenAlpha_Boss.enabled = false;
        TweenWidth_Boss.ResetToBeginning();
        TweenWidth_Boss.enabled = false;
        TweenWidth_Boss.gameObject.SetActive(false);
        Boss.SetActive(false);
    }

    /// <summary>
    /// The sound and screen effect play even without a boss. The name label and width tween follow
    /// one second after the scale and alpha tweens start.
    /// </summary>
    public IEnumerator ShowBossAlert()
    {
        Singleton<AudioMgr>.Inst.PlaySound(17);
        EffectController.PlayOnce("Effect_00505", (int)EffectHeight.UI, Camera.main.transform, Vector3.zero, 1.0f, null);
        if (!GData.WarriorData.ContainsKey(mBossWarriorID))
        {
            yield break;
        }
        Boss.SetActive(true);
        TweenScale_Boss.ResetToBeginning();
        TweenScale_Boss.PlayForward();
        TweenAlpha_Boss.ResetToBeginning();
        TweenAlpha_Boss.PlayForward();
        yield return new WaitForSeconds(1);
        Label_Boss.text = GData.WarriorData.ContainsKey(mBossWarriorID) ? Singleton<GString>.Inst[GData.WarriorData[mBossWarriorID].Name] : string.Empty;
        TweenWidth_Boss.gameObject.SetActive(true);
        TweenWidth_Boss.ResetToBeginning();
        TweenWidth_Boss.PlayForward();
    }

    public void NumberShow(float value, Vector3 showPoisition, float delayTime = 0, float scale = 1, EElement element = EElement.None)
    {
        CoroutineManager.StartCoroutineEx(NumberShow_Start(value, showPoisition, delayTime, scale, element));
    }

    /// <summary>
    /// Clones the hidden Number template under the same parent and floats the copy 100 units up
    /// from showPoisition over one second. A positive value uses the Label_Number_Metal child with
    /// a plus sign, so 25 shows "+25". Zero or a negative value uses Label_Number_Fire, so -10
    /// shows "-10".
    /// </summary>
    private IEnumerator NumberShow_Start(float value, Vector3 showPoisition, float delayTime, float scale = 1, EElement element = EElement.None)
    {
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }

        Vector3 targetPosition = showPoisition + new Vector3(0, 100f, 0);
        GameObject aHurt = (GameObject)Instantiate(Number);
        aHurt.transform.parent = Number.transform.parent;
        aHurt.transform.localPosition = showPoisition;
        aHurt.transform.localScale = Vector3.one * scale;
        aHurt.gameObject.SetActive(true);
        aHurt.GetComponent<TweenPosition>().from = showPoisition;
        aHurt.GetComponent<TweenPosition>().to = targetPosition;
        aHurt.GetComponent<TweenPosition>().PlayForward();
        aHurt.GetComponent<TweenPosition>().duration = 1;

        for (int i = 0; i < aHurt.transform.childCount; i++)
        {
            Transform aChild = aHurt.transform.GetChild(i);
            aChild.gameObject.SetActive(value > 0 ? aChild.name == "Label_Number_Metal" : aChild.name == "Label_Number_Fire");
            if (aChild.gameObject.activeSelf)
            {
                aChild.GetComponent<UILabel>().text = (value > 0 ? "+" : string.Empty) + value;
                aChild.GetComponent<TweenAlpha>().PlayForward();
            }

        }
    }

    /// <summary>
    /// Destroys the GameObject of the tweener reported by UITweener.current.
    /// </summary>
    public void NumberShow_End()
    {
        Destroy(UITweener.current.gameObject);
    }

    public IEnumerator RemoteDiceShowTalk()
    {
        Sprite_RemoteDiceTalk.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        Sprite_RemoteDiceTalk.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the remote dice panel and drops any pending choice and its highlight.
    /// </summary>
    public void SwitchRemoteDice_OnClick()
    {
        Sprite_RemoteDiceTalk.gameObject.SetActive(false);
        Sprite_RemoteDiceBG.gameObject.SetActive(!Sprite_RemoteDiceBG.gameObject.activeSelf);
        Sprite_ChooseRemoteDice.gameObject.SetActive(false);
        mChooseRemoteDice = -1;
    }

    /// <summary>
    /// Guarded like the dice click; the choice comes from the index OnLoadComplete stored in
    /// TriggerInfo, and an index outside the six is ignored.
    /// </summary>
    public void RemoteDice_OnClick()
    {
        if (Drawing)
        {
            return;
        }
        if (Singleton<StageMgr>.Inst.Stage.Role.IsWalking)
        {
            return;
        }
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.TriggerInfo == null)
        {
            return;
        }
        mChooseRemoteDice = (int)UIEventTrigger.current.TriggerInfo;
        if (mChooseRemoteDice < 0 || mChooseRemoteDice >= Sprite_RemoteDice.Length)
        {
            return;
        }
        Sprite_ChooseRemoteDice.transform.localPosition = Sprite_RemoteDice[mChooseRemoteDice].transform.localPosition;
        Sprite_ChooseRemoteDice.gameObject.SetActive(true);
        CheckRemoteDice();
    }

    /// <summary>
    /// The prompt text depends on free uses: above zero it shows string 60411, otherwise string
    /// 60412 filled with the remote dice price.
    /// </summary>
    public void CheckRemoteDice()
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_StoreBuyCash>();
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, 
            Singleton<GRole>.Inst.RoleData.StageFreeRemoteDice > 0 ? Singleton<GString>.Inst[60411] : string.Format(Singleton<GString>.Inst[60412], Singleton<StoreSys>.Inst.GetMoneyData(EMoney.RemoteDice)), 
            Singleton<GString>.Inst[60001], Singleton<GString>.Inst[60002], string.Empty, new CheckBoxCallback(this.RemoteDiceCallback));
    }

    /// <summary>
    /// On confirm, the choice is sent 1-based, so the first remote die sends 1, when a free use
    /// remains or CheckNeedBuyCash returns false. If CheckNeedBuyCash returns true, the method
    /// returns early and keeps the choice and highlight for CheckRemoteDice, which was passed as
    /// the purchase callback. On cancel or after sending, the choice is cleared.
    /// </summary>
    public void RemoteDiceCallback(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        if (result == ECheckBoxResult.True)
        {
            Sprite_RemoteDiceBG.gameObject.SetActive(!Sprite_RemoteDiceBG.gameObject.activeSelf);
            if (Singleton<GRole>.Inst.RoleData.StageFreeRemoteDice > 0 || !Singleton<StoreSys>.Inst.CheckNeedBuyCash(Singleton<StoreSys>.Inst.GetMoneyData(EMoney.RemoteDice), Singleton<GString>.Inst[60414], new StoreBuyCashCallback(CheckRemoteDice)))
            {
                PacketData aData = new PacketData();
                aData.Push((byte)(mChooseRemoteDice + 1));
                MonoSingleton<GProtocol>.Inst.SendMsg(4, 6, aData, true);
            }
            else
            {
                return;
            }
        }
        Sprite_ChooseRemoteDice.gameObject.SetActive(false);
        mChooseRemoteDice = -1;
    }

    /// <summary>
    /// Sets the role's move distance directly from the given byte.
    /// </summary>
    public void RemoteDiceMove(byte diceValue)
    {
        Singleton<StageMgr>.Inst.Stage.MoveStep = diceValue;
    }
}
