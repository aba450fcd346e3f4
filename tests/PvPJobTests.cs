/*
 * Each test plays the PvP ladder screens end to end in a fresh GameRun logged in with the seed
 * account, then checks screen labels and the role state kept in Singleton<GRole>. OpenPvPTab and
 * OpenEnemyList chain taps to reach the nation choice, the lobby and the opponent list. Each
 * GameRun.Tap runs a second of frames after its tap, so a screen opened by the client alone can be
 * asserted at once, while RunUntil waits for screens that need a server reply. The season reset
 * test calls PvPSeasonReset on the run's GameServer and then waits for the client to react. The
 * shared "Engine" collection makes xUnit run these tests one at a time, which matters because
 * GameRun clears static singletons.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// PvP ladder jobs played from the start: choose a nation, the lobby and its info screens, refresh
/// opponents, fight an opponent from 4/102 to the 4/103 result, and the
/// season reset push (4/255).
/// </summary>
[Collection("Engine")]
public class PvPJobTests
{
    /// <summary>
    /// Main story → events → training → the PvP tab of the drama groups.
    /// </summary>
    private static void OpenPvPTab()
    {
        // Each tap moves one tab along and then runs a second of frames; callers wait up to five
        // seconds for the nation choice after the third tap.
        GameRun.Tap<UI_DramaGroup>("Button_Switch");
        GameRun.Tap<UI_DramaGroup>("Button_Switch");
        GameRun.Tap<UI_DramaGroup>("Button_Switch");
    }

    [Fact]
    public void ChooseNationOpensLobby()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenPvPTab();
            // The nation choice needs a server reply before it shows, so this waits instead of
            // asserting straight away.
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP_ChooseNation>(), 5f), "no nation choice");
            GameRun.Tap<UI_PvP_ChooseNation>("Button_Shu");
            // The nation tap opens a confirm box, and Button_1 accepts it.
            Assert.True(GameRun.Visible<UI_CheckBox>());
            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP>(), 5f), "no PvP lobby");
            // The expected label comes from the same GFunction string the lobby uses, so no nation
            // text is written into the test.
            Assert.Equal(ENation.Shu, Singleton<GRole>.Inst.RoleData.PvP_Nation);
            Assert.Equal(GFunction.Get_PvP_NationString(ENation.Shu), GameRun.Screen<UI_PvP>().Label_Nation.text);
        }
    }

    /// <summary>
    /// The lobby after choosing Wei, then the opponent list filled by a refresh (4/105).
    /// </summary>
    private static void OpenEnemyList()
    {
        OpenPvPTab();
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP_ChooseNation>(), 5f), "no nation choice");
        GameRun.Tap<UI_PvP_ChooseNation>("Button_Wei");
        GameRun.Tap<UI_CheckBox>("Button_1");
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP>(), 5f), "no PvP lobby");
        GameRun.Tap<UI_PvP>("Button_ChooseEnemy");
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP_ChooseEnemy>(), 5f), "no opponent list");
        // The first refresh of a run asks for no confirmation, so no check box is tapped here; the
        // list fills during the tap's second of frames.
        GameRun.Tap<UI_PvP_ChooseEnemy>("Button_Refresh");
    }

    [Fact]
    public void LobbyShowsRankAndNationInfo()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenPvPTab();
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP_ChooseNation>(), 5f), "no nation choice");
            GameRun.Tap<UI_PvP_ChooseNation>("Button_Wu");
            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP>(), 5f), "no PvP lobby");
            GameRun.Tap<UI_PvP>("Button_Rank");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP_Rank>(), 5f), "no rank list");
            // The rank poll (4/106) lists the opponents and the role: Rival, 150 points, is first.
            UI_PvP_Rank aRank = GameRun.Screen<UI_PvP_Rank>();
            // The template row "Item" holds the first entry of the list.
            Assert.Equal("Rival", aRank.transform.Find("ScrollView/ItemController/Item/Label_Name").GetComponent<UILabel>().text);
            Assert.Equal("1", aRank.transform.Find("ScrollView/ItemController/Item/Label_Rank").GetComponent<UILabel>().text);
            // EndsWith allows for text ahead of the nation name in the label.
            Assert.EndsWith(GFunction.Get_PvP_NationString(ENation.Wu), aRank.Label_Nation.text);
            // The back button on UI_Previous returns to the lobby.
            GameRun.Tap<UI_Previous>("Button_Previous");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP>(), 5f), "no way back to the lobby");
            GameRun.Tap<UI_PvP>("Button_NationInfo");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP_NationInfo>(), 5f), "no nation info");
            // Wu's nation exp (4/104) is 300 in the seed.
            Assert.Equal(string.Format(Singleton<GString>.Inst[60241u], GFunction.Get_PvP_NationString(ENation.Wu), GFunction.Get_PvP_NationLv(300)),
                GameRun.Screen<UI_PvP_NationInfo>().Label_Nation.text);
        }
    }

    [Fact]
    public void RefreshListsOpponents()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenEnemyList();
            UI_PvP_ChooseEnemy aList = GameRun.Screen<UI_PvP_ChooseEnemy>();
            Assert.Equal("Rival", aList.transform.Find("ScrollView/ItemController/Item/Label_Name").GetComponent<UILabel>().text);
            // Rows after the first are copies of the template and are found by the name
            // Item(Clone).
            Assert.Equal("Helper", aList.transform.Find("ScrollView/ItemController/Item(Clone)/Label_Name").GetComponent<UILabel>().text);
            // The seed gives two opponents, Rival and Helper.
            Assert.Equal(2, Singleton<GRole>.Inst.PvP_EnemyList.Count);
            // The first refresh was free; the next one costs the Money table's PvPRefresh gem.
            GameRun.Tap<UI_PvP_ChooseEnemy>("Button_Refresh");
            // The confirm text shows the gem price, here 1.
            Assert.Equal("Refresh opponents for 1 gems?", GameRun.Screen<UI_CheckBox>().Label_Content.text);
            GameRun.Tap<UI_CheckBox>("Button_1");
            // The cash label only changes after the server answers: 100 seed gems minus 1 leaves
            // "99".
            Assert.True(GameRun.RunUntil(() => GameRun.Screen<UI_Main>().Label_Cash.text == "99", 5f), "refresh not paid");
        }
    }

    [Fact]
    public void SeasonResetReturnsToNationChoice()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenEnemyList();
            // The reset is pushed by the server while the client is still on the opponent list.
            aRun.Server.PvPSeasonReset();
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP_ChooseNation>(), 5f), "no nation choice after the reset");
            // After the reset the client has cleared both the chosen nation and the opponent list.
            Assert.Equal(ENation.None, Singleton<GRole>.Inst.RoleData.PvP_Nation);
            Assert.Empty(Singleton<GRole>.Inst.PvP_EnemyList);
        }
    }

    [Fact]
    public void FightFromStartToResult()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenEnemyList();
            // This is the battle button of the first row, Rival.
            GameRun.Tap<UI_PvP_ChooseEnemy>("ScrollView/ItemController/Item/Button_Battle");
            Assert.EndsWith("Reward: 1 PvP coins, 28 points", GameRun.Screen<UI_CheckBox>().Label_Content.text);
            GameRun.Tap<UI_CheckBox>("Button_1");
            // 4/102 → UI_PvP_BattleStart → StageMgr.StartBattle(OtherPlayer).
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Battle>(), 10f), "no battle");
            // Battle is read only after the battle screen shows, so it holds the PvP fight now
            // running.
            BattleController aBattle = Singleton<StageMgr>.Inst.Battle;
            Assert.True(aBattle.IsPvP);
            Assert.Equal("Rival", Singleton<GRole>.Inst.PvP_EnemyInfo.Name);
            // Each player round, a chain of attack buttons is dragged until the fight ends (4/103).
            System.Diagnostics.Stopwatch aWatch = System.Diagnostics.Stopwatch.StartNew();
            // The limit is 60 seconds of wall time. DragChain waits out each round itself, and
            // Wait(0.5f) moves the frames on during enemy turns.
            while (!GameRun.Visible<UI_PvP_BattleEnd>() && aWatch.Elapsed.TotalSeconds < 60)
            {
                if (aBattle.State == BattleState.PlayerRound)
                    StageJobTests.DragChain();
                GameRun.Wait(0.5f);
            }
            // The message gives the battle state and round to help find where a stalled fight
            // stopped.
            Assert.True(GameRun.Visible<UI_PvP_BattleEnd>(), "no result; state " + aBattle.State + " round " + aBattle.Round);
            // The fight is won: the promised reward, the points also to the nation's exp; one of the
            // seed's 5 tickets used.
            UI_PvP_BattleEnd aEnd = GameRun.Screen<UI_PvP_BattleEnd>();
            Assert.Equal("Rival", aEnd.Label_Name.text);
            Assert.Equal("28", aEnd.Label_Score.text);
            Assert.Equal("1", aEnd.Label_PvPCoin.text);
            Assert.Equal("Nation exp +28", aEnd.Label_NationExp.text);
            Assert.Equal("28", aEnd.Label_ScoreExpRate.text);
            Assert.Equal("4", GameRun.Screen<UI_Main>().Label_PvP.text);
            GRole aRole = Singleton<GRole>.Inst;
            // The sum checks that exactly one fight went into the role's win and loss counters.
            Assert.Equal(1, aRole.RoleData.PvP_WinCount + aRole.RoleData.PvP_LoseCount);
            // The fight comes back as a record (4/107).
            Assert.Single(aRole.PvP_RecordList);
            Assert.Equal("Rival", aRole.PvP_RecordList[0].Name);
        }
    }
}
