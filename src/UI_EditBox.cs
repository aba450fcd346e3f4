/*
 * Text-entry dialog opened with up to five parameters in order: title, default text, yes label, no
 * label and a callback; any missing one falls back to empty text or no callback.
 */
using UnityEngine;

public class UI_EditBox : UI_Base
{
	private EditBoxCallback mEditBoxCallback;

	public UILabel Label_Title;
	public UIInput Input_Value;
	public UILabel Label_Button_Yes, Label_Button_No;

	protected override void OnOpenUI(object[] paramList)
	{
		Label_Title.text = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
		Input_Value.defaultText = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;

		Label_Button_Yes.text = paramList.Length >= 3 ? (string)paramList[2] : string.Empty;
		Label_Button_No.text = paramList.Length >= 4 ? (string)paramList[3] : string.Empty;
		
		mEditBoxCallback = paramList.Length >= 5 ? (EditBoxCallback)paramList[4] : null;

		base.OnOpenUI(paramList);
	}

	public void Button_Yes_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);

		// With a callback, it receives the entered value and this box is not closed here; without
		// one, Yes only closes.
		if (mEditBoxCallback != null)
			mEditBoxCallback(Input_Value.value);
		else
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_EditBox>();
	}

	public void Button_No_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);

		MonoSingleton<UIMgr>.Inst.CloseUI<UI_EditBox>();
	}

	public void ClearInput()
	{
		Input_Value.value = string.Empty;
	}
}
