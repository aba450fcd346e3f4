/*
 * Shows the player's PvP nation, its level bonus, and the current season's rewards for each rank
 * band. The nation level comes from PvP_NationExp when the offset from ENation.Wei passes
 * Check_NationIndex; otherwise level 1 is shown. When an award table for the current time and
 * nation exists, SetData walks five rank bands of four slots each. SetWarriorAndAward then shows
 * each slot as a warrior head, a generic award, or nothing.
 */
using UnityEngine;

public class UI_PvP_NationInfo : UI_Base
{
    public UILabel Label_Nation;
    public UILabel Label_NationAdd;
    /// <summary>
    /// Each band has four slots, matching the four-step loop in SetData.
    /// </summary>
    public UIWarriorHead[] WarriorHead_1_To_3 = new UIWarriorHead[4];
    public UIWarriorHead[] WarriorHead_4_To_10 = new UIWarriorHead[4];
    public UIWarriorHead[] WarriorHead_11_To_100 = new UIWarriorHead[4];
    public UIWarriorHead[] WarriorHead_101_To_200 = new UIWarriorHead[4];
    public UIWarriorHead[] WarriorHead_200_To_All = new UIWarriorHead[4];
    public UIAward[] Award_1_To_3 = new UIAward[4];
    public UIAward[] Award_4_To_10 = new UIAward[4];
    public UIAward[] Award_11_To_100 = new UIAward[4];
    public UIAward[] Award_101_To_200 = new UIAward[4];
    public UIAward[] Award_200_To_ALL = new UIAward[4];
    public TweenPosition PositionTweener;

    protected override void OnLoadComplete()
    {
        this.PositionTweener.duration = 0.3f;
    }
    protected override void OnOpenUI(params object[] paramList)
    {
        int num = (int)(Singleton<GRole>.Inst.RoleData.PvP_Nation - ENation.Wei);
        // Check_NationIndex guards the index into PvP_NationExp. When the check fails, for example
        // for ENation.None, level 1 is used instead.
        this.Label_Nation.text = string.Format(Singleton<GString>.Inst[60241u], GFunction.Get_PvP_NationString(Singleton<GRole>.Inst.RoleData.PvP_Nation), GFunction.Check_NationIndex(num) ? GFunction.Get_PvP_NationLv(Singleton<GRole>.Inst.PvP_NationExp[num]) : (byte)1);
        this.Label_NationAdd.text = GFunction.Get_PvP_NationAddString(Singleton<GRole>.Inst.RoleData.PvP_Nation, GFunction.Check_NationIndex(num) ? GFunction.Get_PvP_NationLv(Singleton<GRole>.Inst.PvP_NationExp[num]) : (byte)1);
        TPvPSeasonAwardData tPvPSeasonAwardData = GFunction.Get_PvP_AwardData(Singleton<TimeSys>.Inst.Now, Singleton<GRole>.Inst.RoleData.PvP_Nation);
        // An ID of 0 means no award table, and the slots keep whatever they showed before.
        if (tPvPSeasonAwardData.ID > 0u)
        {
            this.SetData(tPvPSeasonAwardData);
        }
        base.OnOpenUI(paramList);
        this.PositionTweener.PlayForward();
    }
    protected override bool OnCloseUI(params object[] paramList)
    {
        this.PositionTweener.PlayReverse();
        return true;
    }
    protected override void OnCloseTweenFinish()
    {
        // Releases the textures that warrior heads registered under this class's name.
        Singleton<TextureManager>.Inst.Drop(typeof(UI_PvP_NationInfo).ToString());
    }
    private void SetData(TPvPSeasonAwardData aAwardData)
    {
        // Each band's award array in the data must have at least four entries.
        for (int i = 0; i < 4; i++)
        {
            this.SetWarriorAndAward(ref aAwardData.Award_1_To_3[i], ref this.WarriorHead_1_To_3[i], ref this.Award_1_To_3[i]);
            this.SetWarriorAndAward(ref aAwardData.Award_4_To_10[i], ref this.WarriorHead_4_To_10[i], ref this.Award_4_To_10[i]);
            this.SetWarriorAndAward(ref aAwardData.Award_11_To_100[i], ref this.WarriorHead_11_To_100[i], ref this.Award_11_To_100[i]);
            this.SetWarriorAndAward(ref aAwardData.Award_101_To_200[i], ref this.WarriorHead_101_To_200[i], ref this.Award_101_To_200[i]);
            // The data field Award_201_To_ALL feeds the UI arrays named 200_To_All.
            this.SetWarriorAndAward(ref aAwardData.Award_201_To_ALL[i], ref this.WarriorHead_200_To_All[i], ref this.Award_200_To_ALL[i]);
        }
    }
    private void SetWarriorAndAward(ref TPvPAwardData PvPAwardData, ref UIWarriorHead WarriorHead, ref UIAward Award)
    {
        // Each slot shows at most one widget: the warrior head, the award, or neither.
        switch (PvPAwardData.Kind)
        {
        case EAward.None:
            WarriorHead.gameObject.SetActive(false);
            Award.gameObject.SetActive(false);
            break;
        case EAward.Warrior:
            // Value holds a warrior ID drawn at level 1. The head stays visible only if
            // GData.WarriorData has that ID, so unknown IDs are hidden.
            WarriorHead.Refresh((ushort)PvPAwardData.Value, 1, 0, typeof(UI_PvP_NationInfo).ToString(), false, false, false, false, false, EWarriorInfo.None, 0, false, false, false);
            WarriorHead.gameObject.SetActive(GData.WarriorData.ContainsKey((ushort)PvPAwardData.Value));
            Award.gameObject.SetActive(false);
            break;
        default:
            // Every other award kind goes to UIAward with its kind and value.
            Award.Refresh(PvPAwardData.Kind, PvPAwardData.Value);
            WarriorHead.gameObject.SetActive(false);
            break;
        }
    }
}
