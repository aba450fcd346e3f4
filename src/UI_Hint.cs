using UnityEngine;

/// <summary>
/// Small text bubble; parameter 0 is the text, parameter 1 the bubble's local position. The next
/// tap anywhere closes it.
/// </summary>
public class UI_Hint : UI_Base
{
    public UIWidget Widget_Hint;
    public UILabel Label_Hint;

    protected override void OnOpenUI(object[] paramList)
    {
        // Missing parameters fall back to empty text at the screen centre.
        Label_Hint.text = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
        Widget_Hint.transform.localPosition = paramList.Length >= 2 ? (Vector3)paramList[1] : Vector3.zero;

        base.OnOpenUI(paramList);
    }

    public void Mask_OnClick()
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_Hint>();
    }
}
