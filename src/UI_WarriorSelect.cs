/*
 * Shows one warrior from the role's bag, chosen by index, with its head icon, name, HP, attack and
 * restore values. On confirmation it hands the same index to the combine, enhance or evolution
 * screen, chosen by the mode it was opened with. Its textures are requested under its own type
 * name and dropped under that name when it closes.
 */
using UnityEngine;

public class UI_WarriorSelect : UI_Base
{
    public UIWarriorHead WarriorHead;

    public UILabel Label_WarriorName;
    public UILabel Label_Hp;
    public UILabel Label_Attack;
    public UILabel Label_Restore;
    public UISprite Sprite_Button_Yes;

    /// <summary>
    /// Defaults used when OnOpenUI gets fewer parameters: mode Combine and index -1, which fails
    /// the bounds check.
    /// </summary>
    private EWarriorBag mKind = EWarriorBag.Combine;
    private TWarriorFightData mFightData;
    private short mBagIndex = -1;

    /// <summary>
    /// paramList[0] is the mode and paramList[1] the bag index as a short. Boxing means a plain int
    /// here throws on the cast. A bad index returns before base.OnOpenUI, so the screen is not
    /// shown.
    /// </summary>
    protected override void OnOpenUI(object[] paramList)
    {
        mKind = paramList.Length >= 1 ? (EWarriorBag)paramList[0] : EWarriorBag.Combine;
        mBagIndex = paramList.Length >= 2 ? (short)paramList[1] : (short)-1;

        if (mBagIndex < 0 || mBagIndex >= Singleton<GRole>.Inst.RoleData.Warriors.Length)
            return;

        // Fight data is computed from the warrior's ID, level and limit level; its ID then keys
        // the static warrior table.
        mFightData = GFunction.Get_Warrior_FightData(Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].WarriorID, Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LV, Singleton<GRole>.Inst.RoleData.Warriors[mBagIndex].LimitLV);

        // An ID missing from GData.WarriorData also returns before base.OnOpenUI, so the screen
        // stays hidden.
        if (!GData.WarriorData.ContainsKey(mFightData.ID))
            return;

        TWarriorData mWarriorData = GData.WarriorData[mFightData.ID];

        // The type name is the texture group key, matching the Drop call in OnCloseUI.
        WarriorHead.Refresh(mFightData.ID, mFightData.LV, mFightData.LimitLV, typeof(UI_WarriorSelect).ToString(), false, false, false, false, false, EWarriorInfo.Lv);
        Label_WarriorName.text = Singleton<GString>.Inst[mWarriorData.Name];
        Label_Hp.text = GFunction.Get_Warrior_HP(mFightData).ToString();
        Label_Attack.text = GFunction.Get_Warrior_Power(mFightData).ToString();
        Label_Restore.text = GFunction.Get_Warrior_Restore(mFightData).ToString();

        // Advances the guide only after the screen has been filled in.
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagSelect);

        base.OnOpenUI(paramList);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        Singleton<TextureManager>.Inst.Drop(typeof(UI_WarriorSelect).ToString());

        return base.OnCloseUI(paramList);
    }

    public void Button_WarriorInfo_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        // Hands the computed fight data, not the bag index, to the info screen.
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(mFightData);
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorSelect>();
    }

    public void Button_Yes_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        // Any other mode opens nothing and only closes this screen.
        switch (mKind)
        {
            case EWarriorBag.Combine:
                Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorCombineStart);
                // mBagIndex is a short, so the next screen receives it boxed as a short.
                MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorCombine>(mBagIndex);
                break;
            case EWarriorBag.Enhance:
                Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEnhanceStart);
                MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorEnhance>(mBagIndex);
                break;
            case EWarriorBag.Evolution:
                Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEvolutionStart);
                MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorEvolution>(mBagIndex);
                break;
        }

        MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorSelect>();
    }

    public void Button_No_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorSelect>();
    }
}
