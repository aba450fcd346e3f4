/*
 * End-to-end shop and summon tests. Each test starts a GameRun, logs in and taps through screens
 * and dialogs the way a player would. It then checks role data in Singleton<GRole> and label text
 * against table rows in GData and strings in GString. The helpers tap a button and wait with
 * RunUntil for the next screen, failing with a message if it does not appear, so they must be
 * called in screen order. The gem counts asserted assume the seed's starting cash unless the
 * GameRun is given an override of Cash.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shop and summon jobs played from the start: summon warriors, soul exchange, buy energy and slots,
/// a prepaid card the server refuses, a spending-tier reward, and the buy-cash screen's packs
/// bought through Google billing and MyCard, which answer unpaid.
/// </summary>
[Collection("Engine")]
public class ShopJobTests
{
    private static void OpenStore()
    {
        GameRun.Tap<UI_Main>("Buttom/Button_Store");
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Store>(), 5f), "no store");
    }

    private static void OpenDraw()
    {
        GameRun.Tap<UI_Main>("Buttom/Button_Draw");
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Draw>(), 5f), "no summon screen");
    }

    /// <summary>
    /// A cash summon from the summon screen: one (the check box's first button) or ten (its second),
    /// up to the door screen.
    /// </summary>
    private static void CashSummon(string checkBoxButton)
    {
        GameRun.Tap<UI_Draw>("CashButton");
        GameRun.Tap<UI_CheckBox>(checkBoxButton);
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_BuyWarrior>(), 5f), "no door screen");
    }

    /// <summary>
    /// The door screen's hand, up to the lottery result.
    /// </summary>
    private static UI_LotteryResult OpenDoor()
    {
        GameRun.Tap<UI_BuyWarrior>("Hand");
        // Waits ten seconds, twice the other screen changes, for the door to open.
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_LotteryResult>(), 10f), "no lottery result");
        return GameRun.Screen<UI_LotteryResult>();
    }

    private static int CountWarriors(ushort warriorID)
    {
        // Counts every slot holding warriorID, so a gained duplicate shows as a rise of one.
        return Singleton<GRole>.Inst.RoleData.Warriors.Count(w => w.WarriorID == warriorID);
    }

    [Fact]
    public void CashSummonShowsNewWarrior()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenDraw();
            CashSummon("Button_1");
            // One summon leaves exactly one index, which points into the role's Warriors array.
            Assert.Single(Singleton<StoreSys>.Inst.WarriorIndexList);
            TWarriorSaveData aNew = Singleton<GRole>.Inst.RoleData.Warriors[Singleton<StoreSys>.Inst.WarriorIndexList[0]];
            Assert.True(GData.WarriorData.ContainsKey(aNew.WarriorID));
            // The door screen must show the GString text for the summoned warrior's Name id in
            // WarriorData.
            Assert.Equal(Singleton<GString>.Inst[(uint)GData.WarriorData[aNew.WarriorID].Name], OpenDoor().Label_WarriorName.text);
            // After the reveal the game opens the warrior info screen by itself.
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorInfo>(), 10f), "no warrior info after the reveal");
            // One summon's 5 gems (Money CashBuyWarrior) from the seed's 100.
            Assert.Equal("95", GameRun.Screen<UI_Main>().Label_Cash.text);

            // Ten summons: the single result's name stays hidden, and Previous after the reveal
            // leads back to the summon screen.
            GameRun.Tap<UI_Previous>("Button_Previous");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Draw>(), 5f), "no summon screen after the single result");
            CashSummon("Button_2");
            UI_LotteryResult aResult = OpenDoor();
            // With ten results no single name is shown, so the label is inactive in the hierarchy.
            Assert.False(aResult.Label_WarriorName.gameObject.activeInHierarchy);
            // Ten reveals can run long, so the wait allows 60 seconds for EResultState.End.
            Assert.True(GameRun.RunUntil(() => aResult.LotteryResultState == UI_LotteryResult.EResultState.End, 60f), "reveal not ended");
            GameRun.Tap<UI_Previous>("Button_Previous");
            // Requiring the lottery result to be gone as well confirms Previous closed it rather
            // than opening the summon screen on top of it.
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Draw>() && !GameRun.Visible<UI_LotteryResult>(), 5f), "no summon screen after the ten summons");
        }
    }

    [Fact]
    public void CashSummonShortOfGemsOffersTopUp()
    {
        // One gem is below the 5 a summon costs, so the check box turns into a top-up offer.
        using (GameRun aRun = new GameRun(r => r["Cash"] = 1))
        {
            aRun.Login();
            OpenDraw();
            GameRun.Tap<UI_Draw>("CashButton");
            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.Equal("Not enough gems to summon.", GameRun.Screen<UI_CheckBox>().Label_Content.text);
            Assert.Equal("Buy gems", GameRun.Screen<UI_CheckBox>().Label_Button_1.text);
        }
    }

    [Fact]
    public void SoulExchangeGivesExchangeWarrior()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenDraw();
            GameRun.Tap<UI_Draw>("SoulButton");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_SoulExchange>(), 5f), "no soul exchange");
            // The test expects the Exchange button to trade for the first ExchangeData row's
            // warrior.
            ushort aWarriorID = GData.ExchangeData.Values.First().WarriorID;
            int aBefore = CountWarriors(aWarriorID);
            GameRun.Tap<UI_SoulExchange>("Exchange");
            GameRun.Tap<UI_CheckBox>("Button_1");
            // The centre message with GString id 60326 marks the exchange as done, and the warrior
            // count is checked only after it appears.
            Assert.True(GameRun.RunUntil(() => GameRun.CenterMessages().Contains(Singleton<GString>.Inst[60326]), 5f), "no exchange message");
            Assert.Equal(aBefore + 1, CountWarriors(aWarriorID));
            // The row's 10 PvP coins from the seed's 20.
            Assert.Equal("PvP coins: 10", GameRun.Screen<UI_Previous>().Label_Message.text);
        }
    }

    [Fact]
    public void BuyEnergyAndSlots()
    {
        // 15 gems: three purchases of 5 (Money Power, WarriorSpace, FriendSpace), then too few.
        using (GameRun aRun = new GameRun(r => r["Cash"] = 15))
        {
            aRun.Login();
            OpenStore();
            GRole aRole = Singleton<GRole>.Inst;
            UILabel aCash = GameRun.Screen<UI_Main>().Label_Cash;
            // The refill must be visible as a change, so energy is first checked to be below the
            // level's maximum.
            Assert.True(aRole.RoleData.Energy < GFunction.Get_Role_MaxEN(aRole.RoleData.Level));
            GameRun.Tap<UI_Store>("BuyPower");
            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.True(GameRun.RunUntil(() => aRole.RoleData.Energy == GFunction.Get_Role_MaxEN(aRole.RoleData.Level), 5f), "energy not refilled");
            Assert.Contains(Singleton<GString>.Inst[60297], GameRun.CenterMessages());
            // 15 - 5 = 10 after the energy purchase.
            Assert.Equal("10", aCash.text);
            GameRun.Tap<UI_Store>("BuyWarriorBag");
            GameRun.Tap<UI_CheckBox>("Button_1");
            GameRun.Tap<UI_Store>("BuyFriendSpace");
            GameRun.Tap<UI_CheckBox>("Button_1");
            // Both slot purchases report with the same GString message, so it must appear twice.
            Assert.Equal(2, GameRun.CenterMessages().Count(m => m == Singleton<GString>.Inst[60168]));
            // 10 - 5 - 5 = 0.
            Assert.Equal("0", aCash.text);
            // Each purchase added the 5 slots its offer names; with no gems left the store offers cash.
            GameRun.Tap<UI_Store>("BuyFriendSpace");
            // 25 and 55 are the totals after one purchase of 5 each, so the counts before were 20
            // and 50.
            Assert.Equal("Friend slots: 25", GameRun.Screen<UI_CheckBox>().Label_ContentTitle.text);
            GameRun.Tap<UI_CheckBox>("Button_2");
            GameRun.Tap<UI_Store>("BuyWarriorBag");
            Assert.Equal("Warrior slots: 55", GameRun.Screen<UI_CheckBox>().Label_ContentTitle.text);
            GameRun.Tap<UI_CheckBox>("Button_1");
            // With 0 gems, confirming the warrior-slot offer shows the GString 60323 text instead
            // of buying.
            Assert.Equal(Singleton<GString>.Inst[60323], GameRun.Screen<UI_CheckBox>().Label_Content.text);
        }
    }

    [Fact]
    public void PrepaidCardIsRefused()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenStore();
            // Cash is recorded first so the refusal can be shown to leave it unchanged.
            uint aCash = Singleton<GRole>.Inst.RoleData.Cash;
            GameRun.Tap<UI_Store>("BuyMoney");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_StoreBuyCash>(), 5f), "no buy-cash screen");
            GameRun.Tap<UI_StoreBuyCash>("NineCard");
            UI_StoreBuyCash aScreen = GameRun.Screen<UI_StoreBuyCash>();
            // The card number and password are set on the inputs directly rather than typed.
            aScreen.mInput_Acc.value = "ABCD1234";
            aScreen.mInput_Pwd.value = "pw5678";
            GameRun.Tap<UI_StoreBuyCash>("SavePoint");
            // The error shown is the GString entry whose id is the numeric value of
            // EProtocolResult.ERR_CardError.
            Assert.True(GameRun.RunUntil(() => GameRun.CenterMessages().Contains(Singleton<GString>.Inst[(uint)EProtocolResult.ERR_CardError]), 5f), "no card error");
            Assert.Equal(aCash, Singleton<GRole>.Inst.RoleData.Cash);
        }
    }

    [Fact]
    public void SpendingTierRewardIsClaimedOnce()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenStore();
            GameRun.Tap<UI_Store>("BuyPreferentialGifts");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_StorePreferential>(), 5f), "no spending tiers");
            // Takes the first tier the seed's TotalSaveMoney already reaches; the test expects it
            // in the list's first row.
            TPreferentialData aTier = GData.PreferentialData.Values.First(t => t.TotalMoney <= Singleton<GRole>.Inst.RoleData.TotalSaveMoney);
            UIButton aReceive = GameRun.Screen<UI_StorePreferential>().transform.Find("ScrollView/ItemController/Item/Button_Receive").GetComponent<UIButton>();
            Assert.True(aReceive.isEnabled);
            Assert.Equal("10 gems, 1000 money, 10 energy, 50 friend points, Training Doll", aReceive.transform.parent.Find("Label_Reward_Explane").GetComponent<UILabel>().text);
            uint aCash = Singleton<GRole>.Inst.RoleData.Cash;
            GameRun.Tap<UI_StorePreferential>("ScrollView/ItemController/Item/Button_Receive");
            Assert.True(GameRun.RunUntil(() => Singleton<GRole>.Inst.ForeverFlag_Have(aTier.AwardFlag), 5f), "tier not claimed");
            // Cash must rise by exactly the tier's Cash award; the other award kinds in
            // TpreferentialAy are not checked here.
            Assert.Equal(aCash + aTier.TpreferentialAy.First(a => a.AwardKind == EAward.Cash).AwardNum, Singleton<GRole>.Inst.RoleData.Cash);
            // The same button is disabled after the claim, so the tier cannot be claimed a second
            // time.
            Assert.False(aReceive.isEnabled);
        }
    }

    [Fact]
    public void BuyCashPacksAnswerUnpaid()
    {
        // The handler keeps the last failure text and is removed in finally, so later tests never
        // receive it.
        string aAnswer = null;
        Action<string> aFailed = e => aAnswer = e;
        GoogleIABManager.purchaseFailedEvent += aFailed;
        try
        {
            using (GameRun aRun = new GameRun())
            {
                aRun.Login();
                OpenStore();
                uint aCash = Singleton<GRole>.Inst.RoleData.Cash;
                GameRun.Tap<UI_Store>("BuyMoney");
                Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_StoreBuyCash>(), 5f), "no buy-cash screen");
                GameRun.Tap<UI_StoreBuyCash>("Tab_Store");
                // The first cell is the first Store row: its gems and the price text of its row.
                TStoreData aPack = GData.StoreData.Values.First();
                Transform aItem = GameRun.Screen<UI_StoreBuyCash>().transform.Find("StoreDragObj/ScrollView/ItemController/Item");
                Assert.Equal(aPack.StoneNum.ToString(), aItem.Find("Label_Gem").GetComponent<UILabel>().text);
                Assert.Equal(Singleton<GString>.Inst[aPack.StrNo], aItem.Find("Label_Price").GetComponent<UILabel>().text);

                GameRun.Tap<UI_StoreBuyCash>("StoreDragObj/ScrollView/ItemController/Item");
                // The answer "unpaid" is expected straight after the tap, with the UI_Waiting mask
                // already closed.
                Assert.Equal("unpaid", aAnswer);
                Assert.False(GameRun.Visible<UI_Waiting>());

                aAnswer = null;
                GameRun.Tap<UI_StoreBuyCash>("Tab_MyCard");
                GameRun.Tap<UI_StoreBuyCash>("StoreDragObj/ScrollView/ItemController/Item");
                // The Tab_MyCard purchase is expected not to raise purchaseFailedEvent, so aAnswer
                // stays null.
                Assert.Null(aAnswer);
                // Both purchases ended: the one-purchase latch is free again and no cash came.
                Assert.True(Singleton<StoreSys>.Inst.EnableSavePoint());
                Assert.Equal(aCash, Singleton<GRole>.Inst.RoleData.Cash);
            }
        }
        finally
        {
            GoogleIABManager.purchaseFailedEvent -= aFailed;
        }
    }
}
