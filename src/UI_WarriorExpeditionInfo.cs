/*
 * Fills a grid of up to 16 reward slots from the award list passed on open, one pair of widgets
 * per slot. A warrior reward shows the slot's warrior head, any other kind shows its award icon,
 * and slots beyond the list are reset and hidden. The OK button clears the list and closes the UI.
 */
using System.Collections.Generic;

public class UI_WarriorExpeditionInfo : UI_Base
{
    //秀獎勵使用
    public UIWarriorHead[]                     Warriors = new UIWarriorHead[16];
    public UIAward[]                           Award = new UIAward[16];
    public List<TWarriorExpeditionAwardData>   AwardList = new List<TWarriorExpeditionAwardData>();

    #region 開啟
    protected override void OnOpenUI(object[] paramList)
    {
         // A missing or null first parameter yields an empty list, which hides every slot.
         AwardList = paramList.Length >= 1 && paramList[0] != null ? ((List<TWarriorExpeditionAwardData>)paramList[0]) : new List<TWarriorExpeditionAwardData>();

         UnityEngine.Debug.Log("AwardListCont " + AwardList.Count);
         for (int i = 0; i < Award.Length; ++i )
         {
             if (AwardList == null || i >= AwardList.Count) // Clear
             {
                 Warriors[i].Refresh((int)EWarriorID.None, (int)WarriorInfo.None, (int)WarriorInGame.None, typeof(UI_WarriorSell).ToString(), false, false, false, false, false);
                 Warriors[i].gameObject.SetActive(false);

                 Award[i].Refresh(EAward.None, (uint)global::EExpeditionKind.None);
                 Award[i].gameObject.SetActive(false);
             }
             else if (AwardList[i].Kind == EAward.Warrior)
             {
                 Warriors[i].gameObject.SetActive(true);
                 // For warrior rewards, Num is used as the warrior ID shown in the head.
                 Warriors[i].Refresh((ushort)AwardList[i].Num, 1, (int)WarriorInGame.None, typeof(UI_WarriorExpeditionInfo).ToString(), false, false, false, false, false);

                 Award[i].Refresh(EAward.None, (uint)global::EExpeditionKind.None);
                 Award[i].gameObject.SetActive(false);
                 UnityEngine.Debug.Log("Kind" + AwardList[i].Kind + "NUM" +AwardList[i].Num);
             }
             else  // 獎勵
             {
                 UnityEngine.Debug.Log("Kind" + AwardList[i].Kind + "NUM" +AwardList[i].Num);
                 Award[i].gameObject.SetActive(true);
                 Warriors[i].gameObject.SetActive(false);
                 // Non-warrior rewards pass kind and amount straight to the award widget.
                 Award[i].Refresh(AwardList[i].Kind, AwardList[i].Num);
             }
         }

        base.OnOpenUI(paramList);
    }
    #endregion
    #region 按鈕觸發
    public void Button_Enter_OnClick()
    {
        // Cleared so no stale rewards remain when the UI is closed.
        AwardList.Clear();
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorExpeditionInfo>();
    }
    #endregion
}
