/*
 * Crossfades full-screen backgrounds using two SpriteRenderers parented to the main camera. ShowBG
 * writes the new sprite into the next slot and makes that slot current. Update then fades the
 * current slot toward opaque and the other toward transparent each frame.
 */
using UnityEngine;

public class BGMgr : MonoSingleton<BGMgr>
{
	private EBackground mCurrentBG;
	private SpriteRenderer[] mBackGrounds = new SpriteRenderer[2];
	/// <summary>
	/// Is -1 before any background is shown, so the first ShowBG uses slot 0.
	/// </summary>
	private int mCurrentIndex = -1;
	
	protected override void Init()
	{
		for (int i = 0; i < mBackGrounds.Length; i++)
		{
			GameObject go;
			go = new GameObject("BG_" + i);
			go.transform.parent = Camera.main.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			mBackGrounds[i] = NGUITools.AddMissingComponent<SpriteRenderer>(go);
			mBackGrounds[i].sortingLayerID = 10;
			// Both slots start fully transparent with no sprite, so nothing shows until ShowBG
			// sets one.
			mBackGrounds[i].color = new Color(1, 1, 1, 0);
			mBackGrounds[i].sprite = null;
		}
		mCurrentIndex = -1;
		mCurrentBG = EBackground.None;
	}
	public void ShowBG(EBackground kind, Sprite aSpiretBG = null)   /* 显示对应的关卡的BG */
	{
		// Asking for the kind already shown does nothing, even if a different sprite is passed.
		if (mCurrentBG == kind) return; /* 如果正在展示的背景就是要展示的背景 则不展示 */
		
		string name = string.Empty;
		switch(kind)
		{
		case EBackground.Login:
			name = "BG_Login";
			break;
		case EBackground.CreateRole:
			name = "BG_CreateRole";
			break;
		case EBackground.Normal:
			name = "BG_Normal";
			break;
		case EBackground.LoginAward:
			name = "BG_LoginAward";
			break;
		case EBackground.WarriorBag:
			name = "BG_WarriorBag";
			break;
		case EBackground.WarriorInfo:
			name = "BG_WarriorInfo";
			break;
		case EBackground.BuyWarrior:
			name = "BG_BuyWarrior";
			break;
		case EBackground.Url:
			name = "BG_Url";
			break;
		/* 新添加的关卡背景 */
		case EBackground.WarriorExpedition:
			name = "STAGE_BG_003";    /* 战斗中背景  */
			break;	
		default:
			return;
		}
		// Alternates the slots: -1 gives 0, 0 gives 1, and 1 gives 2, which is out of range, so 0.
		int index = (mCurrentIndex+1 >= 0 && mCurrentIndex+1 < mBackGrounds.Length)? mCurrentIndex+1: 0;
		Sprite aSprite = new Sprite();   /* 贴图    */
		if( kind == EBackground.WarriorExpedition)
		{
			// Only this kind uses the caller's sprite instead of loading from
			// Resources/Background.
			aSprite = aSpiretBG;
		}
		else
		{
			aSprite = Resources.Load<Sprite>("Background/" + name);
		}
		// When the sprite is missing, index and kind stay unchanged, so the same kind can be
		// requested again.
		if (aSprite == null) return;      /* 如果没有对应的背景图 则退出 */
		mCurrentIndex = index;
		mCurrentBG = kind;
		mBackGrounds[mCurrentIndex].sprite = aSprite;
	}
	
	public void Update()
	{
		for (int i = 0; i < mBackGrounds.Length; i++)
		{
			// Slots with no sprite are skipped.
			if (mBackGrounds[i].sprite == null) continue;  /* 如果该序列没有图片  则跳转到下个循环 */
			if (i != mCurrentIndex)   /* 如果当前的序列值不是目标的序列值  */
			{
				if (mBackGrounds[i].color.a <= 0) continue;
				mBackGrounds[i].color = new Color(1, 1, 1, Mathf.Lerp(mBackGrounds[i].color.a, 0, Time.deltaTime * 5)); /* 开始慢慢变成 透明度为0的图片 */
			}
			else
			{
				if (mBackGrounds[i].color.a >= 1) continue;  /* 如果透明度没问题   则退出当前循环  */
				// Lerp with t = deltaTime*5 closes a fraction of the remaining gap each frame. At
				// 60 fps that is about 8%, so alpha 0 becomes about 0.083 after the first frame.
				mBackGrounds[i].color = new Color(1, 1, 1, Mathf.Lerp(mBackGrounds[i].color.a, 1, Time.deltaTime * 5));  /* 开始修改图片 的透明度 */
			}
		}
	}
}
