using UnityEngine;

public class GConst {
	public const string ReleaseVersion="0.01.00";
	public const string GAME_LOADPATH = "https://play.google.com/store/apps/details?id=com.example.game";
	
	//Unity
	//Screen
	public const float Unity_Screen_Scale = 0.01f;													//Unity 單位轉換比例
	/// <summary>
	/// Reference screen height for UI scaling.
	/// </summary>
	public const int Unity_Screen_DefaultHeight=1024;												//Unity UI 比例
	public const float Unity_Position_Scale = 0.1953125f;	//Unity 座標比例
	
	//Gameobject
	public const int Unity_Layer_Default = 0;														//Unity Default Layer
	/// <summary>
	/// Layer indices must match the project's layer settings; Unity's user-defined layers start at
	/// 8.
	/// </summary>
	public const int Unity_Layer_UserInterface = 8;													//Unity UI Layer
	public const int Unity_Layer_BattlePhysics = 9;													//Unity 戰鬥物件 Layer
	public const int Unity_Layer_Top = 10;															//Unity Top Layer
	
	/// <summary>
	/// Sorting order values; a higher value draws above a lower one, so renumbering changes draw
	/// order.
	/// </summary>
	public const int Unity_SortingLayer_Deafault = 0;												//Unity Default
	public const int Unity_SortingLayer_Stage_BG = 1;												//Unity Stage BG
	public const int Unity_SortingLayer_Stage_Grid = 2;												//Unity Stage Grid
	public const int Unity_SortingLayer_Stage_Object = 3;											//Unity Stage Object
	public const int Unity_SortingLayer_Stage_Fog = 4;												//Unity Stage Fog
	public const int Unity_SortingLayer_Battle_AtkBG = 5;											//Unity Battle BG
	public const int Unity_SortingLayer_Battle_AtkButton = 6;										//Unity Battle AttackButton
	public const int Unity_SortingLayer_Battle_WarriorBG = 7;										//Unity Battle WarriorBG 
	public const int Unity_SortingLayer_Battle_Warrior = 8;											//Unity Battle Warrior
	public const int Unity_SortingLayer_UI = 9;														//Unity UI
	public const int Unity_SortingLayer_Background = 10;											//Unity Background
		
	//Tag
	public const string Unity_Tag_Stage_GridRoot = "Stage_Root";									//Unity Tag Stage Root
	/// <summary>
	/// Tag strings must exist in the project's tag list, or tag lookups and assignments fail at
	/// runtime.
	/// </summary>
	public const string Unity_Tag_Stage_Row = "Stage_Row";											//Unity 關卡 一般Row
	public const string Unity_Tag_Stage_Row_Boss = "Stage_Row_Boss";									//Unity 關卡 Boss Row
	public const string Unity_Tag_Stage_Grid = "Stage_Grid";										//Unity 關卡 一般格子
	public const string Unity_Tag_Stage_Grid_Boss = "Stage_Grid_Boss";								//Unity 關卡 Boss格子
	public const string Unity_Tag_StageController = "StageController";								//Unity 關卡 Controller
	public const string Unity_Tag_BattleController = "BattleController";							//Unity 戰鬥 Controller
	public const string Unity_Tag_UIController = "UIController";									//Unity UI Controller
	public const string Unity_Tag_AudioController = "AudioController";								//Unity Audio Controller
	
	//Path
	public const string FilePath_Stage_Directory = "{0}/Resources/{1}/{2}";							//關卡資料夾化 {已Platform}/{StageGroup directory}/{ stage directory}						
	/// <summary>
	/// {2} appears twice, so the data file shares the stage folder's name, e.g.
	/// "p/Resources/g/s/s.txt".
	/// </summary>
	public const string FilePath_Stage_WriteData = "{0}/Resources/{1}/{2}/{2}.txt";							//關卡檔案路徑化 {已Platform}/{StageGroup directory}/{ stage directory}/{stage data}	
	
	public const string FilePath_Stage_Data = "Stage/Data/";										//關卡資料夾路徑
	public const string FilePath_Stage_BG = "Stage/Background/";									//關卡背景資料夾路徑
	public const string FilePath_Stage_Grid = "Stage/Grid/";										//關卡格子資料夾路徑
	public const string FilePath_Stage_Object = "Stage/Object/";									//關卡物件資料夾路徑
	public const string FilePath_Audio = "Audio/";													//戰鬥聲音資料夾路徑
	//FileName
	public const string FileName_Audio = "AUDIO_";													//戰鬥聲音檔名
	public const string FileName_Warrior = "NPC_";													//戰士檔名
	public const string FileName_Stage_BG = "STAGE_BG_";											//關卡背景檔名
	public const string FileName_Stage_Data = "STAGE_";												//關卡一般Row
	public const string FileName_Battle_BG = "BATTLE_BG_";											//戰鬥場景檔名
	
	//Condition
	public const string Unity_Animator_Condition_Weapon = "Weapon";	     							//戰士武器條件
	/// <summary>
	/// Must match the Animator parameter names exactly; a mismatch is not caught by the compiler.
	/// </summary>
	public const string Unity_Animator_Condition_Attack = "Attack";	     							//戰士攻擊條件
	public const string Unity_Animator_Condition_Walk = "Walk";	         							//戰士行走條件
	public const string Unity_Animator_Condition_FaceTo = "FaceTo";	     							//戰士朝向條件	
	
	//Time
	public const float Unity_UI_TweenPosition_Time = 0.3f;	     									//UI移動時間
	public const float PressedActiveTime = 0.6f;																//物件被點到後材能啟動下個行為的時間
	
	//Server Data
	//前封包 = Client Send to Server 的封包 ； 反之亦然
	public const ushort RecHeaderCode						= 54321;								//封包與封包之間的Handle
	public const ushort SendHeaderCode						= 54321;								//前封包HeaderCode
	public const byte XORByte								= 0;									//XOR byte
	
	//Stage
	public const byte Stage_Dice_Max						= 3;									//骰子最大可存數量上限為3個 
	/// <summary>
	/// Dice values cover the inclusive range 1 to 6.
	/// </summary>
	public const byte Stage_Dice_MinValue					= 1;									//骰子數值最小值為1
	public const byte Stage_Dice_MaxValue					= 6;									//骰子數值最大值為6
	
	/// <summary>
	/// 65535 is the largest value a ushort holds, so stage IDs use the whole 16-bit range.
	/// </summary>
	public const ushort Stage_MaxStageID 					= 65535;	//ushort(16bit)
	public const byte Stage_Achievement_MaxNum 				= 3;									//成就數量
	/// <summary>
	/// The boss row number equals the rows shown per screen, so the boss row is the last row of a
	/// screen.
	/// </summary>
	public const byte Stage_BossRow 						= 8;									//關卡Boss 為第8行
	public const byte Stage_RowPerScreen 					= 8;                             		//關卡顯示格子行數
	public const float Stage_GridSpace 						= 1.1f;									//關卡格子沒有實體之間的距離
	public const byte Stage_GridPerRow						= 5;                                	//關卡每行個數
	public const byte Stage_Award_Max 						= 5;                             		//每個物件掉落獎勵個數上限
	public const byte Stage_Award_DataMax 					= 5;                             		//每個關卡可設置掉落獎勵個數上限
	public const float Stage_MoveDuration					= 0.5f;                          		//每格移動時間
	/// <summary>
	/// With 5 grids per row (indices 0-4), index 2 is the middle grid.
	/// </summary>
	public const int Stage_DefaultGridIndex                 = 2;                            		//預設格子位置
	public const float Stage_RoleCameraOffset				= 0.6445313f;							//騎乘造型換至戰鬥站位誤差
	public const byte Stage_Assist_MaxNum					= 4;									//隨從個數上限
	
	//Drama
	public const byte Drama_Calender_Group_Max = 5; 												//Calender group最大個數
	
	//Vip
	public const byte Stage_Restrictions_MaxNum				= 2;									//限制Vip資料長度 目前最大為PK數=2
	public const byte Stage__RestrictionsValue_Max			= 31;									//限制Vip Flag最大
	
	//Battle
	//AtkButton
	public const byte Battle_AtkButton_Column 				= 4;                            		//戰鬥按鈕橫向最大數量
	/// <summary>
	/// A 4 x 3 layout gives at most 12 attack buttons.
	/// </summary>
	public const byte Battle_AtkButton_Row 					= 3;                            		//戰鬥按鈕直行最大數量
	public const float Battle_AtkButton_Size 				= 1.14f;                        		//戰鬥按鈕大小
	
	//Fightpoint
	public const byte Battle_FightPoint_RoundRestore 		= 1;                            		//每回合戰鬥值回復點數

	//Animation
	public const float Battle_CriticalValue					= 4.0f;									//暴擊數值
	
	//AI
	public const byte Battle_AI_Condition_MaxNum			= 3;									//最大條件數
	
	//Animation
	public const float Battle_WarriorDodge_Time				= 0.2f;									//戰士閃避時間
	public const float Battle_WarriorMove_Time				= 0.3f;             					//戰士身體移動時間
	public const float Battle_WarriorMove_Height			= 1.5f;             					//戰士身體移動高度
	public const float Battle_AtkButton_ScaleTime			= 0.5f;             					//物件放大時間
	
	//UI
	public const byte Battle_UIStatus_Max					= 10;                             		//戰鬥狀態UI最大數
	/// <summary>
	/// 10 status icons at 5 per row fill at most 2 rows.
	/// </summary>
	public const byte Battle_UIStatus_PerRow				= 5;                             		//戰鬥狀態UI每行最大數
	
	//PvP
	//Info
	public const byte PvP_Nation_MaxNum					= 3;																//PvP國家最大數
	public const ushort PvP_DefaultFP					= 3;																//PvP每次戰鬥美元值Consume值
	
	//Enemy
	public const byte PvP_Enemy_MaxNum					= 6;																//同時存在Enemy數
	
	//PvP 國家獎勵
	public const byte PvP_NationAward_MaxNum			= 4;																//國家獎勵個數上限
	
	//PvP 紀錄
	public const byte PvP_MaxRecord						= 50;																//最大紀錄

	//武將卡池
	public const ushort Warrior_ID_Max	= 65535; //ushort(16bit)
	public const ushort Warrior_Max		= 500; //武將總數上限
	public const ushort Warrior_CurrentOpenMax			= 400;															//目前開放最大上限
	/// <summary>
	/// Stored as a byte, so this cost cannot exceed 255 without changing the type.
	/// </summary>
	public const byte Warrior_Combine_Money	= 100; //每次強化金錢
	public const byte Warrior_Combine_MaxMaterial = 5; //每次強化最大素材數量
	public const byte Warrior_Evolution_MaxMaterial = 5; //每次進化最大素材數量
	public const byte Warrior_Enhance_MaxMaterial		= 1;
	public const byte Warrior_Sell_Max		= 10; //次販賣武將個數上限
	public const byte Warrior_Skill_Active_Max	= 4; //技能主動欄位個數
	public const byte Warrior_Skill_Passive_Max	= 4; //技能被動欄位個數
	public const byte Warrior_Limit_Max	= 10; //技能主動與被動個數合計
	public const byte Warrior_Lv_Max	= 99; //LV最大值
	
	public const byte Warrior_Star_Min = 1; // 星等最小值
	public const byte Warrior_Star_Max = 6; // 星等最大值
	
	public const byte Warrior_StateFlag_New = 1; // 角色位置狀態 - New
	public const byte Warrior_StateFlag_Lock = 2; // 角色位置狀態 - Lock
	public const byte Warrior_StateFlag_First = 3; // 角色位置狀態 - First
	public const byte Warrior_StateFlag_Expedition = 4; // 角色位置狀態 - Expedition
	
	//CostFilter
	public const int Warrior_Bag_MaxCostFilter				= 50;
	
	//CollectionBook
	public const ushort CollectionBook_Max				= 1000; //武將圖鑑上限
	/// <summary>
	/// 125 flag bytes hold 125 x 8 = 1000 bits, one per entry of CollectionBook_Max.
	/// </summary>
	public const ushort CollectionBook_Max_Flag			= 125; //武將圖鑑旗標上限
	
	//遠征
	public const byte Deploy_Warrior_Max		= 4; //出戰武將最大數
	/// <summary>
	/// Up to 5 deploy sets, each holding at most Deploy_Warrior_Max (4) warriors.
	/// </summary>
	public const byte Deploy_Max		= 5; //出戰武將組合最大數
	public const byte Expedition_Warrior_Max		= 4; //遠征武將最大數
	public const byte Warrior_Expedition_Award	= 16; //異常狀態武將馬上回去所需要的金額
	
	//技能卡
	public const ushort Skill_ID_Max	= 65535;
	public const byte Skill_Condition_MaxNum = 3; //技能發動條件最大數
	public const byte Skill_Status_MaxNum	= 3; //技能狀態值最大數
	public const byte Status_Attribute_MaxNum = 3; //屬性個數
	public const byte Attribute_MaxNum = 70; //總屬性個數
	
	//ForeverFlag
	public const ushort ForeverFlag_Max_Flag				= 2000;							//限時Flag上限
	
	//體力
	public const ushort Energy_RestoreTime				= 360; //體力回復時間
	
	//好友
	public const  byte Friend_Max = 100; //好友總數
	/// <summary>
	/// Friend state codes are distinct values 1-4 and must stay unique.
	/// </summary>
	public const int Friend_StateFlag_Lock = 1; //鎖定變更
	public const int Friend_StateFlag_GetFriendPoint = 2; //好友點數變更
	public const int Friend_StateFlag_GetGift = 3; //領取禮物
	public const int Friend_StateFlag_SendGift = 4; //贈送禮物
	public const  byte Gift_Max	= 2; //總禮物數
	public const  byte Mail_Max	= 100; //信件數量
	public const  byte Random_Gift_Max	= 4; //隨機禮物數
	
	//Gift
	public const int GiftOne						= 0;//禮物1
	/// <summary>
	/// Gift indices 0 and 1 cover the Gift_Max of 2 slots.
	/// </summary>
	public const int GiftTwo						= 1;//禮物2
	
	//Store
	public const byte Store_Draw_Max						= 10;									//可一次抽的上限個數
	public const byte Store_Preferential_Max				= 5;									//商城優惠內容個數上限
	
	//Login Award
	public const byte LoginAward_MaxNumber = 9;														//簽到獎勵數量，總共945元寶
	
	//Time Flag
	public const int Flag_Day_Start = 121;
	public const int Flag_Day_End = 680;
}
