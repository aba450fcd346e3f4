/*
 * Plays the warrior screens end to end from login, tapping objects by path and then checking both
 * the role data and the labels shown. Each test opens a GameRun, optionally edits the seed role
 * JSON through a callback, logs in and opens the warrior menu. Helpers read or tap the visible
 * cells of the warrior bag. Results are awaited with RunUntil, mostly within 5 s, and the
 * bracketed failure messages name what did not arrive. The money and cash labels on UI_Main are
 * checked as a running balance after each paid action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Warrior jobs played from the start: browse, sort, filter and view info, lock, edit a team,
/// combine, evolve, enhance, sell and the expedition with its harvest and rapid finish.
/// </summary>
[Collection("Engine")]
public class WarriorJobTests
{
    /// <summary>
    /// The seed role: bag slot 0 holds warrior 1 (leader of team 1, evolves to 2 with one warrior
    /// 30), slot 4 warrior 30 (the only one in no team).
    /// </summary>
    private static GameRun Start(Action<JObject> changeRole = null)
    {
        // changeRole receives the seed role as a JObject before Login, so a test can set a level,
        // flag or expedition field ahead of start-up. GameRun is disposable, and every test wraps
        // it in using.
        GameRun aRun = new GameRun(changeRole);
        aRun.Login();
        // Tap takes the screen type and the path of the object under that screen.
        GameRun.Tap<UI_Main>("Buttom/Button_Warrior");
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Warrior>(), 5f), "no warrior menu");
        return aRun;
    }

    /// <summary>
    /// index is a slot in RoleData.Warriors, not a warrior ID: in the seed, slot 0 holds warrior 1
    /// and slot 4 holds warrior 30.
    /// </summary>
    private static TWarriorSaveData Warrior(int index)
    {
        return Singleton<GRole>.Inst.RoleData.Warriors[index];
    }

    /// <summary>
    /// The warrior IDs of the bag cells on show.
    /// </summary>
    private static List<ushort> BagIDs()
    {
        // Hidden cells are skipped, so the list follows the current filter, in the order the cells
        // are shown.
        List<ushort> aIDs = new List<ushort>();
        foreach (UIWarriorHead aHead in GameRun.Screen<UI_WarriorBag>().Warriors)
        {
            if (aHead.gameObject.activeInHierarchy)
                aIDs.Add(aHead.FightData.ID);
        }
        return aIDs;
    }

    /// <summary>
    /// Taps the first visible cell showing warriorID and waits one second. Fails the test if no
    /// such cell is visible, for example when a filter hides it.
    /// </summary>
    private static void TapBagWarrior(ushort warriorID)
    {
        foreach (UIWarriorHead aHead in GameRun.Screen<UI_WarriorBag>().Warriors)
        {
            if (aHead.gameObject.activeInHierarchy && aHead.FightData.ID == warriorID)
            {
                Player.Tap(aHead.gameObject);
                GameRun.Wait(1f);
                return;
            }
        }
        Assert.Fail("no bag cell for warrior " + warriorID);
    }

    /// <summary>
    /// Menu → bag in that mode → the target warrior → UI_WarriorSelect → Yes.
    /// </summary>
    private static void SelectTarget(string menuButton, ushort warriorID)
    {
        // Expects the warrior menu to be showing. The select dialog must be up right after the
        // cell tap, since there is no wait before that check.
        GameRun.Tap<UI_Warrior>(menuButton);
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior bag");
        TapBagWarrior(warriorID);
        Assert.True(GameRun.Visible<UI_WarriorSelect>(), "no warrior select");
        GameRun.Tap<UI_WarriorSelect>("Button_Yes");
    }

    [Fact]
    public void BagSortsFiltersAndOpensWarriorInfo()
    {
        using (GameRun aRun = Start())
        {
            GameRun.Tap<UI_Warrior>("Button_Bag");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior bag");
            // Sorted before comparing, because the displayed order depends on the saved sort
            // setting.
            Assert.Equal(new ushort[] { 1, 5, 9, 13, 30 }, BagIDs().OrderBy(i => i).ToArray());

            GameRun.Tap<UI_WarriorBag>("Button_Sort");
            // Choosing the fighter career and level sort leaves three cells, in the order 9, 5,
            // 13, and saves EWarriorBagSort.Lv in GameSetting.WarriorSort.
            GameRun.Tap<UI_WarriorBag_Sort>("Sprite_Career_Fighter");
            GameRun.Tap<UI_WarriorBag_Sort>("Button_Level");
            GameRun.Tap<UI_WarriorBag_Sort>("Button_OK");

            Assert.False(GameRun.Visible<UI_WarriorBag_Sort>());
            Assert.Equal(EWarriorBagSort.Lv, Singleton<GRole>.Inst.GameSetting.WarriorSort);
            Assert.Equal(new ushort[] { 9, 5, 13 }, BagIDs().ToArray());

            TapBagWarrior(5);
            // Both conditions are required, so the bag has closed as well as the info screen
            // opening.
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorInfo>() && !GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior info");
            UI_WarriorInfo aInfo = GameRun.Screen<UI_WarriorInfo>();
            Assert.Equal("NO.5", aInfo.Label_ID.text);
            Assert.Equal("LV 3/30", aInfo.Label_Lv_MaxLv.text);
            Assert.NotNull(aInfo.Warrior.GetComponentInChildren<RoleController>());
        }
    }

    [Fact]
    public void LockFromWarriorInfo()
    {
        using (GameRun aRun = Start())
        {
            GameRun.Tap<UI_Warrior>("Button_Bag");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior bag");
            TapBagWarrior(1);
            // Warrior 1 shows Team_On before the lock. After the lock, the lock flag in slot 0's
            // StateFlag is set and the sprite reads Team_Off.
            Assert.Equal("Team_On", GameRun.Screen<UI_WarriorInfo>().Sprite_Lock.spriteName);

            GameRun.Tap<UI_WarriorInfo>("Button_Lock");

            Assert.True(GameRun.RunUntil(() => GFunction.Check_ByteFlag(Warrior(0).StateFlag, GConst.Warrior_StateFlag_Lock), 5f), "no lock (3/253)");
            Assert.Equal("Team_Off", GameRun.Screen<UI_WarriorInfo>().Sprite_Lock.spriteName);
        }
    }

    [Fact]
    public void TeamEditReplacesFourthWarrior()
    {
        using (GameRun aRun = Start())
        {
            GameRun.Tap<UI_Warrior>("Button_Deploy");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorDeploy>(), 5f), "no team screen");
            // The fourth team slot is chosen on the team screen and again as the fourth deploy
            // cell in the bag. Warrior 30 is then picked and Button_Function confirms.
            GameRun.Tap<UI_WarriorDeploy>("ScrollView/ItemController/Team/TeamMate_4");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior bag");
            GameRun.Tap<UI_WarriorBag>("Deploy/DeployWarrior_4");
            TapBagWarrior(30);
            GameRun.Tap<UI_WarriorBag>("Button_Function");

            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorDeploy>() && !GameRun.Visible<UI_WarriorBag>(), 5f), "team not saved (3/4)");
            // WarriorIndex holds slots, so the closing 4 is warrior 30's slot. That cell then
            // reads LV1, and the team cost reads COST: 16/23.
            Assert.Equal(new short[] { 0, 1, 2, 4 }, Singleton<GRole>.Inst.Deploys[0].WarriorIndex);
            Transform aTeam = GameRun.Screen<UI_WarriorDeploy>().transform.Find("ScrollView/ItemController/Team");
            Assert.Equal("LV1", aTeam.Find("TeamMate_4/Label_Lv").GetComponent<UILabel>().text);
            Assert.Equal("COST: 16/23", aTeam.Find("Sprite_CostBG/Label_Cost").GetComponent<UILabel>().text);
        }
    }

    [Fact]
    public void CombineUsesUpMaterialAndPaysThePreviewedLevel()
    {
        using (GameRun aRun = Start())
        {
            SelectTarget("Button_Combine", 1);
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorCombine>(), 5f), "no combine screen");
            GameRun.Tap<UI_WarriorCombine>("Warriors/WarriorHead_1");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no material bag");
            // Only warrior 30 is offered as material: the target and every warrior in a team are
            // absent.
            Assert.Equal(new ushort[] { 30 }, BagIDs().ToArray());
            TapBagWarrior(30);
            GameRun.Tap<UI_WarriorBag>("Button_Function");
            UI_WarriorCombine aCombine = GameRun.Screen<UI_WarriorCombine>();
            Assert.True(GameRun.Visible<UI_WarriorCombine>());
            // The preview shows 656 experience reaching LV 6 for a price of 500 in white. After
            // combining, the experience label resets to 0 and the level label reads LV 6.
            Assert.Equal("656", aCombine.Label_GetExp.text);
            Assert.Equal("LV 6", aCombine.Label_Lv_Add.text);
            Assert.Equal(GColor.FormatColor(GColor.White, "500"), aCombine.Label_Money.text);

            GameRun.Tap<UI_WarriorCombine>("Button_Combine");

            Assert.True(GameRun.RunUntil(() => Warrior(4).WarriorID == 0, 5f), "material not used up (3/254)");
            Assert.True(GameRun.RunUntil(() => aCombine.Label_GetExp.text == "0", 5f), "no combine result (3/1)");
            Assert.Equal("LV 6", aCombine.Label_Lv.text);
            // Money drops by the previewed 500. The totals asserted across these tests imply a
            // starting balance of 5,000: 5,000 − 500 = 4,500 here, 5,000 − 600 = 4,400 after
            // enhance, and 5,000 + 1,000 = 6,000 after harvest.
            Assert.Equal("4,500", GameRun.Screen<UI_Main>().Label_Money.text);
        }
    }

    [Fact]
    public void EvolveMaxLevelWarrior()
    {
        // Slot 0 is set to level 30 before login, and evolution is expected to go through at that
        // level.
        using (GameRun aRun = Start(r => r["Warriors"][0]["LV"] = 30))
        {
            SelectTarget("Button_Evolution", 1);
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorEvolution>(), 5f), "no evolution screen");
            UI_WarriorEvolution aEvolution = GameRun.Screen<UI_WarriorEvolution>();
            Assert.Equal("Owned: 1", aEvolution.Label_WarriorsHave[0].text);
            Assert.Equal("LV 1", aEvolution.EvoWarriorHead.Label_Info.text);

            GameRun.Tap<UI_WarriorEvolution>("Button_Evolution");

            // Evolution changes slot 0's ID to 2 in place and marks 2 in the collection book. The
            // head then shows LV 1, warrior 30 in slot 4 is used up, and money ends at 2,000.
            Assert.True(GameRun.RunUntil(() => Warrior(0).WarriorID == 2, 5f), "not evolved (3/2)");
            Assert.True(GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.CollectionBook, 2));
            Assert.Equal(2, aEvolution.WarriorHead.FightData.ID);
            Assert.Equal("LV 1", aEvolution.WarriorHead.Label_Info.text);
            Assert.Equal(0, Warrior(4).WarriorID);
            Assert.Equal("2,000", GameRun.Screen<UI_Main>().Label_Money.text);
        }
    }

    [Fact]
    public void EnhanceRaisesLimitLevel()
    {
        using (GameRun aRun = Start())
        {
            SelectTarget("Button_Enhance", 1);
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorEnhance>(), 5f), "no enhance screen");
            GameRun.Tap<UI_WarriorEnhance>("Warriors/WarriorHead_1");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no material bag");
            TapBagWarrior(30);
            GameRun.Tap<UI_WarriorBag>("Button_Function");
            Assert.True(GameRun.Visible<UI_WarriorEnhance>());
            Assert.Equal(GColor.FormatColor(GColor.White, "600"), GameRun.Screen<UI_WarriorEnhance>().Label_Money.text);

            GameRun.Tap<UI_WarriorEnhance>("Button_Enhance");

            // The limit level becomes 2, shown as 2/5, the material in slot 4 is consumed, and 600
            // is paid.
            Assert.True(GameRun.RunUntil(() => Warrior(0).LimitLV == 2, 5f), "no limit break (3/3)");
            Assert.Equal(0, Warrior(4).WarriorID);
            Assert.Equal("2/5", GameRun.Screen<UI_WarriorEnhance>().Label_Enhance.text);
            Assert.Equal("4,400", GameRun.Screen<UI_Main>().Label_Money.text);
        }
    }

    [Fact]
    public void SellPaysWhatTheScreenShows()
    {
        // Slot 4 is set to level 4 before login, so warrior 30 sells for the price the screen then
        // shows.
        using (GameRun aRun = Start(r => r["Warriors"][4]["LV"] = 4))
        {
            GameRun.Tap<UI_Warrior>("Button_Sell");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior bag");
            TapBagWarrior(30);
            GameRun.Tap<UI_WarriorBag>("Button_Function");
            Assert.True(GameRun.Visible<UI_WarriorSell>(), "no sell screen");
            // The label text and balance are read before the sale, so both can be compared once it
            // completes.
            string aShown = GameRun.Screen<UI_WarriorSell>().Label_Money.text;
            uint aMoney = Singleton<GRole>.Inst.RoleData.Money;

            GameRun.Tap<UI_WarriorSell>("Button_Sell");

            Assert.True(GameRun.RunUntil(() => !GameRun.Visible<UI_WarriorSell>() && Warrior(4).WarriorID == 0, 5f), "not sold (3/5, 3/254)");
            // The balance change is awaited apart from the screen closing and the slot clearing.
            // It must equal exactly the 200 that followed string 60044 on the label.
            Assert.True(GameRun.RunUntil(() => Singleton<GRole>.Inst.RoleData.Money != aMoney, 5f), "no money (1/255)");
            Assert.Equal(Singleton<GString>.Inst[60044] + "200", aShown);
            Assert.Equal(aMoney + 200, Singleton<GRole>.Inst.RoleData.Money);
            Assert.DoesNotContain((ushort)30, BagIDs());
        }
    }

    /// <summary>
    /// The seed's finished village expedition is harvested; then a new one is sent and finished
    /// at once for cash.
    /// </summary>
    [Fact]
    public void ExpeditionHarvestSendAndRapidFinish()
    {
        // Before login, the seed gets ExpeditionKind 3 (the kind a village send sets below),
        // ExpeditionTime 45000 and a StateFlag of 8 on slot 4. The menu hint then reads 1.
        using (GameRun aRun = Start(r => { r["ExpeditionKind"] = 3; r["ExpeditionTime"] = 45000; r["Warriors"][4]["StateFlag"] = 8; }))
        {
            Assert.Equal("1", GameRun.Screen<UI_Warrior>().Label_WarriorExpeditionHint.text);
            GameRun.Tap<UI_Warrior>("Button_Expedition");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorExpedition>(), 5f), "no expedition screen");
            GameRun.Tap<UI_WarriorExpedition>("Button_Harvest");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorExpeditionInfo>(), 5f), "no harvest (3/10)");
            // Harvesting awards X1000 and money goes to 6,000. The kind returns to 0, and slot 4
            // loses its expedition flag.
            Assert.Equal("X1000", GameRun.Screen<UI_WarriorExpeditionInfo>().Award[0].Label_Amount.text);
            Assert.Equal("6,000", GameRun.Screen<UI_Main>().Label_Money.text);
            Assert.Equal(0, Singleton<GRole>.Inst.RoleData.ExpeditionKind);
            Assert.False(GFunction.Check_ByteFlag(Warrior(4).StateFlag, GConst.Warrior_StateFlag_Expedition));
            GameRun.Tap<UI_WarriorExpeditionInfo>("Button_Enter");

            // Warriors 1 and 30 are sent to the village. Both slots then carry the expedition
            // flag, and the kind becomes 3.
            GameRun.Tap<UI_WarriorExpedition>("Button_Village");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior bag");
            TapBagWarrior(1);
            TapBagWarrior(30);
            GameRun.Tap<UI_WarriorBag>("Button_Function");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorExpedition>() && Singleton<GRole>.Inst.RoleData.ExpeditionKind == 3, 5f), "not sent (3/9)");
            Assert.True(GFunction.Check_ByteFlag(Warrior(0).StateFlag, GConst.Warrior_StateFlag_Expedition));
            Assert.True(GFunction.Check_ByteFlag(Warrior(4).StateFlag, GConst.Warrior_StateFlag_Expedition));
            // The village countdown must read 0:59: within two seconds of sending.
            Assert.True(GameRun.RunUntil(() => GameRun.Screen<UI_WarriorExpedition>().TWarriorExpedition_Village.Label_Time.text.StartsWith("0:59:"), 2f), "no countdown");

            // Rapid finish asks for confirmation in UI_CheckBox, and Button_1 accepts. Afterwards
            // the cash label reads 99, and the new harvest brings money from 6,000 to 7,000.
            GameRun.Tap<UI_WarriorExpedition>("Button_Rapid_Harvest");
            GameRun.Tap<UI_CheckBox>("Button_1");

            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorExpeditionInfo>(), 5f), "no rapid finish (2/8, 3/10)");
            Assert.Equal("99", GameRun.Screen<UI_Main>().Label_Cash.text);
            Assert.Equal("7,000", GameRun.Screen<UI_Main>().Label_Money.text);
            Assert.Equal(0, Singleton<GRole>.Inst.RoleData.ExpeditionKind);
            // Finishing clears the kind and slot 0's expedition flag, just as the first harvest
            // did for slot 4.
            Assert.False(GFunction.Check_ByteFlag(Warrior(0).StateFlag, GConst.Warrior_StateFlag_Expedition));
        }
    }
}
