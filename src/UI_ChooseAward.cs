/*
 * Offers a choice between a new warrior award, tied to the role's current grid, and up to five
 * other grids whose stage awards are warriors. OnOpenUI passes the warrior ID to Initialize, which
 * draws each option by the warrior's star rank and stores grid indices in the triggers'
 * TriggerInfo. Clicks copy the chosen index into mChooseGridIndex and move the Sprite_Choose
 * marker. Submitting stores a swap when another grid was chosen, then ends the award step through
 * StageMgr.
 */
using UnityEngine;

public class UI_ChooseAward : UI_Base
{
    public UISprite Sprite_Choose;
    public UISprite Sprite_Award_New;
    public UIEventTrigger Button_Award_New;
    public UISprite[] Sprite_Award = new UISprite[5];
    public UIEventTrigger[] Trigger_Award = new UIEventTrigger[5];

    /// <summary>
    /// Grid index currently picked. It starts as the role's current grid, which
    /// Button_Submit_OnClick treats as keeping the new warrior with no swap.
    /// </summary>
    private ushort mChooseGridIndex;

    protected override void OnOpenUI(params object[] paramList)
    {
        // The first parameter must be a boxed ushort, since unboxing any other type throws. With
        // no parameters, ID 0 is used.
        Initialize(paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0);
        base.OnOpenUI(paramList);
    }

    private void Initialize(ushort warriorID)
    {
        Debug.Log(string.Format("Before : {0} {1} {2} {3} {4}",
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[0],
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[1],
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[2],
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[3],
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[4]));

        // An unknown warrior ends the award step at once, leaving the slots as they were last
        // drawn.
        if (!GData.WarriorData.ContainsKey(warriorID))
        {
            Singleton<StageMgr>.Inst.GetAward_End();
            return;
        }

        Sprite_Award_New.spriteName = GFunction.Get_AwardWarrior_Sprite(GData.WarriorData[warriorID].Star);
        // The new warrior's button carries the current grid index, so clicking it returns the
        // choice to the default.
        Button_Award_New.TriggerInfo = Singleton<StageMgr>.Inst.Stage.Role.NowGrid.GridIndex;
        mChooseGridIndex = Singleton<StageMgr>.Inst.Stage.Role.NowGrid.GridIndex;
        Sprite_Choose.transform.localPosition = Sprite_Award_New.transform.localPosition;

        // Each slot is cleared first, so one that fails any check below stays blank and cannot be
        // chosen. A slot is filled only when its grid has a stage award entry and that award is a
        // warrior found in the warrior table; its trigger then carries that grid index.
        for (int i = 0; i < 5; i++)
        {
            Trigger_Award[i].TriggerInfo = null;
            Sprite_Award[i].spriteName = string.Empty;

            ushort index = Singleton<StageMgr>.Inst.ChooseAwardGridIndex[i];

            if (!Singleton<GRole>.Inst.GameSetting.StageAwardTable.ContainsKey(index))
            {
                continue;
            }

            TStageGridAward stageAward = Singleton<StageMgr>.Inst.GetAward_GetAwardData(index, true, EGrid.None);

            if (stageAward.Kind != EAward.Warrior)
            {
                continue;
            }

            if (!GData.WarriorData.ContainsKey((ushort)stageAward.Value))
            {
                continue;
            }

            Sprite_Award[i].spriteName = GFunction.Get_AwardWarrior_Sprite(GData.WarriorData[(ushort)stageAward.Value].Star);
            Trigger_Award[i].TriggerInfo = index;
        }
    }

    public void Sprite_Award_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        // A blank slot (no grid index given in Initialize) cannot be chosen.
        if (UIEventTrigger.current == null || UIEventTrigger.current.TriggerInfo == null)
        {
            return;
        }

        mChooseGridIndex = (ushort)UIEventTrigger.current.TriggerInfo;
        Sprite_Choose.transform.localPosition = UIEventTrigger.current.transform.localPosition;
    }

    public void Button_Submit_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        // Choosing the current grid skips both calls. Otherwise the picked index goes in the
        // thirteenth argument of one call and the current grid index in the twelfth of the other,
        // with every other argument -1 or false.
        if (mChooseGridIndex != Singleton<StageMgr>.Inst.Stage.Role.NowGrid.GridIndex)
        {
            Singleton<GRole>.Inst.GameSetting.SetStageTemporary(-1, -1, -1, -1, -1, -1, -1, false, -1, -1, -1, -1, mChooseGridIndex, -1, -1);
            Singleton<GRole>.Inst.GameSetting.SetStageTemporary(-1, -1, -1, -1, -1, -1, -1, false, -1, -1, -1, Singleton<StageMgr>.Inst.Stage.Role.NowGrid.GridIndex, -1, -1, -1);
        }

        // Runs whether or not a swap was stored.
        Singleton<StageMgr>.Inst.GetAward_End();

        Debug.Log(string.Format("After : {0} {1} {2} {3} {4}",
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[0],
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[1],
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[2],
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[3],
            Singleton<StageMgr>.Inst.ChooseAwardGridIndex[4]));
    }
}
