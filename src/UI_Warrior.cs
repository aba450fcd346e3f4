/*
 * Hub menu for warriors. Its buttons play sound 19 and open the deploy screen, the warrior bag in
 * combine, evolution, enhance, sell or unfiltered mode, or the expedition screen. Opening clears
 * UI_Previous, refreshes the expedition hint and slides the panel in with PositionTweener, and
 * closing slides it back out. While UIMgr reports it visible, Update polls the expedition UI every
 * frame and shows how many items can be harvested. Bag buttons reset the view and choice flags on
 * an existing bag instance before opening it.
 */
using UnityEngine;

public class UI_Warrior : UI_Base
{
    // 战士按钮;
    public UIWidget Widget_Deploy;           // 战士布阵;
    public UIWidget Widget_Combine;          // 战士合成;
    public UIWidget Widget_Evolution;        // 战士进化;
    public UIWidget Widget_Enhance;          // 战士强化;
    public UILabel Label_WarriorExpeditionHint;  // 战士远征标签

    // Panel;
    public UIPanel ButtonPanel;

    // tween;
    public TweenPosition PositionTweener;   // 位置动画器;

    /// <summary>
    /// Used by ResetUIItem as the clip offset, paired with a local position whose y is the negative
    /// of this y.
    /// </summary>
    Vector2 VectorPanel = new Vector2(0, -252);
     #region function方法________________________________________________________
    
    /// <summary>每帧更新显示</summary>
    void Update()
    {
    	// Runs every frame, but refreshes the hint only while UIMgr reports this UI visible.
    	if (UIMgr.Inst.Visible<UI_Warrior>())
    	{
    		UpdateWarriorExpedition();	
    	}
    }
    /// <summary>UI加载完成</summary>
    protected override void OnLoadComplete()
    {
        // Sets a 0.3 second slide for both the open and the close tween.
        PositionTweener.duration = 0.3f;
    }

    /// <summary>打开UI界面时执行动作;</summary>
    protected override void OnOpenUI(object[] paramList)
    {
        // 重置界面;
        UI_Previous ui = UIMgr.Inst.GetUI<UI_Previous>() as UI_Previous;
        if (ui != null) { ui.Clear(string.Empty); }
		// The hint is refreshed before the slide-in starts.
		UpdateWarriorExpedition();	
        base.OnOpenUI(paramList);

        PositionTweener.PlayForward();
    }
    /// <summary>打开动画结束</summary>
    protected override void OnOpenTweenFinish()
    {
        // The WarriorOpen guide step fires only after the open slide finishes.
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorOpen);
    }
    /// <summary>关闭UI界面时执行动作;</summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        // Returns true at once and starts the reverse slide.
        PositionTweener.PlayReverse();
        return true;
    }

    // UGUI:分割线_______________________________________________________________
    /// <summary>按钮被单击</summary>
    public void Button_Deploy_OnClick()
    {
        // 播放按钮音效;
        Singleton<AudioMgr>.Inst.PlaySound(19);
		Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorDeployStart);        
		// If the warrior in slot 0 of the last used deployment fails the check, the deploy screen
		// opens on the role's in-use deployment instead.
		if (!GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[Singleton<GRole>.Inst.Deploy_LastIndex].WarriorIndex[0]))
		{
			Singleton<GRole>.Inst.Deploy_LastIndex = Singleton<GRole>.Inst.RoleData.Deploy_UseIndex;	
		}
        UIMgr.Inst.OpenUI<UI_WarriorDeploy>();
    }
    /// <summary>按钮被单击</summary>
    public void Button_Combine_OnClick()
    {
        // 播放按钮音效;
        Singleton<AudioMgr>.Inst.PlaySound(19);
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagStart);
        UI_WarriorBag ui = UIMgr.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
        // The reset flags are set only on a bag that already exists.
        if (ui != null) { ui.ResetView = true; ui.ResetChoose = true; }
        UIMgr.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.Combine, this);
    }
    /// <summary>按钮被单击</summary>
    public void Button_Evolution_OnClick()
    {
        // 播放按钮音效;
        Singleton<AudioMgr>.Inst.PlaySound(19);
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagStart);
        UI_WarriorBag ui = UIMgr.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
        if (ui != null) { ui.ResetView = true; ui.ResetChoose = true; }
        UIMgr.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.Evolution, this);
    }
    /// <summary>按钮被单击</summary>
    public void Button_Enhance_OnClick()
    {
        // 播放按钮音效;
        Singleton<AudioMgr>.Inst.PlaySound(19);
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagStart);
        UI_WarriorBag ui = UIMgr.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
        if (ui != null) { ui.ResetView = true; ui.ResetChoose = true; }
        UIMgr.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.Enhance, this);
    }
	/// <summary>按钮被单击</summary>
    public void Button_Sell_OnClick()
    {
        // 播放按钮音效;
        Singleton<AudioMgr>.Inst.PlaySound(19);
		UI_WarriorBag ui = UIMgr.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if (ui != null) { ui.ResetView = true; ui.ResetChoose = true; }
        // Sell mode passes two extra arguments, (short)-1 and 10, that no other bag button passes.
        UIMgr.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.Sell, this, (short)-1, 10);
    }
	/// <summary>按钮被单击</summary>
    public void Button_Bag_OnClick()
    {
        // 播放按钮音效;
        Singleton<AudioMgr>.Inst.PlaySound(19);
		UI_WarriorBag ui = UIMgr.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if (ui != null) 
		{ 
			ui.ResetView = true; 
			ui.ResetChoose = true; 
			// The filter is reset only on an existing bag, before it opens in None mode.
			ui.UpdateFilter(0xff, 0xff, 50.0f);
		}
        UIMgr.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.None, this);
    }
	/// <summary>按钮被单击</summary>
	public void Button_Expedition_OnClick()
	{
        // 播放按钮音效;
        Singleton<AudioMgr>.Inst.PlaySound(19);
        UIMgr.Inst.OpenUI<UI_WarriorExpedition>();
	}
	public void UpdateWarriorExpedition()
	{
		// If the expedition UI has not been created yet, the hint stays hidden.
		UI_WarriorExpedition ui = UIMgr.Inst.GetUI<UI_WarriorExpedition>() as UI_WarriorExpedition;	
		// When the expedition UI does not exist yet, the hint is hidden.
		if (ui == null)
		{
			Label_WarriorExpeditionHint.gameObject.SetActive(false);
			return;
		}
		// For example, a count of 0 hides the label, 5 shows "5", and 120 shows "99+".
		int count = ui.CheckCanHarvest();
		Label_WarriorExpeditionHint.gameObject.SetActive(count > 0? true : false);
		if (count > 99)
		{
			Label_WarriorExpeditionHint.text = "99+";	
		}
		else
		{
			Label_WarriorExpeditionHint.text = count.ToString();	
		}
	}
	public void ResetUIItem()
	{
		// Moves the clip offset and the panel position by opposite y amounts, 252 each.
		ButtonPanel.clipOffset = VectorPanel;
		ButtonPanel.transform.localPosition = new Vector3(0, 252, 0);
	}
    #endregion
}
