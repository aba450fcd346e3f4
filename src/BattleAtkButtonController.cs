/*
 * Drives one coloured ball in the battle's attack-button grid. Reset picks the ball's Career from
 * an argument, a tutorial rule or the current drama's restrictions, and sets the matching sprite
 * from the battle. Update keeps the parent body at the x it had in Awake and sets Ready once its
 * vertical velocity is below 0.01. After SetActive(true), mouse down, enter and up are forwarded
 * to the battle's DragController as drag start, pass and end, while the ball scales between
 * NormalScale and HoverScale.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BattleAtkButtonController : MonoBehaviour
{
	public float NormalScale = 0.9f;
	public float HoverScale = 1.0f;
	
	public EBonusArrow BonusArrow;
	
	public ECareer Career;
	public int AtkButtonIndex;
	
	public SpriteRenderer spriteRenderer;

    private enum EAtkButtonEffect
    {
        Hover,
        Active,
    }

	private bool mActive = false;
	private float mDefaultAxisX = 0;
	private bool mReady = false;
	/// <summary>
	/// Adds together the local positions of the battle's AtkButtonRoot, this object's parent and
	/// this object.
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return new Vector3(
				Singleton<StageMgr>.Inst.Battle.AtkButtonRoot.localPosition.x + transform.parent.localPosition.x + transform.localPosition.x,
				Singleton<StageMgr>.Inst.Battle.AtkButtonRoot.localPosition.y + transform.parent.localPosition.y + transform.localPosition.y,
				Singleton<StageMgr>.Inst.Battle.AtkButtonRoot.localPosition.z + transform.parent.localPosition.z + transform.localPosition.z);
		}
	}
	
	public bool Ready
	{ 
		get{ return mReady; } 
		
	}   /* ready  and reset status */
	
	/// <summary>
	/// Stores the grid index used by the tutorial colour rotation, then resets with the
	/// repositioning branch and without the spawn effect.
	/// </summary>
	public void Initialization(int index, ECareer career)
	{
		this.AtkButtonIndex = index;
		this.Reset(career, true, false);
	}
	
	public void Reset(ECareer career = default(ECareer), bool resetPosition = true, bool showEffect = true)  /*  重置效果  */
	{
		if (showEffect)
		{
			EffectController.PlayOnce("Effect_00003", 10, transform.parent.parent, transform.parent.localPosition, 1, null);
		}
		transform.localScale = Vector3.one * NormalScale;
		
		/* 重置位置 */
		if (resetPosition)
		{
			// Raises the parent by 3.42 units; Update re-pins its x every frame.
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y + 3.42f, transform.parent.localPosition.z);
		}
		else
		{
            Vector3[] aVector3 = new Vector3[2];
            aVector3[0] = new Vector3(0, 1, 1) * NormalScale;
			aVector3[1] = Vector3.one * NormalScale;
			// Without repositioning, the scale tweens over 0.5 s from zero width to NormalScale
			// along a curved path, so the ball grows horizontally in place.
			HOTween.To(transform, 0.5f, new TweenParms().Prop("localScale", new PlugVector3Path(aVector3, PathType.Curved)).Ease(EaseType.Linear));
		}
		
		mReady = false;
		// A nonzero career argument is used directly; the default 0 falls through to the tutorial
		// or random choice.
		if (career != 0) this.Career = career;
		else if (Singleton<GRole>.Inst.Guide_End == false)   /* 新手引导 */
		{
			switch (Singleton<GRole>.Inst.GuideStep)  /* 在新手引导中的局数 */
			{
			case 36:
				Career = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[0].Available ? Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[0].Career : ECareer.Fighter;
				break;
			case 46:
				Career = ECareer.Heart;
				break;
			default:
				// Rotates from base career value c. For example, c=2 and index 7 give 7/3=2, then
				// (2-1+2)%4+1=4. Each group of three indices shifts one step, wrapping within
				// 1..4.
				Career = (ECareer)(((int)(Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[0].Available ? Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[0].Career : ECareer.Fighter) - 1 + AtkButtonIndex / 3) % 4 + 1);
				break;
			}
			
		}
		else
		{
			ushort DramaID = Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID;
			ERestrictionsKind kind = ERestrictionsKind.None;
			ushort value = 0;
			if (GData.DramaData.ContainsKey(DramaID))
			{
				// Stops at the first of the two restrictions whose kind is Symbol. If neither is,
				// kind ends as the second restriction's kind and the plain random branch below is
				// used.
				for (int i = 0; i < 2; i++)
				{
					kind = GData.DramaData[DramaID].Restrictions[i].Kind;
					value = GData.DramaData[DramaID].Restrictions[i].RestrictionsValue_1;
					if (kind == ERestrictionsKind.Symbol)
					{
						break;
					}
				}
			}
			if (kind == ERestrictionsKind.Symbol)
			{
				// The options are looked up with 31 minus the restriction value, and one entry is
				// picked at random.
				List<ushort> list = GFunction.Get_Condition_Options((ushort)(31 - value));
				Career = (ECareer)(list[Random.Range(0, list.Count)]);
			}
			else
			{
				// Integer Random.Range excludes its upper bound, so this yields 1 to 5.
				Career = (ECareer)Random.Range(1, 6);
			}
		}
		
		// A Career not listed here keeps the previous sprite.
		switch(Career)  /* 球颜色 */
		{
		case ECareer.Fighter:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Fighter;
			break;
		case ECareer.Witcher:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Witcher;
			break;
		case ECareer.Defender:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Defender;
			break;
		case ECareer.Healer:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Healer;
			break;
		case ECareer.Heart:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Heart;
			break;
		case ECareer.Lock:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Lock;
			break;
		case ECareer.Fire:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Fire;
			break;
		case ECareer.Water:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Water;
			break;
		case ECareer.Rock:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_Rock;
			break;
		case ECareer.BlackHeart:
			spriteRenderer.sprite = Singleton<StageMgr>.Inst.Battle.Sprite_AtkButton_BlackHeart;
			break;
		}
	}
	
	public void SetActive(bool active)
	{
		this.mActive = active;
		// Inactive balls are tinted a lighter gray (gray times 1.2) with alpha unchanged; mActive
		// also gates the mouse handlers.
		this.spriteRenderer.color = active ? Color.white : new Color(Color.gray.r * 1.2f, Color.gray.g * 1.2f, Color.gray.b * 1.2f, Color.gray.a);
	}

	private void Awake()
	{
		transform.localScale = Vector3.one * NormalScale;
		mDefaultAxisX = transform.parent.transform.localPosition.x;
		// AddMissingComponent keeps an existing SpriteRenderer, and it replaces whatever the
		// inspector field held.
		spriteRenderer = NGUITools.AddMissingComponent<SpriteRenderer>(this.gameObject);
		spriteRenderer.sortingLayerID = 6;
	}
	
	private void Update()
	{
		transform.parent.transform.localPosition = new Vector3(mDefaultAxisX, transform.parent.transform.localPosition.y, transform.parent.transform.localPosition.z);
		// Recomputed every frame from the parent's Rigidbody2D.
		mReady = transform.parent.rigidbody2D.velocity.y < 0.01f;
	}

	private void OnMouseDown()   /* 鼠标点击按钮球  */
	{
		if (mActive == false) return;
		if (Singleton<StageMgr>.Inst.Battle.DragController != null)
		{
			Singleton<StageMgr>.Inst.Battle.DragController.OnDragStart(this);
		}
		else
		{
			Debug.Log("Battle == null || Battle.DragController == null");
		}
		transform.localScale = Vector3.one * HoverScale;
		EffectController.PlayOnce("Effect_00014", 10, transform.parent.parent, transform.parent.localPosition, 1, null);   /* 点击球放大 */
	}
	
	private void OnMouseEnter()
	{
		if (mActive == false) return;
		if (Singleton<StageMgr>.Inst.Battle.DragController != null)
		{
			Singleton<StageMgr>.Inst.Battle.DragController.OnDragPass(this);
		}
		else
		{
			Debug.Log("Battle == null || Battle.DragController == null");
		}
		transform.localScale = Vector3.one * HoverScale;
		EffectController.PlayOnce("Effect_00014", 10, transform.parent.parent, transform.parent.localPosition, 1, null);
	}
	
	private void OnMouseExit()
	{
		transform.localScale = Vector3.one * NormalScale;
	}
	
	private void OnMouseUp()  /*该方法决定球是否放大 */
	{
		// Scale is restored before the active check, so even an inactive ball shrinks back.
		transform.localScale = Vector3.one * NormalScale;
		if (mActive == false) return;
		if (Singleton<StageMgr>.Inst.Battle.DragController != null)
		{
			Singleton<StageMgr>.Inst.Battle.DragController.OnDragEnd(this);
		}
		else
		{
			Debug.Log("Battle == null || Battle.DragController == null");
		}
	}
}
