/*
 * Lets a player with no PvP nation pick one of three nations, or forwards to UI_PvP when a nation
 * is already set. On open it clears the UI_Previous message, labels the three nation attributes
 * from a PvPNationGrowData entry, and builds the current season's date range. Each nation button
 * builds a confirmation text from that nation's level and bonus, then opens a checkbox that
 * carries the nation. On confirmation, CheckCallBack sends the nation byte as message 101.
 */
using System;
using UnityEngine;

public class UI_PvP_ChooseNation : UI_Base
{
    /// <summary>
    /// Label i shows NationGrow[i], the same index GetCheckContent derives as the nation minus
    /// ENation.Wei.
    /// </summary>
    public UILabel[] Label_Attribute = new UILabel[3];
    public UILabel Label_Time;
    public TweenPosition PositionTweener;

    protected override void OnLoadComplete()
    {
        this.PositionTweener.duration = 0.3f;
    }
    protected override void OnOpenUI(params object[] paramList)
    {
        UI_Previous uI_Previous = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
        if (uI_Previous != null)
        {
            uI_Previous.Clear(string.Empty);
        }
        // When a nation is already chosen, UI_PvP opens and this method returns before
        // base.OnOpenUI and the slide-in tween.
        if (Singleton<GRole>.Inst.RoleData.PvP_Nation != ENation.None)
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP>(new object[0]);
            return;
        }
        // The loop breaks after one pass, so only the first entry the dictionary enumerates is
        // used, and only its attribute kinds. An empty dictionary leaves the labels unchanged, and
        // the entry must hold at least three NationGrow items.
        foreach (byte key in GData.PvPNationGrowData.Keys)
        {
            for (int i = 0; i < 3; i++)
            {
                this.Label_Attribute[i].text = GFunction.Get_Attribute_String(GData.PvPNationGrowData[key].NationGrow[i].Kind);
            }
            break;
        }
        this.Label_Time.text = string.Empty;
        TPvPSeasonData currentPvPSeasonData = GFunction.Get_PvP_NowSeasonData(Singleton<TimeSys>.Inst.Now);
        TPvPSeasonData nextPvPSeasonData = GFunction.Get_PvP_NextSeasonData(Singleton<TimeSys>.Inst.Now);
        // An ID of 0 means no current season, and the text stays empty.
        if (currentPvPSeasonData.ID != 0u)
        {
            this.Label_Time.text = this.Label_Time.text + string.Format(Singleton<GString>.Inst[60333u], currentPvPSeasonData.StartMonth, currentPvPSeasonData.StartDay) + "~";
        }
        // The end date is the day before the next season starts. AddDays handles month and year
        // rollover, so a next season starting on the 1st ends this one on the last day of the
        // previous month.
        if (currentPvPSeasonData.ID != 0u && nextPvPSeasonData.ID != 0u)
        {
            DateTime dateTime = new DateTime((int)nextPvPSeasonData.StartYear, (int)nextPvPSeasonData.StartMonth, (int)nextPvPSeasonData.StartDay).AddDays(-1.0);
            this.Label_Time.text += string.Format(Singleton<GString>.Inst[60333u], dateTime.Month, dateTime.Day);
        }
        base.OnOpenUI(paramList);
        this.PositionTweener.PlayForward();
    }
    protected override bool OnCloseUI(params object[] paramList)
    {
        this.PositionTweener.PlayReverse();
        return true;
    }
    public void Button_Wei_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // PvP_NationExp index 0 is read for this nation, and its exp is converted to a level.
        string checkContent = this.GetCheckContent(ENation.Wei, GFunction.Get_PvP_NationLv(Singleton<GRole>.Inst.PvP_NationExp[0]));
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
        {
            Singleton<GString>.Inst[60219u],
            string.Empty,
            checkContent,
            Singleton<GString>.Inst[60009u],
            Singleton<GString>.Inst[60010u],
            string.Empty,
            new CheckBoxCallback(this.CheckCallBack),
            ENation.Wei
        });
    }
    public void Button_Shu_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        string checkContent = this.GetCheckContent(ENation.Shu, GFunction.Get_PvP_NationLv(Singleton<GRole>.Inst.PvP_NationExp[1]));
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
        {
            Singleton<GString>.Inst[60219u],
            string.Empty,
            checkContent,
            Singleton<GString>.Inst[60009u],
            Singleton<GString>.Inst[60010u],
            string.Empty,
            new CheckBoxCallback(this.CheckCallBack),
            ENation.Shu
        });
    }
    public void Button_Wu_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        string checkContent = this.GetCheckContent(ENation.Wu, GFunction.Get_PvP_NationLv(Singleton<GRole>.Inst.PvP_NationExp[2]));
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(new object[]
        {
            Singleton<GString>.Inst[60219u],
            string.Empty,
            checkContent,
            Singleton<GString>.Inst[60009u],
            Singleton<GString>.Inst[60010u],
            string.Empty,
            new CheckBoxCallback(this.CheckCallBack),
            ENation.Wu
        });
    }
    private string GetCheckContent(ENation nation, byte level)
    {
        string text = string.Format(Singleton<GString>.Inst[60220u], GFunction.Get_PvP_NationString(nation), level.ToString());
        // Both the level key and the nation offset must be valid for the bonus line. For example,
        // level 3 at offset 1 needs key 3 and at least two NationGrow items; otherwise only the
        // first line is returned.
        int num = (int)(nation - ENation.Wei);
        if (GData.PvPNationGrowData.ContainsKey(level) && num >= 0 && num < GData.PvPNationGrowData[level].NationGrow.Length)
        {
            // The bonus value is divided by 10 before display.
            text += "\n" + string.Format(Singleton<GString>.Inst[60221u], GFunction.Get_Attribute_String(GData.PvPNationGrowData[level].NationGrow[num].Kind), (GData.PvPNationGrowData[level].NationGrow[num].Value / 10).ToString());
        }
        return text;
    }

    private void CheckCallBack(ECheckBoxResult result, object param)
    {
        // The checkbox is closed for every result, including cancel.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>(new object[0]);
        if (result != ECheckBoxResult.True)
        {
            return;
        }
        // The param is the ENation that the button boxed into the checkbox parameters; it is sent
        // as a single byte.
        ENation nation = (ENation)param;
        PacketData packetData = new PacketData();
        packetData.Push((byte)nation);
        MonoSingleton<GProtocol>.Inst.SendMsg(SC.PvPBattle, 101, packetData, true);
    }
    public void Button_Switch_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        // Opens UI_DramaGroup with the Main group.
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>(new object[]
        {
            EDramaGroup.Main
        });
    }
}
