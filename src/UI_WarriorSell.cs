/*
 * Shows the warriors picked for sale, adds up their sell price and, once the sale is confirmed,
 * sends their bag indices to the server. OnOpenUI fills the ten head slots from the chosen list,
 * turns on a warning when any picked warrior has three or more stars, and shows the total.
 * Button_Sell asks through UI_CheckBox first when warned, or else calls ChackCallback directly,
 * which builds and sends the packet.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_WarriorSell : UI_Base
{
    /// <summary>
    /// Only the first ten chosen warriors get a slot; later entries are still priced and sent.
    /// </summary>
    public UIWarriorHead[] Warriors = new UIWarriorHead[10];

    public UILabel Label_Money;

    private List<short> mChooseList;
    private bool mWarning = false;

    protected override void OnOpenUI(object[] paramList)
    {
        // paramList[0] must be a List<short> of bag indices; without it every slot is hidden and
        // the total is 0.
        mChooseList = paramList.Length >= 1 ? (List<short>)paramList[0] : null;
        mWarning = false;

        for (int i = 0; i < Warriors.Length; i++)
        {
            if (mChooseList == null || i >= mChooseList.Count)
            {
                Warriors[i].Refresh(0, 0, 0, typeof(UI_WarriorSell).ToString(), false, false, false, false, false, EWarriorInfo.None);
                Warriors[i].gameObject.SetActive(false);
                continue;
            }

            // An out-of-range index hides its slot but stays in mChooseList.
            if (mChooseList[i] < 0 || mChooseList[i] >= Singleton<GRole>.Inst.RoleData.Warriors.Length)
            {
                Warriors[i].Refresh(0, 0, 0, typeof(UI_WarriorSell).ToString(), false, false, false, false, false, EWarriorInfo.None);
                Warriors[i].gameObject.SetActive(false);
                continue;
            }

            if (GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID))
            {
                // Three or more stars turns on the confirmation prompt in Button_Sell.
                if (GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID].Star >= 3)
                    mWarning = true;
            }

            Warriors[i].Refresh(Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID, Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LV, Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LimitLV, typeof(UI_WarriorSell).ToString(), false, false, false, false, false, EWarriorInfo.Lv);
            Warriors[i].gameObject.SetActive(true);
        }

        uint mMoney = 0;
        for (int i = 0; mChooseList != null && i < mChooseList.Count; i++)
        {
            if (!GFunction.Check_Role_WarriorIndex(mChooseList[i]))
                continue;
            if (!GData.WarriorData.ContainsKey(Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID))
                continue;

            // Price is SellMoney times level, so SellMoney 50 at level 8 adds 400 to the total.
            mMoney += GData.WarriorData[Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].WarriorID].SellMoney * Singleton<GRole>.Inst.RoleData.Warriors[mChooseList[i]].LV;                
        }

        Label_Money.text = Singleton<GString>.Inst[60044] + mMoney.ToString();
        // The same total is also handed to TalkingDataSys.
        Singleton<TalkingDataSys>.Inst.WarriorSellMoney = mMoney;

        base.OnOpenUI(paramList);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        Singleton<TextureManager>.Inst.Drop(typeof(UI_WarriorSell).ToString());

        return base.OnCloseUI(paramList);
    }

    public void Sprite_Mask_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorSell>();        
    }

    public void Button_Sell_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        if (mWarning)
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(Singleton<GString>.Inst[60264], string.Empty, Singleton<GString>.Inst[60265],
                Singleton<GString>.Inst[60009], Singleton<GString>.Inst[60010], string.Empty, new CheckBoxCallback(ChackCallback));
        }
        else
        {
            // With no warning, the sale goes ahead as if the player had confirmed.
            ChackCallback(ECheckBoxResult.True, null);
        }
    }

    public void ChackCallback(ECheckBoxResult result, object param)
    {
        // The check box is closed first on both paths, including when it was never opened.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
        if (result != ECheckBoxResult.True)
        {
            return;
        }

        PacketData mPacket = new PacketData();
        // Packet layout: the count as one byte, then each index as a short. A list of 256 entries
        // would write a count of 0.
        mPacket.Push((byte)mChooseList.Count);
        for (int i = 0; i < mChooseList.Count; i++)
        {
            mPacket.Push(mChooseList[i]);
        }
        MonoSingleton<GProtocol>.Inst.SendMsg(3, 5, mPacket, true);
    }
}
