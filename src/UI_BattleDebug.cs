/*
 * Debug panel that shows the combat stats of one warrior in the current battle. Opening the panel
 * and each of the ten toggle handlers call UpdateInfo with a side flag and a slot from 0 to 4.
 * UpdateInfo highlights the matching slot sprite, takes the warrior from the stage manager's
 * friendly or enemy list and fills every label, leaving them blank when no warrior is found.
 * Friendly slot 0 is shown on open, and a double click on the mask closes the panel.
 */
using UnityEngine;

public class UI_BattleDebug : UI_Base {

	public UILabel Label_WarriorID;
	public UILabel Label_Lv;
	public UILabel Label_LimitLv;
	public UILabel Label_Name;
	public UISprite Sprite_Career;
	public UISprite Sprite_Element;

	public UILabel Label_HP;
	public UILabel Label_AI;

	public UILabel Label_Power;
	public UILabel Label_PowerAdd;
	public UILabel Label_PowerRateAdd;
	public UILabel Label_Restore;
	public UILabel Label_RestoreAdd;
	public UILabel Label_RestoreRateAdd;
	public UILabel Label_Defense;
	public UILabel Label_DefenseAdd;
	public UILabel Label_DefenseRateAdd;
	public UILabel Label_ComboHurt;
	public UILabel Label_ComboCure;
	public UILabel Label_FastAttack;
	public UILabel Label_DoubleAttack;
	public UILabel Label_CriticalRate;
	public UILabel Label_DodgeRate;
	public UILabel Label_CostDown;

	public UILabel Label_Status;

	/// <summary>
	/// Five slot markers per side; UpdateInfo indexes both arrays with 0 to 4, so each needs five
	/// assigned entries.
	/// </summary>
	public UISprite[] Sprite_Friendly = new UISprite[5];
	public UISprite[] Sprite_Enemy = new UISprite[5];

	public UISprite Sprite_FreeSkill;

	public UISprite Sprite_MinHurt;
	public UISprite Sprite_MaxHurt;
	public UISprite Sprite_ShowDebug;

	bool mShowDebugOpen = true;

	#region function

	protected override void OnOpenUI(object[] paramList)
	{
		// Friendly slot 0 is shown by default every time the panel opens.
		UpdateInfo(false, 0);

		UpdateDebug();

		base.OnOpenUI(paramList);
	}

	/// <summary>
	/// Each toggle maps to one fixed side and slot: Friendly handlers pass isEnemy false, Enemy
	/// handlers pass true, and ToggleNN passes slot NN minus one.
	/// </summary>
	public void Toggle01_Friendly_OnChange()
	{
		UpdateInfo(false, 0);
	}

	public void Toggle02_Friendly_OnChange()
	{
		UpdateInfo(false, 1);
	}

	public void Toggle03_Friendly_OnChange()
	{
		UpdateInfo(false, 2);
	}

	public void Toggle04_Friendly_OnChange()
	{
		UpdateInfo(false, 3);
	}

	public void Toggle05_Friendly_OnChange()
	{
		UpdateInfo(false, 4);
	}

	public void Toggle01_Enemy_OnChange()
	{
		UpdateInfo(true, 0);
	}

	public void Toggle02_Enemy_OnChange()
	{
		UpdateInfo(true, 1);
	}

	public void Toggle03_Enemy_OnChange()
	{
		UpdateInfo(true, 2);
	}

	public void Toggle04_Enemy_OnChange()
	{
		UpdateInfo(true, 3);
	}

	public void Toggle05_Enemy_OnChange()
	{
		UpdateInfo(true, 4);
	}

	public void FreeSkill_OnClick()
	{
	}

	public void MinHurt_OnClick()
	{
	}

	public void MaxHurt_OnClick()
	{
	}

	public void Mask_OnDoubleClick()
	{
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_BattleDebug>();
	}

	#endregion

	#region private

	/// <summary>
	/// warrior stays null when the index check fails or the battle list holds null at that slot;
	/// every field then shows an empty string and the status label shows N/A.
	/// </summary>
	void UpdateInfo(bool isEnemy, int index)
	{
		Debug.LogWarning(string.Format("Enemy = {0} Index = {1}", isEnemy, index));

		BattleWarriorController warrior = null;

		if (GFunction.Check_Battle_WarriorIndex(index))
		{
			// Only the one sprite matching both side and slot is turned on across the two arrays.
			for (int i = 0; i < 5; ++i)
			{
				Sprite_Friendly[i].gameObject.SetActive(!isEnemy && i == index);
				Sprite_Enemy[i].gameObject.SetActive(isEnemy && i == index);
			}

			warrior = isEnemy ? Singleton<StageMgr>.Inst.Battle.EnemyWarriors[index] : Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[index];
		}

		Label_WarriorID.text = warrior != null ? warrior.WarriorID.ToString() : string.Empty;
		Label_Lv.text = warrior != null ? warrior.LV.ToString() : string.Empty;
		Label_LimitLv.text = warrior != null ? warrior.LimitLV.ToString() : string.Empty;
		// The name needs an entry in GData.WarriorData, and its Name value is a key into the
		// GString table, not the display text itself.
		Label_Name.text = warrior != null && GData.WarriorData.ContainsKey(warrior.WarriorID) ? Singleton<GString>.Inst[GData.WarriorData[warrior.WarriorID].Name] : string.Empty;
		Sprite_Career.spriteName = warrior != null ? GFunction.Get_Warrior_Career_Sprite(warrior.Career, true) : string.Empty;
		Sprite_Element.spriteName = warrior != null ? GFunction.Get_Warrior_Element_Sprite(warrior.Element, true) : string.Empty;

		// Enemies show current over maximum HP, for example HP 120 and MaxHP 300 give "120 / 300";
		// friendly warriors show only FightAttribute.MaxHP.
		Label_HP.text = warrior != null ? isEnemy ? warrior.HP.ToString() + " / " + warrior.MaxHP.ToString() : warrior.FightAttribute.MaxHP.ToString() : string.Empty;
		Label_AI.text = warrior != null && GData.WarriorData.ContainsKey(warrior.WarriorID) ? GData.WarriorData[warrior.WarriorID].AIGroupID.ToString() : string.Empty;

		// From here on each label prints one raw FightAttribute value with no formatting.
		Label_Power.text = warrior != null ? warrior.FightAttribute.Power.ToString() : string.Empty;
		Label_PowerAdd.text = warrior != null ? warrior.FightAttribute.PowerAdd.ToString() : string.Empty;
		Label_PowerRateAdd.text = warrior != null ? warrior.FightAttribute.PowerRateAdd.ToString() : string.Empty;
		Label_Restore.text = warrior != null ? warrior.FightAttribute.Restore.ToString() : string.Empty;
		Label_RestoreAdd.text = warrior != null ? warrior.FightAttribute.RestoreAdd.ToString() : string.Empty;
		Label_RestoreRateAdd.text = warrior != null ? warrior.FightAttribute.RestoreRateAdd.ToString() : string.Empty;
		Label_Defense.text = warrior != null ? warrior.FightAttribute.Defense.ToString() : string.Empty;
		Label_DefenseAdd.text = warrior != null ? warrior.FightAttribute.DefenseAdd.ToString() : string.Empty;
		Label_DefenseRateAdd.text = warrior != null ? warrior.FightAttribute.DefenseRateAdd.ToString() : string.Empty;
		Label_ComboHurt.text = warrior != null ? warrior.FightAttribute.ComboHurtRateAdd.ToString() : string.Empty;
		Label_ComboCure.text = warrior != null ? warrior.FightAttribute.ComboCureRateAdd.ToString() : string.Empty;
		Label_FastAttack.text = warrior != null ? warrior.FightAttribute.FastAttackRateAdd.ToString() : string.Empty;
		Label_DoubleAttack.text = warrior != null ? warrior.FightAttribute.DoubleAttackRateAdd.ToString() : string.Empty;
		Label_CriticalRate.text = warrior != null ? warrior.FightAttribute.CriticalRateAdd.ToString() : string.Empty;
		Label_DodgeRate.text = warrior != null ? warrior.FightAttribute.DodgeRateAdd.ToString() : string.Empty;
		Label_CostDown.text = warrior != null ? warrior.FightAttribute.CostDownFPAdd.ToString() : string.Empty;

		// Each key of warrior.Status is listed as a buff ID, one per line with a trailing newline;
		// a warrior with no buffs gets an empty label, unlike the N/A shown when no warrior was
		// found.
		if (warrior != null) {
			string sText = string.Empty;

			foreach (ushort buffID in warrior.Status.Keys)
			{
				sText += buffID.ToString() + "\n";
			}

			Label_Status.text = sText;
		} else {
			Label_Status.text = "N/A";
		}
	}

	public void ShowDeBug_OnClick()
	{
	}

	void UpdateDebug()
	{
	}

	#endregion
}
