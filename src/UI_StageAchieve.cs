/*
 * Shows a drama's achievement panel after a stage: three condition lines with on/off lights, the
 * achievement reward and its count. When the drama is unknown or has no achievement conditions,
 * the panel closes at once through Sprite_Mask_OnClick. Flags listed in the third parameter get a
 * delayed light-up. When the effect on a lit achievement ends, it calls ShowGetEffect, which makes
 * the reward glow once if all three flags are held.
 */
using UnityEngine;
using System.Collections;

public class UI_StageAchieve : UI_Base
{
	public UILabel[] Label_Achievement = new UILabel[3];
	public UISprite[] Sprite_Achievement = new UISprite[3];
	public UISprite Sprite_Award;
    public UIWarriorHead WarriorHead_Award;
	public UILabel Label_AwardCount;
	private TPlayerInfo mAssistInfo;
    /// <summary>
    /// Set when the reward glow plays, so later light-up callbacks do not play it again.
    /// </summary>
    private bool mLightEffectEnd;
    /// <summary>
    /// True only when all three completion flags are held; flags held for slots 0 and 2 but not
    /// slot 1 leave it false.
    /// </summary>
    private bool mAchievementIsCompelete = true;

	protected override void OnOpenUI(params object[] paramList)
	{
		ushort aDramaID = (paramList.Length >= 1) ? (ushort)paramList[0] : (ushort)0;
		mAssistInfo = (paramList.Length >= 2) ? (TPlayerInfo)paramList[1] : null;
		if(!GData.DramaData.ContainsKey(aDramaID))
		{
			Sprite_Mask_OnClick();
			return;
		}
		bool aHaveAchieve = false;
		for(int i = 0; i < 3; i++)
		{
			if(GData.DramaData[aDramaID].Achievements[i].Kind != EAchievementCondition.None)
			{
				aHaveAchieve = true;
				break;
			}
		}
		if(!aHaveAchieve)
		{
			Sprite_Mask_OnClick();
			return;
		}

        // A Warrior reward shows a warrior head, and every other kind shows a sprite.
        Sprite_Award.gameObject.SetActive(GData.DramaData[aDramaID].Achievement_AwardKind != EAward.Warrior);
        Sprite_Award.spriteName = GFunction.Get_Award_Sprite(GData.DramaData[aDramaID].Achievement_AwardKind);
        WarriorHead_Award.gameObject.SetActive(GData.DramaData[aDramaID].Achievement_AwardKind == EAward.Warrior);
        WarriorHead_Award.Refresh(GData.DramaData[aDramaID].Achievement_AwardValue, 1, 0, typeof(UI_StageAchieve).ToString());

        mLightEffectEnd = false;
        mAchievementIsCompelete = true;
		// Optional list of completion flags; each achievement whose flag appears here replays its
		// light turning on.
		System.Collections.Generic.List<ushort> aData = (paramList.Length >= 3) ? (System.Collections.Generic.List<ushort>)paramList[2] : null;
        for (int i = 0; i < 3; i++)
		{
			Label_Achievement[i].text = GFunction.Get_Achievement_Condition_String(GData.DramaData[aDramaID].Achievements[i].Kind, GData.DramaData[aDramaID].Achievements[i].Value);
			Sprite_Achievement[i].spriteName = Singleton<GRole>.Inst.ForeverFlag_Have(GData.DramaData[aDramaID].Achievements[i].CompleteFlag) ? "common_L_ON" : "common_L_OFF";

			if(aData != null)
			{
				for(int j = 0; j < aData.Count; ++j)
				{
					if(aData[j] == GData.DramaData[aDramaID].Achievements[i].CompleteFlag)
					{
                        CoroutineManager.StartCoroutineEx(AchievementTrunOnLight(i, aDramaID));
					}
				}
			}

            mAchievementIsCompelete = Singleton<GRole>.Inst.ForeverFlag_Have(GData.DramaData[aDramaID].Achievements[i].CompleteFlag) && mAchievementIsCompelete ? true : false;
		}
		// The listed currency kinds show their amount through string 60410, and other kinds show
		// no count.
		switch(GData.DramaData[aDramaID].Achievement_AwardKind)
		{
            case EAward.Money:
            case EAward.PvPTicket:
            case EAward.FriendCoin:
            case EAward.Cash:
            case EAward.PvPCoin:
				Label_AwardCount.text = string.Format(Singleton<GString>.Inst[60410], GData.DramaData[aDramaID].Achievement_AwardValue);
				break;
			default:
				Label_AwardCount.text = string.Empty;
				break;
		}

        Singleton<AudioMgr>.Inst.PlaySound(12);

        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageEndAchieveOpen);
		base.OnOpenUI(paramList);
	}

	private void ShowGetEffect()
    {
		if(mAchievementIsCompelete && !mLightEffectEnd)
		{
            mLightEffectEnd = true;
			EffectController.PlayOnce("Effect_00091", (int)EffectHeight.UI, Sprite_Award.gameObject.transform, new Vector3(110f, 35f, 0f));
            EffectController.PlayOnce("Effect_00091", (int)EffectHeight.UI, WarriorHead_Award.gameObject.transform, new Vector3(100f, 35f, 0f));
		}
    }

	protected override bool OnCloseUI(params object[] paramList)
	{
		Singleton<TextureManager>.Inst.Drop(typeof(UI_StageAchieve).ToString());
		return(base.OnCloseUI(paramList));
	}

	public void Sprite_Mask_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(19);
		// The assisting player is offered as a friend only when not already a friend and not
		// already applied to.
		if(mAssistInfo != null && !Singleton<GRole>.Inst.Friend_IsFriend(mAssistInfo.CardID) && !Singleton<GRole>.Inst.Friend_IsApply(mAssistInfo.CardID))
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendInfo>(EUIFriendInfo.AssistAdd, mAssistInfo, null, Singleton<StoreSys>.Inst.GetMoneyData(EMoney.UseStrangerGivePoint));
		}
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_StageAchieve>();
	}

    /// <summary>
    /// Shows the light off, then on after half a second; the effect, whose end callback can start
    /// the reward glow, plays only if the flag is actually held.
    /// </summary>
    private IEnumerator AchievementTrunOnLight(int i, ushort aDramaID)
    {
        Sprite_Achievement[i].spriteName = "common_L_OFF";
        yield return new WaitForSeconds(0.5f);
        Sprite_Achievement[i].spriteName = "common_L_ON";
        if(Singleton<GRole>.Inst.ForeverFlag_Have(GData.DramaData[aDramaID].Achievements[i].CompleteFlag))
        {
            EffectEndCallback aCallback = new EffectEndCallback(GetEffectCallBack);
            EffectController.PlayOnce("Effect_00098", (int)EffectHeight.UI, Sprite_Achievement[i].transform, Vector3.zero, 1f, aCallback);
        }
    }

    private void GetEffectCallBack()
    {
        ShowGetEffect();
    }
}
