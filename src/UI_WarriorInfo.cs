/*
 * Shows one warrior's details: stats with limit-break bonuses, level, stars, skills and story,
 * plus its instantiated 3D model. OnOpenUI takes the fight data, an optional role warrior index
 * and a lock flag, then sets the team icon and fills the labels. The model is requested from
 * WarriorMgr and arrives through the UpdateWarrior callback. Closing destroys the model and asks
 * WarriorMgr to check for unloading.
 */
using System;
using UnityEngine;

public class UI_WarriorInfo : UI_Base
{
    public GameObject Warrior;

    public UILabel Label_ID;
    public UISprite Sprite_Lock;
    public UILabel Label_Cost;
    public UILabel Label_HP;
    public UILabel Label_HP_Add;
    public UILabel Label_Power;
    public UILabel Label_PowerAdd;
    public UILabel Label_Restore;
    public UILabel Label_RestoreAdd;
    public UILabel Label_Lv_MaxLv;
    public UILabel Label_Enhance;
    public UILabel Label_Explain;
    public UILabel Label_Passive_Name;
    public UILabel Label_Passive_Explain;
    public UILabel Label_Active_Name;
    public UILabel Label_Active_Explain;
    public UILabel Label_Active_Cost;
    public UILabel Label_Active_CastDelay;
    public UILabel Label_Story;
    public UILabel Label_Title;
    public GameObject Story;

    public UISprite[] Sprite_Star = new UISprite[6];

    public TweenAlpha[] AlphaTweener_Value;
    public TweenAlpha[] AlphaTweener_Add;
    public UISprite Sprite_Career;
    public UISprite Sprite_Element;

    public TweenPosition PositionTweener;

    // Private
    private RoleController mWarriorController;
    /// <summary>
    /// -1 means no role warrior index was passed; UpdateLock and Button_Lock_OnClick check it with
    /// Check_Role_WarriorIndex.
    /// </summary>
    private short mWarriorIndex = -1;
    private TWarriorFightData mData;
    private bool mLocked;

    public bool Locked
    {
        get { return mLocked; }
    }

    #region 初始化
    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
    }
    #endregion

    #region 啟動
    protected override void OnOpenUI(object[] paramList)
    {
        // The parameters are positional: fight data, role warrior index, lock flag. Missing ones
        // fall back to empty data, -1 and false.
        mData = paramList.Length >= 1 ? ((TWarriorFightData)paramList[0]) : new TWarriorFightData(true);
        mWarriorIndex = paramList.Length >= 2 ? ((short)paramList[1]) : (short)-1;
        mLocked = paramList.Length >= 3 ? ((bool)paramList[2]) : false;

        UpdateLock();
        UpdateWarriorInfo();

        base.OnOpenUI(paramList);

        PositionTweener.PlayForward();
    }
    #endregion

    #region 公用函數
    public void UpdateWarriorInfo()
    {
        // Without a config entry for the ID, the labels keep whatever the previous open put there.
        if (!GData.WarriorData.ContainsKey(mData.ID)) return;
        TWarriorData data = GData.WarriorData[mData.ID];

        Title = (int)data.Name;
        Label_ID.text = "NO." + data.ID.ToString();
        Label_Title.text = "NO." + data.ID.ToString();
        Label_Story.text = Singleton<GString>.Inst[data.Story];
        Story.gameObject.SetActive(false);

        for (int i = 0; i < Sprite_Star.Length; ++i)
        {
            // Shows the first data.Star sprites. Example: Star 3 lights indices 0 to 2 and hides 3
            // to 5.
            Sprite_Star[i].gameObject.SetActive(i < data.Star);
        }

        Label_Cost.text = "COST:" + data.Cost;

        Label_HP.text = GFunction.Get_Warrior_HP(mData).ToString();
        // The "+" labels show the bonus from the warrior's LimitLV next to the base value.
        uint _hp = GFunction.Get_Warrior_HP_Limit(mData.ID, mData.LimitLV);
        Label_HP_Add.text = "+" + _hp.ToString();

        Label_Power.text = GFunction.Get_Warrior_Power(mData).ToString();
        uint _power = GFunction.Get_Warrior_Power_Limit(mData.ID, mData.LimitLV);
        Label_PowerAdd.text = "+" + _power.ToString();

        Label_Restore.text = GFunction.Get_Warrior_Restore(mData).ToString();
        uint _restore = GFunction.Get_Warrior_Restore_Limit(mData.ID, mData.LimitLV);
        Label_RestoreAdd.text = "+" + _restore.ToString();

        // Any nonzero bonus switches the value/bonus crossfade on.
        UpdateAlphaTweener(_hp + _power + _restore != 0);

        Label_Lv_MaxLv.text = "LV " + mData.LV + "/" + data.MaxLV;
        Label_Enhance.text = mData.LimitLV + "/" + data.MaxLimitLV;

        Sprite_Career.spriteName = GFunction.Get_Warrior_Career_Sprite(data.Career, true);
        Sprite_Element.spriteName = GFunction.Get_Warrior_Element_Sprite(data.Element, true);
        Label_Explain.text = GFunction.Get_Warrior_Kind_String(data.Kind);

        // Skill IDs depend on both warrior ID and level. Each label falls back to empty text when
        // the skill is missing from SkillData.
        ushort _passive = GFunction.Get_Warrior_PassiveSkillID(mData.ID, mData.LV);
        Label_Passive_Name.text = GData.SkillData.ContainsKey(_passive) ? (Singleton<GString>.Inst[GData.SkillData[_passive].Name]) : (string.Empty);
        Label_Passive_Explain.text = GData.SkillData.ContainsKey(_passive) ? (Singleton<GString>.Inst[GData.SkillData[_passive].Explain]) : (string.Empty);

        ushort _active = GFunction.Get_Warrior_ActiveSkillID(mData.ID, mData.LV);
        Label_Active_Name.text = GData.SkillData.ContainsKey(_active) ? (Singleton<GString>.Inst[GData.SkillData[_active].Name]) : (string.Empty);
        // The active skill text is passed through ParseSkillExplain with the warrior's power,
        // restore, defense and HP.
        Label_Active_Explain.text = GData.SkillData.ContainsKey(_active) ? (GFunction.ParseSkillExplain(Singleton<GString>.Inst[GData.SkillData[_active].Explain], GFunction.Get_Warrior_Power(mData), GFunction.Get_Warrior_Restore(mData), GFunction.Get_Warrior_Defense(mData), GFunction.Get_Warrior_HP(mData))) : (string.Empty);
        Label_Active_Cost.text = GData.SkillData.ContainsKey(_active) ? (GData.SkillData[_active].CostFP_Value.ToString()) : (string.Empty);
        Label_Active_CastDelay.text = GData.SkillData.ContainsKey(_active) ? (GData.SkillData[_active].CastDelay.ToString()) : (string.Empty);
        // Loading is asynchronous; UpdateWarrior receives the prefab and runs its own data check
        // again.
        Singleton<WarriorMgr>.Inst.GetWarrior(data.LookID, UpdateWarrior);
    }

    public void UpdateLock()
    {
        // When the index refers to a role warrior, bit 2 of its StateFlag chooses Team_Off,
        // otherwise Team_On; with no valid index the icon is hidden.
        if (GFunction.Check_Role_WarriorIndex(mWarriorIndex))
        {
            Sprite_Lock.gameObject.SetActive(true);
            Sprite_Lock.spriteName = GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.Warriors[mWarriorIndex].StateFlag, 2) ? "Team_Off" : "Team_On";
        }
        else
        {
            Sprite_Lock.gameObject.SetActive(false);
        }
    }

    private void UpdateWarrior(GameObject warrior, int index = -1)
    {
        if (warrior == null) return;
        if (!GData.WarriorData.ContainsKey(mData.ID)) return;

        // Each load adds a new instance under Warrior. Earlier instances are removed only in
        // OnCloseTweenFinish.
        Transform _warrior = ((GameObject)GameObject.Instantiate(warrior)).transform;
        _warrior.parent = Warrior.transform;
        _warrior.localPosition = Vector3.zero;
        // The model is shown at 1.6 times its normal scale.
        _warrior.localScale = Vector3.one * 1.6f;

        mWarriorController = _warrior.GetComponent<RoleController>();
        mWarriorController.StageWalk = false;
        // The model is kept standing in place and given the evolution stage from config.
        mWarriorController.Evolution = GData.WarriorData[mData.ID].Evolution;
    }

    /// <summary>
    /// With a bonus present, the base-value tweens fade to 0 and the bonus tweens to 1; otherwise
    /// the reverse.
    /// </summary>
    private void UpdateAlphaTweener(bool shine)
    {
        if (AlphaTweener_Value != null)
        {
            for (int i = 0; i < AlphaTweener_Value.Length; ++i)
            {
                AlphaTweener_Value[i].to = shine ? 0.0f : 1.0f;
            }
        }
        if (AlphaTweener_Add != null)
        {
            for (int i = 0; i < AlphaTweener_Add.Length; ++i)
            {
                AlphaTweener_Add[i].to = shine ? 1.0f : 0.0f;
            }
        }
    }
    #endregion

    #region 關閉
    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    protected override void OnCloseTweenFinish()
    {
        // Resets the lock flag; the next OnOpenUI sets it again from its parameter.
        mLocked = false;

        for (int i = 0; i < Warrior.transform.childCount; ++i)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink while
            // this loop runs.
            UnityEngine.Object.Destroy(Warrior.transform.GetChild(i).gameObject);
        }
        Singleton<WarriorMgr>.Inst.CheckUnload(false);
    }
    #endregion

    #region 按鈕觸發
    public void Button_Lock_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound((int)ESound.UI_1);
        if (!GFunction.Check_Role_WarriorIndex(mWarriorIndex)) return;

        PacketData packet = new PacketData();
        packet.Push((ushort)mWarriorIndex);
        // Sends the warrior index for the team toggle; nothing here changes the lock icon locally.
        MonoSingleton<GProtocol>.Inst.SendMsg((int)ECommand.Warrior, (int)WarriorSubCommand.Team, packet, false);
    }

    public void Button_Story_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound((int)ESound.UI_1);
        Story.gameObject.SetActive(true);
    }

    public void Story_OnClick()
    {
        Story.gameObject.SetActive(false);
    }

    public void Mask_OnClick()
    {
        UI_Previous UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>() as UI_Previous;
        // Tapping the mask acts like the back button, but only while UI_Previous exists and is
        // visible.
        if (UI != null && UI.Visible) UI.Button_Previous_OnClick();
    }

    public void WarriorMask_OnClick()
    {
        // Plays the attack on the loaded model; taps before the model arrives do nothing.
        if (mWarriorController != null) mWarriorController.Attack();
    }
    #endregion
}
