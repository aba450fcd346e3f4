/*
 * Shows the PvP lobby: the role's nation, rank title, win/lose record, coin, score, rank, season
 * dates and any calendar bonus, above a scrolling list of deploy teams. UIDragItemController
 * drives the list through three callbacks. The init callback builds a DeployItem grid matching its
 * item grid, the update callback fills one item's four warrior heads from GRole deploy data, and
 * the root-change callback records the chosen deploy index. Opening the panel clears the
 * UI_Previous back stack, refreshes the labels and moves the list to the last recorded deploy
 * index. Textures loaded under this class name are dropped after the close tween.
 */
using UnityEngine;
using FullInspector;

public class UI_PvP: UI_Base
{
	public UILabel Label_Nation = null;
	public UILabel Label_Title = null;
	public UILabel Label_WinLose = null;
	public UILabel Label_PvPCoin = null;
	public UILabel Label_Score = null;
	public UILabel Label_Rank = null;
	public UILabel Label_Time = null;
	public UISprite Sprite_Bonus = null;
	public UILabel Label_BonusRate = null;
	public UILabel Label_BonusTime = null;
	
	public TweenPosition PositionTweener = null;	
	public UIDragItemController ItemController = null;
	/// <summary>
	/// Four warrior head widgets per list item, one per deploy slot.
	/// </summary>
	class DeployItem
	{
        public UIWarriorHead[] Warriors = new UIWarriorHead[4];
	}

	/// <summary>
	/// Indexed [line, item], in the same shape as the controller's item grid.
	/// </summary>
	private DeployItem[,] Deploys = null;
	
	//-------------------------------
    protected override void OnLoadComplete()
    {		
		PositionTweener.duration = 0.3f;
		
		// The three callbacks are wired before Initialize, so any that Initialize fires already
		// reach this class.
		ItemController.OnInitializeEnd = ItemController_OnInit;
		ItemController.OnItemUpdate = ItemController_OnUpdate;
		ItemController.OnRootChange = ItemController_OnChange;
		ItemController.Initialize();
	}
	
	private void ItemController_OnInit(GameObject[,] items)
	{
        // Sized from the item grid; for example, a 2 by 3 grid gives six DeployItem entries.
        Deploys = new DeployItem[items.GetLength(0), items.GetLength(1)];
		for(int i = 0; i < items.GetLength(0); i++)
		{
			for(int j = 0; j < items.GetLength(1); j++)
			{
				Deploys[i, j] = new DeployItem();
                for (int k = 0; k < Deploys[i, j].Warriors.Length; k++)
				{
                    // Every list item needs children named WarriorHead_0 to WarriorHead_3 that
                    // carry a UIWarriorHead.
                    Deploys[i, j].Warriors[k] = items[i, j].transform.FindChild("WarriorHead_" + k.ToString()).GetComponent<UIWarriorHead>();						
				}
			}
		}
	}
	
	private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
	{
        // An index that GFunction rejects returns false to the controller and leaves the item
        // untouched.
        if (GFunction.Check_Role_DeployIndex(dataIndex) == false)
			return false;
			
        // The count 4 matches the length of DeployItem.Warriors.
        for (int i = 0; i < 4; i++)
		{
            if (GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[dataIndex].WarriorIndex[i]) == false)
			{
                // A slot holding an invalid warrior index is refreshed with zeros, which shows an
                // empty head.
                Deploys[lineIndex, itemIndex].Warriors[i].Refresh(0, 0, 0, typeof(UI_PvP).ToString());
			}
			else
			{
                TWarriorSaveData pData = Singleton<GRole>.Inst.RoleData.Warriors[Singleton<GRole>.Inst.Deploys[dataIndex].WarriorIndex[i]];
				// A saved warrior whose ID has no entry in GData.WarriorData is also shown empty.
				if(GData.WarriorData.ContainsKey(pData.WarriorID) == false)
				{
                    Deploys[lineIndex, itemIndex].Warriors[i].Refresh(0, 0, 0, typeof(UI_PvP).ToString());
				}
				else
				{
                    // The UI_PvP name tag is the same one passed to TextureManager.Drop after the
                    // close tween.
                    Deploys[lineIndex, itemIndex].Warriors[i].Refresh(pData.WarriorID, pData.LV, pData.LimitLV, typeof(UI_PvP).ToString(), false, false, false, false, false, EWarriorInfo.Lv);										
				}
			}
		}
		
		return true;
	}
	
	bool ItemController_OnChange(int dataIndex, int lineIndex, int itemIndex)
	{
        if (GFunction.Check_Role_DeployIndex(dataIndex) == false)
            return false;

        // Stored on GRole, so the next open returns the list to this deploy.
        Singleton<GRole>.Inst.Deploy_LastIndex = (byte)dataIndex;
        return true;
	}
	
	//----------------------------------------

    protected override void OnOpenUI(object[] paramList)
    {
		UI_Previous UIPrevious = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
		if(UIPrevious != null) UIPrevious.Clear();
		
        UpdatePvP();

        // Moves the list to the deploy last chosen through ItemController_OnChange.
        ItemController.UpdateTo(0, Singleton<GRole>.Inst.Deploy_LastIndex);
        
        base.OnOpenUI(paramList);
		PositionTweener.PlayForward();
	}
	
	public void UpdatePvP()
	{
        Label_Nation.text = GFunction.Get_PvP_NationString(Singleton<GRole>.Inst.RoleData.PvP_Nation);
        Label_Title.text = GFunction.Get_PvP_Rank_TitleString(Singleton<GRole>.Inst.RoleData.PvP_Score);
        Label_WinLose.text = Singleton<GRole>.Inst.RoleData.PvP_WinCount.ToString() + Singleton<GString>.Inst[60224] + " " + Singleton<GRole>.Inst.RoleData.PvP_LoseCount.ToString() + Singleton<GString>.Inst[60225];
        Label_PvPCoin.text = Singleton<GRole>.Inst.RoleData.PvP_Coin.ToString();
        Label_Score.text = Singleton<GRole>.Inst.RoleData.PvP_Score.ToString();
        // A rank of zero or less shows "--".
        Label_Rank.text = (Singleton<GRole>.Inst.PvP_Rank > 0) ? Singleton<GRole>.Inst.PvP_Rank.ToString() : "--";
        Label_Time.text = string.Empty;
        TPvPSeasonData NowSeasonData = GFunction.Get_PvP_NowSeasonData(Singleton<TimeSys>.Inst.Now);
        TPvPSeasonData NextSeasonData = GFunction.Get_PvP_NextSeasonData(Singleton<TimeSys>.Inst.Now);
        // The start part appears only when a current season exists; the end part appears only when
        // a next season also exists.
        if (NowSeasonData.ID != 0)
            Label_Time.text += string.Format(Singleton<GString>.Inst[60333], NowSeasonData.StartMonth, NowSeasonData.StartDay) + "01:00AM ~ ";
        if (NowSeasonData.ID != 0 && NextSeasonData.ID != 0)
        {
            // The shown end is the day before the next season's start, so a next season starting
            // on the 1st of a month shows the last day of the month before.
            System.DateTime nextSeasonEndData = (new System.DateTime((int)NextSeasonData.StartYear, NextSeasonData.StartMonth, NextSeasonData.StartDay)).AddDays(-1);
            Label_Time.text += string.Format(Singleton<GString>.Inst[60333], nextSeasonEndData.Month, nextSeasonEndData.Day) + "23:59PM";
        }

        // The bonus check and both strings use the same calendar argument; without an active
        // bonus, the whole bonus sprite is hidden.
        if (GFunction.Check_Calendar_BonusTime(65535))
        {
            Label_BonusRate.text = GFunction.Get_Calendar_BonusString(65535, true);
            Label_BonusTime.text = GFunction.Get_Calendar_TimeString(65535, Singleton<GRole>.Inst.RoleData.CardId);
            Sprite_Bonus.gameObject.SetActive(true);
        }
        else
        {
            Sprite_Bonus.gameObject.SetActive(false);
        }
	}
	
	protected override bool OnCloseUI(object[] paramList)
	{
		PositionTweener.PlayReverse();
		return true;
	}
	
	protected override void OnCloseTweenFinish()
	{
		Singleton<TextureManager>.Inst.Drop(typeof(UI_PvP).ToString());
	}
	
	//----------------------------------------
    public void Button_Rank_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP_Rank>();
    }
    public void Button_NationInfo_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP_NationInfo>();
    }
    public void Button_PvPCoin_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_SoulExchange>();
    }
    public void Button_ChooseEnemy_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        // With no PvP ticket left, an error is shown instead of the enemy choice UI.
        if (Singleton<GRole>.Inst.RoleData.PvP_Ticket == 0)
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_PvPTicket);
        else
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP_ChooseEnemy>();
    }
    public void Button_Switch_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>(EDramaGroup.Main);
    }
    public void Button_Record_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(EAudioClip.SFX_DefaultBtn);

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_PvP_Record>();
    }
}
