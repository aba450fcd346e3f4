/*
 * Runs the in-battle menu: music and sound toggles, an auto-battle button, the current stage's
 * achievement conditions and an exit confirmation. Opening it sizes the background and hides the
 * achievement block when the enemy is another player. The music and sound toggles write straight
 * to GameSetting and refresh their sprites from it, and both exit choices close this menu.
 */
using UnityEngine;

public class UI_StageMenu : UI_Base
{
	public UISprite Sprite_Music;
	public UISprite Sprite_Sound;
	public UISprite Sprite_AutoBattle;
	public UISprite Sprite_BG;
	public UISprite Sprite_AchieveBG;
	public UISprite[] Sprite_Condition = new UISprite[3];
	public UILabel[] Label_Condition = new UILabel[3];
	
	protected override void OnOpenUI (params object[] paramList)
	{
		Sprite_Music.spriteName = Singleton<GRole>.Inst.GameSetting.EnableMusic ? "Battlefield_ONmusic" : "Battlefield_OFFmusic";
		Sprite_Sound.spriteName = Singleton<GRole>.Inst.GameSetting.EnableSound ? "Battlefield_ONsound" : "Battlefield_OFFsound";
		
		bool bOtherPlayer = Singleton<StageMgr>.Inst.Battle.EnemyKind == EController.OtherPlayer;
		
		// Against another player the panel shrinks to 350 by 295 because the achievement block is
		// hidden; otherwise it is 450 by 455.
		Sprite_BG.width = bOtherPlayer ? 350 : 450;
		Sprite_BG.height = bOtherPlayer ? 295 : 455;
		this.Sprite_AchieveBG.gameObject.SetActive(!bOtherPlayer);
		
		// Conditions are filled only for a known temporary drama ID; three entries are read, so
		// each such drama needs at least three achievements.
		if (!bOtherPlayer && GData.DramaData.ContainsKey(Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID))
		{
			for (int i = 0; i < 3; i++)
			{
				Sprite_Condition[i].spriteName = GFunction.Get_Achievement_Done_Sprite(Singleton<GRole>.Inst.ForeverFlag_Have(GData.DramaData[Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID].Achievements[i].CompleteFlag));
				Label_Condition[i].text = GFunction.Get_Achievement_Condition_String(GData.DramaData[Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID].Achievements[i].Kind,
					GData.DramaData[Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID].Achievements[i].Value);
			}
		}
		
		UpdateAutoBattle();
		
		base.OnOpenUI(paramList);
	}
	
	public void Button_Music_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		Singleton<GRole>.Inst.GameSetting.EnableMusic = !Singleton<GRole>.Inst.GameSetting.EnableMusic;
		Sprite_Music.spriteName = Singleton<GRole>.Inst.GameSetting.EnableMusic ? "Battlefield_ONmusic" : "Battlefield_OFFmusic";
	}
	
	public void Button_Sound_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		Singleton<GRole>.Inst.GameSetting.EnableSound = !Singleton<GRole>.Inst.GameSetting.EnableSound;
		Sprite_Sound.spriteName = Singleton<GRole>.Inst.GameSetting.EnableSound ? "Battlefield_ONsound" : "Battlefield_OFFsound";
	}
	
	public void Button_AutoBattle_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// The battle UI handles the toggle; the sprite is then refreshed from
		// GameSetting.AutoBattle.
		Singleton<StageMgr>.Inst.UIBattle.AutoBattle_OnClick();
		
		UpdateAutoBattle();
	}
	
	void UpdateAutoBattle()
	{
		// The button shows while the stage object is active or the enemy is the computer. When it
		// shows, music and sound shift left to make room; otherwise they sit symmetrically at x =
		// ±75.
		Sprite_AutoBattle.gameObject.SetActive(Singleton<StageMgr>.Inst.Stage.gameObject.activeSelf || Singleton<StageMgr>.Inst.Battle.EnemyKind == EController.Computer);
		if (Sprite_AutoBattle.gameObject.activeSelf)
		{
			Sprite_AutoBattle.spriteName = Singleton<GRole>.Inst.GameSetting.AutoBattle ? "AI_Stop_HK" : "AI_Play_HK";
			Sprite_AutoBattle.width = 110;
			Sprite_AutoBattle.height = 80;
			Sprite_AutoBattle.gameObject.transform.localPosition = new Vector3(119, 118, 0);
			Sprite_Music.transform.localPosition = new Vector3(-110f, 38.5f, 0);
			Sprite_Sound.transform.localPosition = new Vector3(0, 38.5f, 0);
		}
		else
		{
			Sprite_Music.transform.localPosition = new Vector3(-75f, 38.5f, 0);
			Sprite_Sound.transform.localPosition = new Vector3(75f, 38.5f, 0);
		}
	}
	
	public void Button_Exit_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// The confirmation hands the chosen result to ExitCheckCallback.
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(Singleton<GString>.Inst[60076], string.Empty,
			Singleton<GString>.Inst[60077], Singleton<GString>.Inst[60001], Singleton<GString>.Inst[60002], string.Empty,
			new CheckBoxCallback(this.ExitCheckCallback));
	}
	
	public void Sprite_Mask_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
	}
	
	void ExitCheckCallback(ECheckBoxResult result, object param)
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
		// Only the first button (True) sends LeaveGame. Both choices close the checkbox and this
		// menu.
		if (result == ECheckBoxResult.True)
		{
			// Sends the LeaveGame frame message with an empty packet.
			MonoSingleton<GProtocol>.Inst.SendMsg((byte)EMsg.C2G_Frame, (byte)EC2G_Frame.LeaveGame, new PacketData(), true);
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
		}
		else
		{
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageMenu>();
		}
	}
}
