/*
 * Settings panel with five on/off switches, each backed by one flag in GRole's GameSetting. Every
 * click handler plays sound 19 and flips its flag. The music, sound, energy and event handlers
 * then redraw every switch through UpdateSetting. The PvP handler instead sends the new PvP value
 * to the server. The PvP object is hidden each time the panel opens.
 */
using UnityEngine;

public class UI_Setting : UI_Base
{
    //----------------------------------------------
    //Public
    public UISprite Sprite_Music;
    public UISprite Sprite_Sound;
    public UISprite Sprite_Energy;
    public UISprite Sprite_Event;
    public UISprite Sprite_PvP;
    public GameObject PVPObj;	

	public TweenPosition PositionTweener;
	
    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
    }

    protected override void OnOpenUI(object[] paramList)
    {
		// PVPObj is hidden on every open, before the switches are drawn.
		PVPObj.SetActive(false);
		
        UpdateSetting();

        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

	//----------------------------------------------

	//Update UI
	public void UpdateSetting()
	{
		// Each switch shows "other_ON" when its flag is true and "other_OFF" otherwise. The
		// sprites are read fresh from GameSetting, so this can be called at any time to resync.
		Sprite_Music.spriteName  = Singleton<GRole>.Inst.GameSetting.EnableMusic     ? "other_ON" : "other_OFF";
		Sprite_Sound.spriteName  = Singleton<GRole>.Inst.GameSetting.EnableSound     ? "other_ON" : "other_OFF";
		Sprite_Energy.spriteName = Singleton<GRole>.Inst.GameSetting.EnableEnergyPush ? "other_ON" : "other_OFF";
		Sprite_Event.spriteName  = Singleton<GRole>.Inst.GameSetting.EnableEventPush ? "other_ON" : "other_OFF";
		Sprite_PvP.spriteName    = Singleton<GRole>.Inst.GameSetting.EnablePvPPush   ? "other_ON" : "other_OFF";
	}
	
	//----------------------------------------------
	
	//UI Event Function
	public void Music_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
        Singleton<GRole>.Inst.GameSetting.EnableMusic = !Singleton<GRole>.Inst.GameSetting.EnableMusic;        
        UpdateSetting();
	}

	public void Sound_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
        Singleton<GRole>.Inst.GameSetting.EnableSound = !Singleton<GRole>.Inst.GameSetting.EnableSound;        
        UpdateSetting();
	}

	public void PvP_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
        // No UpdateSetting call here, so Sprite_PvP only changes the next time UpdateSetting runs.
        Singleton<GRole>.Inst.GameSetting.EnablePvPPush = !Singleton<GRole>.Inst.GameSetting.EnablePvPPush;
        SendPVPPush();
	}

	public void Energy_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
        Singleton<GRole>.Inst.GameSetting.EnableEnergyPush = !Singleton<GRole>.Inst.GameSetting.EnableEnergyPush;        
        UpdateSetting();
	}

	public void Event_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
        Singleton<GRole>.Inst.GameSetting.EnableEventPush = !Singleton<GRole>.Inst.GameSetting.EnableEventPush;        
        UpdateSetting();
	}

    //同步推播設定(1, 10)
    public void SendPVPPush(bool openWating = true)
    {
        // The packet carries just the current PvP flag and is sent as message (1, 10). openWating
        // is passed straight through to SendMsg and defaults to true.
        PacketData packet = new PacketData();
        packet.Push(Singleton<GRole>.Inst.GameSetting.EnablePvPPush);
        MonoSingleton<GProtocol>.Inst.SendMsg(1, 10, packet, openWating);
    }
}
