using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// PvE stage jobs played from the start: browse groups, pick a stage, a helper, a team and start,
/// the board, remote dice, the battle, leaving, the result and its achievements, a lost battle
/// revived once and then declined at revive, and the sweep of a cleared stage.
/// </summary>
[Collection("Engine")]
public class StageJobTests
{
	private static StageMgr Mgr
	{
		get { return Singleton<StageMgr>.Inst; }
	}

	/// <summary>
	/// The main screen's drama button, the first group, then the named drama.
	/// </summary>
	private static void OpenDrama(string dramaName, bool pick = true)
	{
		GameRun.Tap<UI_Main>("Buttom/Button_Drama");
		Assert.True(GameRun.Visible<UI_DramaGroup>());
		Assert.Equal("Bandit Hills", GameRun.Screen<UI_DramaGroup>().transform.Find("ScrollView/ItemController/Item/Label_DramaGroupName").GetComponent<UILabel>().text);
		GameRun.Tap<UI_DramaGroup>("ScrollView/ItemController/Item");
		Assert.True(GameRun.Visible<UI_Drama>());
		Assert.Equal("Bandit Hills", GameRun.Screen<UI_Drama>().Label_DramaGroupName.text);
		if (!pick)
			return;
		Player.Tap(DramaItem(dramaName).Widget_Drama.gameObject);
		GameRun.Wait(1f);
	}

	private static UI_Drama.DramaItem DramaItem(string dramaName)
	{
		foreach (UI_Drama.DramaItem aItem in GameRun.Screen<UI_Drama>().Dramas)
		{
			if (aItem.Widget_Drama.gameObject.activeSelf && aItem.Label_DramaName.text == dramaName)
				return aItem;
		}
		Assert.Fail("no drama " + dramaName);
		return null;
	}

	/// <summary>
	/// The first helper (a friend) through its info, then team 1 starts the stage (4/1);
	/// ends on the board with the drama talk closed.
	/// </summary>
	private static void ChooseHelperAndStart()
	{
		Assert.True(GameRun.Visible<UI_Assist>());
		GameRun.Tap<UI_Assist>("ScrollView/ItemController/Item");
		Assert.Equal("Friend", GameRun.Screen<UI_FriendInfo>().Label_PlayerName.text);
		GameRun.Tap<UI_FriendInfo>("Button_Yes");
		Assert.True(GameRun.Visible<UI_StageStart_Deploy>());
		GameRun.Tap<UI_StageStart_Deploy>("Button_StartStage");
		Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Stage>(), 20f), "no board");
		while (GameRun.Screen<UI_Stage>().DramaTalk.activeSelf)
			GameRun.Tap<UI_Stage>("DramaTalk");
	}

	/// <summary>
	/// The remote die of that value, paid with gems (4/6).
	/// </summary>
	private static void RemoteDice(int value)
	{
		GameRun.Tap<UI_Stage>("SwitchRemoteDice");
		GameRun.Tap<UI_Stage>("Sprite_RemoteDiceBG/Sprite_RemoteDice_" + value);
		Assert.True(GameRun.Visible<UI_CheckBox>());
		GameRun.Tap<UI_CheckBox>("Button_1");
	}

	private static bool Adjacent(BattleAtkButtonController a, BattleAtkButtonController b)
	{
		Vector3 aDistance = a.transform.parent.localPosition - b.transform.parent.localPosition;
		float aSpace = Mgr.Battle.AtkButtonSpace * 1.5f;
		return a != b && Mathf.Abs(aDistance.x) <= aSpace && Mathf.Abs(aDistance.y) <= aSpace;
	}

	/// <summary>
	/// One player round: drags the longest chain of neighbouring attack buttons that costs at
	/// most three FP (one per run of one career) and waits for the next player round, the end or the
	/// revive offer.
	/// </summary>
	internal static void DragChain()
	{
		List<BattleAtkButtonController> aBest = new List<BattleAtkButtonController>();
		foreach (BattleAtkButtonController aStart in Mgr.Battle.AtkButtons)
		{
			List<BattleAtkButtonController> aChain = new List<BattleAtkButtonController> { aStart };
			int aCost = 1;
			for (bool aGrown = true; aGrown; )
			{
				aGrown = false;
				BattleAtkButtonController aLast = aChain[aChain.Count - 1];
				foreach (BattleAtkButtonController aNext in Mgr.Battle.AtkButtons)
				{
					int aNextCost = aCost + (aNext.Career == aLast.Career ? 0 : 1);
					if (!aChain.Contains(aNext) && Adjacent(aLast, aNext) && aNextCost <= Mathf.Min(3, Mgr.FP))
					{
						aChain.Add(aNext);
						aCost = aNextCost;
						aGrown = true;
						break;
					}
				}
			}
			if (aChain.Count > aBest.Count)
				aBest = aChain;
		}
		Player.Drag(aBest.ConvertAll(b => b.gameObject).ToArray());
		GameRun.RunUntil(() => Mgr.Battle.State != BattleState.PlayerRound, 5f);
		GameRun.RunUntil(() => Mgr.Battle.State == BattleState.PlayerRound || !GameRun.Visible<UI_Battle>() || GameRun.Visible<UI_CheckBox>(), 30f);
	}

	/// <summary>
	/// Plays rounds until the enemy is beaten and the board (or the result) is back.
	/// </summary>
	private static void WinBattle()
	{
		Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Battle>() && Mgr.Battle.State == BattleState.PlayerRound, 20f), "no battle");
		for (int i = 0; i < 40 && GameRun.Visible<UI_Battle>(); i++)
		{
			DragChain();
			// The chain's combo label is gone by the next round (ComboShow_End).
			// The used orbs have fallen back on top of their columns: every slot is at one of the three row heights.
			if (Mgr.Battle.State == BattleState.PlayerRound)
			{
				Assert.Equal(1, GameRun.Screen<UI_Battle>().Label_Combo.transform.parent.childCount);
				foreach (BattleAtkButtonController aButton in Mgr.Battle.AtkButtons)
					Assert.Contains(Mathf.Round(aButton.transform.parent.localPosition.y * 100f) / 100f, new[] { 0f, -1.14f, -2.28f });
			}
		}
		Assert.False(GameRun.Visible<UI_Battle>(), "battle not won, player HP " + Mgr.Battle.PlayerHP);
	}

	[Fact]
	public void StageRunFromDiceAndBattleToResult()
	{
		using (GameRun aRun = new GameRun())
		{
			aRun.Login();
			TRoleData aRole = Singleton<GRole>.Inst.RoleData;
			uint aEnergy = aRole.Energy;
			uint aMoney = aRole.Money;
			uint aFriendCoin = aRole.Friend_Coin;

			OpenDrama("The Road In");
			ChooseHelperAndStart();
			Assert.Equal(aEnergy - 5, aRole.Energy);
			short aLeader = Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex[0];
			uint aLeaderExp = aRole.Warriors[aLeader].EXP;
			// The friend points the helper list shows for a friend (Money UseFriendGivePoint).
			Assert.Equal(aFriendCoin + (uint)Singleton<StoreSys>.Inst.GetMoneyData(EMoney.UseFriendGivePoint), aRole.Friend_Coin);
			Assert.Equal("x10", GameRun.Screen<UI_Stage>().Label_FP.text);

			// One step: the enemy at grid 7.
			RemoteDice(1);
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Battle>(), 20f), "no battle");
			Assert.True(GameRun.RunUntil(() => Mgr.Battle.State == BattleState.PlayerRound, 20f), "no player round");
			Assert.Equal("10", GameRun.Screen<UI_Battle>().transform.Find("Widget_FP/Label_FightPoint").GetComponent<UILabel>().text);
			WinBattle();
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Stage>() && !Mgr.Stage.Role.IsWalking, 20f), "no board after the battle");
			GameRun.Wait(1f);
			Assert.Equal("x1", GameRun.Screen<UI_Stage>().Label_KillCount.text);
			Assert.Equal(7, Mgr.NowGridIndex);

			// The dice walk on past the chest at grid 12 (a stop award, five FP) to the enemy at
			// grid 17, then to the boss row (grid 22).
			int aFP = Mgr.FP;
			for (int aGrid = 17; aGrid <= 22; aGrid += 5)
			{
				while (!GameRun.Visible<UI_Battle>())
				{
					GameRun.RunUntil(() => !GameRun.Screen<UI_Stage>().Drawing && !Mgr.Stage.Role.IsWalking, 10f);
					GameRun.Tap<UI_Stage>("Dice/Sprite_Dice_1");
					GameRun.RunUntil(() => GameRun.Visible<UI_Battle>() || !Mgr.Stage.Role.IsWalking, 20f);
					GameRun.Wait(4f);
				}
				Assert.Equal(aGrid, Mgr.NowGridIndex);
				if (aGrid == 22)
					break;
				Assert.True(Mgr.GetAward_GetAwardData(12, true, EGrid.Award).Get);
				Assert.True(GameRun.RunUntil(() => Mgr.Battle.State == BattleState.PlayerRound, 20f), "no player round");
				Assert.True(int.Parse(GameRun.Screen<UI_Battle>().transform.Find("Widget_FP/Label_FightPoint").GetComponent<UILabel>().text) >= aFP + 5);
				WinBattle();
			}
			WinBattle();

			// The clear report 4/3 and its result screen.
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_StageEnd>(), 20f), "no stage result");
			UI_StageEnd aEnd = GameRun.Screen<UI_StageEnd>();
			Assert.Equal("The Road In", aEnd.Label_Stage_Name.text);
			Assert.True(GameRun.RunUntil(() => aEnd.Label_Award_Money_Value.text == "200", 10f), "money shown " + aEnd.Label_Award_Money_Value.text);
			Assert.True(GFunction.Check_ByteFlag(aRole.ForeverFlag, 1001));
			Assert.Equal(aMoney + 200, aRole.Money);
			Assert.Equal(0, Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID);
			// The team gains the drama's warrior exp (3/252) before the result, whose bars count up
			// from the exp held before the stage.
			Assert.Equal(aLeaderExp + 50, aRole.Warriors[aLeader].EXP);
			Assert.True(GameRun.RunUntil(() => aEnd.Label_EXP_Add[0].gameObject.activeSelf, 10f), "no warrior exp count-up");

			// Sweep: the cleared drama is swept for its energy (4/5), straight to a result.
			// Taps during the count-up are ignored.
			for (int i = 0; i < 10 && GameRun.Visible<UI_StageEnd>(); i++)
				GameRun.Tap<UI_StageEnd>("Sprite_Mask");
			// The drama's achievements the clear met: cleared, two kills, HP above 50%; all three pay
			// the drama's achievement award once (GetAwardFlag).
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_StageAchieve>(), 10f), "no achievements");
			UI_StageAchieve aAchieve = GameRun.Screen<UI_StageAchieve>();
			Assert.Equal("Clear the stage", aAchieve.Label_Achievement[0].text);
			Assert.Equal("Defeat more than 1 enemies", aAchieve.Label_Achievement[1].text);
			foreach (UISprite aLight in aAchieve.Sprite_Achievement)
				Assert.Equal("common_L_ON", aLight.spriteName);
			Assert.True(GFunction.Check_ByteFlag(aRole.ForeverFlag, 1201));
			GameRun.Tap<UI_StageAchieve>("Sprite_Mask");
			Assert.True(GameRun.RunUntil(() => !GameRun.Visible<UI_StageEnd>() && GameRun.Visible<UI_Main>(), 10f), "no main screen after the result");
			// Two sweeps (4/5) lift the seed's 300 exp by 100 each to LV 4 (PlayerGrow 600): the
			// second result shows the new energy and cost, the main screen the new level.
			for (int aSweep = 1; aSweep <= 2; aSweep++)
			{
				OpenDrama("The Road In", false);
				Assert.True(DramaItem("The Road In").Sprite_Complete.gameObject.activeSelf);
				Player.Tap(DramaItem("The Road In").Button_Sweep.gameObject);
				Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_StageEnd>(), 10f), "no sweep result");
				Assert.Equal(aSweep == 2 ? "24" : string.Empty, GameRun.Screen<UI_StageEnd>().Label_Energy_New.text);
				for (int i = 0; i < 20 && GameRun.Visible<UI_StageEnd>(); i++)
					GameRun.Tap<UI_StageEnd>("Sprite_Mask");
			}
			Assert.Equal(aEnergy - 15, aRole.Energy);
			Assert.Equal(aMoney + 600, aRole.Money);
			Assert.Equal("4", GameRun.Screen<UI_Main>().Label_LV.text);
			Assert.EndsWith("/24", GameRun.Screen<UI_Main>().Label_EN.text);
			// The remote die's 2 gems (Money RemoteDice) from the seed's 100, the first clear's 1
			// (Money DramaComplete) and the achievement award's 1, paid once.
			Assert.Equal("100", GameRun.Screen<UI_Main>().Label_Cash.text);
		}
	}

	[Fact]
	public void LostBattleDeclinedAtReviveEndsStage()
	{
		// Camp Raid opens once The Road In (flag 1001) is cleared.
		byte[] aFlags = new byte[126];
		aFlags[125] = 1;
		using (GameRun aRun = new GameRun(r => r["ForeverFlag"] = aFlags))
		{
			aRun.Login();
			// The camp's enemy at grid 12 outclasses the team.
			OpenDrama("Camp Raid");
			ChooseHelperAndStart();
			RemoteDice(2);
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Battle>() && Mgr.Battle.State == BattleState.PlayerRound, 20f), "no battle");
			for (int i = 0; i < 30 && !GameRun.Visible<UI_CheckBox>(); i++)
				DragChain();

			// Revive offer (StageContinue), taken once, then declined: the run ends (254/7 → 4/4).
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_CheckBox>(), 10f), "no revive offer");
			Assert.Equal("Revive for 5 gems?", GameRun.Screen<UI_CheckBox>().Label_Content.text);
			GameRun.Tap<UI_CheckBox>("Button_1");
			Assert.True(GameRun.RunUntil(() => Mgr.Battle.PlayerHP > 0 && !GameRun.Visible<UI_CheckBox>(), 10f), "not revived");
			for (int i = 0; i < 30 && !GameRun.Visible<UI_CheckBox>(); i++)
				DragChain();
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_CheckBox>(), 10f), "no second revive offer");
			Assert.Equal(0u, Mgr.Battle.PlayerHP);
			GameRun.Tap<UI_CheckBox>("Button_2");
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Main>() && !GameRun.Visible<UI_Battle>(), 10f), "stage not ended");
			Assert.False(GameRun.Visible<UI_Stage>());
			Assert.False(Mgr.Battle.gameObject.activeSelf);
			Assert.Equal(0, Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID);
			Assert.False(GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.ForeverFlag, 1002));
			// The remote die's 2 gems and the revive's 5 from the seed's 100.
			Assert.Equal("93", GameRun.Screen<UI_Main>().Label_Cash.text);
		}
	}

	[Fact]
	public void EventAndTechTabsThenTechStageWithNoHelper()
	{
		using (GameRun aRun = new GameRun())
		{
			aRun.Login();
			GameRun.Tap<UI_Main>("Buttom/Button_Drama");
			Transform aGroup = GameRun.Screen<UI_DramaGroup>().transform.Find("ScrollView/ItemController/Item");
			GameRun.Tap<UI_DramaGroup>("Button_Switch");
			Assert.Equal("Bandit Raid", aGroup.Find("Label_DramaGroupName").GetComponent<UILabel>().text);
			Assert.Equal("12/1 00:00 ~ 5/23 00:00", aGroup.Find("Label_Time").GetComponent<UILabel>().text);
			GameRun.Tap<UI_DramaGroup>("Button_Switch");
			Assert.Equal("Training Grounds", aGroup.Find("Label_DramaGroupName").GetComponent<UILabel>().text);
			GameRun.Tap<UI_DramaGroup>("ScrollView/ItemController/Item");
			Player.Tap(DramaItem("Solo Drill").Widget_Drama.gameObject);
			GameRun.Wait(1f);
			Assert.Equal("No helper", GameRun.Screen<UI_Assist>().transform.Find("ScrollView/ItemController/Item/Label_Name").GetComponent<UILabel>().text);
			GameRun.Tap<UI_Assist>("ScrollView/ItemController/Item");
			GameRun.Tap<UI_StageStart_Deploy>("Button_StartStage");
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Stage>(), 20f), "no board");
		}
	}

	[Fact]
	public void LeaveStageFromMenu()
	{
		using (GameRun aRun = new GameRun())
		{
			aRun.Login();
			OpenDrama("The Road In");
			ChooseHelperAndStart();

			// The menu's exit, confirmed (254/7 → 4/4).
			GameRun.Tap<UI_Stage>("Button_Menu");
			Assert.True(GameRun.Visible<UI_StageMenu>());
			GameRun.Tap<UI_StageMenu>("Button_Exit");
			GameRun.Tap<UI_CheckBox>("Button_1");
			Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Main>() && !GameRun.Visible<UI_Stage>(), 10f), "stage not left");
			Assert.False(GameRun.Visible<UI_StageMenu>());
			Assert.False(Mgr.Stage.gameObject.activeSelf);
			Assert.Equal(0, Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID);
		}
	}
}
