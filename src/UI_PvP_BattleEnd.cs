/*
 * Shows the PvP result screen. paramList carries, in order, the win flag, the enemy TPlayerInfo,
 * and byte gains for nation exp, rank score and PvP coin; missing trailing entries read as false,
 * null or 0. The screen plays a win or lose effect, shows the enemy leader, and draws nation and
 * rank progress from the current GRole values. Tapping the mask offers a friend request for an
 * enemy who is not yet a friend or applicant, then closes the screen.
 */
using UnityEngine;

public class UI_PvP_BattleEnd : UI_Base
{
	public UIWarriorHead WarriorHead = null;
	
	public UILabel Label_Lv = null;
	public UILabel Label_Name = null;
	public UILabel Label_Nation = null;
	public UILabel Label_NationExp = null;
	public UILabel Label_NationExpRate = null;
	public UIProgressBar ProgressBar_NationExp = null;
	public UILabel Label_RankTitle = null;
	public UILabel Label_ScoreExpRate = null;
	public UIProgressBar ProgressBar_ScoreExp = null;
	public UILabel Label_Score = null;
	public UILabel Label_PvPCoin = null;

    public GameObject Sprite_Result = null;
    public GameObject Sprite_RankUp = null;

	//------------------

	private TPlayerInfo mEnemyInfo = null;
	
	//----------------------------------------
	
	protected override void OnOpenUI(object[] paramList)
	{
		bool isWin = paramList.Length >= 1 ? (bool)paramList[0] : false;
        string effectName = isWin ? "Effect_00097" : "Effect_00096";
        EffectController.PlayOnce(effectName, 10, Sprite_Result.gameObject.transform, Vector3.zero, 1.0f, null);

        mEnemyInfo = paramList.Length >= 2 ? (TPlayerInfo)paramList[1] : null;

		WarriorHead.Refresh((ushort)mEnemyInfo.LeaderData.ID, mEnemyInfo.LeaderData.LV, mEnemyInfo.LeaderData.LimitLV, typeof(UI_PvP_BattleEnd).ToString(), false, false, false, false, false, EWarriorInfo.Lv);
		Label_Lv.text = "LV " + mEnemyInfo.Level.ToString();
		Label_Name.text = mEnemyInfo.Name;
		
        // PvP_Nation is 1-based, so nation 1 reads PvP_NationExp[0].
        uint nextNationExp = Singleton<GRole>.Inst.PvP_NationExp[(int)Singleton<GRole>.Inst.RoleData.PvP_Nation - 1];
		float nowNationLvExp = GFunction.Get_PvP_NowNationLvExp(nextNationExp);
		float nextNationLvExp = GFunction.Get_PvP_NextNationLvExp(nextNationExp);
        // The fraction through the current level: exp 150 between thresholds 100 and 200 gives
        // 0.5.
        float nationRate = ((float)nextNationExp - nowNationLvExp) / (nextNationLvExp - nowNationLvExp);
        Label_Nation.text = string.Format(Singleton<GString>.Inst[60234], GFunction.Get_PvP_NationLv(nextNationExp).ToString(), GFunction.Get_PvP_NationString(Singleton<GRole>.Inst.RoleData.PvP_Nation));
        Label_NationExp.text = string.Format(Singleton<GString>.Inst[60335], paramList.Length >= 3 ? (byte)paramList[2] : (byte)0);
        Label_NationExpRate.text = nextNationExp.ToString();
        ProgressBar_NationExp.value = nationRate;
    
		ushort nextRankExp = Singleton<GRole>.Inst.RoleData.PvP_Score;
		float nowRankLvExp = GFunction.Get_PvP_NowRankLvScore(nextRankExp);
		float nextRankLvExp = GFunction.Get_PvP_NextRankLvScore(nextRankExp);
        float rankRate = ((float)nextRankExp - nowRankLvExp) / (nextRankLvExp - nowRankLvExp);
        byte rankScore = paramList.Length >= 4 ? (byte)paramList[3] : (byte)0;
        // The rank-up marker shows when the rank level at the score before this battle's gain
        // differs from the level now. With a score of 205 and a gain of 10, the levels at 195 and
        // 205 are compared.
        Sprite_RankUp.gameObject.SetActive(GFunction.Get_PvP_Rank_Lv((ushort)(Singleton<GRole>.Inst.RoleData.PvP_Score - rankScore)) != GFunction.Get_PvP_Rank_Lv(Singleton<GRole>.Inst.RoleData.PvP_Score));
        EffectController.PlayOnce("Effect_00095", 10, Sprite_RankUp.gameObject.transform, Vector3.zero, 1.0f, null);
        Label_RankTitle.text = string.Format(Singleton<GString>.Inst[60235], GFunction.Get_PvP_Rank_Lv(nextRankExp), GFunction.Get_PvP_Rank_TitleString(nextRankExp));
        Label_ScoreExpRate.text = nextRankExp.ToString();
        ProgressBar_ScoreExp.value = rankRate;
		Label_Score.text = rankScore.ToString();
		Label_PvPCoin.text = (paramList.Length >= 5 ? (byte)paramList[4] : (byte)0).ToString();
		
        base.OnOpenUI(paramList);
	}
	
	protected override bool OnCloseUI(object[] paramList)
	{
		// Textures picked under this class name are dropped as soon as the close starts.
		Singleton<TextureManager>.Inst.Drop(typeof(UI_PvP_BattleEnd).ToString());
        return base.OnCloseUI(paramList);
	}
	
	//----------------------------------------
	
	public void Sprite_Mask_OnClick()
	{
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        // The friend dialog opens in AssistAdd mode only for a non-null enemy who is neither a
        // friend nor already applied to.
        if (mEnemyInfo != null && (Singleton<GRole>.Inst.Friend_IsFriend(mEnemyInfo.CardID) == false && Singleton<GRole>.Inst.Friend_IsApply(mEnemyInfo.CardID) == false))
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendInfo>(EUIFriendInfo.AssistAdd, mEnemyInfo);

        MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_BattleEnd>();
	}
}
