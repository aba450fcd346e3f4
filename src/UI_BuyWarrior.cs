/*
 * Plays the door-opening animation after a warrior draw, then opens the warrior bag on its draw
 * page. Update runs a state machine: in None a hand wiggles until tapped. Hand_OnClick then starts
 * a running-figure tween and waits in Run until RunEnd when any drawn warrior has four stars or
 * more; otherwise it goes straight to FirstDoor. Each door state waits a fixed time and swaps to
 * the next of three door sprite pairs, and the last one closes this UI. mTimeCount is the shared
 * timer, reset on each state change.
 */
using UnityEngine;
using System.Collections;

public class UI_BuyWarrior : UI_Base {
	/// <summary>
	/// Animation stages in the order they are reached; Run is only entered for a draw with a
	/// four-star warrior.
	/// </summary>
	enum mState
	{
	    None = 0,
	    Run,
	    FirstDoor,
		SecondDoor,
		ThirdDoor,
	};

	private const byte MAX_DOOR       = 3;     //总共有3扇门
	private const float SECOND_DOOR_OPEN_TIME = 0.5f; //第二扇门开的时间
	private const float THIRD_DOOR_OPEN_TIME = 0.3f; //第三扇门开的时间
	/// <summary>
	/// Time spent on the third door before the result UI opens.
	/// </summary>
	private const float OPEN_RESULT_TIME = 1f; 

	/// <summary>
	/// Interval between hand wiggle poses in None; Change_Run_Time is both the run frame interval
	/// and the delay before the hand hides.
	/// </summary>
	private const float HIT_DOOR_CHANGE_TIME = 0.5f; 
	private const float Change_Run_Time = 0.2f; 

	private mState mOpndState;

	public UISprite mSprite_Shadow;
	public UISprite mSprite_Hand;     
	public UISprite[] mLeftDoorSprite = new UISprite[MAX_DOOR];
	public UISprite[] mRightDoorSprite = new UISprite[MAX_DOOR];
	public UISprite mSprite_Open; 
	public GameObject EffectLight;
	public GameObject EffectDoor;

	private float mTimeCount;	
	private float mHitDoorCount;
	private bool mIshitDoor;
	private bool mIsChangeRun;

	public TweenPosition TweenPosition_Run;
	public UISprite Sprite_Run;

	protected override void OnOpenUI(object[] paramList)
	{
		// Door sprite names are set first, then all three pairs are hidden and only the first pair
		// is shown.
		SetDoorSprite();
		CloseAllDoor();
		OpenFirstDoor();
		// Timers and flags are reset, so a reopened UI starts again from the waiting state.
		mOpndState = mState.None;
		mTimeCount = 0f;
		mHitDoorCount = 0;
		mIshitDoor = false;
		mIsChangeRun = false;
		mSprite_Hand.gameObject.SetActive(true);
		mSprite_Open.gameObject.SetActive(false);
		TweenPosition_Run.gameObject.SetActive(false);

		MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.BuyWarrior);

		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.FishOpen);

		base.OnOpenUI(paramList);
	}

	void Update()
	{
		switch (mOpndState) {
		case mState.None:
			HitDoor();
			break;
		case mState.Run:
			Run();
			break;
		case mState.FirstDoor:
			InFirstDoor();
			break;
		case mState.SecondDoor:
			InSecondDoor();
			break;
		case mState.ThirdDoor:
			InThirdDoor();
			break;
		}
	}

	void HitDoor()
	{
		// Flips the hand between 50 and 0 degrees every 0.5 s; the first flip, after 0.5 s, tilts
		// it to 50.
		mHitDoorCount += Time.deltaTime;
		if (mHitDoorCount >= HIT_DOOR_CHANGE_TIME) 
		{
			mHitDoorCount =0;
			mIshitDoor = !mIshitDoor;
			if(mIshitDoor)
			{
				mSprite_Hand.transform.eulerAngles = new Vector3(0,0,50);
			}
			else
			{
				mSprite_Hand.transform.eulerAngles = new Vector3(0,0,0);
			}

		}
	}

	/// <summary>
	/// Plays the door effect and enters FirstDoor with a fresh timer, the same end state as the
	/// non-four-star path in Hand_OnClick.
	/// </summary>
	public void RunEnd()
	{
		PlayDoorEffect();
		mTimeCount = 0f;
		mOpndState = mState.FirstDoor;
	}

	/// <summary>
	/// 跑的动作
	/// </summary>
	void Run()
	{
		// Swaps the running frame every 0.2 s; mIsChangeRun starts false, so the first swap shows
		// Card_RUN01 and the next Card_RUN02.
		mTimeCount += Time.deltaTime;
		if (mTimeCount >= Change_Run_Time) {
			mTimeCount = 0;
			if(mIsChangeRun)
			{
				Sprite_Run.spriteName = "Card_RUN02";
			}
			else
			{
				Sprite_Run.spriteName = "Card_RUN01";
			}

			mIsChangeRun = !mIsChangeRun;
		}
	}

	void CloseHand()
	{
		mSprite_Hand.gameObject.SetActive(false);
		mSprite_Open.gameObject.SetActive(false);
	}

	void InFirstDoor()
	{
		mTimeCount += Time.deltaTime;
		if(mTimeCount >= SECOND_DOOR_OPEN_TIME)
		{
			// After 0.5 s the hand and open sprite are hidden and the first door pair is replaced
			// by the second.
			CloseHand();
			mOpndState = mState.SecondDoor;
			mTimeCount =0;
			CloseFirstDoor();
			OpenSecondDoor();
		}
	}

	void InSecondDoor()
	{
		mTimeCount += Time.deltaTime;
		if(mTimeCount >= THIRD_DOOR_OPEN_TIME)
		{
			mOpndState = mState.ThirdDoor;
			mTimeCount =0;
			CloseSecondDoor();
			OpenThirdDoor();
			EffectController.PlayOnce("Effect_00099", 10, EffectLight.transform, Vector3.zero);
		}
	}
	
	void InThirdDoor()
	{
		mTimeCount += Time.deltaTime;
		if(mTimeCount >= OPEN_RESULT_TIME )
		{
			//门全开了
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_BuyWarrior>();
			// Opens the main UI with the warrior bag background and the UI_Draw type name as its
			// parameter.
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_Main>(EBackground.WarriorBag, typeof(UI_Draw).ToString());
		}
	}

	void SetDoorSprite()
	{
		// Cash, SP lottery and dragon lottery draws share door set 04 to 06, friend point draws
		// use 01 to 03; any other kind leaves the sprite names unchanged.
		switch (Singleton<StoreSys>.Inst.mWarriorBuyKind) {
		case StoreSys.WarriorBuyKind.Cash:
		case StoreSys.WarriorBuyKind.SPLottery:
		case StoreSys.WarriorBuyKind.DragonLottery:
			SetCashDoor();
			break;
		case StoreSys.WarriorBuyKind.FriendPoint:
			SetFriendPointDoor();
			break;
		}

	}

	void SetCashDoor()
	{
		mLeftDoorSprite[0].spriteName = "Card_door04";
		mRightDoorSprite[0].spriteName = "Card_door04";

		mLeftDoorSprite[1].spriteName = "Card_door05";
		mRightDoorSprite[1].spriteName = "Card_door05";
		
		mLeftDoorSprite[2].spriteName = "Card_door06";
		mRightDoorSprite[2].spriteName = "Card_door06";
	}

	void SetFriendPointDoor()
	{
		mLeftDoorSprite[0].spriteName = "Card_door01";
		mRightDoorSprite[0].spriteName = "Card_door01";
		
		mLeftDoorSprite[1].spriteName = "Card_door02";
		mRightDoorSprite[1].spriteName = "Card_door02";
		
		mLeftDoorSprite[2].spriteName = "Card_door03";
		mRightDoorSprite[2].spriteName = "Card_door03";
	}


	void CloseAllDoor()
	{
		for (int i = 0; i < 3; ++i) 
		{
			mLeftDoorSprite[i].gameObject.SetActive(false);
			mRightDoorSprite[i].gameObject.SetActive(false);
		}
	}

	void OpenFirstDoor()
	{
		mLeftDoorSprite[0].gameObject.SetActive(true);
		mRightDoorSprite[0].gameObject.SetActive(true);
	}

	void CloseFirstDoor()
	{
		mLeftDoorSprite[0].gameObject.SetActive(false);
		mRightDoorSprite[0].gameObject.SetActive(false);
	}

	void OpenSecondDoor()
	{
		mLeftDoorSprite[1].gameObject.SetActive(true);
		mRightDoorSprite[1].gameObject.SetActive(true);
	}
	
	void CloseSecondDoor()
	{
		mLeftDoorSprite[1].gameObject.SetActive(false);
		mRightDoorSprite[1].gameObject.SetActive(false);
	}
	
	void OpenThirdDoor()
	{
		mLeftDoorSprite[2].gameObject.SetActive(true);
		mRightDoorSprite[2].gameObject.SetActive(true);
	}

	public void Hand_OnClick()
	{
		// Taps are ignored once the animation has started, so a second tap cannot restart it.
		if(mOpndState != mState.None)
		{
			return;
		}
		mSprite_Hand.gameObject.SetActive(true);
		mSprite_Hand.transform.eulerAngles = new Vector3(0,0,50);
		mSprite_Open.gameObject.SetActive(true);

		// A draw with a warrior of four stars or more takes the longer path with the running
		// figure, and the coroutine hides the hand after Change_Run_Time.
		if(HaveFourStarWar())
		{
			WaitCloseHand();
			mOpndState = mState.Run;
			CoroutineManager.StartCoroutineEx(WaitCloseHand());
			TweenPosition_Run.gameObject.SetActive(true);
			TweenPosition_Run.ResetToBeginning();
			TweenPosition_Run.PlayForward();
		}
		else
		{
			PlayDoorEffect();
			mOpndState = mState.FirstDoor;
		}

		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.FishAccept);
	}

	/// <summary>
	/// 是否有四星将
	/// </summary>
	/// <returns></returns>
	bool HaveFourStarWar()
	{
		// WarriorIndexList holds indexes into the role's Warriors list; the first warrior with
		// Star of 4 or more returns true, IDs missing from WarriorData are skipped, and an empty
		// list returns false.
		for (int i = 0; i < Singleton<StoreSys>.Inst.WarriorIndexList.Count; i++) 
		{
			ushort id = Singleton<GRole>.Inst.RoleData.Warriors[Singleton<StoreSys>.Inst.WarriorIndexList[i]].WarriorID;
			if(GData.WarriorData.ContainsKey(id))
			{
				if(GData.WarriorData[id].Star >= 4)
				{
					return true;
				}
			}
		}
		return false;
	}

	void PlayDoorEffect()
	{
		// Friend point draws play one door effect and every other kind plays another, both at
		// EffectDoor.
		if(Singleton<StoreSys>.Inst.mWarriorBuyKind == StoreSys.WarriorBuyKind.FriendPoint)
		{
			EffectController.PlayOnce("Effect_00101", 10, EffectDoor.transform, Vector3.zero);
		}
		else
		{
			EffectController.PlayOnce("Effect_00100", 10, EffectDoor.transform, Vector3.zero);
		}
	}

	IEnumerator WaitCloseHand()
	{
		yield return new WaitForSeconds(Change_Run_Time);
		CloseHand();
	}

}
