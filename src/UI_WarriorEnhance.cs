/*
 * Builds a warrior limit-level enhance screen. It opens with the bag index of a target warrior
 * and, optionally, a list of chosen material bag indices. UpdateWarriorInfo compares the target's
 * stats at its current limit level with a preview raised by one level per valid material, and
 * shows the differences, success rate, money cost and material heads. It enables the enhance
 * button from CheckCanEnhance. WarriorHead_OnClick opens the bag to pick materials, and
 * Button_Enhance_OnClick sends the request. PlaySuccessEffect and PlayFailEffect clear the choice
 * and refresh the labels without reloading the 3D model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using UnityEngine;

public class UI_WarriorEnhance : UI_Base
{
    /// <summary>
    /// Material head slots. Only the first mCanEnhance of them are shown.
    /// </summary>
    public UIWarriorHead[] Warriors = new UIWarriorHead[1];
    public GameObject Warrior;
    public GameObject Effect;
    public UIWarriorHead WarriorHead;
    public UILabel Label_Hp;
    public UILabel Label_Hp_Add;
    public UILabel Label_Power;
    public UILabel Label_Power_Add;
    public UILabel Label_Restore;
    public UILabel Label_Restore_Add;
    public UILabel Label_Enhance;
    public UILabel Label_Enhance_Add;
    public UILabel Label_Rate;
    public UILabel Label_Money;
    public UIButton Button_Enhance;
    public UISprite Sprite_Button_Enhance;
    public TweenAlpha[] AlphaTweener_Value;
    public TweenAlpha[] AlphaTweener_Add;
    public TweenPosition PositionTweener;

    /// <summary>
    /// Bag index of the target warrior, with -1 meaning none. Every use first checks it with
    /// Check_Role_WarriorIndex.
    /// </summary>
    private short mBagIndex = -1;
    /// <summary>
    /// At most 1. It is zero or below when the target is already at its maximum limit level, which
    /// hides every material slot. The value is also passed to the bag as the material limit.
    /// </summary>
    private int mCanEnhance = 0;
    /// <summary>
    /// Chosen material bag indices, or null when nothing is chosen. The enhance effects clear it.
    /// </summary>
    private List<short> mChooseList;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
    }
    protected override void OnOpenUI(object[] paramList)
    {
        // Unboxing needs the parameters to be a boxed short and a List<short>. Any other type
        // throws here.
        mBagIndex = paramList.Length >= 1 ? (short)paramList[0] : (short)-1;
        mChooseList = paramList.Length >= 2 ? (List<short>)paramList[1] : null;

        UI_Previous previousUI = (UI_Previous)
            MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
        if (previousUI != null)
        {
            previousUI.Clear(typeof(UI_WarriorEnhance).ToString());
        }
        UI_WarriorBag bagUI = (UI_WarriorBag)
            MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
        if (bagUI != null)
        {
            bagUI.ResetChoose = true;
        }

        UpdateWarriorInfo(true);

        base.OnOpenUI(paramList);

        PositionTweener.PlayForward();
    }
    
    /// <summary>
    /// When updateModel is true, the displayed 3D model is destroyed and requested again. When
    /// false, only labels, heads and the button are refreshed.
    /// </summary>
    private void UpdateWarriorInfo(bool updateModel)
    {
        if (updateModel)
        {
            // Unity's Destroy is deferred to the end of the frame, so childCount stays fixed and
            // indexing with GetChild visits every child.
            for (int i = 0; i < Warrior.transform.childCount; i++)
            {
                Destroy(Warrior.transform.GetChild(i).gameObject);
            }
        }
        if (!GFunction.Check_Role_WarriorIndex(mBagIndex))
        {
            return;
        }
        if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
        {
            return;
        }

        TWarriorData wd = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID];
        TWarriorFightData item = GFunction.Get_Warrior_FightData(
                Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID,
                Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV,
                Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV);

        if (updateModel)
        {
            // The model object is delivered to UpdateWarrior, which instantiates it under Warrior.
            Singleton<WarriorMgr>.Inst.GetWarrior(
                wd.LookID, UpdateWarrior, -1);
        }
        // For example, MaxLimitLV 5 and LimitLV 3 give min(1, 2) = 1. At LimitLV 5 the value is 0.
        mCanEnhance = Mathf.Min(1, wd.MaxLimitLV - Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV);

        // Each valid material index adds one limit level to the preview. Invalid indices are not
        // counted.
        int addLimitLv = 0;
        if (mChooseList != null)
        {
            for (int i = 0; i < mChooseList.Count; i++)
            {
                if (GFunction.Check_Role_WarriorIndex(mChooseList[i]))
                {
                    addLimitLv++;
                }
            }
        }
        TWarriorFightData item_Add = GFunction.Get_Warrior_FightData(
            item.ID, item.LV, (byte)(item.LimitLV + addLimitLv));

        WarriorHead.Refresh(
            item.ID, item.LV, item.LimitLV,
            typeof(UI_WarriorEnhance).ToString(),
            false, false,
            false, false, false, EWarriorInfo.Lv, 0, false, false, false);

        // canShine becomes true if any previewed stat changes or any material is chosen. It
        // switches the value/add tweeners.
        bool canShine = false;
        uint hp = GFunction.Get_Warrior_HP(item);
        uint hp_Add = GFunction.Get_Warrior_HP(item_Add);
        Label_Hp.text = hp.ToString();
        // Shows the gain as "+difference", for example HP 1200 now and 1350 previewed gives
        // "+150".
        Label_Hp_Add.text = 
            "+" + (hp_Add - hp).ToString();
        canShine = canShine || (hp_Add - hp) != 0;
        uint power = GFunction.Get_Warrior_Power(item);
        uint power_Add = GFunction.Get_Warrior_Power(item_Add);
        Label_Power.text = power.ToString();
        Label_Power_Add.text =
            "+" + (power_Add - power).ToString();
        canShine = canShine || (power_Add - power) != 0;
        uint restore = GFunction.Get_Warrior_Restore(item);
        uint restore_Add = GFunction.Get_Warrior_Restore(item_Add);
        Label_Restore.text = restore.ToString();
        Label_Restore_Add.text =
            "+" + (restore_Add - restore).ToString();
        canShine = canShine || (restore_Add - restore) != 0;
        Label_Enhance.text = item.LimitLV.ToString() + "/" +
            wd.MaxLimitLV.ToString();
        Label_Enhance_Add.text =
            "+" + addLimitLv.ToString();
        canShine = canShine || addLimitLv > 0;
        UpdateAlphaTweener(canShine);
        // The rate is LimitUpRate divided by ten and floored, so 755 shows "75%". If the first
        // material is of kind Enhance, that material's own LimitUpRate is used instead of the
        // target's.
        if (mChooseList != null && mChooseList.Count > 0)
        {
            Label_Rate.text = Mathf.FloorToInt(wd.LimitUpRate / 10).ToString() + "%";
            if (GFunction.Check_Role_WarriorIndex(mChooseList[0])
                && GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[0]].WarriorID))
            {
                if (GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[0]].WarriorID].Kind
                    == EWarrior.Enhance)
                {
                    Label_Rate.text =
                        Mathf.FloorToInt(
                        GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[0]].WarriorID].LimitUpRate / 10).ToString()
                        + "%";
                }
            }
        }
        else
        {
            Label_Rate.text = "?? %";
        }

        // The cost is the target's LimitUpMoney times the counted materials. For example, 2000 × 1
        // = 2000 against 1500 money is shown in red.
        long LimitUpMoney = wd.LimitUpMoney * addLimitLv;
        Label_Money.text = (LimitUpMoney > (long)Singleton<GRole>.Inst.RoleData.Money)
            ? GColor.FormatColor(GColor.Red, LimitUpMoney.ToString()) :
            GColor.FormatColor(GColor.White, LimitUpMoney.ToString());
        Singleton<TalkingDataSys>.Inst.WarrriorEnhanceMoney = (uint)LimitUpMoney;

        // usedCount counts the visible material slots and drives the layout below.
        int usedCount = 0;
        for (int i = 0; i < Warriors.Length; i++)
        {
            Warriors[i].gameObject.SetActive(i < mCanEnhance);

            if (i >= mCanEnhance) {
                continue;
            }
            usedCount++;

            // A visible slot with no material at its position shows an empty head.
            if (mChooseList == null || i >= mChooseList.Count) {
                Warriors[i].Refresh(0, 0, 0,
                    typeof(UI_WarriorEnhance).ToString(),
                    false, false, false, false, false, EWarriorInfo.None, 0, false, false, false);
                continue;
            }

            if (mChooseList[i] < 0 || mChooseList[i] >= Singleton<GRole>.Inst.RoleData.Warriors.Length)
            {
                Warriors[i].Refresh(0, 0, 0,
                    typeof(UI_WarriorEnhance).ToString(),
                    false, false, false, false, false, EWarriorInfo.None, 0, false, false, false);
                continue;
            }

            Warriors[i].Refresh(
                Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID,
                Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LV,
                Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LimitLV,
                typeof(UI_WarriorEnhance).ToString(),
                false, false, false, false, false, EWarriorInfo.None, 0, false, false, false);
        }

        // Spreads the visible heads evenly across a 676-wide strip centred on 0. With one head,
        // eachWidth is 338 and x is 0. With two heads, x is about -112.7 and 112.7.
        float totalWidth = 676f;
        float eachWidth = totalWidth / (usedCount + 1);
        for (int i = 0; i < usedCount; i++)
        {
            float x = eachWidth * (i + 1) - totalWidth * 0.5f;
            Warriors[i].transform.localPosition = new Vector3(
                x,
                Warriors[i].transform.localPosition.y,
                Warriors[i].transform.localPosition.z
                );
        }

        // The button state uses the same check that Button_Enhance_OnClick repeats on click.
        Button_Enhance.isEnabled = CheckCanEnhance();
    }
    /// <summary>
    /// Model callback: it does nothing for a null model or an invalid target. Otherwise it
    /// instantiates a copy under Warrior at scale 1.6 and sets its Evolution from the target's
    /// warrior data.
    /// </summary>
    private void UpdateWarrior(GameObject warrior, int index)
    {
        if (warrior == null)
        {
            return;
        }
        if (!GFunction.Check_Role_WarriorIndex(mBagIndex))
        {
            return;
        }
        if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
        {
            return;
        }

        Transform goItem = ((GameObject)Instantiate(warrior)).transform;

        goItem.parent = Warrior.transform;
        goItem.localPosition = Vector3.zero;
        goItem.localScale = Vector3.one * 1.6f;

        RoleController rc = goItem.GetComponent<RoleController>();
        rc.StageWalk = false;
        rc.Evolution = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID].Evolution;
    }
    /// <summary>
    /// When shine is true, the value tweeners fade toward 0 and the add tweeners toward 1.
    /// Otherwise it is the reverse. Only the target alpha is changed here.
    /// </summary>
    private void UpdateAlphaTweener(bool shine)
    {
        if (AlphaTweener_Value != null)
        {
            for (int i = 0; i < AlphaTweener_Value.Length; i++)
            {
                AlphaTweener_Value[i].to = shine ? 0f : 1f;
            }
        }
        if (AlphaTweener_Add != null)
        {
            for (int i = 0; i < AlphaTweener_Add.Length; i++)
            {
                AlphaTweener_Add[i].to = shine ? 1f : 0f;
            }
        }
    }

    protected override void OnOpenTweenFinish()
    {
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEnhanceOpen);
    }
    /// <summary>
    /// Starts the slide-out and stops both result effects in case one is still playing.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();

        EffectController.BreakEffect("Effect_00034");
        EffectController.BreakEffect("Effect_00035");

        return true;
    }
    /// <summary>
    /// After sliding out, this drops the textures, destroys the model copy and asks WarriorMgr to
    /// check for unloading.
    /// </summary>
    protected override void OnCloseTweenFinish()
    {
        Singleton<TextureManager>.Inst.Drop(typeof(UI_WarriorEnhance).ToString());

        for (int i = 0; i < Warrior.transform.childCount; i++) {
            Destroy(Warrior.transform.GetChild(i).gameObject);
        }

        Singleton<WarriorMgr>.Inst.CheckUnload(false);
    }

    /// <summary>
    /// Clear empties the list object itself, which is the same object WarriorHead_OnClick passes to
    /// the bag screen. Setting the field to null then leaves the enhance button disabled after the
    /// refresh.
    /// </summary>
    public void PlayFailEffect()
    {
        EffectController.PlayOnce(
            "Effect_00035", 10, Effect.transform, Vector3.zero, 1f, null);
        if (mChooseList != null)
        {
            mChooseList.Clear();
            mChooseList = null;
        }

        UpdateWarriorInfo(false);

        Singleton<AudioMgr>.Inst.PlaySound(11);
    }
    /// <summary>
    /// Same sequence as PlayFailEffect, but with the success effect and sound.
    /// </summary>
    public void PlaySuccessEffect()
    {
        EffectController.PlayOnce(
            "Effect_00034", 10, Effect.transform, Vector3.zero, 1f, null);
        if (mChooseList != null)
        {
            mChooseList.Clear();
            mChooseList = null;
        }

        UpdateWarriorInfo(false);

        Singleton<AudioMgr>.Inst.PlaySound(10);
    }

    /// <summary>
    /// Opens the bag in Enhance mode with the target index, the material limit and the current
    /// choice.
    /// </summary>
    public void WarriorHead_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        UI_WarriorBag bagUI = (UI_WarriorBag)
            MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
        if (bagUI != null)
        {
            bagUI.ResetView = true;
            bagUI.ResetChoose = true;
        }
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorBag>(
            EWarriorBag.Enhance, this, mBagIndex, mCanEnhance, mChooseList);
    }
    /// <summary>
    /// Needs a non-empty choice, a valid target and enough money for LimitUpMoney times every
    /// chosen entry. For example, 2000 × 2 needs at least 4000 money.
    /// </summary>
    private bool CheckCanEnhance()
    {
        if (mChooseList == null) {
            return false;
        }
        if (mChooseList.Count == 0) {
            return false;
        }
        if (!GFunction.Check_Role_WarriorIndex(mBagIndex))
        {
            return false;
        }
        if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
        {
            return false;
        }

        ulong currMoney = Singleton<GRole>.Inst.RoleData.Money;
        TWarriorData wd = GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID];
        if ((long)currMoney < (long)wd.LimitUpMoney * mChooseList.Count) {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Request layout: the target index as a short, the material count as a byte, then each
    /// material index as a short.
    /// </summary>
    public void Button_Enhance_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        if (!CheckCanEnhance()) {
            return;
        }

        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEnhanceAccept);

        PacketData pd = new PacketData();
        pd.Push(mBagIndex);
        pd.Push((byte)mChooseList.Count);
        for (int i = 0; i < mChooseList.Count; i++)
        {
            pd.Push(mChooseList[i]);
        }
        MonoSingleton<GProtocol>.Inst.SendMsg(
            NetPackID.WarriorCS, (byte)EWarrior_cs.EnhanceCS, pd, true);
    }

    /// <summary>
    /// Opens UI_WarriorInfo for the target, built from its current level and limit level, together
    /// with its bag index.
    /// </summary>
    public void Warrior_OnClick() {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        if (!GFunction.Check_Role_WarriorIndex(mBagIndex))
        {
            return;
        }
        if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID))
        {
            return;
        }

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(
            GFunction.Get_Warrior_FightData(
            Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID,
            Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV,
            Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV),
            mBagIndex);
    }
}
