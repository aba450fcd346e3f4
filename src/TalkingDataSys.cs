/*
 * Provides event-reporting entry points for drama progress, rewards, mail, currency gains and
 * spending, gifts and warrior operations. Apart from the private GetDramaName, every method here
 * has an empty body, so calling one changes nothing. The public fields hold money amounts and a
 * gift index as plain values.
 */
using System.Collections.Generic;
using UnityEngine;

public class TalkingDataSys : Singleton<TalkingDataSys>
{
    public byte SendGiftIndex;
    public uint WarriorSellMoney;
    public uint PassStageSpendMoney;
    public uint WarrriorCombineMoney;
    public uint WarrriorEnhanceMoney;
    public uint WarrriorEvolutionMoney;
    private string TalkingDataOrderID;

    public void Start()
    {
    }

    public void End()
    {
    }

    public void InitRole()
    {
    }

    public void SetLv()
    {
    }

    public void CreditCardSavePoint(object purchaseInfo)
    {
    }

    public void SavePointSucess()
    {
    }

    public void PurchaseItem(string item, int itemNum, double money)
    {
    }

    public void BeginDrama(ushort dramaID)
    {
    }

    public void CompeleteDrama(ushort dramaID)
    {
    }

    public void FailedDrama(ushort dramaID)
    {
    }

    /// <summary>
    /// Returns an empty string for a drama ID missing from GData.DramaData; otherwise it resolves
    /// the drama's NameStringID through GString.
    /// </summary>
    private string GetDramaName(ushort dramaID)
    {
        if (!GData.DramaData.ContainsKey(dramaID))
        {
            return string.Empty;
        }
        uint stringID = GData.DramaData[dramaID].NameStringID;
        return Singleton<GString>.Inst[stringID];
    }

    public void GetReward(uint num, string reason)
    {
    }

    public void GetLoginAward(byte index)
    {
    }

    public void GetMail(byte mailSaveIndex)
    {
    }

    public void UseRaids()
    {
    }

    public void GetMoney(uint moneyNum, string Channel)
    {
    }

    public void SpendMoney(uint moneyNum, string Channel)
    {
    }

    public void SoulExchangeSucess()
    {
    }

    public void GetSoul(uint soulNum, string Channel)
    {
    }

    public void SendGiftSucessed(int sucessedNum)
    {
    }

    public void GetGiftSucessed(byte saveIndex)
    {
    }

    public void GetAllGiftSucessed(List<TFriendGiveMeGift> failGetGift)
    {
    }

    public void WarriorSellSucessed()
    {
    }

    public void PassStageSucessed()
    {
    }

    public void CombieWarriorSucessed()
    {
    }

    public void EvolutionWarriorSucessed()
    {
    }

    public void EnhanceWarriorSucessed()
    {
    }

    public void CheckAchievement(ushort flag)
    {
    }
}
