/*
 * Before a stage starts, shows its three achievement conditions and the achievement award, sliding
 * in and out with PositionTweener. OnOpenUI stores the drama ID and assist info, fills the panel
 * and then plays the tween forward. Closing plays the tween in reverse, and textures are dropped
 * only once that close tween finishes. Both buttons pass on the stored drama ID and assist info.
 */
using UnityEngine;

public class UI_StageStart_Achievement : UI_Base
{
	public UILabel[] Label_Conditions = new UILabel[3];
	public UISprite[] Sprite_Conditions = new UISprite[3];
	public UISprite Sprite_Award;
	public UISprite Sprite_Award_Get;
	public UISprite Sprite_BG;
	public UISprite Sprite_Button_StartStage;
	public UIWarriorHead WarriorHead_Award;
	public UILabel Label_AwardCount;
	
	public TweenPosition PositionTweener;
	
	ushort mDramaID;		// 关卡ID
	TPlayerInfo mAssistInfo;		// 协助对象
	
	protected override void OnLoadComplete()
	{
		// The slide lasts 0.3 s each way.
		PositionTweener.duration = 0.3f;
	}
	
	protected override void OnOpenUI(params object[] paramList)
	{
		mDramaID = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
		mAssistInfo = paramList.Length >= 2 ? (TPlayerInfo)paramList[1] : null;
		Initialize();
		base.OnOpenUI(paramList);

		PositionTweener.PlayForward();
	}
	
	protected override void OnOpenTweenFinish ()
	{
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageAchieveOpen);
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		// Starts the reverse slide and returns true without calling the base close.
		PositionTweener.PlayReverse();
		
		return true;
	}
	
	protected override void OnCloseTweenFinish()
	{
		Singleton<TextureManager>.Inst.Drop(typeof(UI_StageStart_Achievement).ToString());
	}
	
	void Initialize()
	{
		// An unknown drama ID leaves the panel showing whatever the previous opening filled in.
		if (!GData.DramaData.ContainsKey(mDramaID)) return;
		
		TDramaData item = GData.DramaData[mDramaID];
		
		Title = (int)item.NameStringID;
		
		for (int i = 0; i < 3; i++)
		{
			Sprite_Conditions[i].spriteName = Singleton<GRole>.Inst.ForeverFlag_Have(item.Achievements[i].CompleteFlag) ? 
				"common_L_ON" : "common_L_OFF";
			Label_Conditions[i].text = GFunction.Get_Achievement_Condition_String(item.Achievements[i].Kind, item.Achievements[i].Value);
		}
		// The claimed mark follows the role's ForeverFlag bit at GetAwardFlag.
		Sprite_Award_Get.gameObject.SetActive(GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.ForeverFlag, (int)item.GetAwardFlag));
		// A Warrior award shows a head whose ID is the award value, at level 1; every other kind
		// shows a sprite. The head is refreshed in both cases.
		Sprite_Award.gameObject.SetActive(item.Achievement_AwardKind != EAward.Warrior);
		Sprite_Award.spriteName = GFunction.Get_Award_Sprite(item.Achievement_AwardKind);
		WarriorHead_Award.gameObject.SetActive(item.Achievement_AwardKind == EAward.Warrior);
		WarriorHead_Award.Refresh(item.Achievement_AwardValue, 1, 0, typeof(UI_StageStart_Achievement).ToString(), false, false, false, false, false);
		// Only the five listed kinds show a count, formatted from the award value; any other kind
		// clears the label.
		switch (item.Achievement_AwardKind)
		{
		case EAward.Money:
		case EAward.PvPTicket:
		case EAward.FriendCoin:
		case EAward.Cash:
		case EAward.PvPCoin:
			Label_AwardCount.text = string.Format(Singleton<GString>.Inst[60410], item.Achievement_AwardValue);
			break;
		default:
			Label_AwardCount.text = string.Empty;
			break;
		}
	}
	
	public void Button_StartStage_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageStart);
		Singleton<GRole>.Inst.SendStartStage(mDramaID, mAssistInfo);
	}
	
	public void Button_Deploy_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_StageStart_Deploy>(mDramaID, mAssistInfo);
	}
}
