/*
 * Plays the versus intro before a PvP battle and then starts it. paramList[0] and [1] are the
 * friendly and enemy TWarriorFightData arrays. Names and levels come from GRole, and each side's
 * picture is the big head of its first warrior when that ID is in GData.WarriorData. The tweens
 * run as a chain: Player_TweenFinish starts the VS tween, VS_TweenFinish starts the enemy tween,
 * and Enemy_TweenFinish closes this UI and launches StageMgr.StartBattle with both arrays.
 */
using UnityEngine;

public class UI_PvP_BattleStart : UI_Base 
{
    public UITexture Texture_Player = null;
    public UILabel Label_Name_Player = null;
    public UILabel Label_Lv_Player = null;
    public UITexture Texture_Enemy = null;
    public UILabel Label_Name_Enemy = null;
    public UILabel Label_Lv_Enemy = null;
	public TweenAlpha AlphaTweener = null;
	public TweenPosition PlayerTweener = null;
	public TweenPosition EnemyTweener = null;
	public TweenScale VSTweener = null;
	
	//-------------------------------

	private TWarriorFightData[] mFriendlyWarriors = null;
	private TWarriorFightData[] mEnemyWarriors = null;
	
    //----------------------------------------
	
	protected override void OnLoadComplete()
	{
		ResetTweener();
	}

	protected override void OnOpenUI(object[] paramList)
	{
        mFriendlyWarriors = paramList.Length >= 1 ? (TWarriorFightData[])paramList[0] : null;
        mEnemyWarriors = paramList.Length >= 2 ? (TWarriorFightData[])paramList[1] : null;

        Label_Lv_Player.text = "LV " + Singleton<GRole>.Inst.RoleData.Level.ToString();
        Label_Name_Player.text = Singleton<GRole>.Inst.RoleData.Name;
        if (mFriendlyWarriors != null && mFriendlyWarriors.Length > 0 && GData.WarriorData.ContainsKey(mFriendlyWarriors[0].ID))
        {
            Singleton<TextureManager>.Inst.Pick(GFunction.Get_Warrior_BigHead((ushort)mFriendlyWarriors[0].ID), typeof(UI_PvP_BattleStart).ToString(), Texture_Player);
        }

        // The enemy's name and level come from GRole.PvP_EnemyInfo, not from the passed arrays.
        Label_Lv_Enemy.text = "LV " + Singleton<GRole>.Inst.PvP_EnemyInfo.Level.ToString();
        Label_Name_Enemy.text = Singleton<GRole>.Inst.PvP_EnemyInfo.Name;
        if (mEnemyWarriors != null && mEnemyWarriors.Length > 0 && GData.WarriorData.ContainsKey(mEnemyWarriors[0].ID))
        {
            Singleton<TextureManager>.Inst.Pick(GFunction.Get_Warrior_BigHead((ushort)mEnemyWarriors[0].ID), typeof(UI_PvP_BattleStart).ToString(), Texture_Enemy);
        }

        base.OnOpenUI(paramList);
		
		PlayerTweener.gameObject.SetActive(true);
		PlayerTweener.PlayForward();
	}
	
	protected override bool OnCloseUI(object[] paramList)
	{
		// Closing only starts the fade-out; textures are released in OnCloseTweenFinish.
		AlphaTweener.PlayForward();
		return true;
	}
	
	public void Player_TweenFinish()
	{
		VSTweener.gameObject.SetActive(true);
		VSTweener.PlayForward();
	}
	
	public void Enemy_TweenFinish()
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_PvP_BattleStart>();
        // Passes on both arrays stored at open, together with EController.OtherPlayer.
        CoroutineManager.StartCoroutineEx(Singleton<StageMgr>.Inst.StartBattle(EController.OtherPlayer, mFriendlyWarriors, mEnemyWarriors));
	}
	
	public void VS_TweenFinish()
	{
		EnemyTweener.gameObject.SetActive(true);
		EnemyTweener.PlayForward();
	}

    //----------------------------------------

	private void ResetTweener()
	{
		// Every tweener returns to its start, and the player, enemy and VS objects are hidden, so
		// each open replays the whole chain. This runs on load and after each close tween.
		AlphaTweener.ResetToBeginning();
		AlphaTweener.enabled = false;
		
		PlayerTweener.ResetToBeginning();
        PlayerTweener.gameObject.SetActive(false);
		
		EnemyTweener.ResetToBeginning();
        EnemyTweener.gameObject.SetActive(false);
		
		VSTweener.ResetToBeginning();
		VSTweener.gameObject.SetActive(false);
	}
	
	protected override void OnCloseTweenFinish()
	{
		// Releases both big-head textures picked under this class name.
		Singleton<TextureManager>.Inst.Drop(typeof(UI_PvP_BattleStart).ToString());	
		ResetTweener();
	}
}
