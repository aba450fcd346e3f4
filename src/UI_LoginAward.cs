/*
 * Drives the login award board: nine award cells in a 3x3 grid, ring sprites marking claimed
 * cells, and eight line sprites for the rows, columns and diagonals. On open, the cell in
 * StoreSys.TodayLoginAward is briefly treated as unclaimed, so the board is drawn as it was before
 * today. Update then fills that cell's ring, then any line it completes, then plays an effect.
 * After a short coroutine delay, the award info window opens with StoreSys.OpenLoginAwardList, and
 * today's cell is committed as claimed. Clicking a cell outside that animation opens the info
 * window for that cell alone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_LoginAward : UI_Base
{
	public TweenPosition PositionTweener;
	/// <summary>
	/// Indexed by cell 0 to 8, row by row. The same index is used for RoleData.LoginAward,
	/// SpriteAward and SpriteRing.
	/// </summary>
	public UIButton[] ButtonAward = new UIButton[9];
	public UISprite[] SpriteAward = new UISprite[9];
	public UISprite[] SpriteRing = new UISprite[9];
	/// <summary>
	/// Indexed by line number minus one, in the order CheckHaveLine and mLineCells use: three rows,
	/// three columns, then the two diagonals.
	/// </summary>
	public UISprite[] SpriteLine = new UISprite[8];
	public GameObject Effect;

	private int mLineIndex = 0;
	/// <summary>
	/// Time built up toward the next fill step. DrawRing and DrawLine share it, but they never step
	/// in the same frame, because DrawLine returns while mIsRing is set.
	/// </summary>
	private float mNextDrawTime = 0f;
	private bool mIsRing = false;
	private bool mIsLine = false;
	private bool mIsShow = false;
	/// <summary>
	/// Set once a ring or line fill finishes and cleared by OpenUIWait. While it is set, clicks on
	/// cells are ignored.
	/// </summary>
	private bool mIsWating = false;

	/// <summary>
	/// Set when today's award is animated. UI_LoginAwardInfo clears it after its window closes,
	/// then closes this board and opens UI_DramaGroup.
	/// </summary>
	public bool mIsOpenDrama = false;

	protected override void OnLoadComplete()
	{
		this.PositionTweener.duration = 0.3f;
		for ( int i = 0; i < this.ButtonAward.Length; i++ )
		{
			// Each button carries its cell index, which Sprite_OnClick reads back through
			// UIButton.current.
			this.ButtonAward[i].ButtonInfo = i;
		}
	}

	protected override void OnOpenUI( params object[] paramList )
	{
		// Clears every ring and line so that only what UpdateLoginAward fills is shown.
		for ( int i = 0; i < this.SpriteRing.Length; ++i )
		{
			this.SpriteRing[i].fillAmount = 0f;
		}

		for ( int i = 0; i < this.SpriteLine.Length; ++i )
		{
			this.SpriteLine[i].fillAmount = 0f;
		}

		UI_Previous ui_previous = MonoSingleton<UIMgr>.Inst.GetUI< UI_Previous >() as UI_Previous;
		if ( ui_previous != null )
		{
			ui_previous.UpdateMessage( string.Format( Singleton<GString>.Inst[ 60020 ], Singleton<GRole>.Inst.RoleData.LoginCount ) );
		}

		// first login
		if ( !Singleton<GRole>.Inst.Guide_End && Singleton<StoreSys>.Inst.TodayLoginAward == -1 )
		{
			// While the guide has not ended and no award is pending, the first claimed cell is
			// replayed as today's award. If no cell is claimed, index stays -1 and nothing
			// animates.
			int index = -1;
			for ( int i = 0; i < Singleton<GRole>.Inst.RoleData.LoginAward.Length; ++i )
			{
				if ( Singleton<GRole>.Inst.RoleData.LoginAward[ i ].IsGet )
				{
					index = i;
					break;
				}
			}

			Singleton<StoreSys>.Inst.TodayLoginAward = index;
		}

		if ( Singleton<StoreSys>.Inst.TodayLoginAward != -1 )
		{
			// Today's cell is marked unclaimed so UpdateLoginAward and CheckHaveLine ignore it.
			// CheckNeedDrawLine and OpenUIWait set it back to claimed. The open list starts with
			// this cell alone.
			Singleton<GRole>.Inst.RoleData.LoginAward[ Singleton<StoreSys>.Inst.TodayLoginAward ].IsGet = false;
			Singleton<StoreSys>.Inst.OpenLoginAwardList.Clear();
			Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( Singleton<StoreSys>.Inst.TodayLoginAward );
		}

		// 로그인 정보
		this.UpdateLoginAward();

		if ( Singleton<StoreSys>.Inst.TodayLoginAward != -1 )
		{
			// Order matters: both calls read TodayLoginAward, which only OpenUIWait resets later.
			this.OpenDrawLoginAward();
			this.CheckNeedDrawLine();
			this.mIsOpenDrama = true;
		}


		base.OnOpenUI( paramList );
		// Update does nothing until this tween finishes and OnOpenTweenFinish sets mIsShow.
		this.PositionTweener.PlayForward();
		MonoSingleton<GProtocol>.Inst.LogingAwardChange = false;
	}

	protected override bool OnCloseUI( params object[] paramList )
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_LoginAwardInfo>();

		this.PositionTweener.PlayReverse();
		return true;
	}

	protected override void OnOpenTweenFinish()
	{
		mIsShow = true;
	}
	protected override void OnCloseTweenFinish()
	{
		mIsShow = false;
	}




	public void Sprite_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );

		// The sound still plays for ignored clicks. The list is replaced so the info window shows
		// only the clicked cell.
		if ( mIsRing || mIsWating ) return;

		Singleton<StoreSys>.Inst.OpenLoginAwardList.Clear();
		Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( (int)UIButton.current.ButtonInfo );

		MonoSingleton<UIMgr>.Inst.OpenUI<UI_LoginAwardInfo>();
	}








	public void UpdateLoginAward()
	{
		for ( int i = 0; i < Singleton<GRole>.Inst.RoleData.LoginAward.Length; ++i )
		{
			// Cells whose ID has no table entry are hidden, and their ring is left as OnOpenUI set
			// it.
			if ( !GData.LoginAwardData.ContainsKey( Singleton<GRole>.Inst.RoleData.LoginAward[ i ].ID ) )
			{
				SpriteAward[ i ].gameObject.SetActive( false );
				continue;
			}

			SpriteAward[ i ].gameObject.SetActive( true );
			TLoginAwardData data = GData.LoginAwardData[ Singleton<GRole>.Inst.RoleData.LoginAward[ i ].ID ];
			SpriteAward[ i ].spriteName = GFunction.Get_Award_Sprite( (EAward)data.Kind );

			// Today's cell is left empty here so DrawRing can fill it from zero.
			if ( Singleton<GRole>.Inst.RoleData.LoginAward[ i ].IsGet && i != Singleton<StoreSys>.Inst.TodayLoginAward )
			{
				SpriteRing[ i ].fillAmount = 1f;
			}
			else
			{
				SpriteRing[ i ].fillAmount = 0f;
			}
		}
		// Only the first complete line, in CheckHaveLine's order, is prefilled. A result of -1
		// means there is none.
		int line_number = this.CheckHaveLine();
		if ( line_number <= 0 ) return;

		SpriteLine[ line_number - 1 ].fillAmount = 1f;
	}

	private void OpenDrawLoginAward()
	{
		mIsRing = true;
		Singleton<GRole>.Inst.RoleData.IsGetLoginAward = true;
	}

	public void CheckNeedDrawLine()
	{
		// Example: cells 0 and 1 are claimed, no other line is complete, and today's cell is 2.
		// Old is -1 because cell 2 counts as unclaimed. CheckNewLine(2) returns 1, so
		// SpriteLine[0] is queued and the open list becomes 2, 0, 1, 2.
		int old_line_index = 0;
		int new_line_index = 0;

		// 라인 체크
		old_line_index = this.CheckHaveLine();

		// 현재 획득했다고 하고
		Singleton<GRole>.Inst.RoleData.LoginAward[ Singleton<StoreSys>.Inst.TodayLoginAward ].IsGet = true;

		// 라인 체크
		new_line_index = this.CheckNewLine( Singleton<StoreSys>.Inst.TodayLoginAward );
		// A result of -1 means today's cell completes no line, so only its ring animates.
		if ( new_line_index <= 0 ) return;

		// 만약 다르다면 연출
		if ( old_line_index != new_line_index )
		{
			this.OpenDrawLine( new_line_index - 1 );
			this.AddToOpenList( new_line_index );
		}
	}

	public void OpenDrawLine( int index )
	{
		mLineIndex = index;
		mIsLine = true;
	}

	void Update()
	{
		if ( !mIsShow ) return;

		this.DrawRing();
		this.DrawLine();
	}

	private void DrawRing()
	{
		if ( !mIsRing ) return;
		if ( Singleton<StoreSys>.Inst.TodayLoginAward >= Singleton<GRole>.Inst.RoleData.LoginAward.Length ) return;

		// A step runs once more than 0.02 s has built up and adds 0.08 to the fill. Twelve steps
		// reach about 0.96 and the thirteenth reaches 1.
		mNextDrawTime += Time.deltaTime;
		if ( mNextDrawTime > 0.02 )
		{
			mNextDrawTime = 0f;

			SpriteRing[ Singleton<StoreSys>.Inst.TodayLoginAward ].fillAmount += 0.08f;
			if ( SpriteRing[ Singleton<StoreSys>.Inst.TodayLoginAward ].fillAmount >= 1f )
			{
				mIsRing = false;
				mIsWating = true;

				// With no line to draw, the info window is scheduled right away. Otherwise
				// DrawLine takes over on later frames and schedules it from the effect callback.
				if ( !mIsLine )
				{
					CoroutineManager.StartCoroutineEx( this.OpenUIWait() );
				}
			}
		}
	}

	private void DrawLine()
	{
		// Waits for the ring to finish, so the line is drawn after it.
		if ( mIsRing ) return;
		if ( !mIsLine ) return;
		if ( mLineIndex >= SpriteLine.Length ) return;

		mNextDrawTime += Time.deltaTime;
		if ( mNextDrawTime > 0.02 )
		{
			mNextDrawTime = 0f;

			SpriteLine[ mLineIndex ].fillAmount += 0.08f;
			if ( SpriteLine[ mLineIndex ].fillAmount >= 1f ) 
			{
				mIsLine = false;
				mIsWating = true;

				EffectEndCallback callback = EffectEnd;
				// EffectEnd runs when the effect ends and starts the same delayed open as
				// DrawRing.
				EffectController.PlayOnce( "Effect_00046", 10, Effect.transform, Vector3.zero, 1f, callback );
			}
		}
	}

	void EffectEnd()
	{
		CoroutineManager.StartCoroutineEx( this.OpenUIWait() );
	}

	private IEnumerator OpenUIWait()
	{
		yield return new WaitForSeconds( 0.2f );

		UI_LoginAward ui_login_award = MonoSingleton<UIMgr>.Inst.GetUI< UI_LoginAward >() as UI_LoginAward;
		// The info window opens and today's cell is committed only if the board is still visible
		// after the 0.2 s wait. Resetting TodayLoginAward to -1 stops the animation from replaying
		// on the next open.
		if ( ui_login_award != null && ui_login_award.Visible)
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_LoginAwardInfo>();
			mIsWating = false;

			Singleton<GRole>.Inst.RoleData.LoginAward[ Singleton<StoreSys>.Inst.TodayLoginAward ].IsGet = true;
			Singleton<StoreSys>.Inst.TodayLoginAward = -1;
		}
	}

	/// <summary>
	/// Returns the number 1 to 8 of the first complete line, checking rows, then columns, then
	/// diagonals, or -1 if none. The numbering matches mLineCells and the SpriteLine index plus
	/// one.
	/// </summary>
	private int CheckHaveLine()
	{
		if ( Singleton<GRole>.Inst.RoleData.LoginAward[ 0 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 1 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 2 ].IsGet )
		{
			return 1;
		}
		else if ( Singleton<GRole>.Inst.RoleData.LoginAward[ 3 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 4 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 5 ].IsGet )
		{
			return 2;
		}
		else if ( Singleton<GRole>.Inst.RoleData.LoginAward[ 6 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 7 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 8 ].IsGet )
		{
			return 3;
		}
		else if ( Singleton<GRole>.Inst.RoleData.LoginAward[ 0 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 3 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 6 ].IsGet )
		{
			return 4;
		}
		else if ( Singleton<GRole>.Inst.RoleData.LoginAward[ 1 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 4 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 7 ].IsGet )
		{
			return 5;
		}
		else if ( Singleton<GRole>.Inst.RoleData.LoginAward[ 2 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 5 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 8 ].IsGet )
		{
			return 6;
		}
		else if ( Singleton<GRole>.Inst.RoleData.LoginAward[ 0 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 4 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 8 ].IsGet )
		{
			return 7;
		}
		else if ( Singleton<GRole>.Inst.RoleData.LoginAward[ 2 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 4 ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ 6 ].IsGet )
		{
			return 8;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Cells of each line, row by row. Entry i is line number i + 1.
	/// </summary>
	private static readonly int[,] mLineCells = { { 0, 1, 2 }, { 3, 4, 5 }, { 6, 7, 8 }, { 0, 3, 6 }, { 1, 4, 7 }, { 2, 5, 8 }, { 0, 4, 8 }, { 2, 4, 6 } };

	/// <summary>
	/// Returns the number (1 to 8) of the first completed line that contains the given cell, or -1.
	/// </summary>
	private int CheckNewLine( int cell )
	{
		for ( int i = 0; i < mLineCells.GetLength( 0 ); ++i )
		{
			if ( mLineCells[ i, 0 ] != cell && mLineCells[ i, 1 ] != cell && mLineCells[ i, 2 ] != cell ) continue;

			if ( Singleton<GRole>.Inst.RoleData.LoginAward[ mLineCells[ i, 0 ] ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ mLineCells[ i, 1 ] ].IsGet && Singleton<GRole>.Inst.RoleData.LoginAward[ mLineCells[ i, 2 ] ].IsGet )
			{
				return i + 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Appends the three cells of the given line number after today's cell. Numbers outside 1 to 8
	/// add nothing.
	/// </summary>
	private void AddToOpenList( int line )
	{
		switch ( line )
		{
			case 1:
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 0 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 1 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 2 );
				break;
			case 2:
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 3 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 4 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 5 );
				break;
			case 3:
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 6 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 7 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 8 );
				break;
			case 4:
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 0 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 3 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 6 );
				break;
			case 5:
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 1 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 4 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 7 );
				break;
			case 6:
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 2 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 5 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 8 );
				break;
			case 7:
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 0 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 4 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 8 );
				break;
			case 8:
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 2 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 4 );
				Singleton<StoreSys>.Inst.OpenLoginAwardList.Add( 6 );
				break;
		}
	}
}
