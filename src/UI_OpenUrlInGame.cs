/*
 * Shows an in-game web view with six tabs, each tied to entries 1 through 6 of
 * GData.OpenUrlInGameData. Opening sets the tab titles, resets the highlights, preloads a blank
 * page before the first tab click, and slides the panel in. Tabs appear only after the open tween,
 * and entries whose IsOpen is 0 are hidden then. Clicking a tab highlights it and loads its URL
 * into the shared UniWebView. Closing, pausing the app or tapping the background hides the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_OpenUrlInGame : UI_Base
{
	private UniWebView _webView;

	public TweenPosition PositionTweener;

	public UISprite ui_OfficialWebsite;
	public UISprite ui_Activity;
	public UISprite ui_CustomerService;
	public UISprite ui_Bahamut;
	public UISprite ui_Prepaid;
	public UISprite ui_FanGroup;

	public GameObject ui_Loading;

	public UISprite ui_OfficialWebsite_Hit;
	public UISprite ui_Activity_Hit;
	public UISprite ui_CustomerService_Hit;
	public UISprite ui_Bahamut_Hit;
	public UISprite ui_Prepaid_Hit;
	public UISprite ui_FanGroup_Hit;

	public UILabel l_OfficialWebsite;
	public UILabel l_Activity;
	public UILabel l_CustomerService;
	public UILabel l_Bahamut;
	public UILabel l_Prepaid;
	public UILabel l_FanGroup;

	static private Dictionary<string, int> fo;
	/// <summary>
	/// Stays true until the first tab click, which calls Show on the web view. Until then, each
	/// open reloads the blank page without showing it.
	/// </summary>
	private bool firstClick = true;

	protected override void OnLoadComplete()
	{
		PositionTweener.duration = 0.3f;
		// Reuses an existing UniWebView on this object, otherwise adds one.
		_webView = GetComponent<UniWebView>();
		if (_webView == null)
		{
			_webView = gameObject.AddComponent<UniWebView>();
		}
		ui_Loading.SetActive(false);
	}

	protected override void OnOpenUI(params object[] paramList)
	{
		SpriteSwitch(false);

		SetTitle();

		UI_Previous uiPrevious = MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>() as UI_Previous;
		if(uiPrevious != null) {
			uiPrevious.Clear(typeof(UI_OpenUrlInGame).ToString());
		}

		// Passing null only resets all six tabs to their unhighlighted state.
		OnClick_Control(null);

		if (firstClick)
		{
			LoadUrl("about:blank", false);
		}

		base.OnOpenUI(paramList);

		PositionTweener.PlayForward();
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		SpriteSwitch(false);
		ui_Loading.SetActive(false);
		_webView.Hide();
		PositionTweener.PlayReverse();
	    return true;
	}


	protected override void OnOpenTweenFinish() 
	{
		// Tabs are hidden during the slide, then shown here. OpenUrlSwitch runs afterwards so
		// disabled entries stay hidden.
		SpriteSwitch(true);
		OpenUrlSwitch();
	}

	/// <summary>
	/// With open false, both the loading indicator and the automatic show on load stay off. The
	/// blank preload uses this.
	/// </summary>
	void LoadUrl(string url, bool open = true)
	{
		ui_Loading.SetActive(open);

		// Margins are screen fractions, halved on retina iOS. Example: a 1280x720 screen at rate 1
		// gives bottom 30, top 90 and left and right 42 each, passed as top, left, bottom, right.
		int rate = UniWebViewHelper.RunningOnRetinaIOS() ? 2 : 1;
		int h_edge = Screen.height / (24 * rate); //下
		int t_edge = Screen.height / (8 * rate); //上
		int r_edge = Screen.width / (30 * rate); //右
		int l_edge = Screen.width / (30 * rate); //左

		_webView.insets = new UniWebViewEdgeInsets(t_edge, l_edge, h_edge, r_edge);
		_webView.url = url;
		_webView.Load();
		_webView.autoShowWhenLoadComplete = open;
		_webView.backButtonEnable = false;
	}

	void SpriteSwitch(bool isOpen)
	{
		ui_OfficialWebsite.gameObject.SetActive(isOpen);
		ui_Activity.gameObject.SetActive(isOpen);
		ui_CustomerService.gameObject.SetActive(isOpen);
		ui_Bahamut.gameObject.SetActive(isOpen);
		ui_Prepaid.gameObject.SetActive(isOpen);
		ui_FanGroup.gameObject.SetActive(isOpen);
	}

	/// <summary>
	/// Every tab first gets its normal sprite and a hidden overlay. A GameObject named "item_1"
	/// through "item_6" then highlights one tab and loads the URL for that data entry, while any
	/// other name leaves all tabs reset and loads nothing.
	/// </summary>
	public void OnClick_Control(GameObject num)
	{
		ui_OfficialWebsite.spriteName = "Url_05";
		ui_OfficialWebsite_Hit.gameObject.SetActive(false);

		ui_Activity.spriteName = "Url_04";
		ui_Activity_Hit.gameObject.SetActive(false);

		ui_CustomerService.spriteName = "Url_01";
		ui_CustomerService_Hit.gameObject.SetActive(false);

		ui_Bahamut.spriteName = "Url_02";
		ui_Bahamut_Hit.gameObject.SetActive(false);

		ui_Prepaid.spriteName = "Url_06";
		ui_Prepaid_Hit.gameObject.SetActive(false);

		ui_FanGroup.spriteName = "Url_03";
		ui_FanGroup_Hit.gameObject.SetActive(false);



		if (num == null) { return; }

		if (firstClick)
		{
			_webView.Show();
			firstClick = false;
		}

		switch (num.name)
		{
			case "item_1":
				ui_OfficialWebsite.spriteName = "Url_hit_05";
				ui_OfficialWebsite_Hit.gameObject.SetActive(true);
				LoadUrl(GData.OpenUrlInGameData[1].Url); break;
			case "item_2":
				ui_Activity.spriteName = "Url_hit_04";
				ui_Activity_Hit.gameObject.SetActive(true);
				LoadUrl(GData.OpenUrlInGameData[2].Url); break;
			case "item_3":
				ui_CustomerService.spriteName = "Url_hit_01";
				ui_CustomerService_Hit.gameObject.SetActive(true);
				LoadUrl(GData.OpenUrlInGameData[3].Url); break;
			case "item_4":
				ui_Bahamut.spriteName = "Url_hit_02";
				ui_Bahamut_Hit.gameObject.SetActive(true);
				LoadUrl(GData.OpenUrlInGameData[4].Url); break;
			case "item_5":
				ui_Prepaid.spriteName = "Url_hit_06";
				ui_Prepaid_Hit.gameObject.SetActive(true);
				LoadUrl(GData.OpenUrlInGameData[5].Url); break;
			case "item_6":
				ui_FanGroup.spriteName = "Url_hit_03";
				ui_FanGroup_Hit.gameObject.SetActive(true);
				LoadUrl(GData.OpenUrlInGameData[6].Url); break;
			default: break;
		}
	}

	void OpenUrlSwitch()
	{
		// Looks up keys 1 through Count by byte and hides the tab whose ID matches any entry with
		// IsOpen 0.
		for (int i = 1; i <= GData.OpenUrlInGameData.Count; i++)
		{
			if (GData.OpenUrlInGameData[(byte)i].IsOpen == 0)
			{
				switch (GData.OpenUrlInGameData[(byte)i].ID)
				{
					case 1: ui_OfficialWebsite.gameObject.SetActive(false); break;
					case 2: ui_Activity.gameObject.SetActive(false); break;
					case 3: ui_CustomerService.gameObject.SetActive(false); break;
					case 4: ui_Bahamut.gameObject.SetActive(false); break;
					case 5: ui_Prepaid.gameObject.SetActive(false); break;
					case 6: ui_FanGroup.gameObject.SetActive(false); break;
					default: break;
				}
			}
		}
	}

	void SetTitle()
	{
		l_OfficialWebsite.text = Singleton<GString>.Inst[GData.OpenUrlInGameData[1].ShowString];
		l_Activity.text = Singleton<GString>.Inst[GData.OpenUrlInGameData[2].ShowString];
		l_CustomerService.text = Singleton<GString>.Inst[GData.OpenUrlInGameData[3].ShowString];
		l_Bahamut.text = Singleton<GString>.Inst[GData.OpenUrlInGameData[4].ShowString];
		l_Prepaid.text = Singleton<GString>.Inst[GData.OpenUrlInGameData[5].ShowString];
		l_FanGroup.text = Singleton<GString>.Inst[GData.OpenUrlInGameData[6].ShowString];
	}

	public void OnClick_BgClose()
	{
		ui_Loading.SetActive(false);
		OnClick_Control(null);
		_webView.Hide();
	}

	/// <summary>
	/// Going to background hides the web view and clears the tab highlights.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) { OnClick_BgClose(); }
	}
}
