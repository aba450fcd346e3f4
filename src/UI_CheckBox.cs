/*
 * Generic dialog with a title, an optional content title, content text and up to three buttons.
 * OnOpenUI reads its parameters by position, hides each element whose text is empty, then resizes
 * the background, content area, button anchors and collider to fit. Each button plays a click
 * sound and reports True, False or Cancel with the caller's parameter; nothing here closes the
 * dialog.
 */
using UnityEngine;
using System.Collections;

public class UI_CheckBox : UI_Base {

	public UILabel Label_Title;
	public UILabel Label_Content;
	public UILabel Label_Button_1;
	public UILabel Label_Button_2;
	public UILabel Label_Button_3;
	public UILabel Label_ContentTitle;
	public UISprite Sprite_Button_1;
	public UISprite Sprite_Button_2;
	public UISprite Sprite_Button_3;
	public UISprite Sprite_ContentBG;
	public UISprite Sprite_BG;
	public UISprite Sprite_ContentTitleBG;
	public BoxCollider mBoxCollider;

	object mParam;
	
	CheckBoxCallback mCallback;
	
	/// <summary>
	/// Parameter order: title, content title, content, texts for buttons 1 to 3, CheckBoxCallback,
	/// then an object handed back to the callback; missing trailing entries become empty or null.
	/// </summary>
	protected override void OnOpenUI(params object[] paramList)
	{
		ClearLable();
		Label_Title.text = (paramList.Length >= 1 ? (string)paramList[0] : string.Empty);
		Label_Title.gameObject.SetActive(Label_Title.text != string.Empty);

		Label_ContentTitle.text = (paramList.Length >= 2 ? (string)paramList[1] : string.Empty);
		Label_ContentTitle.gameObject.SetActive(Label_ContentTitle.text != string.Empty);

		Sprite_ContentTitleBG.gameObject.SetActive(Label_ContentTitle.text != string.Empty);

		Label_Content.text = (paramList.Length >= 3 ? (string)paramList[2] : string.Empty);
		
		Label_Button_1.text = (paramList.Length >= 4 ? (string)paramList[3] : string.Empty);
		// The button's parent object is toggled, so the whole button hides when its text is empty.
		Label_Button_1.transform.parent.gameObject.SetActive(Label_Button_1.text != string.Empty);
		
		Label_Button_2.text = (paramList.Length >= 5 ? (string)paramList[4] : string.Empty);
		Label_Button_2.transform.parent.gameObject.SetActive(Label_Button_2.text != string.Empty);
		
		Label_Button_3.text = (paramList.Length >= 6 ? (string)paramList[5] : string.Empty);
		Label_Button_3.transform.parent.gameObject.SetActive(Label_Button_3.text != string.Empty);
		
		mCallback = paramList.Length >= 7 ? (CheckBoxCallback)paramList[6] : null;
		
		mParam = paramList.Length >= 8 ? paramList[7] : null;

		//重设锚点-----------------------------------
		Sprite_BG.height   = 660 - (Label_Button_3.text == string.Empty ? 80 : 0)
			- (Label_Button_2.text == string.Empty ? 80 : 0)
				- (Label_Button_1.text == string.Empty ? 80 : 0);

		// Each missing button removes 80 units: the background starts at 660 and the content
		// bottom offset at 265, so a dialog with only button 1 gets a background of 500 and an
		// offset of 105.
		int spriteBottomOffset = 265 - (Label_Button_3.text == string.Empty ? 80 : 0) 
			- (Label_Button_2.text == string.Empty ? 80 : 0)
				- (Label_Button_1.text == string.Empty ? 80 : 0);

		// Without a title the content area's top edge moves down by 80.
		int spriteTopOffsert = -115 + (Label_Title.text == string.Empty ? 80 : 0);

		Sprite_ContentBG.SetAnchor(Sprite_BG.gameObject , 25 , spriteBottomOffset , -25 , spriteTopOffsert);

		//计算"Sprite_ContentTitleBG"加"Label_Content"的高度
		int contentHeight  = (Label_ContentTitle.text != string.Empty ? 50 : 0) + Label_Content.height;
		// The background then shrinks by 230 minus the content height; a content title (50) plus a
		// content label 100 high gives 150, so it shrinks by 80 more.
		Sprite_BG.height = Sprite_BG.height - (230 - contentHeight);

		// Buttons 2 and 3 move up 80 for each empty button above them.
		Sprite_Button_2.topAnchor.Set(0f, -95 + (Label_Button_1.text == string.Empty ? 80 : 0));
		Sprite_Button_2.bottomAnchor.Set(0f, -160 + (Label_Button_1.text == string.Empty ? 80 : 0));
		Sprite_Button_3.topAnchor.Set(0f, -175 + (Label_Button_1.text == string.Empty ? 80 : 0) + (Label_Button_2.text == string.Empty ? 80 : 0));
		Sprite_Button_3.bottomAnchor.Set(0f, -240 + (Label_Button_1.text == string.Empty ? 80 : 0) + (Label_Button_2.text == string.Empty ? 80 : 0));

		if(Label_ContentTitle.text != string.Empty)
		{
			Label_Content.transform.localPosition = new Vector3(Label_Content.transform.localPosition.x , -20 , Label_Content.transform.localPosition.z); 
		}
		else
		{
			Label_Content.transform.localPosition = new Vector3(Label_Content.transform.localPosition.x , -5 , Label_Content.transform.localPosition.z); 
		}

		// The collider height follows the final background height.
		mBoxCollider.size = new Vector3(mBoxCollider.size.x , Sprite_BG.height , mBoxCollider.size.z);


		// When loading is complete and the guide UI is visible, the guide advances at the end of
		// the current frame.
		if (GameMgr.LoadState == GameMgr.ELoadState.Complete && (MonoSingleton<UIMgr>.Inst.GetUI<UI_Guide>() as UI_Guide).Visible)
		{
			CoroutineManager.StartCoroutineEx(WaitForGuide());
		}
		base.OnOpenUI(paramList);
	}


	void ClearLable()
	{
		Label_Title.text = string.Empty;
		Label_Content.text = string.Empty;
		Label_Button_1.text = string.Empty;
		Label_Button_2.text = string.Empty;
		Label_Button_3.text = string.Empty;
		Label_ContentTitle.text = string.Empty;
	}

	IEnumerator WaitForGuide()
	{
		yield return new WaitForEndOfFrame();
		
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.CheckOpen);
	}

	public void Button_1_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (mCallback != null)
			mCallback(ECheckBoxResult.True, mParam);
	}
	
	public void Button_2_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (mCallback != null)
			mCallback(ECheckBoxResult.False, mParam);
	}

	public void Button_3_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (mCallback != null)
			mCallback(ECheckBoxResult.Cancel, mParam);
	}

}
