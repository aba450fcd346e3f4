/*
 * Edits a local copy of the warrior bag's career, element and cost filters and its sort choice,
 * then hands the changed values back to the open UI_WarriorBag. OnOpenUI copies the bag's filters
 * and the saved sort setting into private fields. Each toggle, slider or sort button changes only
 * those fields and redraws its own widgets, and filter changes also ask the bag to refresh.
 * Button_OK pushes only the values that differ and then closes, while the mask closes without
 * passing anything back.
 */
using UnityEngine;

public class UI_WarriorBag_Sort : UI_Base
{
	#region Sprite - Career
	
	public UISprite Sprite_Career_Choose_Fighter;	// [戰士]打開
	public UISprite Sprite_Career_Choose_Witcher;	// [盜賊]打開
	public UISprite Sprite_Career_Choose_Defender;	// [防禦]打開
	public UISprite Sprite_Career_Choose_Healer;	// [輔助]打開
	
	#endregion
	
	#region Sprite - Element
	
	public UISprite Sprite_Element_Choose_Metal;	// [金]打開
	public UISprite Sprite_Element_Choose_Wood;		// [木]打開
	public UISprite Sprite_Element_Choose_Water;	// [水]打開
	public UISprite Sprite_Element_Choose_Fire;		// [火]打開
	public UISprite Sprite_Element_Choose_Earth;	// [土]打開
	
	#endregion
	
	#region Label - Cost
	
	public UILabel Label_CostValue;
	
	#endregion
	
	#region Slider - Cost
	
	public UISlider Slider_Cost;
	
	#endregion
	
	#region Variable - Filter
	
	/// <summary>
	/// Bit sets read and written through the GFunction byte-flag helpers, with flag numbers 1 to 4
	/// for careers and 1 to 5 for elements, in the same order as the sprites above.
	/// </summary>
	private byte mCareerFilter;
	private byte mElementFilter;
	/// <summary>
	/// Cost threshold in the 0 to 50 range, mapped to and from the slider's 0 to 1 value by a
	/// factor of 50.
	/// </summary>
	private float mCostFilter;
	
	#endregion
	
	#region Label - Sort/Sort
	
	public UILabel Label_Time;		// 取得順序
	public UILabel Label_Lock;		// 鎖定狀態
	public UILabel Label_Level;		// 等級排序
	public UILabel Label_Career;	// 職業
	public UILabel Label_Element;	// 屬性
	public UILabel Label_Star;		// 星級排序
	public UILabel Label_Power;		// 攻擊力排序
	public UILabel Label_Hp;		// 魔力值排序
	public UILabel Label_Restore;	// 回復力排序
	public UILabel Label_Cost;		// 費用排序
	
	#endregion
	
	/// <summary>
	/// Pending sort choice. When OK is pressed it is compared against GameSetting.WarriorSort, not
	/// against the bag.
	/// </summary>
	private EWarriorBagSort mSort;

	protected override void OnOpenUI(params object[] paramList)
	{
		#region 初始化過濾選項
		// When the bag UI is not open, the fields keep whatever values they already hold, and the
		// widgets below show those.
		UI_WarriorBag wb_UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if( wb_UI != null )
		{
			mCareerFilter = wb_UI.CareerFilter;
			mElementFilter = wb_UI.ElementFilter;
			mCostFilter = wb_UI.CostFilter;
			
			mSort = Singleton<GRole>.Inst.GameSetting.WarriorSort;
		}
		#endregion
		
		// The click handlers only redraw after a change, so without these calls the widgets would
		// keep the state left from the previous opening.
		UpdateFilter();
		UpdateSort();
		base.OnOpenUI( paramList );
	}
	
	private void UpdateFilter()
	{
		#region 職業過濾顯示
		
		// Each selection sprite is shown exactly when its flag is set, so the sprite acts as the
		// on/off indicator for that filter.
		Sprite_Career_Choose_Fighter.gameObject.SetActive( GFunction.Check_ByteFlag( mCareerFilter, 1 ) );
		Sprite_Career_Choose_Witcher.gameObject.SetActive( GFunction.Check_ByteFlag( mCareerFilter, 2 ) );
		Sprite_Career_Choose_Defender.gameObject.SetActive( GFunction.Check_ByteFlag( mCareerFilter, 3 ) );
		Sprite_Career_Choose_Healer.gameObject.SetActive( GFunction.Check_ByteFlag( mCareerFilter, 4 ) );
		
		#endregion
		
		#region 屬性過濾顯示
		Sprite_Element_Choose_Metal.gameObject.SetActive( GFunction.Check_ByteFlag( mElementFilter, 1 ) );
		Sprite_Element_Choose_Wood.gameObject.SetActive( GFunction.Check_ByteFlag( mElementFilter, 2 ) );
		Sprite_Element_Choose_Water.gameObject.SetActive( GFunction.Check_ByteFlag( mElementFilter, 3 ) );
		Sprite_Element_Choose_Fire.gameObject.SetActive( GFunction.Check_ByteFlag( mElementFilter, 4 ) );
		Sprite_Element_Choose_Earth.gameObject.SetActive( GFunction.Check_ByteFlag( mElementFilter, 5 ) );
		#endregion
		
		#region 費用過濾顯示
		// Example: a stored cost of 18.5 puts the slider at 0.37 and the label at "18", because
		// the label floors the value.
		Slider_Cost.value = mCostFilter / 50f;
		
		Label_CostValue.text = Mathf.FloorToInt(mCostFilter).ToString();
		#endregion
	}
	
	public void Sprite_Career_Fighter_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		// Toggles flag 1 by reading the current state, negating it and writing it back, so two
		// clicks restore the original bits. The other career and element handlers follow the same
		// pattern with their own flag number.
		GFunction.Set_ByteFlag( ref mCareerFilter, 1, !GFunction.Check_ByteFlag( mCareerFilter, 1 ) );
		
		// The local sprites are redrawn first, and then the bag is refreshed.
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Sprite_Career_Witcher_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		GFunction.Set_ByteFlag( ref mCareerFilter, 2, !GFunction.Check_ByteFlag( mCareerFilter, 2 ) );
		
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Sprite_Career_Defender_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		GFunction.Set_ByteFlag( ref mCareerFilter, 3, !GFunction.Check_ByteFlag( mCareerFilter, 3 ) );
		
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Sprite_Career_Healer_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		GFunction.Set_ByteFlag( ref mCareerFilter, 4, !GFunction.Check_ByteFlag( mCareerFilter, 4 ) );
		
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Sprite_Element_Metal_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		GFunction.Set_ByteFlag( ref mElementFilter, 1, !GFunction.Check_ByteFlag( mElementFilter, 1 ) );
		
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Sprite_Element_Wood_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		GFunction.Set_ByteFlag( ref mElementFilter, 2, !GFunction.Check_ByteFlag( mElementFilter, 2 ) );
		
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Sprite_Element_Water_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		GFunction.Set_ByteFlag( ref mElementFilter, 3, !GFunction.Check_ByteFlag( mElementFilter, 3 ) );
		
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Sprite_Element_Fire_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		GFunction.Set_ByteFlag( ref mElementFilter, 4, !GFunction.Check_ByteFlag( mElementFilter, 4 ) );
		
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Sprite_Element_Earth_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		GFunction.Set_ByteFlag( ref mElementFilter, 5, !GFunction.Check_ByteFlag( mElementFilter, 5 ) );
		
		UpdateFilter();
		UpdateWarriorBag();
	}
	
	public void Slider_Cost_OnValueChange()
	{
		// The slider value from 0 to 1 is scaled to a cost from 0 to 50, so 0.5 gives 25.
		mCostFilter = Slider_Cost.value * 50f;
		
		UpdateFilter();
		// Unlike the sort buttons, filter changes refresh the bag immediately.
		UpdateWarriorBag();
	}
	
	public void Button_OK_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		
		#region (檢查舊數值有變動才更新)
		
		UI_WarriorBag wb_UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if( wb_UI != null )
		{
			// All three filters are pushed in one call when any of them differs. The float
			// comparison is exact, so any slider movement that changes the value counts as a
			// change.
			if( mCareerFilter != wb_UI.CareerFilter ||
				mElementFilter != wb_UI.ElementFilter ||
				mCostFilter != wb_UI.CostFilter )
			{
				wb_UI.UpdateFilter( mCareerFilter, mElementFilter, mCostFilter );
			}
			
			// The sort is compared against the saved game setting rather than the bag's state.
			if( mSort != Singleton<GRole>.Inst.GameSetting.WarriorSort )
			{
				wb_UI.UpdateSort( mSort );
			}
		}
		
		#endregion
		
		// The panel closes even when the bag UI was not found.
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorBag_Sort>();
	}
	
	public void Button_Time_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		// Sort buttons only update the local choice and the labels, and nothing reaches the bag
		// until OK is pressed.
		mSort = EWarriorBagSort.Time;
		
		UpdateSort();
	}
	
	public void Button_Lock_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Lock;
		
		UpdateSort();
	}
	
	public void Button_Level_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Lv;
		
		UpdateSort();
	}
	
	public void Button_Career_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Career;
		
		UpdateSort();
	}
	
	public void Button_Element_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Element;
		
		UpdateSort();
	}
	
	public void Button_Star_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Star;
		
		UpdateSort();
	}
	
	public void Button_Power_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Power;
		
		UpdateSort();
	}
	
	public void Button_Hp_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Hp;
		
		UpdateSort();
	}
	
	public void Button_Restore_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Restore;
		
		UpdateSort();
	}
	
	public void Button_Cost_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		mSort = EWarriorBagSort.Cost;
		
		UpdateSort();
	}
	
	/// <summary>
	/// Closes without pushing the local filter or sort values back.
	/// </summary>
	public void Sprite_Mask_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound( 19 );
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_WarriorBag_Sort>();
	}
	
	private void UpdateSort()
	{
		// This format wraps a label's text in underline markup and yellow colour, and it is used
		// only for the selected sort.
		string format = GColor.FormatColor(GColor.Yellow, "[u]{0}[/u]" );
		
		// Each label shows its localized text, underlined and yellow when it matches mSort.
		// Exactly one label is highlighted unless mSort holds a value not listed here.
		Label_Time.text = (mSort == EWarriorBagSort.Time) ? string.Format( format, Singleton<GString>.Inst[ 60080 ] ) : Singleton<GString>.Inst[ 60080 ];
		Label_Lock.text = (mSort == EWarriorBagSort.Lock) ? string.Format( format, Singleton<GString>.Inst[ 60270 ] ) : Singleton<GString>.Inst[ 60270 ];
		Label_Level.text = (mSort == EWarriorBagSort.Lv) ? string.Format( format, Singleton<GString>.Inst[ 60082 ] ) : Singleton<GString>.Inst[ 60082 ];
		Label_Career.text = (mSort == EWarriorBagSort.Career) ? string.Format( format, Singleton<GString>.Inst[ 60029 ] ) : Singleton<GString>.Inst[ 60029 ];
		Label_Element.text = (mSort == EWarriorBagSort.Element) ? string.Format( format, Singleton<GString>.Inst[ 60034 ] ) : Singleton<GString>.Inst[ 60034 ];
		Label_Star.text = (mSort == EWarriorBagSort.Star) ? string.Format( format, Singleton<GString>.Inst[ 60083 ] ) : Singleton<GString>.Inst[ 60083 ];
		Label_Power.text = (mSort == EWarriorBagSort.Power) ? string.Format( format, Singleton<GString>.Inst[ 60026 ] ) : Singleton<GString>.Inst[ 60026 ];
		Label_Hp.text = (mSort == EWarriorBagSort.Hp) ? string.Format( format, Singleton<GString>.Inst[ 60025 ] ) : Singleton<GString>.Inst[ 60025 ];
		Label_Restore.text = (mSort == EWarriorBagSort.Restore) ? string.Format( format, Singleton<GString>.Inst[ 60027 ] ) : Singleton<GString>.Inst[ 60027 ];
		// The cost label uses a literal string instead of a localized entry.
		Label_Cost.text = (mSort == EWarriorBagSort.Cost) ? string.Format( format, "COST" ) : "COST";
	}
	
	/// <summary>
	/// Refreshes UI_WarriorBag when it is open. Does nothing when the cast result is null.
	/// </summary>
	private void UpdateWarriorBag()
	{
		UI_WarriorBag wb_UI = MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>() as UI_WarriorBag;
		if( wb_UI != null )
			wb_UI.UpdateUI();
	}
}
