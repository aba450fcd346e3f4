/*
 * Lets the player choose which key orders the assist list. On open it copies the current key from
 * the open UI_Assist and highlights it. Each key button changes only the local choice and its
 * highlight, and OK pushes a changed choice back by running UI_Assist.UpdateSort before closing
 * the dialog.
 */
using UnityEngine;
using System;

public class UI_Assist_Sort : UI_Base
{
    public UILabel Label_Level;
    public UILabel Label_Career;
    public UILabel Label_Element;
    public UILabel Label_Star;
    public UILabel Label_Power;
    public UILabel Label_Hp;
    public UILabel Label_Restore;

    /// <summary>
    /// Stays local until OK; it starts at Lv when no UI_Assist is found.
    /// </summary>
    private EWarriorBagSort mSort = EWarriorBagSort.Lv;

    protected override void OnOpenUI(object[] paramList)
    {
        UI_Assist ui = (UI_Assist)MonoSingleton<UIMgr>.Inst.GetUI<UI_Assist>();
        if (ui != null)
        {
            mSort = ui.Sort;
        }
        UpdateSort();

        base.OnOpenUI(paramList);
    }

    public void Button_OK_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        UI_Assist ui = (UI_Assist)MonoSingleton<UIMgr>.Inst.GetUI<UI_Assist>();
        // Re-sorting is skipped when the key is unchanged or the assist screen is missing.
        if (ui != null && mSort != ui.Sort)
        {
            CoroutineManager.StartCoroutineEx(ui.UpdateSort(mSort));
        }

        MonoSingleton<UIMgr>.Inst.CloseUI<UI_Assist_Sort>();
    }

    public void Button_Level_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        mSort = EWarriorBagSort.Lv;
        UpdateSort();
    }

    public void Button_Career_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        mSort = EWarriorBagSort.Career;
        UpdateSort();
    }

    public void Button_Element_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        mSort = EWarriorBagSort.Element;
        UpdateSort();
    }

    public void Button_Star_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        mSort = EWarriorBagSort.Star;
        UpdateSort();
    }

    public void Button_Power_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        mSort = EWarriorBagSort.Power;
        UpdateSort();
    }

    public void Button_Hp_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        mSort = EWarriorBagSort.Hp;
        UpdateSort();
    }

    public void Button_Restore_OnClick()
    {
        AudioMgr.Inst.PlaySound(19);

        mSort = EWarriorBagSort.Restore;
        UpdateSort();
    }

    private void UpdateSort()
    {
        // selectStr underlines a name in yellow. Only the label that matches mSort is wrapped, so
        // with mSort Power only Label_Power is highlighted and the others show plain text.
        string selectStr = GColor.FormatColor(GColor.Yellow, "[u]{0}[/u]");
        Label_Level.text = mSort != EWarriorBagSort.Lv ? GString.Inst[60082u] : string.Format(selectStr, GString.Inst[60082u]);
        Label_Career.text = mSort != EWarriorBagSort.Career ? GString.Inst[60029u] : string.Format(selectStr, GString.Inst[60029u]);
        Label_Element.text = mSort != EWarriorBagSort.Element ? GString.Inst[60034u] : string.Format(selectStr, GString.Inst[60034u]);
        Label_Star.text = mSort != EWarriorBagSort.Star ? GString.Inst[60083u] : string.Format(selectStr, GString.Inst[60083u]);
        Label_Power.text = mSort != EWarriorBagSort.Power ? GString.Inst[60026u] : string.Format(selectStr, GString.Inst[60026u]);
        Label_Hp.text = mSort != EWarriorBagSort.Hp ? GString.Inst[60025u] : string.Format(selectStr, GString.Inst[60025u]);
        Label_Restore.text = mSort != EWarriorBagSort.Restore ? GString.Inst[60027u] : string.Format(selectStr, GString.Inst[60027u]);
    }
}
