/*
 * Skill confirmation popup showing title, description, FP cost and cooldown text. With a callback
 * it shows Yes and No buttons that report True or False; without one it becomes a plain hint,
 * raised 150 units with the buttons hidden.
 */
using UnityEngine;

public class UI_CheckSkill : UI_Base {

	public GameObject Content;
	public UILabel Label_Title;
	public UILabel Label_Content;
	public UILabel Label_FP;
	public UILabel Label_CD;
	public UIButton Button_Yes;
	public UIButton Button_No;
	public UIWidget Widget_LabelFP;
	public UISprite Sprite_CD;
	public UISprite Sprite_BG;
	public UISprite Sprite_HintBG;
    public UISprite Sprite_Button_Yes;

	CheckBoxCallback mCallback;

	protected override void OnOpenUI(params object[] paramList)
	{
		Label_Title.text = (paramList.Length >= 1 ? (string)paramList[0] : string.Empty);
		Label_Content.text = (paramList.Length >= 2 ? (string)paramList[1] : string.Empty);
		// The FP cost must be a boxed ushort; unboxing any other type throws.
		Label_FP.text = (paramList.Length >= 3 ? ((ushort)paramList[2]).ToString() : string.Empty);
		Label_CD.text = (paramList.Length >= 4 ? (string)paramList[3] : string.Empty);

		mCallback = paramList.Length >= 5 ? (CheckBoxCallback)paramList[4] : null;

		if (mCallback == null)
		{
			Content.transform.localPosition = Vector3.up * 150;
			Button_Yes.gameObject.SetActive(false);
			Button_No.gameObject.SetActive(false);
			Sprite_BG.gameObject.SetActive(false);
			Sprite_HintBG.gameObject.SetActive(true);
		}
		else
		{
			Content.transform.localPosition = Vector3.zero;
			Button_Yes.gameObject.SetActive(true);
			Button_No.gameObject.SetActive(true);
			Sprite_BG.gameObject.SetActive(true);
			Sprite_HintBG.gameObject.SetActive(false);
		}

		// A cost of two or more digits, such as 12, switches the FP widget's anchors to update on
		// enable.
		if (Label_FP.text.Length > 1)
        {
			Widget_LabelFP.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        }

		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.BattleSkillCheck);

		base.OnOpenUI(paramList);
	}

	public void Button_Yes_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		// Both buttons pass null as the extra parameter and do not close the popup themselves.
		if (mCallback != null)
			mCallback(ECheckBoxResult.True, null);
	}

	public void Button_No_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		if (mCallback != null)
			mCallback(ECheckBoxResult.False, null);
	}
}
