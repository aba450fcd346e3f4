/*
 * Shows the awards in StoreSys.OpenLoginAwardList as up to four cards and flips them over one at a
 * time. Update runs a state machine: after a 0.2 s delay, each card turns about Y from 0 to 180
 * degrees and shows its front at 90, then the next card starts. Once all cards are shown, the
 * window waits for a click. A click turns every card back together, and at 0 degrees the window
 * closes. CheckOpenDrama may then hand over from the login award board to UI_DramaGroup.
 */
using UnityEngine;
using System;

public class UI_LoginAwardInfo : UI_Base
{
	private const int MAX_ITEM = 4;

	private enum eRotateState
	{
		None = 0,
		Stop,
		RotateIn,
		RotateWatchAward,
		RotateOut
	}

	private struct sItem
	{
		public GameObject Item;
		public UISprite Item_Sprite;
		public UILabel Item_Label;
		public UISprite Sprite_Background_Content;
	}

	private eRotateState mRotateState = eRotateState.Stop;

	private float mDelayTime = 0.2f;
	private float mRotateSpeed = 350f;
	private float mNextTime = 0f;
	private bool mIsNeedRotate = false;
	/// <summary>
	/// Current Y angle, shared by all cards. RotateOut starts from the 180 left by the last flip
	/// and turns every card back in step.
	/// </summary>
	private float mRotateCount = 0;
	/// <summary>
	/// Index of the card now flipping. Cards up to this index are active.
	/// </summary>
	private int mShowIndex = 0;
	private sItem[] mItemAy = new sItem[ MAX_ITEM ];

	private string mFrontName = "common_BASE_05";
	private string mBackName = "common_BASE_08";

	protected override void OnLoadComplete()
	{
		// Expects ItemGroup to hold Item1 to Item4, each with Label_Content, Sprite_Item and
		// Sprite_Background_Content children.
		Transform item_group = this.gameObject.transform.FindChild("ItemGroup");
		for (int i = 0; i < this.mItemAy.Length; ++i)
		{
			string name = string.Format("Item{0}", i + 1);
			this.mItemAy[i].Item = item_group.transform.FindChild(name).gameObject;
			this.mItemAy[i].Item_Label = item_group.transform.FindChild(name + "/Label_Content").GetComponent< UILabel >();
			this.mItemAy[i].Item_Sprite = item_group.transform.FindChild(name + "/Sprite_Item").GetComponent< UISprite >();
			this.mItemAy[i].Sprite_Background_Content = item_group.transform.FindChild(name + "/Sprite_Background_Content").GetComponent< UISprite >();
		}
	}

	protected override void OnOpenUI( params object[] paramList )
	{
		// With an empty list, the base open step is skipped and no flip starts.
		if ( Singleton<StoreSys>.Inst.OpenLoginAwardList.Count <= 0 ) return;

		this.InitLoginAwardInfo();
		this.SetLoginAwardInfo();

		mRotateState = eRotateState.Stop;
		mIsNeedRotate = true;
		mNextTime = 0;
		mShowIndex = 0;

		// Only the first card is activated here. SetRotateInFinish activates each next one.
		mItemAy[ mShowIndex ].Item.SetActive( true );

		base.OnOpenUI( paramList );
	}

	private void InitLoginAwardInfo()
	{
		for ( int i = 0; i < this.mItemAy.Length; ++i )
		{
			this.mItemAy[ i ].Item.SetActive( false );
			this.mItemAy[ i ].Item_Label.gameObject.SetActive( false );
			this.mItemAy[ i ].Item_Sprite.gameObject.SetActive( false );
			this.mItemAy[ i ].Sprite_Background_Content.spriteName = mBackName;
		}
	}

	private void SetLoginAwardInfo()
	{
		for ( int index = 0; index < Singleton<StoreSys>.Inst.OpenLoginAwardList.Count; ++index )
		{
			byte id = Singleton<GRole>.Inst.RoleData.LoginAward[ Singleton<StoreSys>.Inst.OpenLoginAwardList[ index ] ].ID;
			// Entries without a table row are skipped, so that card gets no sprite or text here.
			if ( !GData.LoginAwardData.ContainsKey( id ) ) continue;
			TLoginAwardData data = GData.LoginAwardData[ id ];

			if ( index > 4 )
			{
				Debug.LogError( "OpenLoginAwardList.Count is over range : " + Singleton<StoreSys>.Inst.OpenLoginAwardList.Count );
				return;
			}

			this.mItemAy[ index ].Item_Sprite.spriteName = GFunction.Get_Award_Sprite( (EAward)data.Kind );
			this.mItemAy[ index ].Item_Label.text = GFunction.Get_Award_String( (EAward)data.Kind, data.Num );
		}
	}

	// 클릭했을시
	public void ColseSpriteItem()
	{
		// In Stop or RotateIn, a click finishes the current flip at once. In RotateWatchAward it
		// starts the turn back, and during RotateOut it ends the turn back at once.
		switch ( mRotateState )
		{
			// 멈처있을 경우
			case eRotateState.Stop:
				this.SetRotateInFinish();
				break;
			// 돌아가고있을경우
			case eRotateState.RotateIn:
				this.SetRotateInFinish();
				break;
			// 보여주고 있을경우
			case eRotateState.RotateWatchAward:
				mRotateState = eRotateState.RotateOut;
				break;
			// 나가고 있을경우
			case eRotateState.RotateOut:
				this.SetAllRotateOutFinish();
				break;
		}
	}

	void Update()
	{
		if ( !mIsNeedRotate ) return;

		switch ( this.mRotateState )
		{
			case eRotateState.Stop:
				mNextTime += Time.deltaTime;
				if ( mNextTime >= mDelayTime )
				{
					mNextTime = 0f;
					mRotateState = eRotateState.RotateIn;
				}
				break;
			case eRotateState.RotateIn:
				this.RotateIn();
				break;
			case eRotateState.RotateWatchAward:
				break;
			case eRotateState.RotateOut:
				this.RotateOut();
				break;
		}
	}

	private void RotateIn()
	{
		// At 350 degrees per second, a flip from 0 to 180 takes about 0.51 s, and the front
		// appears after about 0.26 s.
		mRotateCount += mRotateSpeed * Time.deltaTime;
		mItemAy[ mShowIndex ].Item.transform.eulerAngles = new Vector3( 0f, mRotateCount, 0f );

		if ( mRotateCount >= 180 )
		{
			this.SetRotateInFinish();
		}
		else if ( mRotateCount >= 90 )
		{
			this.mItemAy[ mShowIndex ].Item_Label.gameObject.SetActive( true );
			this.mItemAy[ mShowIndex ].Item_Sprite.gameObject.SetActive( true );
			this.mItemAy[ mShowIndex ].Sprite_Background_Content.spriteName = mFrontName;
		}
	}

	private void RotateOut()
	{
		mRotateCount -= mRotateSpeed * Time.deltaTime;

		for ( int i = 0; i < Singleton<StoreSys>.Inst.OpenLoginAwardList.Count; ++i )
		{
			mItemAy[ i ].Item.transform.eulerAngles = new Vector3( 0f, mRotateCount, 0f );
			// Contents hide as the angle passes 90, mirroring RotateIn. The angle is clamped so
			// cards end at exactly 0.
			if ( mRotateCount <= 0f )
			{
				mRotateCount = 0f;
				mItemAy[ i ].Item.transform.eulerAngles = new Vector3( 0f, mRotateCount, 0f );
			}
			else if ( mRotateCount <= 90 )
			{
				this.mItemAy[ i ].Item_Label.gameObject.SetActive( false );
				this.mItemAy[ i ].Item_Sprite.gameObject.SetActive( false );
				this.mItemAy[ i ].Sprite_Background_Content.spriteName = mBackName;
			}
		}

		// mIsNeedRotate stops Update from driving the cards again after the window closes.
		if ( mRotateCount <= 0f )
		{
			mIsNeedRotate = false;
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_LoginAwardInfo>();
			this.CheckOpenDrama();
		}
	}

	private void SetRotateInFinish()
	{
		// Snapping to 180 lets a click end a partial flip with the card fully turned.
		mRotateCount = 180;

		mItemAy[ mShowIndex ].Item.transform.eulerAngles = new Vector3( 0f, mRotateCount, 0f );
		this.mItemAy[ mShowIndex ].Item_Label.gameObject.SetActive( true );
		this.mItemAy[ mShowIndex ].Item_Sprite.gameObject.SetActive( true );
		this.mItemAy[ mShowIndex ].Sprite_Background_Content.spriteName = mFrontName;

		// 초기화
		mRotateState = eRotateState.RotateWatchAward;

		// 다음 아이템이 있으면 셋팅
		if ( mShowIndex + 1 < Singleton<StoreSys>.Inst.OpenLoginAwardList.Count )
		{
			mShowIndex += 1;
			mItemAy[ mShowIndex ].Item.SetActive( true );

			mRotateCount = 0;
			mRotateState = eRotateState.RotateIn;
		}
		// NextGuide is called for every finished flip, including one ended by a click.
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.LoginAward);
	}

	private void SetAllRotateOutFinish()
	{
		mRotateCount = 0;

		for ( int i = 0; i < Singleton<StoreSys>.Inst.OpenLoginAwardList.Count; ++i )
		{
			mItemAy[ i ].Item.transform.eulerAngles = new Vector3( 0f, mRotateCount, 0f );
			this.mItemAy[ i ].Item_Label.gameObject.SetActive( false );
			this.mItemAy[ i ].Item_Sprite.gameObject.SetActive( false );
			this.mItemAy[ i ].Sprite_Background_Content.spriteName = mBackName;
		}

		mIsNeedRotate = false;
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_LoginAwardInfo>();
		this.CheckOpenDrama();
	}

	/// <summary>
	/// Acts only when the board set mIsOpenDrama for today's award. Clearing the flag first means a
	/// later close does not open the drama again.
	/// </summary>
	private void CheckOpenDrama()
	{
		UI_LoginAward ui_login_award = MonoSingleton<UIMgr>.Inst.GetUI< UI_LoginAward >() as UI_LoginAward;
		if ( ui_login_award != null && ui_login_award.mIsOpenDrama )
		{
			ui_login_award.mIsOpenDrama = false;
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_LoginAward>();
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>();
		}
	}
}
