/*
 * Runs a header bar that hosts one UI at a time and keeps a back stack of earlier ones. Opening it
 * with a UI name and parameter list shows that UI and updates the title, back button and
 * background. Closing it hides the hosted UI, normally pushes it onto the stack, and records which
 * UI to show next. When the close tween finishes, the bar reopens itself with that next UI, so
 * moving between screens is a close followed by a reopen. For example, hosting A and closing with
 * target B leaves the stack as [A] and shows B with a back button; going back pops A and hides the
 * button again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FullInspector;

public class UI_Previous : UI_Base
{
	public UILabel Label_Title = null;
	public UILabel Label_Message = null;
	public UIButton Button_Previous = null;
	public UISprite Sprite_Background = null;
	
	public TweenPosition PositionTweener = null;

    public Sprite WarriorExpeditionBG = null;

	//-------------------------------

	private Vector3 mLabelPosition = Vector3.zero;
	
	private struct TUIStackInfo
	{
		public string UIName;
		public object[] ParamList;
		
		/// <summary>
		/// The bool argument is not read; the constructor only sets an empty name and a null
		/// parameter list.
		/// </summary>
		public TUIStackInfo(bool value)
		{
			UIName = string.Empty;
			ParamList = null;
		}
	}
	
	/// <summary>
	/// Holds UIs left by forward navigation. mNextUI holds the one to show after the close tween,
	/// and mCurrentUI holds the one shown now.
	/// </summary>
	private Stack<TUIStackInfo> mUIStack = new Stack<TUIStackInfo>();
	private TUIStackInfo mNextUI = new TUIStackInfo(true);
	private TUIStackInfo mCurrentUI = new TUIStackInfo(true);
	
	//-------------------------------
	
	protected override void OnLoadComplete()
	{
        mLabelPosition = Label_Title.transform.localPosition;
		PositionTweener.duration = 0.3f;
		mUIStack.Clear();
		Label_Message.text = string.Empty;
	}
	
	protected override void OnOpenUI(object[] paramList)
	{
        // paramList[0] is the UI name and paramList[1] is that UI's own parameter list; missing
        // entries give an empty name and null.
        mCurrentUI.UIName   = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
        mCurrentUI.ParamList = paramList.Length >= 2 ? (object[])paramList[1] : null;

        UI_Base UI = MonoSingleton<UIMgr>.Inst.GetUI(mCurrentUI.UIName);
		if(UI != null)
		{
			UI.SetVisible(true, mCurrentUI.ParamList);
		}
		else
		{
			// An unknown name is reset to empty, so a later close skips hiding and pushing it.
			mCurrentUI.UIName = string.Empty;
			mCurrentUI.ParamList = null;
		}
		
		UpdateTitle();
		UpdatePrevious();
		UpdateBackground();
		
		base.OnOpenUI(paramList);
		PositionTweener.PlayForward();
	}

	protected override bool OnCloseUI(object[] paramList)
	{		
		// paramList[0], when present, is the ignore flag used by the back step; it defaults to
		// false.
		bool ignore = paramList.Length >= 1 ? (bool)paramList[0] : false;
		
		if(mCurrentUI.UIName != string.Empty)
		{
			if(ignore == false)
			{
				TUIStackInfo info = mCurrentUI;
				mUIStack.Push(info);
			}
			
			UI_Base UI = MonoSingleton<UIMgr>.Inst.GetUI(mCurrentUI.UIName);
			UI.SetVisible(false);
		}
		
		// With ignore set, the stack top becomes the next UI. When the stack is empty, the flow
		// falls through to the checks below.
		if(ignore && mUIStack.Count > 0)
		{
			mNextUI = mUIStack.Pop();
		}
		else if(paramList.Length > 2)
		{
		    // A forward target needs at least three entries: the flag at index 0, the name at 1
		    // and its parameters at 2.
		    mNextUI.UIName      = (string)paramList[1];
            mNextUI.ParamList   = (object[])paramList[2];
		}
		else
		{
            mNextUI.UIName      = string.Empty;
            mNextUI.ParamList   = null;
		}
		
		Label_Message.text = string.Empty;
		PositionTweener.PlayReverse();
		return true;
	}
	
	protected override void OnCloseTweenFinish()
	{
		if(mNextUI.UIName != string.Empty)
		{
			// The stored name and parameters are what OnOpenUI then reads as paramList[0] and
			// paramList[1].
			SetVisible(true, mNextUI.UIName, mNextUI.ParamList);
			mNextUI.UIName = string.Empty;
			mNextUI.ParamList = null;
		}
	}	
	
	//-------------------------------

	private void UpdateTitle()
	{
		UI_Base UI = MonoSingleton<UIMgr>.Inst.GetUI(mCurrentUI.UIName);
		// A Title of 0 means no title and gives an empty label.
		Label_Title.text = (UI == null || UI.Title == 0) ? string.Empty : Singleton<GString>.Inst[(uint)UI.Title];
	}
	
	private void UpdatePrevious()
	{
		// The back button and a left-aligned title appear only while there is something to go back
		// to; otherwise the title is centered at the origin.
		if(mUIStack.Count > 0)
		{
			Sprite_Background.spriteName = "common_Title01";
			Button_Previous.gameObject.SetActive(true);
            Label_Title.pivot = UIWidget.Pivot.Left;
            Label_Title.transform.localPosition = mLabelPosition;
		}
		else
		{
			Button_Previous.gameObject.SetActive(false);
			Label_Title.pivot = UIWidget.Pivot.Center;
			Label_Title.transform.localPosition = Vector3.zero;
		}
	}
	
	private void UpdateBackground()
	{
        UI_Main pMain = (UI_Main)MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>();
        // Without a loaded UI_Main, the background is left unchanged.
        if (pMain == null)
            return;
			
        // Names are compared with typeof(...).ToString(), so a hosted UI gets a specific
        // background only when opened under its class name; all others get Normal.
        if (mCurrentUI.UIName == typeof(UI_WarriorBag).ToString()
            || mCurrentUI.UIName == typeof(UI_WarriorDeploy).ToString()
            || mCurrentUI.UIName == typeof(UI_CollectionBook).ToString()
            || mCurrentUI.UIName == typeof(UI_LotteryResult).ToString())
        {
            MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.WarriorBag, null);
        }
        else if (mCurrentUI.UIName == typeof(UI_WarriorInfo).ToString()
                || mCurrentUI.UIName == typeof(UI_WarriorCombine).ToString()
                || mCurrentUI.UIName == typeof(UI_WarriorEvolution).ToString()
                || mCurrentUI.UIName == typeof(UI_WarriorEnhance).ToString())
        {
            MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.WarriorInfo, null);
        }
        else if (mCurrentUI.UIName == typeof(UI_LoginAward).ToString())
        {
            MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.LoginAward, null);
        }
        else if (mCurrentUI.UIName == typeof(UI_OpenUrlInGame).ToString())
        {
            MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.Url, null);
        }
        else if (mCurrentUI.UIName == typeof(UI_WarriorExpedition).ToString())
        {
            MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.WarriorExpedition, WarriorExpeditionBG);
        }
        else
        {
            MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.Normal, null);
        }
	}

	//----------------------------------------
	
	public void Button_Previous_OnClick()
	{		
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

		// Does nothing when UIMgr disallows going back or when the stack is empty.
		if(MonoSingleton<UIMgr>.Inst.AllowPrevious() == false)
			return;
			
		if(mUIStack.Count == 0)
			return;
			
		// Closes this bar with true as the close parameter, which takes the ignore path in
		// OnCloseUI and pops the previous UI.
		SetVisible(false, true);
	}

	public void Clear(string uiName = "")
	{
		// Entries are popped into a temporary stack until the name is met. If it is found, it and
		// every entry above it are dropped: with top-to-bottom [C, B, A], Clear("B") leaves [A].
		// If it is not found, the temporary stack is pushed back, which restores the original
		// order.
		if ( uiName != string.Empty )
		{
			Stack<TUIStackInfo> tempUIStack = new Stack<TUIStackInfo>();
			bool found = false;
			int num = mUIStack.Count;

			for( int i = 0; i < num; i++ )
			{
				if ( mUIStack.Peek().UIName == uiName )
				{
					mUIStack.Pop();
					found = true;
					break;
				}
				else
				{
					tempUIStack.Push(mUIStack.Pop());
				}
			}

			if ( found == false )
			{
				num = tempUIStack.Count;

				for( int i = 0; i < num; i++ )
				{
					mUIStack.Push(tempUIStack.Pop());
				}
			}
		}
		else
		{
			// An empty name clears the whole stack.
			mUIStack.Clear();
		}

		UpdatePrevious();
	}
	
	public void UpdateMessage(string text)
	{
		Label_Message.text = text;
	}
}
