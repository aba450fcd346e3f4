/*
 * Runs one combatant in a turn-based battle: its stats, its statuses, its skill cooldowns, its
 * enemy AI and the queue of attack and skill animations. The battle manager calls the phase
 * methods (OnBattleStart, OnRoundStart, OnRound, OnRoundEnd, OnBattleEnd) and reads StateComplete
 * to learn when this warrior's part of a phase is done. Attack and Skill_Use do not deal damage at
 * once; they push a ShowData onto mShowQueue. FixedUpdate starts the head entry, which moves
 * toward its target, plays the animation, applies damage in AttackShow_Hit and returns in
 * Move_Back_End, where the entry is dequeued and the completion flags are set. Player and
 * OtherPlayer warriors read and write battle-wide HP, FP and defense pools, while Computer
 * warriors keep their own HP in mHP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// Attach one per battle slot and call Initialization before any other method, because it sets
/// Kind, the fight data, the UI widgets and the animation controller that the rest of the class
/// uses.
/// </summary>
public class BattleWarriorController : MonoBehaviour
{
	/// <summary>
	/// One pending normal attack or skill cast. Only the head of mShowQueue is played; it stays
	/// there through the move out, one or more hit animations and the move back, and Move_Back_End
	/// is where it is dequeued.
	/// </summary>
	private class ShowData
	{
		public EHurtSource HurtKind;	// 傷害種類
		public BattleWarriorController Target; // 施放目標
		public EElement HurtElement; // 施放技能傷害元素
		/// <summary>
		/// Hits still to play for this entry. AttackShow_Hit subtracts one per hit, and
		/// AttackShow_End replays the attack animation while it is above zero. A ComboAttack skill
		/// starts at max(2, ActiveRate) and a double attack at 2.
		/// </summary>
		public int AttackTimes;	// 攻擊次數
		public ushort Combo;	// 連擊數
		public ushort SkillID;	// 技能編號
		/// <summary>
		/// Set by FixedUpdate once Move_Start has been called for this entry, so a head entry that
		/// stays queued over many physics ticks starts moving just once.
		/// </summary>
		public bool Started;	// 是否已經播放開始動作
		
		public ShowData(EHurtSource hurtKind, BattleWarriorController target = null, EElement hurtElement = 0, int attackTimes = 1, ushort combo = 0, uint hurtValue = 0, ushort skillID = 0)
		{
			HurtKind = hurtKind;
			Target = target;
			HurtElement = hurtElement;
			AttackTimes = attackTimes;
			Combo = combo;
			SkillID = skillID;
			Started = false;
		}
	}
	
	public EController Kind;	// 角色類型			
	
	/// <summary>
	/// Slot index in the team arrays and in the UI arrays (Friendlys, Enemys, Sprite_Enemy_*). It
	/// is -1 until Initialization. Slot 0 is the warrior that runs the auto-battle orb selection in
	/// FixedUpdate.
	/// </summary>
	private int mWarriorIndex = -1; // 角色編號
	private TWarriorFightData mFightData = new TWarriorFightData(); // 戰鬥資料
	/// <summary>
	/// Home position set by UpdatePosition. A move back after an attack tweens to this point and
	/// not to the position the move started from.
	/// </summary>
	private Vector3 mStandPosition = Vector3.zero;	// 角色原本的位置

	// 狀態 //
	private bool mShowDead = false;	// 是否已經顯示死亡過了
	/// <summary>
	/// True once Initialization has found warrior data and a look, and after a full setup true only
	/// while an animation controller exists. Team scans throughout this class skip warriors with
	/// this false.
	/// </summary>
	private bool mAvailable = false; // 角色是否可使用
	/// <summary>
	/// Handshake flag. Phase methods clear it on entry and set it when this warrior's part is done.
	/// For actions that queue a show, Move_Back_End sets it after the animation has finished.
	/// </summary>
	private bool mStateComplete = false; // 此狀態結束(決定會不會指派到下個狀態)
	
	private RoleController mController; // 角色動畫控制器
	/// <summary>
	/// Latest position tween (move or dodge). HurtShow_Start adds the tremble effect only when this
	/// tween is null or has completed, so a shake does not fight a running move.
	/// </summary>
	private Tweener mTweener; // 角色移動動畫
	private TWarriorFightAttribute mFightAttribute = new TWarriorFightAttribute(); // 戰鬥屬性
	
	/// <summary>
	/// Active statuses keyed by status ID. Status_Add removes any entry with the same ID before
	/// adding, so an ID appears at most once; stacking is kept in the Layer of that one entry.
	/// </summary>
	private Dictionary<ushort, TBattleStatus> mStatus = new Dictionary<ushort, TBattleStatus>(); // 玩家角色的狀態	
	/// <summary>
	/// Attribute bonuses rebuilt from zero on every UpdateFightAttr call and passed to
	/// GFunction.Get_Warrior_FightAttr. Writes are bounds-checked against its length, so
	/// out-of-range indexes are dropped.
	/// </summary>
	private ushort[] mAttributeAdd = new ushort[70]; // 增加的屬性數值
	/// <summary>
	/// Maps a skill ID to the absolute RoundCount at which the skill becomes usable again, not to a
	/// count of rounds left. Skill_GetCastDelay turns it into rounds left.
	/// </summary>
	private Dictionary<ushort, ushort> mSkillCD = new Dictionary<ushort, ushort>(); // 敵人技能冷卻時間: 技能編號, 回合數
	/// <summary>
	/// Pending shows. Attack and Skill_Use enqueue, FixedUpdate starts the head, and Move_Back_End
	/// dequeues. AttackShow_Hit also dequeues when an entry's skill or target is missing.
	/// </summary>
	private Queue<ShowData> mShowQueue = new Queue<ShowData>(); // 攻擊顯示佇列
	/// <summary>
	/// Targets and element picked by Move_Start when a skill show moves out. Skill_Get_Target uses
	/// them once for the matching skill ID on the hit and then clears mMoveTargets, so the move and
	/// the hit agree on the target.
	/// </summary>
	private ushort mMoveSkillID = 0; // 移動時已決定對象的技能編號
	private List<BattleWarriorController> mMoveTargets = null; // 移動時已決定的技能對象
	private EElement mMoveElement = EElement.None; // 移動時已決定的技能傷害元素
	
	// 敵人 //
	public GameObject Widget; // 怪物面板
	public UISprite Sprite_OneShot; // 怪物面板：一擊
	public UISprite Sprite_Element; // 怪物面板：元素
	public UILabel Label_Round; // 怪物面板：攻擊回合
	public UIProgressBar ProgressBar_HP; // 怪物面板：生命值
	
	private uint mHP = 0; // 生命值	
	/// <summary>
	/// HP shown on the enemy bar. FixedUpdate moves it toward HP a step per tick, so the bar slides
	/// instead of jumping.
	/// </summary>
	private uint mShowHP = 0; // 顯示的生命值
	
	/// <summary>
	/// Rounds left before this Computer acts. OnRound casts when it is 0, and OnRoundEnd counts it
	/// down or, at 0, resets it to the warrior's AICastDelay. A monster therefore acts once every
	/// AICastDelay + 1 rounds.
	/// </summary>
	private byte mAttackCD = 0; // 攻擊回合數 (0 = 這回合會攻擊)
	/// <summary>
	/// Counters raised by AddFlagA and AddFlagB of each AI entry that casts successfully in
	/// AI_Skill_Computer, read by the AIFlag conditions and reset to 0 in OnBattleStart for
	/// Computers.
	/// </summary>
	private short mAIFlagA = 0; // AI Flag A
	private short mAIFlagB = 0; // AI Flag B
	
	/// <summary>
	/// Turn-progress flags cleared by OnRound. AISkillEnd becomes true once this warrior has
	/// finished or skipped its skill; AIAttackEnd is set when the slot-0 warrior begins the
	/// automatic orb attack, so FixedUpdate starts it just once per round.
	/// </summary>
	public bool AISkillEnd = true;
	public bool AIAttackEnd = true;
	
	// =========================================== //

	public int WarriorIndex
	{
		get { return mWarriorIndex; }
	}
	
	public bool Available
	{
		get { return mAvailable; }
	}
	
	/// <summary>
	/// Combines the warrior's local x and y with its parent's local y and z, giving a position in
	/// the parent's frame.
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return new Vector3(transform.localPosition.x, transform.localPosition.y + transform.parent.localPosition.y, transform.parent.localPosition.z);
		}
	}
		
	public ushort WarriorID
	{
		get 
		{
			return mFightData.ID; 
		}
	}
	
	public byte LV
	{
		get 
		{
			return mFightData.LV; 
		}
	}
	
	public byte LimitLV
	{
		get 
		{
			return mFightData.LimitLV; 
		}
	}
	
	public ECareer Career
	{
		get 
		{
			return mFightAttribute.Career; 
		}
	}
	
	public EElement Element
	{
		get 
		{ 
			return mFightAttribute.Element; 
		}
	}
		
	/// <summary>
	/// Looked up from the warrior ID and level on each read, so a level change changes the skill
	/// without other bookkeeping.
	/// </summary>
	public ushort ActiveSkillID
	{
		get 
		{
			return GFunction.Get_Warrior_ActiveSkillID(mFightData.ID, mFightData.LV); 
		}
	}
	
	public ushort PassiveSkillID
	{
		get
		{
			return GFunction.Get_Warrior_PassiveSkillID(mFightData.ID, mFightData.LV);
		}
	}
	
	public TWarriorFightAttribute FightAttribute // 戰鬥屬性
	{
		get { return mFightAttribute; }
	}
	
	public Dictionary<ushort, TBattleStatus> Status // 玩家角色狀態
	{
		get { return mStatus; }
	}
	
	/// <summary>
	/// True while any show is queued, including the entry currently animating. FixedUpdate uses it
	/// to hold a monster's death display until the player warriors finish their shows.
	/// </summary>
	public bool Showing
	{
		get 
		{
			return mShowQueue.Count > 0;
		}
	}
	
	public bool StateComplete
	{
		get
		{
			return mStateComplete;
		}
		set
		{
			mStateComplete = value;
		}
	}
	
	/// <summary>
	/// Follows HP, so for Player and OtherPlayer warriors the whole side is dead at once, because
	/// they share one HP pool.
	/// </summary>
	public bool Dead
	{
		get 
		{
			return HP == 0;
		}
	}
	
	/// <summary>
	/// Player and OtherPlayer warriors read the battle-wide HP of their side; Computers read mHP.
	/// Writing HP on one player warrior therefore changes it for all warriors of that side.
	/// </summary>
	public uint HP
	{
		get
		{
			switch (Kind)
			{
			case EController.Player: // 玩家角色
				return Singleton<StageMgr>.Inst.Battle.PlayerHP;
			
			case EController.OtherPlayer: // 玩家角色(PvP)
				return Singleton<StageMgr>.Inst.Battle.OtherPlayerHP;
			}
			
			return mHP;
		}
		
		set
		{
			// The OnAddHP or OnDecHP statuses run before the new value is stored, so their
			// handlers still see the old HP. Writing the same value fires nothing.
			if (value == HP)
				return;
			
			if (value > HP) Status_Active(EStatusActiveTiming.OnAddHP);
			if (value < HP) Status_Active(EStatusActiveTiming.OnDecHP);
			
			switch (Kind)
			{
			case EController.Player: // 玩家角色
				Singleton<StageMgr>.Inst.Battle.PlayerHP = value;
				break;
			
			case EController.OtherPlayer: // 玩家角色(PvP)
				Singleton<StageMgr>.Inst.Battle.OtherPlayerHP = value;
				break;
				
			default:
				mHP = value;
				break;
			}
		}
	}
	
	/// <summary>
	/// Computers have no FP and read 0; the two player sides read their own global FP.
	/// </summary>
	public int FP
	{
		get
		{
			switch (Kind)
			{
			case EController.Player:
				return Singleton<StageMgr>.Inst.FP;
			
			case EController.OtherPlayer:
				return Singleton<StageMgr>.Inst.OtherPlayerFP;
			}
			
			return 0;
		}
	}
	
	/// <summary>
	/// For the player sides it never returns less than 1, so ratios such as HP / MaxHP on those
	/// warriors cannot divide by zero. For a Computer it comes from the fight attributes.
	/// </summary>
	public uint MaxHP // 最大生命
	{
		get
		{
			switch (Kind)
			{
			case EController.Player: // 玩家角色
				return (uint)Mathf.Max(1, Singleton<StageMgr>.Inst.Battle.PlayerMaxHP);
			
			case EController.OtherPlayer: // 玩家角色(PvP)
				return (uint)Mathf.Max(1, Singleton<StageMgr>.Inst.Battle.OtherPlayerMaxHP);
			}
			
			return mFightAttribute.MaxHP;
		}
	}
	
	public uint Power // 攻擊力
	{
		get { return mFightAttribute.Power; }
	}
	
	public uint Restore // 回復力
	{
		get { return mFightAttribute.Restore; }
	}
	
	/// <summary>
	/// Any kind other than Player, including Computer, reads the OtherPlayer total. The other
	/// _Total properties below route the same way.
	/// </summary>
	public uint Restore_Total
	{
		get { return Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.PlayerRestore : Singleton<StageMgr>.Inst.Battle.OtherPlayerRestore; }
	}
	
	/// <summary>
	/// Player sides read the battle-wide defense; Computers read their own attribute.
	/// </summary>
	public uint Defense // 防禦力
	{
		get 
		{
			switch (Kind)
			{
			case EController.Player: // 玩家角色
				return Singleton<StageMgr>.Inst.Battle.PlayerDefense;
			
			case EController.OtherPlayer: // 玩家角色(PvP)
				return Singleton<StageMgr>.Inst.Battle.OtherPlayerDefense;
			}
			
			return mFightAttribute.Defense;
		}
	}
	
	public int PowerAdd
	{
		get { return mFightAttribute.PowerAdd; }
	}
	
	public float PowerRateAdd
	{
		get { return mFightAttribute.PowerRateAdd; }
	}
	
	public int RestoreAdd
	{
		get { return mFightAttribute.RestoreAdd; }
	}
	
	public int RestoreAdd_Total
	{
		get { return Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.PlayerRestoreAdd : Singleton<StageMgr>.Inst.Battle.OtherPlayerRestoreAdd; }
	}
	
	public float RestoreRateAdd
	{
		get { return mFightAttribute.RestoreRateAdd; } 
	}
	
	public float RestoreRateAdd_Total
	{
		get { return Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.PlayerRestoreRateAdd : Singleton<StageMgr>.Inst.Battle.OtherPlayerRestoreRateAdd; }
	}
	
	public int DefenseAdd
	{
		get 
		{
			switch (Kind)
			{
			case EController.Player: // 玩家角色
				return Singleton<StageMgr>.Inst.Battle.PlayerDefenseAdd;
			
			case EController.OtherPlayer: // 玩家角色(PvP)
				return Singleton<StageMgr>.Inst.Battle.OtherPlayerDefenseAdd;
			}
			
			return mFightAttribute.DefenseAdd;
		}
	}
	
	public float DefenseRateAdd
	{
		get
		{
			switch (Kind)
			{
			case EController.Player: // 玩家角色
				return Singleton<StageMgr>.Inst.Battle.PlayerDefenseRateAdd;
			
			case EController.OtherPlayer: // 玩家角色(PvP)
				return Singleton<StageMgr>.Inst.Battle.OtherPlayerDefenseRateAdd;
			}
			
			return mFightAttribute.DefenseRateAdd;
		}
	}
	
	public float ComboHurtRateAdd
	{
		get { return mFightAttribute.ComboHurtRateAdd; } 
	}
	
	public float ComboCureRateAdd
	{
		get { return mFightAttribute.ComboCureRateAdd; } 
	}
	
	public float ComboCureRateAdd_Total
	{
		get { return Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.PlayerComboCureRateAdd : Singleton<StageMgr>.Inst.Battle.OtherPlayerComboCureRateAdd; }
	}

	/// <summary>
	/// Compared with UnityEngine.Random.Range(0, 1000) in OnBattleStart, so a value of 150 gives a
	/// 15% chance of a first strike. DoubleAttackRateAdd is tested the same way in Attack.
	/// </summary>
	public ushort FastAttackRateAdd
	{
		get { return mFightAttribute.FastAttackRateAdd; } 
	}
	
	public ushort DoubleAttackRateAdd
	{
		get { return mFightAttribute.DoubleAttackRateAdd; } 
	}
	
	public ushort CriticalRateAdd
	{
		get { return mFightAttribute.CriticalRateAdd; } 
	}
	
	/// <summary>
	/// Player sides read the battle-wide dodge rate and Computers their own.
	/// </summary>
	public ushort DodgeRateAdd
	{
		get
		{
			switch (Kind)
			{
			case EController.Player: // 玩家角色
				return Singleton<StageMgr>.Inst.Battle.PlayerDodgeRateAdd;
						
			case EController.OtherPlayer: // 玩家角色(PvP)
				return Singleton<StageMgr>.Inst.Battle.OtherPlayerDodgeRateAdd;
			}
			
			return mFightAttribute.DodgeRateAdd;
		}
	}
	
	/// <summary>
	/// Added to the FP cost in Skill_GetCost and then clamped at zero, so a negative value lowers
	/// skill costs.
	/// </summary>
	public int CostDownFPAdd
	{
		get { return mFightAttribute.CostDownFPAdd; } 
	}
	
	// =================================== //
	
	void FixedUpdate()  
	{
		// Starts the move of the head show the first time it is seen. Later entries wait until
		// Move_Back_End dequeues this one.
		if (mShowQueue.Count > 0)
		{
			ShowData showData = mShowQueue.Peek();
			
			if (showData.Started == false)
			{
				Move_Start(showData);
				showData.Started = true;
			}
		}
		
		switch (Kind)
		{
		case EController.Player: // 玩家角色
			// With auto battle on, slot 0 runs the orb attack for the whole team once no available
			// friendly warrior is still busy with its skill. OnRound sets AISkillEnd for player
			// warriors in auto mode, so this normally waits only on skills still showing.
			if (Singleton<GRole>.Inst.GameSetting.AutoBattle &&	
				WarriorIndex == 0 &&
				AIAttackEnd == false) // 玩家角色攻擊
			{
				bool ready = true;
				// 等待所有玩家角色施放技能完
				for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; i++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Available &&
						Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].AISkillEnd == false)
					{
						ready = false;
						break;
					}
				}
				
				if (ready)
				{
					// 執行自動戰鬥
					AI_Attack_Player(false);
				}
			}
			break;
			
		case EController.OtherPlayer: // 玩家角色(PvP)
			// The PvP opponent is always driven by the AI. Its own team sits in the EnemyWarriors
			// array, so that is the list it waits on.
			if (WarriorIndex == 0 &&
				AIAttackEnd == false) // 玩家角色攻擊
			{
				bool ready = true;
				// 等待所有玩家角色施放技能完
				for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.EnemyWarriors.Length; i++)
				{
					if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].Available &&
						Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].AISkillEnd == false)
					{
						ready = false;
						break;
					}
				}
				
				if (ready)
				{
					// 執行自動戰鬥
					AI_Attack_Player(true);
				}
			}
			break;
			
		default: // 怪物角色
			// Step = max(1% of the gap, min(gap, 1000)). A gap of 500 closes in one tick; a gap of
			// 50000 moves 1000 per tick; a gap of 200000 moves 2000 per tick.
			if (mShowHP > HP)
			{
				GFunction.Dec(ref mShowHP, GFunction.RoundToUInt(Mathf.Max((float)((mShowHP - HP) * 0.01), Mathf.Min((float)(mShowHP - HP), 1000)), 0, uint.MaxValue));
				UpdateEnemyHP();
			}
			else 
			if (mShowHP < HP)
			{
				GFunction.Inc(ref mShowHP, GFunction.RoundToUInt(Mathf.Max((float)((HP - mShowHP) * 0.01), Mathf.Min((float)(HP - mShowHP), 1000)), 0, uint.MaxValue));
				UpdateEnemyHP();
			}
			break;
		}
		
		// 設定敵方角色面板位置
		if (Widget != null)
		{
			// Keeps the overhead panel above the model: 0.001 × the warrior's Height from data, or
			// 0.15 when the warrior has no data entry.
			Widget.transform.position = transform.position + Vector3.up * (GData.WarriorData.ContainsKey(WarriorID) ? 0.001f * GData.WarriorData[WarriorID].Height : 0.15f);
		}
		
		// A dead monster plays its death only after no available friendly warrior is still
		// Showing, so it stays visible until the hits on it have finished playing.
		if (Available &&
			Kind == EController.Computer &&
			Dead &&
			mShowDead == false)
		{
			bool playerDie = true;
			for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; i++)
			{
				// 等待所有敵方死亡動畫播完
				if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i] != null &&
					Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Available &&
					Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Showing)
				{
					playerDie = false;
				}
			}
			
			// 顯示死亡效果
			if (playerDie)
			{
				mShowDead = true;
				if (mController != null) mController.Dead();
				if (Widget != null) Widget.SetActive(false);
				
				// Clears the focus when the dying monster is the one currently focused.
				if (Singleton<StageMgr>.Inst.Battle.FocusEnemyIndex == WarriorIndex)
					Singleton<StageMgr>.Inst.Battle.FocusTarget(null);
			}
		}
	}
	
	/// <summary>
	/// Clicking a monster focuses it as the target. Initialization gives non-player warriors a
	/// BoxCollider so the click can register.
	/// </summary>
	void OnMouseUpAsButton()
	{
		if (Kind == EController.Computer)
			Singleton<StageMgr>.Inst.Battle.FocusTarget(this);
	}
	
	// 戰鬥開始
	public void OnBattleStart()
	{
		// Exceptions are caught and logged so one warrior's failure does not stop the others from
		// starting the battle.
		try
		{
			mStateComplete = false;
		
			// Passive statuses go on before a Computer's HP is filled, so MaxHP already includes
			// any bonuses they add through UpdateFightAttr.
			Skill_PassiveActive();
			
			if (Kind == EController.Computer)
			{
				mHP = MaxHP;
				mAIFlagA = 0;
				mAIFlagB = 0;
				mSkillCD.Clear();
				
				// With AIStartRandom the first wait is a random value from 0 to AICastDelay
				// inclusive, since the integer Random.Range excludes its maximum; otherwise it is
				// AICastDelay.
				if (GData.WarriorData.ContainsKey(WarriorID))
					UpdateEnemyCD(GData.WarriorData[WarriorID].AIStartRandom ? (byte)UnityEngine.Random.Range(0, GData.WarriorData[WarriorID].AICastDelay + 1) : GData.WarriorData[WarriorID].AICastDelay);
				
				if (GData.WarriorData[WarriorID].Powerful) // 一擊必殺
				{
					EffectController.PlayOnce("Effect_00092", 10, transform, Vector3.up, 1, null);
				}
				
				if (Sprite_OneShot != null) Sprite_OneShot.gameObject.SetActive(GData.WarriorData[WarriorID].Powerful);
				if (Sprite_Element != null) Sprite_Element.spriteName = GFunction.Get_Warrior_Element_Sprite(Element, false);
				
				UpdateEnemyHP();
			}
			
			// On the first round the cooldown table is emptied and a player-side active skill
			// starts on cooldown.
			if (Singleton<StageMgr>.Inst.RoundCount == 0)
			{
				mSkillCD.Clear();
				
				if (Kind == EController.Player || Kind == EController.OtherPlayer)
				{
					// 將主動技能設為施放冷卻中
					ushort skillID = ActiveSkillID;
					if (GData.SkillData.ContainsKey(skillID))
					{
	                    // Stores RoundCount + CastDelay + 1. With CastDelay 3 at RoundCount 0 the
	                    // entry becomes 4, so Skill_CheckCastDelay reports a cooldown until
	                    // RoundCount reaches 4.
	                    Skill_CastDelay(skillID, (ushort)(GData.SkillData[skillID].CastDelay + 1));
					}
				}
			}
			
			// 先制
			if (UnityEngine.Random.Range(0, 1000) < FastAttackRateAdd)
			{
				// 敵方角色施放技能
				if (Kind == EController.Computer)
				{
					AI_Skill_Computer();
				}
				else
				// 我方角色攻擊(我方角色、我方夥伴)
				{
					Attack(null, 1, false);
				}
				
				Singleton<StageMgr>.Inst.Battle.ShowEffect("Effect_00081", Kind != EController.Player);
			}
			else
			{
				mStateComplete = true;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}
	
	// 戰鬥結束
	public void OnBattleEnd()
	{
		// Runs the OnBattleEnd statuses and reports completion at once.
		mStateComplete = false;
		
		Status_Active(EStatusActiveTiming.OnBattleEnd);
		
		mStateComplete = true;
	}
	
	// 戰鬥回合開始(有動作)
	public IEnumerator OnRoundStart()
	{
		// A dead warrior leaves at once and does not touch StateComplete.
		if (Dead)
			yield break;
		
		mStateComplete = false;
		
		// 回合開始檢查
		Status_Active(EStatusActiveTiming.OnTurnRound);
		
		// Counts down the round-based statuses of this warrior; any status that reaches 0 is
		// removed here.
		Status_CountDown(EStatusClearTiming.AfterRounds);
		
		// The pause gives status effects time to show before StateComplete is reported.
		yield return new WaitForSeconds(0.5f);
		
		mStateComplete = true;
	}
	
	// 戰鬥回合開始(角色動作)
	public void OnRound()
	{
		// Dead warriors do not act and do not touch the flags.
		if (Dead)
			return;
		
		mStateComplete = false;
		
		// Both flags are cleared here so FixedUpdate waits for this round's skill and attack.
		AISkillEnd = false;
		AIAttackEnd = false;
		
		switch (Kind)
		{
		case EController.Player: // 玩家角色
			
			// 判斷要動作(玩家角色攻擊 or 玩家角色技能」
			if (Singleton<GRole>.Inst.GameSetting.AutoBattle)
				AISkillEnd = true; // 技能結束
			
			break;
		
		case EController.OtherPlayer: // 玩家角色(PvP)
			AI_Skill_Player();
			break;
		
		default: // 怪物角色 
			// A monster casts or attacks only when its wait has run out; otherwise it reports done
			// at once and OnRoundEnd counts the wait down.
			if (mAttackCD == 0)
			{
				// 施放技能
				AI_Skill_Computer();
			}
			else
			{
				mStateComplete = true;
			}
			break;
		}
	}
	
	// 戰鬥回合結束
	public void OnRoundEnd()
	{
		mStateComplete = false;
		
		if (Dead == false)
		{
		    switch (Kind)
			{
			case EController.Player: // 玩家角色
				break;
				
			case EController.OtherPlayer: // 玩家角色(PvP)
				break;
			
			default: // 怪物角色
		    	// Counts the wait down by one, or when it is already 0 (the monster acted this
		    	// round) starts a new wait of AICastDelay. With AICastDelay 2 the values go 2, 1,
		    	// 0, 2, 1, 0…
		    	if (GData.WarriorData.ContainsKey(WarriorID))
					UpdateEnemyCD(mAttackCD > 0 ? (byte)(mAttackCD - 1) : GData.WarriorData[WarriorID].AICastDelay);
				break;
			}
		}
		
		mStateComplete = true;
	}
	
	// 角色攻擊(普通、技能)
	public void OnAttack()
	{
		// Fires statuses that trigger on any attack and those tied to the round's combo.
		// Status_Active skips the combo ones once RoundMaxComboCareer has reached their
		// ActiveValue.
		Status_Active(EStatusActiveTiming.OnAttack);
		Status_Active(EStatusActiveTiming.OnAttackCombo);
	}
	
	// 角色收到傷害
	// value = 角色要收到的傷害
	// ret = 角色實際收到的傷害
	public uint OnHurt(BattleWarriorController source, EHurtSource kind, EElement element, uint value)
	{
		// Runs incoming damage through the defensive statuses in a fixed order and returns what is
		// left. A dead warrior gets the value back unchanged, and Hurt then clamps it to the 0 HP
		// that is left.
		if (Dead)
			return value;
		
		TBattleStatus status = null;
		
		// 反擊
		status = Status_Have(EStatus.CounterAttack);
		// A counter-attack status takes the whole hit: it strikes back at the source and returns
		// 0, so the later checks never run for that hit.
		if (value > 0 &&
			status != null)
		{
			Status_Kind_CounterAttack(status, source);
			return 0;
		}
		
		// 護盾
		status = Status_Have(EStatus.Shield);
		// The shield lowers the value through ref before the last-stand check, so that check sees
		// the reduced damage.
		if (value > 0 &&
			status != null)
		{
			Status_Kind_Shield(status, element, ref value);
		}
		
		// 不屈
		status = Status_Have(EStatus.Radicular);
		// Last stand: lethal damage is cut to HP - 1 when the status's HP condition holds.
		if (value > 0 &&
			status != null)
		{
			Status_Kind_Radicular(status, ref value);
		}
		
		// Rebound and the transform shield ignore damage whose source is a status. Both of them
		// deal or heal with EHurtSource.Status, so this check keeps them from triggering each
		// other again and again.
		if (value > 0 &&
			kind != EHurtSource.Status)
		{
			// 反彈
			status = Status_Have(EStatus.Rebound);
			if (status != null)
			{
				Status_Kind_Rebound(status, source, element, ref value, (ushort)184);
			}
		}
		
		if (value > 0 &&
			kind != EHurtSource.Status)
		{
			// 屬性護盾
			status = Status_Have(EStatus.TransformShield); 
			if (status != null)
			{
				Status_Kind_TransformShield(status, true, element, ref value, (ushort)185);
			}
		}
		
		// Hurt subtracts this value from HP; 0 means the hit had no effect.
		return value;
	}
	
	// 角色造成傷害
	public void OnDamage(uint value)
	{
		// Called by Hurt on the attacker with the damage actually taken, after it was clamped to
		// the target's HP.
		TBattleStatus status = null;
		
		// 吸取生命
		status = Status_Have(EStatus.StealHP);
		if (status != null)
		{
			Status_Kind_StealHP(status, value);
		}
		
		// 吸取技力
		status = Status_Have(EStatus.StealFP);
		if (status != null)
		{
			Status_Kind_StealFP(status);
		}
	}
	
	// 角色死亡
	public void OnDead()
	{
		// OnDead statuses run first so they can act before a monster's statuses are wiped.
		Status_Active(EStatusActiveTiming.OnDead);
		
		// 清除所有狀態
		if (Kind == EController.Computer)
			Status_ClearAll();
	}
	
	// ============================ //
	public void AttackCure(byte combo = 1, bool bonus = false)
	{
		// Player sides heal themselves with a combo-based amount and report completion. Computers
		// return at once and leave StateComplete as it was.
		if (Kind == EController.Computer)
			return;
		
		uint value = GFunction.Get_Battle_CureValue(this, this, EHurtSource.Attack, combo);
		Cure(null, EHurtSource.Attack, value);
		
		mStateComplete = true;
	}
	
	// ============================ //
	
	private void AI_Attack_Player(bool isEnemy)
	{
		// Setting the flag first keeps FixedUpdate from starting this routine again on the next
		// tick.
		AIAttackEnd = true;
		
		BattleWarriorController[] warriors = isEnemy ? Singleton<StageMgr>.Inst.Battle.EnemyWarriors : 
													   Singleton<StageMgr>.Inst.Battle.FriendlyWarriors;
		
		// 計算每種類型攻珠數量
		int[] atkButtonNum = new int[Enum.GetNames(typeof(ECareer)).Length];
		
		// Orb count per career, using the enum value as the array index.
		for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.AtkButtons.Length; i++)
		{
			atkButtonNum[(int)Singleton<StageMgr>.Inst.Battle.AtkButtons[i].Career]++;
		}
		
		// 計算每位角色可以發揮的連擊力
		// 連擊力 = (角色攻擊力 + 技能影響攻擊力) * (連擊加成 + 1)
		Dictionary<ECareer, double> warriorCombo = new Dictionary<ECareer, double>();
		
		// Warrior careers start at 1 and Fire, Water and Rock at double.MaxValue, so those three
		// outrank any career whose score is built from warrior power.
		warriorCombo.Add(ECareer.Fighter, 1);
		warriorCombo.Add(ECareer.Witcher, 1);
		warriorCombo.Add(ECareer.Defender, 1);
		warriorCombo.Add(ECareer.Healer, 1);
		warriorCombo.Add(ECareer.Heart, 1);
		warriorCombo.Add(ECareer.Fire, double.MaxValue);
		warriorCombo.Add(ECareer.Water, double.MaxValue);
		warriorCombo.Add(ECareer.Rock, double.MaxValue);
		
		// Adds each available warrior's Power to its career's score. Every seeded entry is at
		// least 1, so the zero-sum skip can only drop a career that was not seeded and whose
		// warriors have 0 Power.
		for (int i = 0; i < warriors.Length; i++)
		{
			// 無此角色或死亡
			if (warriors[i].Available == false)
				continue;
			
			double powerSum = 0;
			if (warriorCombo.ContainsKey(warriors[i].Career))
			{
				powerSum = warriorCombo[warriors[i].Career];
				warriorCombo.Remove(warriors[i].Career);
			}
			
			powerSum += warriors[i].Power;
			
			if (powerSum == 0) 
				continue;
			
			warriorCombo.Add(warriors[i].Career, powerSum);
		}
		
		// 排列總合由大到小
		ECareer[] careerRank = new ECareer[warriorCombo.Count];
		// A career's rank is the number of careers with a strictly larger weighted score, so
		// careerRank[0] holds the best. The weight is score × (GFunction.Get_Battle_ComboAdd(orb
		// count) + 1).
		foreach (ECareer sourceKey in warriorCombo.Keys)
		{
			int careerCount = 0;
			double sourceValue = warriorCombo[sourceKey] * (GFunction.Get_Battle_ComboAdd(atkButtonNum[(int)sourceKey]) + 1);
			
		    foreach (ECareer compareKey in warriorCombo.Keys)
		    {
				if (sourceKey == compareKey) continue; // 自己
				
		        double compareValue = warriorCombo[compareKey] * (GFunction.Get_Battle_ComboAdd(atkButtonNum[(int)compareKey]) + 1);
		        if (sourceValue < compareValue)
		        {
		            //已比較的元素總合大時，rank(名次)+=1
		            careerCount += 1;
		        }
		    }

		    // Equal scores get the same count, so a later career moves to the next free slot. With
		    // A=10, B=10, C=5: A goes to 0, B finds 0 taken and goes to 1, and C goes to 2.
		    while (careerRank[careerCount] != ECareer.None)
		    {
		        //rank已使用，往下一個單位移動
		        careerCount += 1;
		    }

		    //星等排序完成，依照順序填入數值
		    careerRank[careerCount] = sourceKey;
		}
		
		// Goes down the ranking and collects every orb of the first career that has orbs on the
		// board.
		List<BattleAtkButtonController> mustChooseList = new List<BattleAtkButtonController>(); // 一定要點到的珠
		for (int i = 0; i < careerRank.Length; i++)
		{
			// 找出觸發連擊的珠
			for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.AtkButtons.Length; j++)
			{
				// Heart orbs also qualify while warriors[0] is under 60% of MaxHP: with HP 500 and
				// MaxHP 1000, 500 < 600. They then match at the first rank, so the loop stops
				// there with all Heart orbs plus any orbs of the top career.
				if (Singleton<StageMgr>.Inst.Battle.AtkButtons[j].Career == careerRank[i] ||
					(
						Singleton<StageMgr>.Inst.Battle.AtkButtons[j].Career == ECareer.Heart &&
						warriors[0].HP < (warriors[0].MaxHP * 0.6f) // 血量不足 60%
					)
				)
					mustChooseList.Add(Singleton<StageMgr>.Inst.Battle.AtkButtons[j]);
			}
			
			// 找到點擊珠就離開
			if (mustChooseList.Count > 0)
				break;
		}
		
		List<BattleAtkButtonController> chooseList = new List<BattleAtkButtonController>(); // 要點到的珠
		
		int recursiveCount = 0;
		// includeHeart is true below 70% HP, computed in integers: HP 600 of 1000 gives 60, which
		// is below 70. The search then lets the path leave a Heart orb toward any career.
		FindAttackPath(isEnemy, HP * 100 / MaxHP < 70, mustChooseList, ref chooseList, ref recursiveCount); // 要點到的珠
		
		// An empty path means nothing was required or the search kept nothing, so one random orb
		// is attacked.
		if (chooseList.Count == 0)
		{
			// 沒有珠造成連擊，隨機打
			chooseList.Add(Singleton<StageMgr>.Inst.Battle.AtkButtons[UnityEngine.Random.Range(0, Singleton<StageMgr>.Inst.Battle.AtkButtons.Length)]);
		}
		
		BattleAtkButtonController prevAtkButton = null;
		// Each orb at the start of the path, or of a career different from the one before it,
		// costs one FP. With FP 2 and the path F,F,W,W,H, the first F takes FP to 1, the first W
		// takes it to 0, and the path is cut to F,F,W. With FP 0 the path is emptied.
		int fp = FP;
		for (int i = 0; i < chooseList.Count; i++)
		{
			// 技力不足
			if (fp <= 0)
			{
				chooseList.RemoveRange(i, chooseList.Count - i);
				break;
			}
			
			// 計算扣技力
			if (i == 0 || 
				  (prevAtkButton != null && 
				   chooseList[i].Career != prevAtkButton.Career
				  ))
			{
				fp--;
			}
			
			prevAtkButton = chooseList[i];
		}
		
		// The selection is played through a coroutine, so this method returns before the attack
		// runs.
		CoroutineManager.StartCoroutineEx(AI_Attack_Show(chooseList));
	}
	
	/// <summary>
	/// Depth-first search that grows chooseList one orb at a time until it contains every
	/// must-choose orb. chooseList is changed in place and is the result. The return value tells
	/// the caller to stop searching.
	/// </summary>
	private bool FindAttackPath(bool isEnemy, bool includeHeart, List<BattleAtkButtonController> mustChooseList, ref List<BattleAtkButtonController> chooseList, ref int recursiveCount)
	{
		recursiveCount++;
		// The counter is shared by all nested calls, so the whole search makes at most about 100
		// calls; past that it stops and keeps whatever path it has.
		if (recursiveCount > 100)
			return true;
		
		// 沒有必須通過的珠離開
		if (mustChooseList.Count == 0)
			return true;
		
		// 走過的必須通過路線數量
		int mustChooseCount = 0;
		for (int i = 0; i < chooseList.Count; i++)
		{
			if (mustChooseList.Contains(chooseList[i]))
				mustChooseCount++;
		}
		
		// 通過所有必須通過離開
		if (mustChooseList.Count == mustChooseCount)
			return true;
		
		// From the last orb of the path, list the unvisited orbs it may step to.
		if (chooseList.Count > 0)
		{
			// 找出目前位置周圍有相同屬性珠
			List<AtkButtonInfo> canChooseList = new List<AtkButtonInfo>();
			
			// 尋找最鄰近的指定珠
			float minDistance = 0;
			BattleAtkButtonController minDistanceBtn = null;
			// The nearest must-choose orb not yet in the path becomes the goal that steers the
			// ordering below.
			for (int i = 0; i < mustChooseList.Count; i++)
			{
				if (chooseList.Contains(mustChooseList[i]))
					continue;
				
				float distance = Vector3.Distance(mustChooseList[i].transform.parent.localPosition, chooseList[chooseList.Count - 1].transform.parent.localPosition);
				
				if (minDistanceBtn == null ||
					distance < minDistance
				)
				{
					minDistance = distance;
					minDistanceBtn = mustChooseList[i]; 
				}
			}
			
			// A step is allowed when the centres are at most 1.5 × AtkButtonSpace apart. If the
			// orbs lie on a square grid of that spacing, this admits the eight surrounding cells
			// (a diagonal is about 1.41 spacings away) but not cells two steps away.
			for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.AtkButtons.Length; i++)
			{
				float distance = Vector3.Distance(Singleton<StageMgr>.Inst.Battle.AtkButtons[i].transform.parent.localPosition, chooseList[chooseList.Count - 1].transform.parent.localPosition);
				
				// 太遠
				if (distance > (Singleton<StageMgr>.Inst.Battle.AtkButtonSpace * 1.5f)) continue;
				
				// 走過
				if (chooseList.Contains(Singleton<StageMgr>.Inst.Battle.AtkButtons[i])) continue;
				
				// The player side may step only onto the same career as the last orb. When
				// includeHeart is true and the last orb is a Heart, any career is allowed. The
				// enemy side has no career rule.
				if (isEnemy == false)
				{
					// 相同屬性
					if (includeHeart == false || chooseList[chooseList.Count - 1].Career != ECareer.Heart)
					{
						if (Singleton<StageMgr>.Inst.Battle.AtkButtons[i].Career != chooseList[chooseList.Count - 1].Career) 
							continue;
					}
				}
				
				// 加入指定珠位置計算
				if (minDistanceBtn != null && 
					minDistanceBtn != Singleton<StageMgr>.Inst.Battle.AtkButtons[i])
					distance += Vector3.Distance(Singleton<StageMgr>.Inst.Battle.AtkButtons[i].transform.parent.localPosition, minDistanceBtn.transform.parent.localPosition);
				
				// Each candidate's score is its step distance plus its distance to the goal orb,
				// so steps that head toward the goal sort first.
				canChooseList.Add(new AtkButtonInfo(Singleton<StageMgr>.Inst.Battle.AtkButtons[i], mustChooseList.Contains(Singleton<StageMgr>.Inst.Battle.AtkButtons[i]), distance));
			}
			
			// 尋找優先順序：指定按鈕 -> 最鄰近位置
			canChooseList.Sort(Sort_CanChooseList);
			
			// Tries candidates in order and backtracks by removing the orb when the deeper search
			// returns false.
			for (int i = 0; i < canChooseList.Count; i++)
			{
				chooseList.Add(canChooseList[i].AtkButton);
				
				if (FindAttackPath(isEnemy, includeHeart, mustChooseList, ref chooseList, ref recursiveCount))
					return true;
				
				chooseList.Remove(canChooseList[i].AtkButton);
			}
		}
		else
		{
			// With an empty path the search starts from each must-choose orb in turn.
			for (int i = 0; i < mustChooseList.Count; i++)
			{
				chooseList.Add(mustChooseList[i]);
				
				if (FindAttackPath(isEnemy, includeHeart, mustChooseList, ref chooseList, ref recursiveCount))
					return true;
				
				chooseList.Remove(mustChooseList[i]);
			}
		}
		
		// 怪物都可以離開
		if (isEnemy == false &&
			chooseList.Count > 0)
		{
			// For the player side any non-empty path counts as success, so the first dead end is
			// accepted and the search does no real backtracking. Only the enemy side returns false
			// and backtracks.
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Orders must-choose orbs before the others, then by shorter score. Equal entries return 0, so
	/// their order is left to List.Sort.
	/// </summary>
	private int Sort_CanChooseList(AtkButtonInfo a, AtkButtonInfo b)
	{
		// 指定按鈕優先 > 最鄰近位置
		if (a.MustChoose == true && 
		 	b.MustChoose == false
		)
		{
			return -1;
		}
		else
		if (a.MustChoose == false && 
		 	b.MustChoose == true
		)
		{
			return 1;
		}
		else
		{
			if (a.Distance < b.Distance)
				return -1;
			else
			if (a.Distance > b.Distance)
				return 1;
		}
		
		return 0;
	}
	
	/// <summary>
	/// One candidate step in FindAttackPath: the orb, whether it is required, and its combined
	/// distance score.
	/// </summary>
	private class AtkButtonInfo
	{
		public BattleAtkButtonController AtkButton;
		public bool MustChoose;
		public float Distance;
		
		public AtkButtonInfo(BattleAtkButtonController atkButton, bool choose, float distance)
		{
			AtkButton = atkButton;
			MustChoose = choose;
			Distance = distance;
		}
	}
	
	/// <summary>
	/// Draws the chosen path for half a second when it has more than one orb, then waits until the
	/// battle has finished the attack.
	/// </summary>
	private IEnumerator AI_Attack_Show(List<BattleAtkButtonController> attackList)
	{
		// 顯示選擇軌跡
		if (attackList.Count > 1)
		{
			Singleton<StageMgr>.Inst.Battle.Attack_Select_DrawLine(attackList);
			yield return new WaitForSeconds(0.5f);
			Singleton<StageMgr>.Inst.Battle.Attack_Select_DrawLine(null);
		}
		
		yield return CoroutineManager.StartCoroutineEx(Singleton<StageMgr>.Inst.Battle.Attack_Select_End(attackList.ToArray())).coroutine;
	}
	
	// 玩家角色施放技能AI
	private void AI_Skill_Player()
	{
		// Tries the AI entries of the active skill in table order; the first one whose conditions
		// pass and whose Skill_Use succeeds is cast. AISkillEnd is then set later by
		// Move_Back_End.
		ushort skillID = ActiveSkillID;
		if (GData.SkillData.ContainsKey(skillID))
		{
			ushort aiID = GData.SkillData[skillID].AI;
	
			if (GData.AIGroupTable.ContainsKey(aiID) &&
				GData.AIGroupTable[aiID].Count > 0 )
			{
				for (int i = 0; i < GData.AIGroupTable[aiID].Count; i++)
				{
					if (AI_Skill_CheckCondition(GData.AIGroupTable[aiID][i]))
					{
						if (Skill_Use(GData.AIData[GData.AIGroupTable[aiID][i]].SkillID, AI_Skill_GetTarget(GData.AIData[GData.AIGroupTable[aiID][i]]), GData.AIData[GData.AIGroupTable[aiID][i]].CastDelay))
						{
							return;
						}
					}
				}
			}
		}
		
		// 技能結束
		AISkillEnd = true;
	}
	
	// 怪物角色施放技能AI
	private void AI_Skill_Computer()
	{
		// 判斷能施法的AI
		if (GData.WarriorData.ContainsKey(WarriorID))
		{
			// Uses the monster's AI group. If no entry casts, the monster falls back to a normal
			// attack.
			ushort aiID = GData.WarriorData[WarriorID].AIGroupID;
			
			if (GData.AIGroupTable.ContainsKey(aiID) &&
			    GData.AIGroupTable[aiID].Count > 0 )
			{
				for (int i = 0; i < GData.AIGroupTable[aiID].Count; i++)
				{
					if (AI_Skill_CheckCondition(GData.AIGroupTable[aiID][i]))
					{
						// The entry's cooldown is multiplied by the monster's action interval:
						// CastDelay 2 with AICastDelay 1 gives 4 rounds, which is two of the
						// monster's turns.
						if (Skill_Use(GData.AIData[GData.AIGroupTable[aiID][i]].SkillID, AI_Skill_GetTarget(GData.AIData[GData.AIGroupTable[aiID][i]]), GData.AIData[GData.AIGroupTable[aiID][i]].CastDelay * (GData.WarriorData[WarriorID].AICastDelay + 1)))
						{
							// Flags change only when the cast succeeds, so later conditions can
							// track which entries have fired.
							mAIFlagA += GData.AIData[GData.AIGroupTable[aiID][i]].AddFlagA;
							mAIFlagB += GData.AIData[GData.AIGroupTable[aiID][i]].AddFlagB;
							return;
						}
					}
				}
			}
		}
		
		// 普通攻擊
		Attack();
	}
	
	/// <summary>
	/// Returns true when the skill exists, is off cooldown, can be used, and every condition of the
	/// AI entry passes. The conditions are ANDed in order and the first false one stops the loop;
	/// an entry with no conditions passes.
	/// </summary>
	private bool AI_Skill_CheckCondition(ushort aiID)
	{
		if (GData.AIData.ContainsKey(aiID) == false)
			return false;
		
		if (GData.SkillData.ContainsKey(GData.AIData[aiID].SkillID) == false)
			return false;
		
		// 技能施放冷卻中 
		if (Skill_CheckCastDelay(GData.AIData[aiID].SkillID)) 
		{
			return false;
		}
		
		// 無法施放(技力不足或技能不符合施法條件)
		if (Skill_CheckCanUse(GData.SkillData[GData.AIData[aiID].SkillID]) == false)
		{
			return false;
		}
		
		// 判斷條件
		bool condition = true;
		// Each condition overwrites condition, and the check after the switch breaks out on the
		// first false.
		for (int i = 0; i < GData.AIData[aiID].Conditions.Length; i++)
		{
			TBattleStatus status = null;
			
			TAICondition aiCondition = GData.AIData[aiID].Conditions[i];
			switch (aiCondition.Kind)
			{
			case EAICondition.Random: // 隨機
				Debug.Log("AI Check Random < " + aiCondition.ValueA);
				// ValueA is per mille: 300 passes about 30% of the time.
				condition = UnityEngine.Random.Range(0, 1000) < aiCondition.ValueA;
				break;
			
			case EAICondition.HP_GT: // 血量 >= (A / 1000) * 100%
				Debug.Log("AI Check HP >=" + (aiCondition.ValueA * 0.001f));
				
				// With ValueB 1 the test passes when any available warrior in EnemyWarriors has an
				// HP ratio at or above ValueA / 1000; 500 means 50%.
				if (aiCondition.ValueB == 1) // 玩家角色 生命值
				{
					condition = false;
					for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.EnemyWarriors.Length; j++)
					{
						if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].Available &&
						    ((float)Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].HP / Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].MaxHP) >= (aiCondition.ValueA * 0.001f)) // HP植 % 大於設定值回傳true
						{
							condition = true;
							break;
						}
					}
				}
				else // 敵方角色 生命值
				{
					condition = ((float)(HP / 0.001f) / MaxHP) >= aiCondition.ValueA; // 如果血量比 大於設定值回傳true
				}
				break;
			
			case EAICondition.HP_LE: // 血量 <= (A / 1000) * 100%
				Debug.Log("AI Check HP < " + (aiCondition.ValueA * 0.001f));
				
				if (aiCondition.ValueB == 1) // 玩家角色
				{
					condition = false;
					for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.EnemyWarriors.Length; j++)
					{
						if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].Available &&
						    ((float)Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].HP / Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].MaxHP) <= (aiCondition.ValueA * 0.001f))
						{
							condition = true;
							break;
						}
					}
				}
				else // 敵方角色
				{
					condition = ((float)(HP / 0.001f) / MaxHP) <= aiCondition.ValueA;
				}
				break;
			
			case EAICondition.StatusLayer_Enemy_GT: // 有狀態編號 A >= 層數 B
				Debug.Log("AI Check Have Status " + aiCondition.ValueA + " Layer >= " + aiCondition.ValueB);
				// Looks up this warrior's own status by ID; a missing status fails both layer
				// tests. The LE case passes at a layer equal to B.
				status = Status_Have((ushort)aiCondition.ValueA);
				condition = status != null && status.Layer >= aiCondition.ValueB;
				break;
			
			case EAICondition.StatusLayer_Enemy_LE: // 有狀態編號 A < 層數 B
				Debug.Log("AI Check Have Status " + aiCondition.ValueA + " Layer < " + aiCondition.ValueB);
				status = Status_Have((ushort)aiCondition.ValueA);
				condition = status != null && status.Layer <= aiCondition.ValueB;
				break;
			
			case EAICondition.Status_Enemy_NA: // 沒有狀態編號 A
				Debug.Log("AI Check Don't Have Status " + aiCondition.ValueA);
				status = Status_Have((ushort)aiCondition.ValueA);
				condition = status == null;
				break;
			
			// The Player_ variants scan the available FriendlyWarriors and pass when any one
			// matches; the All_ variants below fail on the first one that does not.
			case EAICondition.StatusLayer_Player_GT: // 玩家隊伍其中一位角色有狀態編號 A >= 層數 B
				Debug.Log("AI Check Player Have Status " + aiCondition.ValueA + " Layer >= " + aiCondition.ValueB);
				condition = false;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Available)
					{
						status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Status_Have((ushort)aiCondition.ValueA);
						if (status != null && status.Layer >= aiCondition.ValueB)
						{
							condition = true;
							break;
						}
					}
				}
				break;
			
			case EAICondition.StatusLayer_Player_LE: // 玩家隊伍其中一位角色有狀態編號 A < 層數 B
				Debug.Log("AI Check Player Have Status " + aiCondition.ValueA + " Layer < " + aiCondition.ValueB);
				condition = false;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Available)
					{
						status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Status_Have((ushort)aiCondition.ValueA);
						if (status != null && status.Layer <= aiCondition.ValueB)
						{
							condition = true;
							break;
						}
					}
				}
				break;
			
			case EAICondition.Status_Player_NA: // 玩家隊伍其中一位角色沒有狀態編號 A
				Debug.Log("AI Check Player Don't Have Status " + aiCondition.ValueA);
				condition = false;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Available)
					{
						status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Status_Have((ushort)aiCondition.ValueA);
						if (status == null)
						{
							condition = true;
							break;
						}
					}
				}
				break;
			
			// An available warrior without the status fails the all-warriors test, as does one
			// whose layer is below B.
			case EAICondition.StatusLayer_Player_All_GT: // 玩家隊伍所有角色有狀態編號 A >= 層數 B
				Debug.Log("AI Check All Player Have Status " + aiCondition.ValueA + " Layer >= " + aiCondition.ValueB);
				condition = true;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Available)
					{
						status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Status_Have((ushort)aiCondition.ValueA);
						if (status == null ||
							status.Layer < aiCondition.ValueB)
						{
							condition = false;
							break;
						}
					}
				}
				break;
			
			case EAICondition.StatusLayer_Player_All_LE: // 玩家隊伍所有角色有狀態編號 A < 層數 B
				Debug.Log("AI Check All Player Have Status " + aiCondition.ValueA + " Layer < " + aiCondition.ValueB);
				condition = true;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Available)
					{
						status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Status_Have((ushort)aiCondition.ValueA);
						if (status == null ||
							status.Layer > aiCondition.ValueB)
						{
							condition = false;
							break;
						}
					}
				}
				break;
			
			case EAICondition.Status_Player_All_NA: // 玩家隊伍所有角色沒有狀態編號 A
				Debug.Log("AI Check All Player Don't Have Status " + aiCondition.ValueA);
				condition = true;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Available)
					{
						status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Status_Have((ushort)aiCondition.ValueA);
						if (status != null)
						{
							condition = false;
							break;
						}
					}
				}
				break;
			
			// ValueB 1 tests flag B and any other value tests flag A.
			case EAICondition.AIFlag_GT: // AI旗標
				Debug.Log("AI Check Flag " + (aiCondition.ValueB == 1 ? "B" : "A") + " >= " + aiCondition.ValueA);
				if (aiCondition.ValueB == 1) // Flag B
					condition = mAIFlagB >= aiCondition.ValueA;
				else // Flag A
					condition = mAIFlagA >= aiCondition.ValueA;
				break;
			
			case EAICondition.AIFlag_EQ: // AI旗標
				Debug.Log("AI Check Flag " + (aiCondition.ValueB == 1 ? "B" : "A") + " = " + aiCondition.ValueA);
				if (aiCondition.ValueB == 1) // Flag B
					condition = mAIFlagB == aiCondition.ValueA;
				else // Flag A
					condition = mAIFlagA == aiCondition.ValueA;
				break;
			
			case EAICondition.StatusKind_EQ:	// 有(1)/沒有(0) 某狀態種類
				Debug.Log("AI Check Status Kind " + (aiCondition.ValueB == 0 ? "No" : string.Empty) + " Have " + (EStatus)aiCondition.ValueA);
				if (aiCondition.ValueB == 1)
					condition = Status_Have((EStatus)aiCondition.ValueA) != null;
				else
					condition = Status_Have((EStatus)aiCondition.ValueA) == null;
				break;
			
			case EAICondition.Round_EQ: // 回合數
				Debug.Log("AI Check Round = " + aiCondition.ValueA);
				// ValueA picks the comparison (0 for >, 1 for =, 2 for <) against ValueB; any
				// other ValueA fails.
				switch (aiCondition.ValueA)
				{
				case 0: // >
					condition = Singleton<StageMgr>.Inst.Battle.Round > aiCondition.ValueB;
					break;
				
				case 1: // =
					condition = Singleton<StageMgr>.Inst.Battle.Round == aiCondition.ValueB;
					break;
				
				case 2: // <
					condition = Singleton<StageMgr>.Inst.Battle.Round < aiCondition.ValueB;
					break;
				
				default:
					condition = false;
					break;
				}
				break;
				
			case EAICondition.Enemy_Dead: // 有(1)/沒有(0) 某編號怪物存活
				Debug.Log("AI Check Warrior[" + aiCondition.ValueA + "] " + (aiCondition.ValueB == 1 ? "Alive" : "Dead"));
				// Finds the first available warrior in EnemyWarriors with ID ValueA and takes its
				// Dead state; ValueB 1 flips it to mean alive. When no such warrior exists,
				// condition stays false, so ValueB 1 passes and ValueB 0 fails.
				condition = false;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.EnemyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].Available &&
						Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].WarriorID == aiCondition.ValueA)
					{
						condition = Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].Dead;
						break;
					}
				}
				condition = aiCondition.ValueB == 1 ? !condition : condition;
				break;
			
			case EAICondition.FP: // 技力
				Debug.Log("AI Check Warrior FP With " + aiCondition.ValueB);
				// A Computer compares against the player's global FP and player sides against
				// their own FP, using the same 0/1/2 operator codes as Round_EQ.
				if (Kind == EController.Computer)
				{
					switch (aiCondition.ValueA)
					{
					case 0: // >
						condition = Singleton<StageMgr>.Inst.FP > aiCondition.ValueB;
						break;
				
					case 1: // =
						condition = Singleton<StageMgr>.Inst.FP == aiCondition.ValueB;
						break;
				
					case 2: // <
						condition = Singleton<StageMgr>.Inst.FP < aiCondition.ValueB;
						break;
						
					default:
						condition = false;
						break;
					}
				}
				else
				{
					switch (aiCondition.ValueA)
					{
					case 0: // >
						condition = FP > aiCondition.ValueB;
						break;
				
					case 1: // =
						condition = FP == aiCondition.ValueB;
						break;
				
					case 2: // <
						condition = FP < aiCondition.ValueB;
						break;
						
					default:
						condition = false;
						break;
					}
				}
				break;
			
			case EAICondition.Career_EQ: // 有(1)/沒有(0) 職業為 A	
				Debug.Log("AI Check All Player Have Career " + aiCondition.ValueA);
				// Starts with the "none found" answer (true for ValueB 0) and flips on the first
				// available friendly warrior whose career passes Check_ByteFlag against ValueA.
				condition = aiCondition.ValueB != 1;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Available &&
					    GFunction.Check_ByteFlag((byte)aiCondition.ValueA, (int)Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Career))
					{
						condition = aiCondition.ValueB == 1;
						break;
					}
				}
				break;
			
			case EAICondition.Element_EQ: // 有(1)/沒有(0) 屬性為 A			
				Debug.Log("AI Check All Player Have Element " + aiCondition.ValueA);
				condition = aiCondition.ValueB != 1;
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Available &&
					    GFunction.Check_ByteFlag((byte)aiCondition.ValueA, (int)Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[j].Element))
					{
						condition = aiCondition.ValueB == 1;
						break;
					}
				}
				break;
			
			case EAICondition.DeadOrAlive_GT: // 敵方隊伍全體 死亡(0)/存活(1) 數量 >= A
				Debug.Log("AI Check All Enemy Dead Or Alive Count >= " + aiCondition.ValueA);
				
				// Counts available warriors in EnemyWarriors; ValueB 0 compares the dead count
				// with ValueA and any other ValueB the living count.
				byte deadCount = 0;
				byte aliveCount = 0;
				
				for (int j = 0; j < Singleton<StageMgr>.Inst.Battle.EnemyWarriors.Length; j++)
				{
					if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].Available)
					{
						if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[j].Dead)
							deadCount++;
						else
							aliveCount++;
					}
				}
				
				if (aiCondition.ValueB == 0) // 死亡
					condition = deadCount >= aiCondition.ValueA;
				else // 存活
					condition = aliveCount >= aiCondition.ValueA;
				break;
			
			// ValueA is a bit set of careers. Career 0 is skipped, and the check passes on the
			// first flagged career that passes the have / have-not test over all orbs.
			case EAICondition.AtkButton_EQ: // 檢查點擊區有/沒有 某屬性珠 for位元判斷
				Debug.Log("AI Check All AtkButton Have Or Not Have " + aiCondition.ValueA);
				
				bool have = aiCondition.ValueB == 0 ? false : true;
				
				byte[] careers = BitConverter.GetBytes(aiCondition.ValueA); // 職業種類
				int careerCount = Enum.GetNames(typeof(ECareer)).Length; // 職業數量
				
				condition = false;
				for (int j = 1; j < careerCount; j++) // 0 = None不用跑
				{
					if (GFunction.Check_ByteFlag(careers, j) == false)
						continue;
					
					// Before the scan this career passes for the have-not test and fails for the
					// have test; the first orb of this career flips it.
					condition = have == false;
					for (int k = 0; k < Singleton<StageMgr>.Inst.Battle.AtkButtons.Length; k++)
					{
						if ((int)Singleton<StageMgr>.Inst.Battle.AtkButtons[k].Career == j &&
						    have == true)
						{
							condition = true;
							break;
						}
						else if ((int)Singleton<StageMgr>.Inst.Battle.AtkButtons[k].Career == j &&
								 have == false)
						{
							condition = false;
							break;
						}
					}
					
					if (condition)
						break;
				}
				break;
				
			default:
				condition = true;
				break;
			}
			
			// Stops at the first failing condition, so the later ones do not run. This matters for
			// Random, whose roll is skipped.
			if (condition == false)
				break;
		}
		
		return condition;
	}
	
	// 玩家角色施放技能AI
	private BattleWarriorController AI_Skill_GetTarget(TAIData ai)
	{
		// Returns null when no rule matches, and Skill_Get_Target then picks targets from the
		// skill's own target setting.
		BattleWarriorController target = null;
		
		// 對象
		switch (ai.Target)
		{
		case EAITarget.Enemy_HP_Least: // 血量最低的敵方
			for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.EnemyWarriors.Length; i++)
			{
				if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].Available &&
					Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].Dead == false)
				{
					// Strict comparisons keep the earliest warrior when HP values are equal; dead
					// and unavailable warriors are skipped.
					if (target == null || target.HP > Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].HP)
						target = Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i];
				}
			}
			return target;
		
		case EAITarget.Enemy_HP_Most: // 血量最多的敵方
			for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.EnemyWarriors.Length; i++)
			{
				if (Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].Available &&
					Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].Dead == false)
				{
					if (target == null || target.HP < Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i].HP)
						target = Singleton<StageMgr>.Inst.Battle.EnemyWarriors[i];
				}
			}
			return target;
		
		// These rules return the first available friendly warrior that matches, scanning in slot
		// order.
		case EAITarget.Player_StatusLayer_GT: // 有狀態A層數>=B的玩家角色
			for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; i++)
			{
				if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Available)
				{
					TBattleStatus status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Status_Have(ai.TargetConditionA);
					if (status != null &&
					    status.Layer >= ai.TargetConditionB)
					{
						return Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i];
					}
				}
			}
			return null;
		
		case EAITarget.Player_StatusLayer_LE: // 有狀態A層數<=B的玩家角色
			for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; i++)
			{
				if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Available)
				{
					TBattleStatus status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Status_Have(ai.TargetConditionA);
					if (status != null &&
					    status.Layer <= ai.TargetConditionB)
					{
						return Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i];
					}
				}
			}
			return null;
		
		case EAITarget.Player_Status_NA: // 沒有狀態A
			for (int i = 0; i < Singleton<StageMgr>.Inst.Battle.FriendlyWarriors.Length; i++)
			{
				if (Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Available)
				{
					TBattleStatus status = Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i].Status_Have(ai.TargetConditionA);
					if (status == null)
					{
						return Singleton<StageMgr>.Inst.Battle.FriendlyWarriors[i];
					}
				}
			}
			return null;
		}
		
		return null;
	}
	
	// 施放技能 (招喚中、沒有職業為先制的角色)
	public bool Skill_Use(ushort skillID, BattleWarriorController target = null, int castDelay = -1)
	{
		// Checks, pays the cost, sets the cooldown and queues the show. Damage and effects happen
		// later, when the animation reaches AttackShow_Hit. Returns false without side effects
		// when the skill is missing or cannot be used.
		if (GData.SkillData.ContainsKey(skillID) == false)
			return false;
		
		TSkillData skill = GData.SkillData[skillID];
		
		if (Skill_CheckCanUse(skill) == false)
			return false;
		
		if (Skill_Cost(skill) == false)
			return false;
		
		// 使用技能次數(最大65535次) Event
		if (Kind == EController.Player)
			Singleton<StageMgr>.Inst.SkillCount = Singleton<StageMgr>.Inst.SkillCount < 65535 ? (ushort)(Singleton<StageMgr>.Inst.SkillCount + 1) : Singleton<StageMgr>.Inst.SkillCount;
		
		// A castDelay of 0 or more from the AI overrides the skill's own delay; the default -1
		// uses skill.CastDelay.
		Skill_CastDelay(skillID, castDelay >= 0 ? (ushort)castDelay : skill.CastDelay); // 技能冷卻
		
		// A ComboAttack queues max(2, ActiveRate) hits and Skill_Kind_ComboAttack divides each
		// hit's damage by the same number, so with ActiveRate 4 the skill lands as four
		// quarter-damage hits.
		mShowQueue.Enqueue(new ShowData(EHurtSource.Skill, target, EElement.None, skill.Kind == ESkill.ComboAttack ? Mathf.Max(2, skill.ActiveRate) : 1, 0, 0, skillID));
		
		if (Kind == EController.Player)
			Singleton<StageMgr>.Inst.UIBattle.UpdateAllowSkill(false);
		
		return true;
	}
	
	/// <summary>
	/// Returns false on the first failed rule: seal, cooldown, not enough HP or FP, a cast
	/// condition, or a skill kind reserved for the player. The checks have no side effects.
	/// </summary>
	public bool Skill_CheckCanUse(TSkillData skill)
	{
		// 首次遊戲 第一次施放技能規定施放主角的主動技能
		if (Kind == EController.Player && WarriorIndex == 0 && Singleton<GRole>.Inst.Guide_Skill)
		{
			return true;
		}
		
		// 狀態異常 - 封印
		TBattleStatus status = Status_Have(EStatus.Seal);
		// While the guide flag is set the player's slot-0 warrior skips every check above; other
		// warriors continue here, and a Seal status blocks them.
		if (status != null)
			return false;

		// 技能施放冷卻中 
		if (Skill_CheckCastDelay(skill.ID)) 
			return false;
		
		// 技力不足
		if (Skill_Cost(skill, true) == false)
			return false;
		
		// 施法條件
		float value = 0;
		// Ratio conditions use per-mille values. HPR_Current_LE needs HP / MaxHP strictly below
		// Value / 1000: at HP 300 of 1000 with Value 300 the ratio 0.3 is not below 0.3, so the
		// skill is refused.
		for (int i = 0; i < skill.Conditions.Length; i++)
		{
			switch (skill.Conditions[i].Kind)
			{
			case ESkillCondition.HPR_Current_LE: // 玩家角色當前生命值比例 <= A
				value = HP;
				if ((value / MaxHP) >= (skill.Conditions[i].Value * 0.001f)) 
					return false;
				break;
			
			case ESkillCondition.HPR_Current_GT: // B玩家角色當前生命值比例 > A
				value = HP;
				if ((value / MaxHP) <= (skill.Conditions[i].Value * 0.001f)) 
					return false;
				break;
			
			case ESkillCondition.FP_Current_LE: // 當前技力 <= A
				if (Kind == EController.Player || 
					Kind == EController.OtherPlayer) 
				{
					// FP conditions are checked only for player sides; Computers have no FP and
					// skip them.
					if (FP >= skill.Conditions[i].Value) 
						return false;
				}
				break;
			
			case ESkillCondition.FP_Current_GT: // 當前技力 > A
				if (Kind == EController.Player || 
					Kind == EController.OtherPlayer) 
				{
					if (FP <= skill.Conditions[i].Value) 
						return false;
				}
				break;
			
			case ESkillCondition.Status_EQ: // 有狀態A
				if (Status_Have(skill.Conditions[i].Value) == null) 
					return false;
				break;

			case ESkillCondition.FriendlyWarrior_EQ: // 隊伍裡有角色編號A
				if (Singleton<StageMgr>.Inst.Battle.HaveWarrior((ushort)skill.Conditions[i].Value, false) == false) 
					return false;
				break;

			case ESkillCondition.EnemyWarrior_EQ: // 敵方隊伍有角色編號A
				if (Singleton<StageMgr>.Inst.Battle.HaveWarrior((ushort)skill.Conditions[i].Value, true) == false) 
					return false;
				break;

			case ESkillCondition.HP_Current_GT: // 當前生命值 > A
				if (HP <= skill.Conditions[i].Value) 
					return false;
				break;
			}
		}
		
		// 技能類別
		switch (skill.Kind)
		{
		// Escape works only for the player, never in PvP, and only while the player stands on an
		// enemy grid.
		case ESkill.Escape: // 逃跑
			if (Kind != EController.Player)
				return false;
			if (Singleton<StageMgr>.Inst.Battle.EnemyKind == EController.OtherPlayer)
				return false;
			if (Singleton<StageMgr>.Inst.Stage.Role.NowGrid.GridKind != EGrid.Enemy)
				return false;
			break;
		
		case ESkill.NoTurnRound: // 連續攻擊回合
			if (Kind != EController.Player)
				return false;
			break;
	
		case ESkill.AddAICastDelay: // 增加施放冷卻時間
			if (Kind != EController.Player)
				return false;
			break;
		}
		
		return true;
	}
	
	// 取得技能損耗量
	public void Skill_GetCost(TSkillData skill, ref uint costHP, ref ushort costFP)
	{
		// 生命值
		costHP = 0;
		// Sets both outputs from the skill's cost kinds. Current and Max are per mille of the
		// present or maximum value: CostHP_Value 250 at HP 2000 costs round(2000 × 0.25) = 500.
		switch (skill.CostHP_Kind)
		{
		case ESkillCost.Value: // 數值
			costHP = skill.CostHP_Value;
			break;
		
		case ESkillCost.Current: // 當前生命值比例
			costHP = (uint)Mathf.RoundToInt(HP * skill.CostHP_Value * 0.001f);
			break;
		
		case ESkillCost.Max: // 最大生命值比例
			costHP = (uint)Mathf.RoundToInt(MaxHP * skill.CostHP_Value * 0.001f);
			break;
		}
		
		// 技力
		costFP = 0;
		// FP costs apply to player sides only; a Computer's costFP stays 0 before the adjustment
		// below.
		if (Kind == EController.Player || 
			Kind == EController.OtherPlayer)
		{
			switch (skill.CostFP_Kind)
			{
			case ESkillCost.Value: // 數值
				costFP = skill.CostFP_Value;
				break;
		
			case ESkillCost.Current: // 當前技力比例
				costFP = (ushort)Mathf.RoundToInt(FP  * skill.CostFP_Value * 0.001f);
				break;
			}
		}
		
		// The adjustment is added after the cost kind is applied and the sum is floored at 0: a
		// cost of 3 with CostDownFPAdd -1 becomes 2.
		costFP = (ushort)Mathf.Max((costFP + CostDownFPAdd), 0);
	}
	
	// 施放損耗量
	private bool Skill_Cost(TSkillData skill, bool justCheck = false)
	{
		// With justCheck it only reports whether the cost can be paid; without it, it also takes
		// the HP and FP.
		uint costHP = 0;
		ushort costFP = 0;
		
		Skill_GetCost(skill, ref costHP, ref costFP);
		
		// Paying HP must leave some HP: a cost equal to current HP is refused.
		if (HP <= costHP)
			return false;
		
		if (Kind == EController.Player || 
			Kind == EController.OtherPlayer)
		{
			if (FP < costFP)
				return false;
		}
		
		if (justCheck)
			return true;
		
		// 驗算版傷害
		if (costHP > 0)
		{
			// HP cannot fall below 1 from a cost. The spent HP is added to the battle's
			// verification totals for the player sides.
			HP = (uint)Mathf.Clamp(HP - costHP, 1, 4294967295);
			
			if (Kind == EController.Player) // 玩家對自己造成傷害
			{
				Singleton<StageMgr>.Inst.Battle.mVerificationHurtPlayerHP = Singleton<StageMgr>.Inst.Battle.mVerificationHurtPlayerHP + costHP; 
			}
			else
			if (Kind == EController.OtherPlayer) // 敵方玩家對自己造成傷害
			{
				Singleton<StageMgr>.Inst.Battle.mVerificationHurtOtherPlayerHP = Singleton<StageMgr>.Inst.Battle.mVerificationHurtOtherPlayerHP + costHP; 
			}
		}

		if (costFP > 0)
		{
			HurtFP(costFP);
		}
		
		return true;
	}
	
	// 取得技能冷卻時間
	public byte Skill_GetCastDelay(ushort skillID)
	{
		// Rounds left = stored ready round − min(RoundCount, ready round): ready round 7 at
		// RoundCount 4 gives 3, and anything past the ready round gives 0.
		if (mSkillCD.ContainsKey(skillID) == false)
			return 0;
		
		return (byte)Mathf.Max(0, (mSkillCD[skillID] - Mathf.Min((float)Singleton<StageMgr>.Inst.RoundCount, mSkillCD[skillID]))); 
	}
	
	// 檢查技能冷卻時間
	public bool Skill_CheckCastDelay(ushort skillID)
	{
		// 設定冷卻時間
		if (mSkillCD.ContainsKey(skillID) &&
			Singleton<StageMgr>.Inst.RoundCount < mSkillCD[skillID])
			return true;
		
		// 設定第一次法術施放
		if (GData.SkillData.ContainsKey(skillID) &&
			Kind == EController.Player && 
			skillID == ActiveSkillID &&
			WarriorIndex >= 0 &&
			WarriorIndex < Singleton<StageMgr>.Inst.UseSkillRound.Length)
		{
			// The player's active skill is also held until UseSkillRound for this slot plus the
			// skill's CastDelay, apart from the entry in mSkillCD.
			if (Singleton<StageMgr>.Inst.RoundCount < Singleton<StageMgr>.Inst.UseSkillRound[WarriorIndex] + GData.SkillData[skillID].CastDelay)
				return true;
		}
		
		return false;
	}
	
	// 設定技能冷卻
	public void Skill_CastDelay(ushort skillID, ushort round)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill CD " + round);
		// 設定冷卻時間
		if (mSkillCD.ContainsKey(skillID))
		{
			// Stores an absolute round, RoundCount + round, so the entry needs no countdown each
			// round.
			mSkillCD[skillID] = (ushort)(Singleton<StageMgr>.Inst.RoundCount + round);
		}
		else
		{
			mSkillCD.Add(skillID, (ushort)(Singleton<StageMgr>.Inst.RoundCount + round));
		}
		
		// 紀錄法術施放
		if (Kind == EController.Player && 
			skillID == ActiveSkillID &&
			WarriorIndex >= 0 &&
			WarriorIndex < Singleton<StageMgr>.Inst.UseSkillRound.Length)
		{
			// Records which slot used its active skill this stage; the -1 and false arguments are
			// passed through as they stand.
			Singleton<GRole>.Inst.GameSetting.SetStageTemporary(-1, -1, -1, -1, -1, -1, -1, false, -1, -1, -1, -1, -1, -1, WarriorIndex); // 使用技能的關卡整數紀錄
		}
	}
	
	private void Skill_PassiveActive()
	{
		// Applies the passive skill through the same dispatch as active skills; a Passive kind
		// just adds its statuses to this warrior.
		ushort skillID = PassiveSkillID;
		if (GData.SkillData.ContainsKey(skillID) == false)
			return;
		
		Skill_Active(GData.SkillData[skillID]);
	}
	
	// 施放技能施放效果
	private void Skill_Active(TSkillData skill, BattleWarriorController target = null)
	{
		// Applies one hit's worth of a skill. AttackShow_Hit calls it for each queued hit, and the
		// counter-attack status calls it directly; a kind not listed does nothing.
		switch (skill.Kind)
		{
		case ESkill.Passive: // 被動技能
			Skill_Kind_Passive(skill);
			break;
		
		case ESkill.Normal: // 普通型
			Skill_Kind_Normal(skill, target);
			break;
		
		case ESkill.Restore: // 恢復型
			Skill_Kind_Restore(skill, target);
			break;
		
		case ESkill.Cheat: // 作弊型
			Skill_Kind_Cheat(skill);
			break;
		
		case ESkill.Shuffle: // 洗珠型
			Skill_Kind_Shuffle(skill);
			break;
		
		case ESkill.Escape: // 逃跑
			Skill_Kind_Escape(skill);
			break;
		
		case ESkill.NoTurnRound: // 無回合攻擊
			Skill_Kind_InfiniteAttack(skill);
			break;
		
		case ESkill.AddStatus: // 附加狀態型
			Skill_Kind_AddStatus(skill, target);
			break;
		
		case ESkill.ComboAttack: // 連續技
			Skill_Kind_ComboAttack(skill, target);
			break;
		
		case ESkill.ShuffleWeak: // 改造之術(弱點屬性珠)
			Skill_Kind_ShuffleWeak(skill);
			break;
		
		case ESkill.ClearAllStatus: // 清除所有狀態(含敵我)
			SKill_Kind_ClearAllStatus(skill, target);
			break;
		
		case ESkill.AddAICastDelay: // 增加施放冷卻時間
			Skill_Kind_AddAICastDelay(skill, target);
			break;
		}
	}
	
	private void Skill_Kind_Passive(TSkillData skill)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Passive.");
		// 附加狀態
		SKill_AddStatus(skill, this);
	}
	
	private void Skill_Kind_Normal(TSkillData skill, BattleWarriorController target = null)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Normal.");
		// 施法音效
		switch (skill.SpellMove)
		{
		case 0:
			Singleton<AudioMgr>.Inst.PlaySound(25); // 角色砰咚
			break;
		
		case 1:
			Singleton<AudioMgr>.Inst.PlaySound(41); // 角色衝前
			break;
		
		case 2:
			Singleton<AudioMgr>.Inst.PlaySound(43); // 角色跳前
			break;
		}
		
		EElement element = skill.HurtElement;
		
		List<BattleWarriorController> targets = Skill_Get_Target(skill, target, ref element);
		
		if (targets == null || targets.Count == 0)
			return;
		
		// Damage goes to the first target and to every Computer target; other player-side targets
		// only receive the statuses. Each target gets its statuses after its damage.
		for (int i = 0; i < targets.Count; i++)
		{
			// 複數目標只對第一個目標造成傷害
			if (i == 0 || targets[i].Kind == EController.Computer) // 玩家角色必須是敵人對象
			{
				bool critical = false;
				uint hurtValue = GFunction.Get_Battle_HurtValue(this, targets[i], EHurtSource.Skill, skill.ID, ref critical);
				
				targets[i].Hurt(this, EHurtSource.Skill, element, hurtValue, skill.HurtEffect, critical);
			}
			
			// 附加狀態
			SKill_AddStatus(skill, targets[i]);
		}
	}
	
	private void Skill_Kind_Restore(TSkillData skill, BattleWarriorController target = null)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Restore.");
		Singleton<AudioMgr>.Inst.PlaySound(28); // 角色施法補達
		
		EElement element = skill.HurtElement;
		
		List<BattleWarriorController> targets = Skill_Get_Target(skill, target, ref element);
		
		if (targets == null || targets.Count == 0)
			return;
		
		for (int i = 0; i < targets.Count; i++)
		{
			// 複數目標只對第一個目標造成傷害
			if (i == 0 || targets[i].Kind == EController.Computer) // 玩家角色必須是敵人對象
			{
				// 傷害型態
				if (skill.HurtElement == EElement.None) // 數值
				{
					// A skill with no element heals HP by the computed cure value; with any
					// element it restores HurtValue FP instead.
					targets[i].Cure(this, EHurtSource.Skill, GFunction.Get_Battle_CureValue(this, targets[i], EHurtSource.Skill, skill.ID), skill.HurtEffect);
				}
				else // 技力
				{
					targets[i].CureFP(skill.HurtValue, 0, skill.HurtEffect);
				}
			}
			
			// 附加狀態
			SKill_AddStatus(skill, targets[i]);
		}
	}
	
	private void Skill_Kind_Cheat(TSkillData skill)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Cheat.");
		Singleton<AudioMgr>.Inst.PlaySound(18); // 角色改造魔法珠
		
		// Changes HurtValue orbs to the career stored in HurtRate.
		Singleton<StageMgr>.Inst.Battle.ChangeAtkButton(skill.HurtValue, (ECareer)skill.HurtRate, true); // 改變珠 指定職業 朝我方攻擊
		
		// 附加狀態
		SKill_AddStatus(skill, this);
	}
	
	private void Skill_Kind_Shuffle(TSkillData skill)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Shuffle.");
		Singleton<AudioMgr>.Inst.PlaySound(18); // 角色改造魔法珠
		
		// 要改造珠 改造全部
		Singleton<StageMgr>.Inst.Battle.ChangeAtkButton(0, ECareer.None, true); // 隨機改變
		
		// 附加狀態
		SKill_AddStatus(skill, this);
	}
	
	private void Skill_Kind_Escape(TSkillData skill)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Escape.");
		// 類型1-逃離戰鬥
		if (UnityEngine.Random.Range(0, 1000) < skill.ActiveRate)
		{
			// ActiveRate is per mille: 400 escapes about 40% of the time; on success the stage's
			// award step runs.
			Singleton<StageMgr>.Inst.GetAward(true);
		}
	}
	
	private void Skill_Kind_InfiniteAttack(TSkillData skill)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Infinite Attack.");
		// Starts the battle's extra-attack run with a count from HurtValue, computed through
		// GFunction.Get_Formula_Value for this warrior.
		CoroutineManager.StartCoroutineEx(Singleton<StageMgr>.Inst.Battle.InfiniteAttackStart(GFunction.Get_Formula_Value(skill.HurtValue, this)));
		
		// 附加狀態
		SKill_AddStatus(skill, this);
	}
	
	private void Skill_Kind_AddStatus(TSkillData skill, BattleWarriorController target = null)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Add Status.");
		switch (skill.SpellMove) // 施法音效
		{
		case 0:
			Singleton<AudioMgr>.Inst.PlaySound(24); // 角色施法魔法球
			break;
		
		case 1:
			Singleton<AudioMgr>.Inst.PlaySound(41); // 角色衝前
			break;
		
		case 2:
			Singleton<AudioMgr>.Inst.PlaySound(43); // 角色跳前
			break;
		}
		
		EElement element = skill.HurtElement;
		
		List<BattleWarriorController> targets = Skill_Get_Target(skill, target, ref element);
		
		if (targets == null || targets.Count == 0)
			return;
		
		// Unlike the Normal kind, statuses go on before the damage, so a debuff can already affect
		// the hit. Damage is dealt only when HurtValue is above 0.
		for (int i = 0; i < targets.Count; i++)
		{
			// 附加狀態
			SKill_AddStatus(skill, targets[i]);
			
			// 造成傷害
			if (skill.HurtValue > 0)
			{
				// 複數隊友或是敵人只對第一個目標造成傷害
				if (i == 0 || targets[i].Kind == EController.Computer) // 玩家角色必須是敵人對象
				{
					bool critical = false;
					uint hurtValue = GFunction.Get_Battle_HurtValue(this, targets[i], EHurtSource.Skill, skill.ID, ref critical);
	
					targets[i].Hurt(this, EHurtSource.Skill, element, hurtValue, skill.HurtEffect, critical);
				}
			}
		}
	}
	
	private void Skill_Kind_ComboAttack(TSkillData skill, BattleWarriorController target = null)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Skill Combo Attack.");
		switch (skill.SpellMove) // 施法音效
		{
		case 0:
			Singleton<AudioMgr>.Inst.PlaySound(24); // 角色施法魔法球
			break;
		
		case 1:
			Singleton<AudioMgr>.Inst.PlaySound(41); // 角色衝前
			break;
		
		case 2:
			Singleton<AudioMgr>.Inst.PlaySound(43); // 角色跳前
			break;
		}
		
		EElement element = skill.HurtElement;
		
		List<BattleWarriorController> targets = Skill_Get_Target(skill, target, ref element);
		
		if (targets == null || targets.Count == 0)
			return;
		
		for (int i = 0; i < targets.Count; i++)
		{
			// 複數隊友或是敵人只對第一個目標造成傷害
			if (i == 0 || targets[i].Kind == EController.Computer) // 玩家角色必須是敵人對象
			{
				bool critical = false;
				// The damage is split across the queued hits (see Skill_Use), and the integer
				// division drops any remainder.
				uint hurtValue = (uint)(GFunction.Get_Battle_HurtValue(this, targets[i], EHurtSource.Skill, skill.ID, ref critical) / Mathf.Max(2, skill.ActiveRate));
	
				targets[i].Hurt(this, EHurtSource.Skill, element, hurtValue, skill.HurtEffect, critical);
			}
			
			// 附加狀態
			SKill_AddStatus(skill, targets[i]);
		}
	}
	
	private void Skill_Kind_ShuffleWeak(TSkillData skill)
	{
		// 全部角色職業加總
		Dictionary<ECareer, double> warriorCombo = new Dictionary<ECareer, double>();
		
		// Four careers are seeded at 0. A seeded career with no warrior keeps 0 and stays in the
		// ranking.
		warriorCombo.Add(ECareer.Fighter, 0);
		warriorCombo.Add(ECareer.Witcher, 0);
		warriorCombo.Add(ECareer.Defender, 0);
		warriorCombo.Add(ECareer.Healer, 0);
		
		// A player scores the enemy team; any other kind scores the friendly team.
		BattleWarriorController[] warriors = (Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.EnemyWarriors :
																		   Singleton<StageMgr>.Inst.Battle.FriendlyWarriors);
		
		for (int i = 0; i < warriors.Length; i++)
		{
			// 無此角色或死亡
			if (warriors[i].Available == false)
				continue;
			
			double powerSum = 0;
			if (warriorCombo.ContainsKey(warriors[i].Career))
			{
				powerSum = warriorCombo[warriors[i].Career];
				warriorCombo.Remove(warriors[i].Career);
			}
			
			powerSum += warriors[i].Power;
			
			if (powerSum == 0) 
				continue;
			
			warriorCombo.Add(warriors[i].Career, powerSum);
		}
		
		if (warriorCombo.Count == 0)
			return;
		
		// 排列總合由小到大
		ECareer[] careerRank = new ECareer[warriorCombo.Count];
		// Same ranking as in AI_Attack_Player: careerRank[0] holds the largest sum, so the last
		// slot holds the smallest.
		foreach (ECareer sourceKey in warriorCombo.Keys)
		{
			int careerCount = 0;
			
		    foreach (ECareer compareKey in warriorCombo.Keys)
		    {
				if (sourceKey == compareKey) continue; // 自己
				
		        if (warriorCombo[sourceKey] < warriorCombo[compareKey])
		        {
		            //已比較的元素總合大時，rank(名次)+=1
		            careerCount += 1;
		        }
		    }

		    while (careerRank[careerCount] != ECareer.None)
		    {
		        //rank已使用，往下一個單位移動
		        careerCount += 1;
		    }

		    //星等排序完成，依照順序填入數值
		    careerRank[careerCount] = sourceKey;
		}
		
		// Changes HurtValue orbs to the career with the smallest power sum on the scored team.
		Singleton<StageMgr>.Inst.Battle.ChangeAtkButton(skill.HurtValue, careerRank[careerRank.Length - 1], true);
	}
	
	private void SKill_Kind_ClearAllStatus(TSkillData skill, BattleWarriorController target = null)
	{
		EElement element = skill.HurtElement;
		
		List<BattleWarriorController> targets = Skill_Get_Target(skill, target, ref element);
		
		if (targets == null || targets.Count == 0)
			return;
		
		for (int i = 0; i < targets.Count; i++)
		{
			// HurtValue 1 removes the statuses whose NoGood is true; any other value removes those
			// whose NoGood is false.
			targets[i].Status_ClearAll(true, skill.HurtValue == 1);
		}
	}
	
	private void Skill_Kind_AddAICastDelay(TSkillData skill, BattleWarriorController target = null)
	{
		EElement element = skill.HurtElement;
		
		List<BattleWarriorController> targets = Skill_Get_Target(skill, target, ref element);
		
		if (targets == null || targets.Count == 0)
			return;
		
		// Targets with the immunity status are skipped entirely. The others have their monster
		// wait set to HurtValue, which replaces the current wait instead of adding to it, and then
		// receive the statuses.
		for (int i = 0; i < targets.Count; i++)
		{
			// 具有AI施放冷卻免疫狀態
			if (targets[i].Status_Have(EStatus.AICastDelayImmune) != null)
				continue;
			
			// 增加施放冷卻時間
			targets[i].UpdateEnemyCD((byte)skill.HurtValue);
			
			// 附加狀態
			SKill_AddStatus(skill, targets[i]);
		}
	}
	
	// === 輔助函式 ===
	// 尋找技能對象
	private List<BattleWarriorController> Skill_Get_Target(TSkillData skill, BattleWarriorController target, ref EElement element)
	{
		// Resolves a skill's targets in priority order: an explicit target, then the targets
		// cached by Move_Start for this skill, then a fresh pick. element is passed by ref so an
		// element change reaches the caller.
		List<BattleWarriorController> targetWarrior = new List<BattleWarriorController>();
		
		// An explicit target skips the element-change status and the cached move targets.
		if (target != null)
		{
			targetWarrior.Add(target);
			return targetWarrior;
		}
		
		// The targets and element already chosen by this skill's move are the ones it hits.
		if (mMoveTargets != null && mMoveSkillID == skill.ID)
		{
			// The cache is used once. On a later hit of the same show it is already empty, so the
			// targets are picked again.
			targetWarrior = mMoveTargets;
			element = mMoveElement;
			mMoveTargets = null;
			return targetWarrior;
		}
		
		// 狀態異常 - 系統化(Event)
		TBattleStatus status = Status_Have(EStatus.ChangeElement);
		// The element-change status is applied and counted down only on a fresh pick.
		if (status != null)
		{
			Status_Kind_ChangeElement(status, EHurtSource.Skill, ref element);
		}
		
		// 對象
		switch (skill.Target)
		{
		case ESkillTarget.Self: // 角色本身
			targetWarrior.Add(this);
			break;
		
		case ESkillTarget.Friendly: // 其他我方隨機目標
			// The second argument selects the side: Friendly variants pass true for non-players,
			// Enemy variants true for the player. The counts ask for 1, 2, 3 or 5 warriors.
			targetWarrior = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind != EController.Player, 1, skill.CareerFilter, skill.ElementFilter);
			break;
		
		case ESkillTarget.AllFriendly: // 所有我方角色
			targetWarrior = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind != EController.Player, 5, skill.CareerFilter, skill.ElementFilter);
			break;
		
		case ESkillTarget.FriendlyRandom2: // 隨機 2 個我方角色
			targetWarrior = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind != EController.Player, 2, skill.CareerFilter, skill.ElementFilter);
			break;
		
		case ESkillTarget.FriendlyRandom3: // 隨機 3 個我方角色
			targetWarrior = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind != EController.Player, 3, skill.CareerFilter, skill.ElementFilter);
			break;
		
		case ESkillTarget.Enemy: // 其他敵方隨機目標
			targetWarrior = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind == EController.Player, 1, skill.CareerFilter, skill.ElementFilter);
			break;
		
		case ESkillTarget.AllEnemy: // 所有敵方角色
			targetWarrior = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind == EController.Player, 5, skill.CareerFilter, skill.ElementFilter);
			break;
		
		case ESkillTarget.EnemyRandom2: // 隨機 2 個敵方角色
			targetWarrior = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind == EController.Player, 2, skill.CareerFilter, skill.ElementFilter);
			break;
		
		case ESkillTarget.EnemyRandom3: // 隨機 3 個敵方角色
			targetWarrior = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind == EController.Player, 3, skill.CareerFilter, skill.ElementFilter);
			break;
		}
		
		return targetWarrior;
	}
	
	// 附加狀態
	private void SKill_AddStatus(TSkillData skill, BattleWarriorController target)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] SKill Add Status.");
		// 附加狀態
		for (int i = 0; i < skill.Statuses.Length; i++)
		{
			// Each status line of the skill is applied by its target kind. Status_Add rolls the
			// hit rate itself, so a line can miss.
			switch (skill.Statuses[i].TargetKind)
			{
			case EStatusTarget.Self: // 自己
				Status_Add(skill.Statuses[i].ID, skill.Statuses[i].Value, skill.Statuses[i].Layer, this);
				break;
			
			case EStatusTarget.ClearSelf: // 清除自己(相關)狀態
				Status_Clear(skill.Statuses[i].ID);
				break;
			
			case EStatusTarget.Target: // 對象
				target.Status_Add(skill.Statuses[i].ID, skill.Statuses[i].Value, skill.Statuses[i].Layer, this);
				break;
			
			case EStatusTarget.ClearTarget: // 清除對象(相關)狀態 
				target.Status_Clear(skill.Statuses[i].ID);
				break;
			
			case EStatusTarget.Team: // 隊友 
			{
				// "Team" means the target's own side, decided by the target's Kind, not the
				// caster's.
				BattleWarriorController[] warriors = target.Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.FriendlyWarriors : 
																						 Singleton<StageMgr>.Inst.Battle.EnemyWarriors;
				
				for (int j = 0; j < warriors.Length; j++)
				{
					if (warriors[j].Available)
						warriors[j].Status_Add(skill.Statuses[i].ID, skill.Statuses[i].Value, skill.Statuses[i].Layer, this);
				}
			}
			break;
			
			case EStatusTarget.Enemy: // 敵人
			{
				// Applies to one opponent chosen by the battle's picker with no element or
				// filters.
				List<BattleWarriorController> enemy = Singleton<StageMgr>.Inst.Battle.Get_Target(EElement.None, Kind == EController.Player, 1, 0, 0);
				if (enemy.Count > 0)
				{
					enemy[0].Status_Add(skill.Statuses[i].ID, skill.Statuses[i].Value, skill.Statuses[i].Layer, this);
				}
			}
			break;
			
			case EStatusTarget.EnemyTeam: // 敵人隊伍 
			{
				BattleWarriorController[] warriors = target.Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.EnemyWarriors : 
																						 Singleton<StageMgr>.Inst.Battle.FriendlyWarriors;
				
				for (int j = 0; j < warriors.Length; j++)
				{
					if (warriors[j].Available)
						warriors[j].Status_Add(skill.Statuses[i].ID, skill.Statuses[i].Value, skill.Statuses[i].Layer, this);
				}
			}
			break;
			
			case EStatusTarget.SelfTeamRandomlyOne: // 執行者隊伍1位隨機角色 
			{
				BattleWarriorController[] warriors = Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.FriendlyWarriors : 
																						 Singleton<StageMgr>.Inst.Battle.EnemyWarriors;

				// 隨機挑選直到找到可用角色
				while (warriors.Length > 0)
				{
					// Draws random slots until it lands on an available warrior of the caster's
					// side.
					int random = UnityEngine.Random.Range(0, warriors.Length);
					// 沒有該角色 or 沒有戰鬥中 or 放棄
					if (warriors[random].Available)
					{
						warriors[random].Status_Add(skill.Statuses[i].ID, skill.Statuses[i].Value, skill.Statuses[i].Layer, this);
						break;
					}
				}
			}
			break;
			}
		}
	}
	
	// === 狀態 === //
	// 角色有此狀態
	public TBattleStatus Status_Have(ushort statusID)
	{
		// Lookup by the exact status ID; Status_Have(EStatus) below searches by kind instead.
		return mStatus.ContainsKey(statusID) ? mStatus[statusID] : null;
	}
	
	public TBattleStatus Status_Have(EStatus kind)
	{	
		// Returns the first status of the given kind in dictionary order, or null. Statuses whose
		// ID is missing from StatusData are skipped.
		foreach (ushort statusID in mStatus.Keys)
		{
			if (GData.StatusData.ContainsKey(mStatus[statusID].StatusID))
			{
				TStatusData statusData = GData.StatusData[mStatus[statusID].StatusID];
				if (statusData.Kind == kind) 
					return mStatus[statusID];
			}
		}
		
		return null;
	}
	
	// 添加角色狀態
	public void Status_Add(ushort statusID, ushort statusValueID, byte layer, BattleWarriorController user)
	{
		// Missing data ends the call silently. The hit roll uses Random.Range(1, 1000), which
		// gives 1 to 999, and the status misses when the roll exceeds HitRate, so HitRate 1000 or
		// more always lands.
		if (!GData.StatusData.ContainsKey(statusID)) return;
		if (!GData.StatusValueData.ContainsKey(statusValueID)) return;

		// 命中率
		if (UnityEngine.Random.Range(1, 1000) > GData.StatusValueData[statusValueID].HitRate)
			return;
		
		// An immunity status blocks new statuses whose NoGood differs from its own and plays the
		// immunity effects instead.
		TBattleStatus status = Status_Have(EStatus.StatusImmune);
		if (status != null && GData.StatusData.ContainsKey(status.StatusID) && 
			GData.StatusData[status.StatusID].NoGood != GData.StatusData[statusID].NoGood)
		{
			Singleton<StageMgr>.Inst.Battle.ShowEffect("Effect_00082", Kind != EController.Player); // 狀態異常免疫
			EffectController.PlayOnce("Effect_00507", 0, transform);
			
			return;
		}
			
		// 狀態異常防止重複發作
		byte preLayer = 0;
		// Reapplying the same ID first removes the old entry. Its layers carry over only for
		// stackable statuses; a non-stackable one restarts from the new layer count.
		if (mStatus.ContainsKey(statusID))
		{
			preLayer = GData.StatusData[statusID].CanStack ? mStatus[statusID].Layer : (byte)0;
			Status_Clear(statusID);
		}
		
		// 狀態異常防止一個角色有複數種類型
		else if (GData.StatusData[statusID].GroupID > 0)
		{
			// A new status with a GroupID above 0 removes the others of the same group, so a
			// warrior holds at most one status per group. The keys are copied because Status_Clear
			// changes the dictionary.
			ushort[] statusIDs = new ushort[mStatus.Count];
			mStatus.Keys.CopyTo(statusIDs, 0);
			
			for (int i = 0; i < statusIDs.Length; i++)
			{
				if (GData.StatusData.ContainsKey(statusIDs[i]) &&
					GData.StatusData[statusIDs[i]].GroupID == GData.StatusData[statusID].GroupID)
				{
					if (mStatus.ContainsKey(statusIDs[i]))
						Status_Clear(statusIDs[i]);
				}
			}
		}
		
		// 取得狀態資料
		TBattleStatus battleStatus = new TBattleStatus();
		
		battleStatus.User = user;
		battleStatus.StatusID = statusID; // 效果編號
		battleStatus.StatusValueID = statusValueID; // 效果數值編號
		// Layers add up and stay within 1 to 255: 2 existing + 1 new gives 3.
		battleStatus.Layer = (byte)Mathf.Clamp(preLayer + layer, 1, 255); // 層數

		battleStatus.ClearTiming = GData.StatusValueData[statusValueID].ClearTiming;
		battleStatus.ClearValue = (ushort)Mathf.Clamp(GData.StatusValueData[statusValueID].ClearValue, 1, 65535); // 持續回合
		
		// A round-based status added while the battle is in its Start state gets one extra round,
		// so it outlasts the countdown in the first OnRoundStart.
		if (Singleton<StageMgr>.Inst.Battle.State == BattleState.Start &&
		    battleStatus.ClearTiming == EStatusClearTiming.AfterRounds)
		{
			battleStatus.ClearValue++;
		}
			
		// 設定沉睡回合數
		if (GData.StatusData[statusID].Kind == EStatus.Seal)
		{
			// For a round-based seal whose HurtKind is not ValueHP, the duration is random: from
			// HurtValue (or 1 when HurtValue is not below ClearValue) up to ClearValue − 1, plus
			// 1. HurtValue 1 with ClearValue 3 gives 2 or 3 rounds. This replaces any extra round
			// added above.
			if (GData.StatusValueData[statusValueID].ClearTiming == EStatusClearTiming.AfterRounds)
			{
				if (GData.StatusValueData[statusValueID].HurtKind != ESkillHurt.ValueHP)
				{
					battleStatus.ClearValue = (ushort)(UnityEngine.Random.Range(GData.StatusValueData[statusValueID].HurtValue < GData.StatusValueData[statusValueID].ClearValue ? 
																			      GData.StatusValueData[statusValueID].HurtValue :
																			      1, GData.StatusValueData[statusValueID].ClearValue) + 1);
				}
			}
		}
		
		// 加入狀態
		mStatus.Add(statusID, battleStatus);
		
		// 重新計算戰鬥屬性
		UpdateFightAttr();
		// Attributes are rebuilt right after the add, and for player sides the battle totals too,
		// because HP, defense and rates depend on them.
		if (Kind != EController.Computer)
			Singleton<StageMgr>.Inst.Battle.UpdateFightAttr(Kind);
		
		// 狀態效果
		if (GData.StatusData[statusID].EffectID != 0)
			EffectController.PlayLoop("Effect_" + GData.StatusData[statusID].EffectID.ToString("00000"), 0, transform);
		
		// 顯示狀態
		Singleton<StageMgr>.Inst.UIBattle.UpdateStatus(Kind != EController.Player, WarriorIndex);
		
		// 技能按鈕
		Singleton<StageMgr>.Inst.UIBattle.UpdateAllowSkill(false);
		
		// 主動技能(可攻)
		Singleton<StageMgr>.Inst.UIBattle.UpdateAllowAttack();
		
		// 狀態生效
		Status_Active(EStatusActiveTiming.OnAdd, statusID);
	}
	
	// 清除狀態
	public void Status_Clear(ushort statusID)
	{
		// Does nothing when the ID is not held. Otherwise it removes the status, rebuilds the
		// attributes, removes the status's effect object by name and refreshes the UI.
		if (GData.StatusData.ContainsKey(statusID) == false)
			return;
		
		if (mStatus.ContainsKey(statusID) == false)
			return;
		
		// 移除狀態
		mStatus.Remove(statusID);
		
		// 重新計算戰鬥屬性
		UpdateFightAttr();
		if (Kind != EController.Computer)
			Singleton<StageMgr>.Inst.Battle.UpdateFightAttr(Kind);
		
		
		// 移除狀態效果
		if (GData.StatusData[statusID].EffectID != 0)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i).name == "Effect_" + GData.StatusData[statusID].EffectID.ToString("00000"))
					Destroy(transform.GetChild(i).gameObject);
			}
		}
		
		// 顯示狀態
		Singleton<StageMgr>.Inst.UIBattle.UpdateStatus(Kind != EController.Player, WarriorIndex);
		
		// 技能按鈕
		Singleton<StageMgr>.Inst.UIBattle.UpdateAllowSkill(false);
		
		// 主動技能(可攻)
		Singleton<StageMgr>.Inst.UIBattle.UpdateAllowAttack();
	}
	
	// 清除指定範圍狀態
	public void Status_ClearAll(bool useFilter = false, bool noGood = false)
	{
		// Without a filter every status is removed. With a filter only those whose NoGood equals
		// noGood are removed, using a copied key array because the dictionary changes in the loop.
		if (mStatus.Count == 0)
			return;
		
		if (useFilter)
		{
		    ushort[] statusIDs = new ushort[mStatus.Count];
		
		    mStatus.Keys.CopyTo(statusIDs, 0);
		    for (int i = 0; i < statusIDs.Length; i++)
		    {
				if (GData.StatusData.ContainsKey(statusIDs[i]) &&
					GData.StatusData[statusIDs[i]].NoGood == noGood)
				{
					mStatus.Remove(statusIDs[i]);
				}
		    }
		}
		else
		{
			mStatus.Clear();
		}
		
		// 重新計算戰鬥屬性
		UpdateFightAttr();
		if (Kind != EController.Computer)
			Singleton<StageMgr>.Inst.Battle.UpdateFightAttr(Kind);
		
		// 移除狀態效果
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).name.Contains("Effect_"))
				Destroy(transform.GetChild(i).gameObject);
		}
		
		// 顯示狀態
		Singleton<StageMgr>.Inst.UIBattle.UpdateStatus(Kind != EController.Player, WarriorIndex);
		
		// 技能按鈕
		Singleton<StageMgr>.Inst.UIBattle.UpdateAllowSkill(false);
		
		// 主動技能(可攻)
		Singleton<StageMgr>.Inst.UIBattle.UpdateAllowAttack();
	}
	
	// 狀態倒數清除
	public void Status_CountDown(EStatusClearTiming timing, ushort statusID = 0)
	{
		// With a held statusID only that status is counted down; otherwise all statuses with the
		// given timing are. Each call takes one off ClearValue and removes the status when it
		// reaches 0: ClearValue 2 survives the first call and goes on the second.
		if (mStatus.ContainsKey(statusID))
		{
			if (mStatus[statusID].ClearTiming != timing)
				return;
			
			GFunction.Dec(ref mStatus[statusID].ClearValue, 1);
			if (mStatus[statusID].ClearValue > 0)
				return;
		
			Status_Clear(statusID);
		}
		else
		{
			if (mStatus.Count <= 0)
				return;
			
			// Keys are copied first, and each key is checked again in the loop, because
			// Status_Clear removes entries while the loop runs.
			ushort[] statusIDs = new ushort[mStatus.Keys.Count];
			mStatus.Keys.CopyTo(statusIDs, 0);
		    for (int i = 0; i < statusIDs.Length; i++)
		    {
				if (mStatus.ContainsKey(statusIDs[i]) == false)
					continue;
				
				if (mStatus[statusIDs[i]].ClearTiming != timing)
					continue;
		
				GFunction.Dec(ref mStatus[statusIDs[i]].ClearValue, 1);
				if (mStatus[statusIDs[i]].ClearValue > 0)
					continue;
				
				Status_Clear(statusIDs[i]);
		    }
		}
	}
	
	// 檢查狀態值
	public void Status_Active(EStatusActiveTiming timing, ushort statusID = 0)
	{
		// Fires the statuses whose active timing matches, or just statusID when it is not 0. Keys
		// are copied because the handlers can add or remove statuses, and a key removed in the
		// meantime is skipped.
		ushort[] statusIDs = new ushort[mStatus.Keys.Count];
		mStatus.Keys.CopyTo(statusIDs, 0);
	    for (int i = 0; i < statusIDs.Length; i++)
	    {
			if (mStatus.ContainsKey(statusIDs[i]) == false)
				continue;
			
			if (statusID != 0 &&
				mStatus[statusIDs[i]].StatusID != statusID)
				continue;
			
			if (GData.StatusData.ContainsKey(mStatus[statusIDs[i]].StatusID) == false)
				continue;
			
			if (GData.StatusValueData.ContainsKey(mStatus[statusIDs[i]].StatusValueID) == false)
				continue;
			
			TStatusValueData statusValue = GData.StatusValueData[mStatus[statusIDs[i]].StatusValueID];
			if (statusValue.ActiveTiming != timing)
				continue;
			
			switch (GData.StatusValueData[mStatus[statusIDs[i]].StatusValueID].ActiveTiming)
			{
			case EStatusActiveTiming.OnAttackCombo:
				// Combo-timed statuses fire only while the round's best combo is below their
				// ActiveValue.
				if (Singleton<StageMgr>.Inst.Battle.RoundMaxComboCareer >= GData.StatusValueData[mStatus[statusIDs[i]].StatusValueID].ActiveValue)
					continue;
				break;
			}
			
			// Only damage-over-time, heal-over-time and add-status kinds act here; other kinds
			// work through UpdateFightAttr or the checks in OnHurt and Hurt.
			switch (GData.StatusData[mStatus[statusIDs[i]].StatusID].Kind)
			{
			case EStatus.HurtHP: // DOT傷害
				Status_Kind_HurtHP(mStatus[statusIDs[i]]);
				break;
			
			case EStatus.CureHP: // HOT回復
				Status_Kind_CureHP(mStatus[statusIDs[i]]);
				break;
			
			case EStatus.AddStatus: // 附加狀態
				Status_Kind_AddStatus(mStatus[statusIDs[i]]);
				break;
			}
		}
	}
	
	// 改變攻擊屬性(普通、技能)
	private void Status_Kind_ChangeElement(TBattleStatus status, EHurtSource kind, ref EElement element)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Status Change Element.");
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;
		
		// HurtKind serves as a switch: skills change element under CurrentHP or MaxHP, normal
		// attacks under ValueHP or MaxHP. The status is counted down whether or not the element
		// changed.
		switch (kind)
		{
		case EHurtSource.Skill:
			// 技能傷害屬性為主角自有屬性 -> 屬性無法被變更
			if (GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.CurrentHP ||
				GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.MaxHP)
				element = GData.StatusValueData[status.StatusValueID].HurtElement;
			
			break;
		
		case EHurtSource.Attack:
			// 一般攻擊
			if (GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.ValueHP ||
				GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.MaxHP)
				element = GData.StatusValueData[status.StatusValueID].HurtElement;
			
			break;
		}
		
		Status_CountDown(EStatusClearTiming.AfterTrigTimes, status.StatusID);
	}
	
	// DOT傷害
	private void Status_Kind_HurtHP(TBattleStatus status)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Status DOT.");
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;
		
		bool critical = false;
		
		// The damage comes from GFunction.Get_Battle_HurtValue with the status's applier as
		// attacker and this warrior as target.
		uint value = GFunction.Get_Battle_HurtValue(status.User, this, EHurtSource.Status, status.StatusValueID, ref critical);
		
		// A ValueFP status drains FP instead of HP. HP damage goes through Hurt with the Status
		// source, so shields apply but rebound and the transform shield do not.
		if (GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.ValueFP)
			HurtFP((int)value);
		else
			Hurt(status.User, EHurtSource.Status, GData.StatusValueData[status.StatusValueID].HurtElement, value, 205, false);
		
		Status_CountDown(EStatusClearTiming.AfterTrigTimes, status.StatusID);
	}
	
	// HOT回復
	private void Status_Kind_CureHP(TBattleStatus status)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Status HOT.");
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;

		// A status with no element heals HP. Any element restores HurtValue FP, with its number
		// shown after 0.3 s during round-start states.
		if (GData.StatusValueData[status.StatusValueID].HurtElement == EElement.None) // 生命恢復
		{
			Cure(status.User, EHurtSource.Status, GFunction.Get_Battle_CureValue(status.User, this, EHurtSource.Status, status.StatusValueID), (ushort)139);
		}
		else // 技力恢復
		{
			CureFP(GData.StatusValueData[status.StatusValueID].HurtValue, (Singleton<StageMgr>.Inst.Battle.State == BattleState.PlayerRoundStart ||
																		   Singleton<StageMgr>.Inst.Battle.State == BattleState.EnemyRoundStart) ? 0.3f : 0, (ushort)138);
		}
		
		Status_CountDown(EStatusClearTiming.AfterTrigTimes, status.StatusID);
	}
	
	// 反擊
	private void Status_Kind_CounterAttack(TBattleStatus status, BattleWarriorController target)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Status Counter Attack.");
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;

		// A Metal counter casts the skill whose ID is in HurtValue at the attacker; any other
		// element queues one normal attack at the attacker.
		if (GData.StatusValueData[status.StatusValueID].HurtElement == EElement.Metal) // 金反擊
		{
			if (GData.SkillData.ContainsKey(GData.StatusValueData[status.StatusValueID].HurtValue))
			{
				Skill_Active(GData.SkillData[GData.StatusValueData[status.StatusValueID].HurtValue], target); // 指定編號技能
			}
		}
		else
		{
			Attack(target); // 單次普通攻擊
		}
		
		// 反擊狀態
		if (GData.StatusData.ContainsKey(status.StatusID))
		{
			// The banner depends on whether this is a counter-attack status or the retaliation
			// status that Hurt also sends here.
			Singleton<StageMgr>.Inst.Battle.ShowEffect(GData.StatusData[status.StatusID].Kind == EStatus.CounterAttack ? "Effect_00078" : "Effect_00077", Kind != EController.Player);
		}

		Status_CountDown(EStatusClearTiming.AfterTrigTimes, status.StatusID);
	}

	// 吸取對手生命
	private void Status_Kind_StealHP(TBattleStatus status, uint value)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Status Steal HP.");
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;
		
		// CurrentHP mode heals a per-mille share of the damage dealt: 2000 damage at 100 heals
		// 200. Other modes heal the formula value. The heal goes to this warrior.
		uint cureValue = GFunction.Get_Formula_Value(GData.StatusValueData[status.StatusValueID].HurtValue, status.User);
		
		if (GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.CurrentHP)
			Cure(status.User, EHurtSource.Status, GFunction.RoundToUInt(value * cureValue * 0.001f, 0, uint.MaxValue), (ushort)140);
		else
			Cure(status.User, EHurtSource.Status, cureValue, (ushort)140);

		Status_CountDown(EStatusClearTiming.AfterTrigTimes, status.StatusID);
	}

	// 吸取對手技力
	private void Status_Kind_StealFP(TBattleStatus status)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Status Steal FP.");
		// Restores the formula value as FP to this warrior; it has no effect on a Computer, since
		// CureFP changes FP only for player sides.
		CureFP((int)GFunction.Get_Formula_Value(GData.StatusValueData[status.StatusValueID].HurtValue, status.User), 0, (ushort)138);

		Status_CountDown(EStatusClearTiming.AfterTrigTimes, status.StatusID);
	}

	// 減少傷害
	private void Status_Kind_Shield(TBattleStatus status, EElement element, ref uint value)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Status Shield.");
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;
		
		// The shield acts when its ElementFilter is 0 or includes the hit's element; the effect
		// plays and the trigger count goes down even when the filter blocks it.
		uint shieldValue = GFunction.Get_Formula_Value(GData.StatusValueData[status.StatusValueID].HurtValue, status.User);
		
		if (GData.StatusValueData[status.StatusValueID].ElementFilter == 0 || // 無條件
			GFunction.Check_ByteFlag(GData.StatusValueData[status.StatusValueID].ElementFilter, (int)element)) // 屬性條件
		{
			// 減少百分比
			if (GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.CurrentHP)
			{
				// CurrentHP mode removes a per-mille share: 1000 damage at 300 becomes 700. Other
				// modes subtract a flat amount.
				GFunction.Dec(ref value, GFunction.RoundToUInt(value * shieldValue * 0.001f, 0, uint.MaxValue));
			}
			// 減少數值
			else
			{
				GFunction.Dec(ref value, shieldValue); 
			}
		}
		
		EffectController.PlayOnce("Effect_00508", 0, transform);
		Status_CountDown(EStatusClearTiming.AfterTrigTimes, status.StatusID);
	}
	
	// 不屈
	private void Status_Kind_Radicular(TBattleStatus status, ref uint value)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Status Radicular.");
		// Acts only on a hit of at least the current HP, and only while HP is above a floor: a
		// per-mille share of MaxHP in CurrentHP mode, a flat value otherwise.
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;
		
		// 致死傷害
		if (value < HP)
			return;
		
		// 生命值檢查
		uint shieldValue = GFunction.Get_Formula_Value(GData.StatusValueData[status.StatusValueID].HurtValue, status.User);
		// With MaxHP 1000 and a value of 300, HP must be at least 300. At HP 500 a 900-damage hit
		// becomes 499, leaving 1 HP.
		bool check = false;
		if (GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.CurrentHP)
		{
			// HP比例
			if (HP >= (MaxHP * shieldValue) * 0.001f)
				check = true;
		}
		else
		{
			// 數值
			if (HP >= shieldValue)
				check = true;
		}
		
		// When the floor is not met the hit passes unchanged and the status is not counted down.
		if (check == false)
			return;
		
		// 致命傷害肉身甩
		value = HP - 1; 
		
		// 不屈狀態
		Singleton<StageMgr>.Inst.Battle.ShowEffect("Effect_00080", Kind != EController.Player);
		EffectController.PlayOnce("Effect_00506", 0, transform);

		Status_CountDown(EStatusClearTiming.AfterTrigTimes, status.StatusID);
	}
	
	// 附加狀態-target=自己
	private void Status_Kind_AddStatus(TBattleStatus status)
	{
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;
		
		// HurtValue names a skill whose status lines are applied with this warrior as the target.
		if (GData.SkillData.ContainsKey(GData.StatusValueData[status.StatusValueID].HurtValue) == false)
			return;
		
		// 附加狀態
		SKill_AddStatus(GData.SkillData[GData.StatusValueData[status.StatusValueID].HurtValue], this);
	}
	
	// 反彈傷害
	private void Status_Kind_Rebound(TBattleStatus status, BattleWarriorController target, EElement element, ref uint value, ushort effectID)
	{
		// Reflects damage to the source when the ElementFilter is 0 or includes the hit's element.
		// ValueHP mode reflects a formula amount; other modes reflect a per-mille share of the
		// incoming damage, so 1000 at 300 reflects 300.
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;
		
		// 條件
		if (GData.StatusValueData[status.StatusValueID].ElementFilter != 0 && // 無條件
			GFunction.Check_ByteFlag(GData.StatusValueData[status.StatusValueID].ElementFilter, (int)element) == false) // 屬性條件
			return;
		
		// 反彈傷害計算類型
		if (GData.StatusValueData[status.StatusValueID].HurtKind == ESkillHurt.ValueHP) // 數值
		{
			target.Hurt(this, EHurtSource.Status, element, GFunction.Get_Formula_Value(GData.StatusValueData[status.StatusValueID].HurtValue, this), 190, false);
		}
		else // 當前HP避
		{
			target.Hurt(this, EHurtSource.Status, element, GFunction.RoundToUInt(value * GFunction.Get_Formula_Value(GData.StatusValueData[status.StatusValueID].HurtValue, this) * 0.001f, 0, uint.MaxValue), 190, false);
		}
		
		// A rebound with any element also cancels the incoming damage; one with no element
		// reflects while this warrior still takes the full hit.
		if (GData.StatusValueData[status.StatusValueID].HurtElement != 0) // 反彈傷害非無實體 //致死傷害肉身擋
			value = 0;
		
		EffectController.PlayOnce("Effect_" + effectID.ToString("00000"), 0, transform);
	}
	
	// 屬性護盾
	private void Status_Kind_TransformShield(TBattleStatus status, bool isHurt, EElement element, ref uint value, ushort effectID)
	{
		// HurtValue picks the mode: 1 turns a heal into damage, 2 turns damage into a heal, and 3
		// does both. On a hurt the ElementFilter limits it as for the shield.
		if (GData.StatusValueData.ContainsKey(status.StatusValueID) == false)
			return;
		
		// 條件
		if (isHurt)
		{
			if (GData.StatusValueData[status.StatusValueID].ElementFilter != 0 && // 無條件
				GFunction.Check_ByteFlag(GData.StatusValueData[status.StatusValueID].ElementFilter, (int)element) == false) // 屬性條件
			return;
		}
		
		switch (GData.StatusValueData[status.StatusValueID].HurtValue)
		{
		case 1:	// 吸收傷害
			if (isHurt) // 回復的時候有效
				return;
			
			Hurt(this, EHurtSource.Status, element, value, 0, false);
			break;
		
		case 2: // 吸收回復
			if (isHurt == false) // 不回復的時候有效
				return;
			
			Cure(this, EHurtSource.Status, value);
			break;
		
		case 3: // 反相
			if (isHurt)
				Cure(this, EHurtSource.Status, value);
			else
				Hurt(this, EHurtSource.Status, element, value, 0, false);
			break;
		}
		
		// Whatever the mode, the original value is cancelled; the converted amount was already
		// applied with the Status source, which keeps it from passing through this shield again.
		value = 0;
		
		EffectController.PlayOnce("Effect_" + effectID.ToString("00000"), 0, transform);
	}
	
	// === 普通攻擊 ===
	// 角色攻擊(普通)
	// combo = 連擊數
	public bool Attack(BattleWarriorController target = null, byte combo = 1, bool bonus = false)
	{
// Queues one normal attack against a given target or the picked one and returns true. A Seal
// status ends the action at once with StateComplete set and no show queued.
Debug.Log(Kind + "[" + WarriorIndex + "] Attack.");
		EElement element = Element;
		
		// 狀態异常 - 封印
		TBattleStatus status = Status_Have(EStatus.Seal);
		if (status != null)
		{
			mStateComplete = true;
			return false;
		}
		
		List<BattleWarriorController> targets = null;
		
		// A given target keeps the warrior's own element; with no target the element-change status
		// may alter the element before the pick.
		if (target != null)
		{
			targets = new List<BattleWarriorController>();
			targets.Add(target);
		}
		else
		{
			// 狀態异常 - 系統化(Event)
			status = Status_Have(EStatus.ChangeElement);
			if (status != null)
			{
				Status_Kind_ChangeElement(status, EHurtSource.Attack, ref element);
			}

			targets = Singleton<StageMgr>.Inst.Battle.Get_Target(element, Kind == EController.Player, 1, 0, 0);
		}
		
		if (targets == null || targets.Count == 0)
			return false;
		
		// 雙重攻擊計算
		int doubleAttack = 1;
		
		// Per-mille double attack: the entry then carries two hits, each computed with the same
		// combo.
		if (UnityEngine.Random.Range(0, 1000) < DoubleAttackRateAdd)
		{
			doubleAttack = 2;
			Singleton<StageMgr>.Inst.Battle.ShowEffect("Effect_00076", Kind != EController.Player);
		}
		
		mShowQueue.Enqueue(new ShowData(EHurtSource.Attack, targets[0], element, doubleAttack, combo));
		return true;
	}
	
	// 開始攻擊
	private void AttackShow_Start(ShowData data)
	{
// Plays the attack effect for this career and skill, then starts the attack animation. The
// controller's OnAttackHit and OnAttackEnd callbacks continue the sequence.
Debug.Log(Kind + "[" + WarriorIndex + "] Attack Start.");
		// 豎琴攻擊音效
		ushort effectID = GFunction.Get_Attack_EffectID(Career, data.SkillID);
		if (effectID > 0)
			EffectController.PlayOnce("Effect_" + effectID.ToString("00000"), 0, transform);
		
		// 攻擊動畫
		mController.Attack();
	}
	
	// 攻擊命中
	private void AttackShow_Hit()
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Attack Hit.");
		// Called by the animation at the moment of impact; it takes one hit off the head entry and
		// applies it.
		if (mShowQueue.Count <= 0)
			return;
		
		ShowData data = mShowQueue.Peek();
		data.AttackTimes--;
		
		switch (data.HurtKind)
		{
		case EHurtSource.Skill:
			// A missing skill or target drops the entry at once. No move back runs for it, so its
			// completion flags are not set from here.
			if (GData.SkillData.ContainsKey(data.SkillID) == false)
			{
				mShowQueue.Dequeue();
				return;
			}
			
			Skill_Active(GData.SkillData[data.SkillID], data.Target);
			break;
		
		case EHurtSource.Attack:
			if (data.Target == null)
			{
				mShowQueue.Dequeue();
				return;
			}

			// 連擊開始顯示
			if (Kind == EController.Player)
			{
				Singleton<StageMgr>.Inst.UIBattle.ComboShow_Start(data.Combo);
			}
			
			// 造成傷害
			bool critical = false;
			// Normal attack damage uses the combo count, then fires this warrior's on-attack
			// statuses.
			uint hurtValue = GFunction.Get_Battle_HurtValue(this, data.Target, EHurtSource.Attack, data.Combo, ref critical);
	
			data.Target.Hurt(this, EHurtSource.Attack, data.HurtElement, hurtValue, GFunction.Get_Hurt_EffectID(Career, 0), critical);
			
			// 攻擊音效
			Singleton<AudioMgr>.Inst.PlaySound(GFunction.Get_Attack_AudioID(Career, 0));
			
			// 主動技能(攻擊、攻擊)
			OnAttack();
			break;
		}
	}
	
	// 攻擊結束
	private void AttackShow_End()
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Attack End.");
		// After the animation ends it plays another hit while hits remain, otherwise starts the
		// move back.
		if (mShowQueue.Count <= 0)
			return;
		
		if (mShowQueue.Peek().AttackTimes > 0)
		{
			AttackShow_Start(mShowQueue.Peek());
		}
		else
		{
			Move_Start(mShowQueue.Peek(), true);
		}
	}
	
	// 角色收到傷害
	public void Hurt(BattleWarriorController source, EHurtSource kind, EElement element, uint value, ushort hurtEffect, bool critical = false)
	{
// Applies a hit: defensive statuses first, then the number, the HP loss, the visual, and death or
// retaliation.
Debug.Log(Kind + "[" + WarriorIndex + "] Hurt : " + value);
		// 承受傷害檢查
		value = OnHurt(source, kind, element, value);
		
		// A hit fully absorbed by statuses shows nothing further.
		if (value == 0)
			return;

		// 暴擊
		if (critical)
			Singleton<StageMgr>.Inst.Battle.ShowEffect("Effect_00075", source.Kind != EController.Player);
		
		// 傷害數字
		Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.Hurt, value, transform.position / 0.1953125f / 0.01f, 0, true, (critical ? 1.5f : 1) * GFunction.Get_Battle_ElementAdd(element, Element, true), element);
		
		// 減少生命
		value = value > HP ? HP : value;
		// The loss is clamped to the HP left, so a 900 hit on 300 HP removes 300, and the shown
		// number, the attacker's drain and the verification totals then use 300. On a dead warrior
		// the clamp gives 0, and the method returns after the visual.
		HP -= value;
		
		// 受傷害效果
		HurtShow_Start(hurtEffect, value == 0);
		
		// 死亡檢查 ->  死亡/沒死
		if (value == 0)
			return;
		
		// Retaliation and on-hurt statuses run only when the warrior survives; on-hurt needs an
		// Attack or Skill source, so status damage does not fire them.
		if (HP == 0) // 死亡
		{
			OnDead();
		}
		else // 沒死亡 -> 無視傷害和效果的被動
		{
			// 反傷(被攻擊時)
			TBattleStatus status = Status_Have(EStatus.HurtAttack);
			if (status != null)
			{
				Status_Kind_CounterAttack(status, source);
			}
			
			// 受到傷害被動
			if (kind == EHurtSource.Attack ||
				kind == EHurtSource.Skill)
				Status_Active(EStatusActiveTiming.OnHurt);
		}
		
		// 角色造成傷害檢查
		if (value > 0 && source != null)
			source.OnDamage(value);
		
		// 驗算版傷害
		if (Kind == EController.OtherPlayer) // 敵方玩家造成自己傷害
		{
			// Adds the HP actually lost to the verification totals of the player sides.
			Singleton<StageMgr>.Inst.Battle.mVerificationHurtOtherPlayerHP = Singleton<StageMgr>.Inst.Battle.mVerificationHurtOtherPlayerHP + value; 
		}
		else
		if (Kind == EController.Player) // 玩家對自己造成傷害
		{
			Singleton<StageMgr>.Inst.Battle.mVerificationHurtPlayerHP = Singleton<StageMgr>.Inst.Battle.mVerificationHurtPlayerHP + value; 
		}
	}
	
	// 角色受傷害：開始
	private void HurtShow_Start(ushort effectID, bool dontCallback)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Hurt Start.");
		// A tremble is added only when no move tween is running. HurtShow_End runs when the hit
		// effect finishes, or at once when there is no effect; no end callback is made for a hit
		// that removed nothing.
		if (mTweener == null || mTweener.isComplete)
		{
			TrembleEffect trembleEffect = this.gameObject.AddComponent<TrembleEffect>();
			trembleEffect.TrembleXValue = 0.1f; 
			trembleEffect.TrembleYValue = 0.01f; 
			trembleEffect.TrembleTime = 0.3f; 
		}
		
		// 受傷害音效
		if (effectID > 0)
		{
			Singleton<AudioMgr>.Inst.PlaySound(GFunction.Get_Hurt_AudioID(Career));
			if (dontCallback)
				EffectController.PlayOnce("Effect_" + effectID.ToString("00000"), 0, transform, Vector3.zero, 1, null);
			else
				EffectController.PlayOnce("Effect_" + effectID.ToString("00000"), 0, transform, Vector3.zero, 1, HurtShow_End);
		}
		else if (dontCallback == false)
		{
			HurtShow_End();
		}
	}
	
	// 角色受傷害：結束
	private void HurtShow_End()
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Hurt End.");
		// After a dying hit the battle-end check runs for monsters, and in PvP for either side.
		if (Dead)
		{
			if (Kind == EController.Computer ||
			    Singleton<StageMgr>.Inst.Battle.EnemyKind == EController.OtherPlayer)
				Singleton<StageMgr>.Inst.Battle.CheckBattleEnd(Kind);
		}
	}
	
	// 恢復我方生命值
	public uint Cure(BattleWarriorController source, EHurtSource kind, uint value, ushort effectID = 0)
	{
		// Heals and returns the HP actually restored. A dead warrior is not healed. Non-status
		// heals pass through the transform shield first, which can turn them into damage and
		// return 0.
		if (Dead)
			return 0;
		
Debug.Log(Kind + "[" + WarriorIndex + "] Cure : " + value);
		// 恢復收到傷害檢查
		if (value > 0 && kind != EHurtSource.Status)
		{
			// 屬性護盾
			TBattleStatus status = Status_Have(EStatus.TransformShield);
			if (status != null)
			{
				Status_Kind_TransformShield(status, false, EElement.None, ref value, (ushort)185);
			}	
		}
		
		if (value == 0)
			return 0;
		
		// 恢復數字
		Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.Cure, value, transform.position / 0.1953125f / 0.01f);
		// 恢復特效
		if (effectID != 0)
			EffectController.PlayOnce("Effect_" + effectID.ToString("00000"), 0, transform);
		
		// 恢復角色生命顯示
		if (Kind == EController.Player || 
			Kind == EController.OtherPlayer)
		{
			Singleton<StageMgr>.Inst.UIBattle.ShowCure(Kind);
		}

		// 恢復音效
		Singleton<AudioMgr>.Inst.PlaySound(16);

		// 增加生命
		value = HP + value > MaxHP ? MaxHP - HP : value;
		// The heal is capped at the missing HP: 300 on 900 of 1000 restores 100, and that 100 is
		// what gets returned and recorded.
		HP += value;
		
		// 驗算版傷害
		if (Kind == EController.OtherPlayer) // 敵方玩家造成自己傷害
		{
			Singleton<StageMgr>.Inst.Battle.mVerificationOtherPlayerCureHP = Singleton<StageMgr>.Inst.Battle.mVerificationOtherPlayerCureHP + value; 
		}
		else
		if (Kind == EController.Player) // 玩家對自己造成傷害
		{
			Singleton<StageMgr>.Inst.Battle.mVerificationPlayerCureHP = Singleton<StageMgr>.Inst.Battle.mVerificationPlayerCureHP + value;
		}
		
		return value;
	}
	
	// 敵人和對手解技力(ServerStartRound)
	public void HurtFP(int value)
	{
		// OnDecFP statuses fire for any positive amount. Only player sides lose FP, clamped to
		// 0–65535; for a Computer nothing else happens.
		if (value > 0)
			Status_Active(EStatusActiveTiming.OnDecFP);
		
		switch (Kind)
		{
		case EController.Player:
			// 技力數字
			Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.HurtFP, value, Singleton<StageMgr>.Inst.UIBattle.Label_FightPoint.transform.localPosition + new Vector3(30.0f, 15.0f, 0.0f));
			
			// 減少技力
			Singleton<StageMgr>.Inst.SetFP(Mathf.Clamp(Singleton<StageMgr>.Inst.FP - value, 0, 65535));
			break;
		
		case EController.OtherPlayer:
			// 技力數字
			Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.HurtFP, value, Singleton<StageMgr>.Inst.UIBattle.Label_FightPoint_PvP.transform.localPosition + new Vector3(30.0f, 15.0f, 0.0f));
			
			// 減少技力
			Singleton<StageMgr>.Inst.SetOtherPlayerFP(Mathf.Clamp(Singleton<StageMgr>.Inst.OtherPlayerFP - value, 0, 65535));
			break;
		}
	}
	
	// 敵人增加技力(ServerStartRound)
	public void CureFP(int value, float delayTime = 0, ushort effectID = 0)
	{
		// OnAddFP statuses fire for any positive amount; player-side FP is raised and clamped to
		// 0–65535, with the number shown after delayTime.
		if (value > 0)
			Status_Active(EStatusActiveTiming.OnAddFP);
		
		switch (Kind)
		{
		case EController.Player:
			// 技力數字
			Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.CureFP, value, Singleton<StageMgr>.Inst.UIBattle.Label_FightPoint.transform.localPosition + new Vector3(30.0f, -15.0f, 0.0f), delayTime);
			
			if (effectID != 0)
				EffectController.PlayOnce("Effect_" + effectID.ToString("00000"), 0, transform);
			
			// 增加技力
			Singleton<StageMgr>.Inst.SetFP(Mathf.Clamp(Singleton<StageMgr>.Inst.FP + value, 0, 65535));
			break;
		
		case EController.OtherPlayer:
			// 技力數字
			Singleton<StageMgr>.Inst.UIBattle.NumberShow(EBattleNumber.CureFP, value, Singleton<StageMgr>.Inst.UIBattle.Label_FightPoint_PvP.transform.localPosition + new Vector3(30.0f, -15.0f, 0.0f), delayTime);
			
			if (effectID != 0)
				EffectController.PlayOnce("Effect_" + effectID.ToString("00000"), 0, transform);
			
			// 增加技力
			Singleton<StageMgr>.Inst.SetOtherPlayerFP(Mathf.Clamp(Singleton<StageMgr>.Inst.OtherPlayerFP + value, 0, 65535));
			break;
		}
	}
	
	// 角色迴避
	public void Dodge()
	{	
		// Plays the dodge banner and a 0.2 s curved hop of 0.6 units away from the opponents and
		// back. The tween is kept in mTweener, so a hurt shake waits for it to finish.
		Singleton<StageMgr>.Inst.Battle.ShowEffect("Effect_00079", Kind != EController.Player);
	
		Vector3[] paths = {transform.localPosition, 
						   transform.localPosition + Vector3.right * (Kind == EController.Player ? -0.6f : 0.6f), 
						   transform.localPosition};

		mTweener = HOTween.To(transform, 0.2f, new TweenParms().Prop("localPosition", new PlugVector3Path(paths, PathType.Curved)).Ease(EaseType.Linear));
	}
	
	// 更新戰鬥屬性
	public void UpdateFightAttr()
	{	
		// Rebuilds every bonus from zero, so removed statuses stop counting. The sources are the
		// passive skill, Attribute statuses and the PvP nation bonus.
		mAttributeAdd = new ushort[70];
		
		// ---- 計算各種狀態中的角色屬性增減 ---- //
		
		// 主動與被動技能
		ushort skillID = PassiveSkillID;
		// The passive skill counts only while Skill_CheckCanUse passes, so a passive with an
		// HP-ratio condition turns off when the condition stops holding. Its status lines add
		// their Value at the index equal to the status ID.
		if (GData.SkillData.ContainsKey(skillID) && Skill_CheckCanUse(GData.SkillData[skillID]))
		{
			for (int i = 0; i < GData.SkillData[skillID].Statuses.Length; i++)
			{
				if (GData.SkillData[skillID].Statuses[i].Value > 0)
				{
					if (GData.SkillData[skillID].Statuses[i].ID < mAttributeAdd.Length)
						GFunction.Inc(ref mAttributeAdd[GData.SkillData[skillID].Statuses[i].ID], GData.SkillData[skillID].Statuses[i].Value);
				}
			}
		}
		
		// 正在身上的狀態(ex:被攻擊造成屬性減)
		foreach (ushort statusID in mStatus.Keys)
		{
			// Each Attribute status adds its formula value times its layers: a value of 20 with 3
			// layers adds 60.
			if (GData.StatusData.ContainsKey(mStatus[statusID].StatusID))
			{
				if (GData.StatusData[mStatus[statusID].StatusID].Kind == EStatus.Attribute &&
					GData.StatusValueData.ContainsKey(mStatus[statusID].StatusValueID))
				{
					for (int j = 0; j < GData.StatusValueData[mStatus[statusID].StatusValueID].Attributes.Length; j++)
					{
						if (GData.StatusValueData[mStatus[statusID].StatusValueID].Attributes[j].Value > 0)
						{
							if ((int)GData.StatusValueData[mStatus[statusID].StatusValueID].Attributes[j].Kind < mAttributeAdd.Length)
								GFunction.Inc(ref mAttributeAdd[(int)GData.StatusValueData[mStatus[statusID].StatusValueID].Attributes[j].Kind], 
											  (ushort)(GFunction.Get_Formula_Value(GData.StatusValueData[mStatus[statusID].StatusValueID].Attributes[j].Value, this) * mStatus[statusID].Layer));
						}
					}
				}
			}
		}
		
		// PvP增強提示 Client 不另外取得NationLv
		if (Singleton<StageMgr>.Inst.Battle.IsPvP)
		{
			// In PvP the side's nation level adds one attribute bonus. The nation index is the
			// stored nation minus 1, and it is checked before use.
			int nationIndex = Kind == EController.Player ? (int)Singleton<GRole>.Inst.RoleData.PvP_Nation - 1 : (int)Singleton<GRole>.Inst.PvP_EnemyInfo.Nation - 1;
			if (GFunction.Check_NationIndex(nationIndex))
			{
				byte nationLv = GFunction.Get_PvP_NationLv(Singleton<GRole>.Inst.PvP_NationExp[nationIndex]);
				if (GData.PvPNationGrowData.ContainsKey(nationLv) && nationIndex >= 0)
				{
				    if (nationIndex < GData.PvPNationGrowData[nationLv].NationGrow.Length)
				    {
				        if ((int)GData.PvPNationGrowData[nationLv].NationGrow[nationIndex].Kind < mAttributeAdd.Length)
				        	GFunction.Inc(ref mAttributeAdd[(int)GData.PvPNationGrowData[nationLv].NationGrow[nationIndex].Kind], GData.PvPNationGrowData[nationLv].NationGrow[nationIndex].Value);
				    }
				}
			}
		}
		
		// The final attributes replace the old object, so references taken earlier from
		// FightAttribute keep the old values.
		mFightAttribute = GFunction.Get_Warrior_FightAttr(mFightData, mAttributeAdd);
	}
	
	// 初始角色動畫
	public void Initialization(int warriorIndex, EController kind, TWarriorFightData fightData, bool getAttribute = false)
	{
		// Resets per-battle display state and rebinds the warrior to a slot. It returns early with
		// Available false when the warrior data or its look resource is missing.
		mShowDead = false;
		mAvailable = false;
		mShowQueue.Clear();
		
		mWarriorIndex = warriorIndex;
		Kind = kind;
		mFightData = fightData;
		
		// 清除舊動畫
		for (int i = 0; i < transform.childCount; i++)
		{
			// Old models and effect objects from a previous battle are destroyed here.
			Destroy(transform.GetChild(i).gameObject);
		}
		
		// 角色可點擊(敵人角色)
		if (collider != null)
			collider.enabled = false;
		
		// 取得角色顯示頂部UI
		Widget = (Kind == EController.Player ? Singleton<StageMgr>.Inst.UIBattle.Friendlys[mWarriorIndex] : Singleton<StageMgr>.Inst.UIBattle.Enemys[mWarriorIndex]);
		
		// 用於敵方角色顯示面板
		Sprite_OneShot = (Kind == EController.Player ? null : Singleton<StageMgr>.Inst.UIBattle.Sprite_Enemy_OneShot[mWarriorIndex]);
		Sprite_Element = (Kind == EController.Player ? null : Singleton<StageMgr>.Inst.UIBattle.Sprite_Enemy_Element[mWarriorIndex]);
		Label_Round = (Kind == EController.Player ? null : Singleton<StageMgr>.Inst.UIBattle.Label_Enemy_Round[mWarriorIndex]);
		ProgressBar_HP = (Kind == EController.Player ? null : Singleton<StageMgr>.Inst.UIBattle.ProgressBar_Enemy_HP[mWarriorIndex]);

		if (Widget != null) 
			Widget.SetActive(false);
		
		if (GData.WarriorData.ContainsKey(mFightData.ID) == false)
			return;
		
		// 檢查有無指定角色動畫
		if (Singleton<StageMgr>.Inst.RMS_Warriors_Table.Contains(GData.WarriorData[mFightData.ID].LookID) == false)
			return;
		
		int warriorIndexx = Singleton<StageMgr>.Inst.RMS_Warriors_Table.IndexOf(GData.WarriorData[mFightData.ID].LookID);
		if (warriorIndexx < 0 || warriorIndexx >= Singleton<StageMgr>.Inst.RMS_Warriors.Count)
			return;
		
		// From here the warrior counts as available. With getAttribute the method stops after the
		// attributes are computed, so no model or controller is created.
		mAvailable = true;
		
		// 取得角色顯示頂部UI
		if (Widget != null)
		{
			Widget.SetActive(true);
			
			if (Sprite_OneShot != null) Sprite_OneShot.gameObject.SetActive(false);
			if (Sprite_Element != null) Sprite_Element.gameObject.SetActive(Kind == EController.Computer);
			if (Label_Round != null) Label_Round.gameObject.SetActive(Kind == EController.Computer);
			if (ProgressBar_HP != null) ProgressBar_HP.gameObject.SetActive(Kind == EController.Computer);
		}
		
		// 初始化角色屬性
		mFightAttribute = GFunction.Get_Warrior_FightAttr(mFightData, null);
		
		// 初始化狀態
		Status_ClearAll(false, false);
		
		// 重新計算角色屬性
		UpdateFightAttr();
		
		// 只需角色屬性不用初始化角色動畫
		if (getAttribute)
			return;
		
		// 拷貝角色動畫
	    Transform warrior = ((GameObject)Instantiate(Singleton<StageMgr>.Inst.RMS_Warriors[warriorIndexx])).transform;
		warrior.parent = transform;
		warrior.localPosition = Vector3.zero;
		warrior.localRotation = new Quaternion();
		warrior.localScale = Vector3.one;
		
		// 取得碰撞區
		if (Kind != EController.Player)
		{
			// Non-player warriors get a click box scaled from the data's Scale: 70% as wide as
			// tall, and 2 units deep.
			BoxCollider boxCollider = NGUITools.AddMissingComponent<BoxCollider>(gameObject);
			boxCollider.size = new Vector3(GData.WarriorData[mFightData.ID].Scale * 0.01f * 0.7f,
											GData.WarriorData[mFightData.ID].Scale * 0.01f,
											2);
			boxCollider.enabled = true;
		}
		
		// 取得動畫控制器
		mController = NGUITools.AddMissingComponent<RoleController>(warrior.gameObject);
		mController.SortingLayerID = 8;
		mController.StageWalk = false;
		
		// 動畫播放結束時間
		mController.OnAttackHit = AttackShow_Hit;
		mController.OnAttackEnd = AttackShow_End;
		
		// 角色調整
		mController.Evolution = GData.WarriorData.ContainsKey(WarriorID) ? GData.WarriorData[WarriorID].Evolution : (byte)0;
		mController.Scale = GData.WarriorData.ContainsKey(WarriorID) ? GData.WarriorData[WarriorID].Scale * 0.01f : 1;
		
		// 更新位置
		UpdatePosition();
		
		// Availability finally depends on the controller being present.
		mAvailable = mController != null;
	}
	
	// 更新敵方血量
	private void UpdateEnemyHP()
	{
		if (ProgressBar_HP == null)
			return;
		
		// Shows mShowHP, not HP, so the bar follows the sliding value from FixedUpdate; MaxHP is
		// floored at 1.
		ProgressBar_HP.value = (float)((float)mShowHP / Mathf.Max((float)MaxHP, 1));
	}
	
	// 更新敵方技能CD
	private void UpdateEnemyCD(byte round)
	{
		// The label shows the wait plus one, so a monster that acts this round shows 1.
		mAttackCD = round;
		
		if (Label_Round != null)
			Label_Round.text = (mAttackCD + 1).ToString();
	}
	
	// 更新角色位置
	private void UpdatePosition()
	{
		// Places the warrior by team size and slot. The player side is mirrored to the left (x ×
		// −1), and z = (SortingOrder − 4) × −0.01, so order 4 sits at 0 and order 0 at 0.04.
		float leftOrRight = Kind == EController.Player ? -1 : 1;
		
		int number = Kind == EController.Player ? Singleton<StageMgr>.Inst.Battle.FriendlyNum : Singleton<StageMgr>.Inst.Battle.EnemyNum; // 隊伍角色數量
		mStandPosition = Vector3.zero;

		switch (number)
		{
		case 1: // 隊伍1個角色
			mController.SortingOrder = 0;
			// A lone warrior stands at 1.5 horizontal spacings with only the vertical offset.
			mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 1.5f * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
			break;
		
		case 2: // 隊伍2個角色
			switch (WarriorIndex)
			{
			case 0:
				mController.SortingOrder = 1;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 1.5f * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace * -0.5f + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 1:
				mController.SortingOrder = 0;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 1.5f * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace * 0.5f + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;
			
			default:
				mController.SortingOrder = 0;
				mStandPosition = new Vector3(0, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;
			}
			break;

		case 3: // 隊伍3個角色
			switch (WarriorIndex)
			{
			case 0:
				mController.SortingOrder = 1;
				// With three warriors slot 0 stands one spacing out in the middle row, and slots 1
				// and 2 stand two spacings out, half a vertical spacing below and above. Slot 1
				// has the highest sorting order, so it is drawn in front.
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 1:
				mController.SortingOrder = 2;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 2 * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace * -0.5f + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 2:
				mController.SortingOrder = 0;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 2 * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace * 0.5f + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			default:
				mController.SortingOrder = 0;
				mStandPosition = new Vector3(0, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;
			}
			break;
		
		case 4: // 隊伍4個角色
			switch (WarriorIndex)
			{
			case 0:
				mController.SortingOrder = 3;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace * -0.5f + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 1:
				mController.SortingOrder = 1;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace * 0.5f + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 2:
				mController.SortingOrder = 2;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 2 * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 3:
				mController.SortingOrder = 0;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 2 * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			default:
				mController.SortingOrder = 0;
				mStandPosition = new Vector3(0, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;
			}
			break;
		
		case 5: // 隊伍5個角色
			switch (WarriorIndex)
			{
			case 0:
				mController.SortingOrder = 3;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace * -0.5f + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 1:
				mController.SortingOrder = 1;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace * 0.5f + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 2:
				mController.SortingOrder = 4;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 2 * leftOrRight, -Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;
			case 3:

				mController.SortingOrder = 2;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 2 * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			case 4:
				mController.SortingOrder = 0;
				mStandPosition = new Vector3(Singleton<StageMgr>.Inst.Battle.WarriorHorizontalSpace * 2 * leftOrRight, Singleton<StageMgr>.Inst.Battle.WarriorVerticalSpace + Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;

			default:
				mController.SortingOrder = 0;
				mStandPosition = new Vector3(0, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
				break;
			}
			break;

		default: // 沒有隊伍
			mController.SortingOrder = 0;
			mStandPosition = new Vector3(0, Singleton<StageMgr>.Inst.Battle.WarriorVerticalOffset, (mController.SortingOrder - 4) * -0.01f);
			break;
		}
		
		// mStandPosition is kept so the move back returns here.
		transform.localPosition = mStandPosition;
	}

	// 移動：開始
	private void Move_Start(ShowData data, bool back = false)
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Move" + (back ? "Back" : "To") + " Start.");

		// A non-player skill cast also shows a centre message with the caster's name and the
		// skill's name when it moves out.
		if (back == false && Kind != EController.Player &&
			data.HurtKind == EHurtSource.Skill &&
			GData.WarriorData.ContainsKey(WarriorID) &&
			GData.SkillData.ContainsKey(data.SkillID))
		{
			MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[GData.WarriorData[WarriorID].Name] + " : " + Singleton<GString>.Inst[GData.SkillData[data.SkillID].Name]);
		}

		// Decides whether the warrior stays in place or moves, and on the way out may replace the
		// show's target with the skill's real first target.
		BattleWarriorController target = data.Target;
		bool fightingMove = true; // 普通衝擊動畫
		float moveAdd = 0; // 移動動畫用

		switch (data.HurtKind)
		{
		case EHurtSource.Attack: // 普通攻擊
			// Healers and Witchers attack without moving; other careers move toward the target.
			fightingMove = Career == ECareer.Healer || Career == ECareer.Witcher;
			break;
		
		case EHurtSource.Skill: // 使用技能
			if (GData.SkillData.ContainsKey(data.SkillID))
			{
				// 施法音效
				fightingMove = GData.SkillData[data.SkillID].SpellMove == 0;
				if (fightingMove)
					moveAdd = 1f;

				EElement element = GData.SkillData[data.SkillID].HurtElement;
				// Works out the real first target so the move heads toward the one the skill will
				// hit; the hit then takes these same targets and element. The move back needs none.
				if (back == false)
				{
					// The targets picked here are cached for the hit (see Skill_Get_Target), so
					// the warrior moves toward the warrior the skill will hit.
					List<BattleWarriorController> targets = Skill_Get_Target(GData.SkillData[data.SkillID], target, ref element);
					target = (targets != null && targets.Count > 0) ? targets[0] : target;
					mMoveSkillID = data.SkillID;
					mMoveTargets = targets;
					mMoveElement = element;
				}
			}
			break;
		}

		// With no movement, or with no target on the way out, the move is skipped and the matching
		// end callback runs directly.
		if (fightingMove || (!back && target == null))
		{
			if (back)
			{
				if (moveAdd > 0)
					CoroutineManager.StartCoroutineEx(WaitForMoveBackEnd(moveAdd));
				else
					Move_Back_End();
			}
			else
				Move_To_End();

			return;
		}

		// 金屬性法術施法音效
		float jump = 0;
		// A Fighter's attack and a SpellMove 1 skill arc upward by 1.5 units; the sound differs
		// with and without the jump.
		switch (data.HurtKind)
		{
		case EHurtSource.Attack: // 普通攻擊
			if (Career == ECareer.Fighter)
				jump = 1.5f;
			Singleton<AudioMgr>.Inst.PlaySound(jump > 0 ? 38 : 39);
			break;

		case EHurtSource.Skill: // 使用技能
			if (GData.SkillData.ContainsKey(data.SkillID))
			{
				if (GData.SkillData[data.SkillID].SpellMove == 1)
					jump = 1.5f;
			}
			Singleton<AudioMgr>.Inst.PlaySound(jump > 0 ? 40 : 42);
			break;
		}

		Vector3 oriPos = transform.localPosition;
		// The warrior stops 80% of the way to the target, and the path's middle point is lifted by
		// the jump: from (0,0) to a target at (10,0) it passes (4,1.5) and ends at (8,0).
		Vector3 movePos = back ? mStandPosition : oriPos + (target.transform.localPosition - oriPos) * 0.8f;
		Vector3[] paths = {oriPos + new Vector3((movePos.x - oriPos.x) / 2, (movePos.y - oriPos.y) / 2 + jump, (movePos.z - oriPos.z) / 2),
					   movePos};

		if (back)
		{
			// Both moves take 0.3 s and chain to the end callback that continues the show.
			mTweener = HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition", new PlugVector3Path(paths, PathType.Curved)).Ease(EaseType.Linear).OnComplete(Move_Back_End));
		}
		else
		{
			mTweener = HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition", new PlugVector3Path(paths, PathType.Curved)).Ease(EaseType.Linear).OnComplete(Move_To_End));
		}
	}

	private IEnumerator WaitForMoveBackEnd(float seconds)
	{
		// The delay for in-place casts, so the next queued show does not start while the cast
		// effect is still playing.
		yield return new WaitForSeconds(seconds);
		Move_Back_End();
	}

	private void Move_To_End()
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Move To End.");
		if (mShowQueue.Count <= 0)
			return;

		// Reaching the target starts the attack animation for the head entry.
		AttackShow_Start(mShowQueue.Peek());
	}

	private void Move_Back_End()
	{
Debug.Log(Kind + "[" + WarriorIndex + "] Move Back End.");
		if (mShowQueue.Count <= 0)
			return;

		// Dequeues the finished show, so FixedUpdate can start the next one.
		ShowData showData = mShowQueue.Peek();
		mShowQueue.Dequeue();
		
		switch (showData.HurtKind)
		{
		case EHurtSource.Skill:	
			// A player's skill reports to the battle and marks its skill done; an opponent
			// player's skill only marks it done; monster skills and all normal attacks set
			// StateComplete.
			switch (Kind)	
			{	
			case EController.Player:	
				Singleton<StageMgr>.Inst.Battle.Skill_WarriorShowEndCallback(WarriorIndex);	
				AISkillEnd = true;	
				break;	
			case EController.OtherPlayer:	
				AISkillEnd = true;	
				break;	
			default:	
				mStateComplete = true;	
				break;	
			}	
			break;
		
		case EHurtSource.Attack:
			mStateComplete = true;
			break;
		}
	}
}
