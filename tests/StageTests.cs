/*
 * Tests StageMgr's saved stage run and its board rules. Each test points the application paths at
 * a temporary folder, gives the role a fresh TGameSetting and stores the run built by Run through
 * SetStageTemporary. It then reads StageMgr's counters, award lookups and enemy lookups back.
 * StandOn builds a minimal stage with the role on one grid for GetEnemyData. Dispose clears the
 * stage and empties EnemyGridData if it started empty.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// StageMgr: the run kept in GameSetting.StageTemporary (PlayerPrefs) and the grid award and enemy
/// rules of the board.
/// </summary>
[Collection("Engine")]
public class StageTests : IDisposable
{
    private readonly string mTemp;
    /// <summary>
    /// Dispose empties the enemy table only if it was empty at the start, so rows loaded before the
    /// test are kept.
    /// </summary>
    private readonly bool mEnemyTableWasEmpty;

    public StageTests()
    {
        Player.Reset();
        mTemp = Path.Combine(Path.GetTempPath(), "stage-" + Guid.NewGuid().ToString("N"));
        // Both paths lie inside the temporary folder that Dispose deletes.
        Application.SetPaths(Path.Combine(mTemp, "persistent"), Path.Combine(mTemp, "streaming"));
        Singleton<GRole>.Inst.GameSetting = new TGameSetting();
        mEnemyTableWasEmpty = GData.EnemyGridData.Count == 0;
    }

    public void Dispose()
    {
        Singleton<StageMgr>.Inst.Stage = null;
        if (mEnemyTableWasEmpty)
            GData.EnemyGridData.Clear();
        Player.Reset();
        try { Directory.Delete(mTemp, true); } catch (IOException) { }
    }

    private static TStageTemporary Run()
    {
        TStageTemporary run = new TStageTemporary();
        run.CardID = 77;
        run.DramaID = 3;
        // An enemy grid already beaten, an award grid hiding an enemy, and the final award over the
        // five grids of the boss row.
        run.GridAwards.Add(new TStageGridAward { GridIndex = 7, Kind = EAward.Money, Value = 100, Get = true });
        run.GridAwards.Add(new TStageGridAward { GridIndex = 10, Kind = EAward.Enemy, Value = 5 });
        run.GridAwards.Add(new TStageGridAward { GridIndex = 30, Kind = EAward.Money, Value = 500 });
        return run;
    }

    private static StageGridController StandOn(ushort gridIndex, EGrid kind, ushort value)
    {
        StageController stage = new GameObject("Stage").AddComponent<StageController>();
        stage.Role = new GameObject("Role").AddComponent<StageRoleController>();
        StageGridController grid = new GameObject("Grid").AddComponent<StageGridController>();
        grid.GridIndex = gridIndex;
        grid.GridKind = kind;
        grid.GridValue = value;
        stage.Role.NowGrid = grid;
        // Setting Stage makes this grid the one StageMgr's enemy lookup sees.
        Singleton<StageMgr>.Inst.Stage = stage;
        return grid;
    }

    [Fact]
    public void RunStateIsSavedAndRestoredAfterRestart()
    {
        StageMgr mgr = Singleton<StageMgr>.Inst;
        Singleton<GRole>.Inst.GameSetting.SetStageTemporary(stageTemporary: Run());

        mgr.StepCount = 4;
        mgr.KillCount = 2;
        mgr.SetFP(7);
        mgr.NowGridIndex = 12;
        mgr.RoundCount = 9;
        // A restart ends the stage on screen without a server result: the run stays saved.
        mgr.EndStage(EController.Computer, false);

        // GRole.Clear rebuilds the settings from PlayerPrefs after a restart.
        Player.Reset();
        Singleton<GRole>.Inst.GameSetting = new TGameSetting();

        // Every value set before EndStage must read back after the reset, so it was stored with
        // the run and not kept only in memory.
        Assert.Equal(3, Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID);
        Assert.Equal(4, mgr.StepCount);
        Assert.Equal(2, mgr.KillCount);
        Assert.Equal(7, mgr.FP);
        Assert.Equal(12, mgr.NowGridIndex);
        Assert.Equal(9u, mgr.RoundCount);
        Assert.True(mgr.GridAwards[0].Get);
        // The test never writes entry 34 of StageAwardTable, yet after the restart it is expected
        // to be 2.
        Assert.Equal(2, Singleton<GRole>.Inst.GameSetting.StageAwardTable[34]);
    }

    [Fact]
    public void FinalAwardCoversBossRowOnly()
    {
        StageMgr mgr = Singleton<StageMgr>.Inst;
        Singleton<GRole>.Inst.GameSetting.SetStageTemporary(stageTemporary: Run());

        // Grid 32 has no award of its own: as a boss grid it gets the final award stored at 30
        // with Value 500, and as an award grid it gets nothing.
        Assert.Equal(500, mgr.GetAward_GetAwardData(32, false, EGrid.Boss).Value);
        Assert.Null(mgr.GetAward_GetAwardData(32, false, EGrid.Award));
        // A got award is handed on only when asked for.
        Assert.Null(mgr.GetAward_GetAwardData(7, false, EGrid.Enemy));
        // Grid 7's award is already got, so it comes back only when the second argument is true.
        Assert.NotNull(mgr.GetAward_GetAwardData(7, true, EGrid.Enemy));
    }

    [Fact]
    public void EnemyComesFromGridOrEnemyAwardAndBeatenEnemyIsGone()
    {
        StageMgr mgr = Singleton<StageMgr>.Inst;
        Singleton<GRole>.Inst.GameSetting.SetStageTemporary(stageTemporary: Run());
        TEnemyGridData enemy4 = new TEnemyGridData(true);
        enemy4.ID = 4;
        TEnemyGridData enemy5 = new TEnemyGridData(true);
        enemy5.ID = 5;
        GData.EnemyGridData.Add(4, enemy4);
        GData.EnemyGridData.Add(5, enemy5);

        StandOn(7, EGrid.Enemy, 4);
        // Grid 7's enemy was beaten, since its award is got, so the enemy returned has ID 0.
        Assert.Equal(0, mgr.GetEnemyData().ID);

        StandOn(8, EGrid.Enemy, 4);
        // Grid 8 has no saved award, so the enemy is the grid's own value, 4.
        Assert.Equal(4, mgr.GetEnemyData().ID);

        StandOn(10, EGrid.Award, 0);
        // Grid 10 is an award grid, but its saved Enemy award with Value 5 decides the enemy.
        Assert.Equal(5, mgr.GetEnemyData().ID);
    }
}
