/*
 * Fills one reward slot: picks the icon sprite from the reward kind, writes the amount as "X" plus
 * the number, and sets a fixed background sprite.
 */
using UnityEngine;

public class UIAward : MonoBehaviour 
{
	///<summary>奖励物品数字</summary>
	public UILabel Label_Amount;
	///<summary>奖励物品图片</summary>
	public UISprite Sprite_Reward;
	///<summary>奖励物品背景图片</summary>
	public UISprite Sprite_RewardBG;

	public void Refresh(EAward Award = EAward.None, uint Num = 0)
	{
		//设置图片种类
		if(Award != EAward.None)
		{
			Sprite_Reward.spriteName = CheckRewardSpriteName(Award);
		}
		//设置数量
		if(Label_Amount != null)
		{
			// Num 5 shows as "X5".
			Label_Amount.text = "X" + Num;
		}

		if(Sprite_RewardBG != null)
		{
			Sprite_RewardBG.spriteName = "common_BASE_05";
		}
	}
	#region 内部接口
	/// <summary> 通过奖励种类找到奖励的图片名字 </summary>
	private string CheckRewardSpriteName(EAward AwardKind)
	{
		string RewardSpriteName = string.Empty;
		switch (AwardKind)
		{
		case EAward.Money			:
			RewardSpriteName = "other_Reward02";
			break;
		case EAward.PvPTicket		:
			RewardSpriteName = "other_Reward01";
			break;
		case EAward.Cash			:
			RewardSpriteName = "other_Reward04";
			break;
		case EAward.PvPCoin			:
			RewardSpriteName = "other_Reward05";
			break;
		case EAward.FriendCoin		:
			RewardSpriteName = "other_Reward03";
			break;
		case EAward.Energy			:
			RewardSpriteName = "other_Reward08";
			break;
		case EAward.WarriorSpace	:
			RewardSpriteName = "other_Reward11";
			break;
		}
		// Kinds without a case give an empty sprite name.
		return RewardSpriteName;
	}
	
	#endregion
}
