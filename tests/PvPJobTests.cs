using UnityEngine;
using Xunit;

/// <summary>
/// PvP ladder jobs played from the start: choose a nation (P1), the lobby and its info screens
/// (P2), refresh opponents (P3), fight an opponent from 4/102 to the 4/103 result (P4), and the
/// season reset push (4/255).
/// </summary>
[Collection("Engine")]
public class PvPJobTests
{
    /// <summary>
    /// Main story → events → the PvP tab of the drama groups.
    /// </summary>
    private static void OpenPvPTab()
    {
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
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP_ChooseNation>(), 5f), "no nation choice");
            GameRun.Tap<UI_PvP_ChooseNation>("Button_Shu");
            Assert.True(GameRun.Visible<UI_CheckBox>());
            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_PvP>(), 5f), "no PvP lobby");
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
        GameRun.Tap<UI_PvP_ChooseEnemy>("Button_Refresh");
    }

    [Fact]
    public void FightFromStartToResult()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenEnemyList();
            GameRun.Tap<UI_PvP_ChooseEnemy>("ScrollView/ItemController/Item/Button_Battle");
            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Battle>(), 10f), "no battle");
            BattleController aBattle = Singleton<StageMgr>.Inst.Battle;
            System.Diagnostics.Stopwatch aWatch = System.Diagnostics.Stopwatch.StartNew();
            while (!GameRun.Visible<UI_PvP_BattleEnd>() && aWatch.Elapsed.TotalSeconds < 60)
            {
                if (aBattle.State == BattleState.PlayerRound)
                {
                    Player.Drag(aBattle.AtkButtons[0].gameObject);
                    System.Console.WriteLine("drag round " + aBattle.Round + " hp " + aBattle.PlayerHP + " / " + aBattle.OtherPlayerHP);
                }
                GameRun.Wait(0.5f);
            }
            Assert.True(GameRun.Visible<UI_PvP_BattleEnd>(), "no result; state " + aBattle.State + " round " + aBattle.Round);
        }
    }
}
