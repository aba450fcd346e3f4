/*
 * Builds and refreshes one board cell from a TStageGridData record. Initialization copies the
 * record into the public fields, makes or reuses the "Ground" and "Fog" child sprites, replaces
 * the "Object" and "TriggedObject" children with new instances, and sets a BoxCollider2D. In play
 * mode, prefabs and sprites come from the StageMgr singleton's preloaded lists; outside play mode
 * they load from Resources paths. UpdateObject and UpdateFog then choose which of the two object
 * children is visible, from the award table and the fog state, so they expect Initialization to
 * have run first. GetGridData rebuilds the record from the fields.
 */
using UnityEngine;
using Holoville.HOTween;

public class StageGridController : MonoBehaviour 
{
	public Vector3 Position
	{
		get 
		{
			// X comes from this transform and z from the parent, while y sums the parent's and
			// grandparent's local y, so the cell must sit at least two levels deep in the
			// hierarchy.
			return new Vector3 (transform.localPosition.x, 
				transform.parent.localPosition.y + transform.parent.parent.localPosition.y, transform.parent.localPosition.z);
		}
	}
	//格子的索引值
	[HideInInspector]
	public ushort GridIndex;
	
	//格子的种类
	[HideInInspector]
	public EGrid GridKind;
	
	//格子的类型
	[HideInInspector]
	public EGridTrig GridTrig = EGridTrig.Stop;
	
	//格子中的物件
	[HideInInspector]
	public string GridObject = string.Empty;
	[HideInInspector]
	public string GridTriggedObject = string.Empty;
	
	//格子的参数
	[HideInInspector]
	public ushort GridValue = 0;
	
	//格子地板的渲染器
	[HideInInspector]
	public SpriteRenderer Renderer_Ground;

	//格子上方的渲染器
	[HideInInspector]
	public SpriteRenderer Renderer_Fog;
	
	//格子上方的物件的GameObject
	[HideInInspector]
	public GameObject GameObject_Object;
	[HideInInspector]
	public GameObject GameObject_TriggedObject;

	//格子初始化
	public void Initialization(TStageGridData data, int sortingOrder = 0)
	{
		// GetGridData copies these same five fields back out, so a round trip keeps the record
		// unchanged.
		GridKind = data.Kind;
		GridTrig = data.Trig;
		GridObject = data.Item;
		GridTriggedObject = data.TriggedItem;
		GridValue = data.Value;
		
		//真正设置格子的颜色和上方贴图
		{
			Transform trans;

			//检查&建立格子地板元件
			trans = transform.FindChild ("Ground");
			// An existing child is reused, so calling Initialization again does not stack extra
			// "Ground" objects.
			if (trans == null)
			{
				trans = new GameObject ("Ground").transform;
				trans.parent = transform;
				trans.localPosition = Vector3.zero;
				trans.localScale = Vector3.one;
			}
			
			Renderer_Ground = trans.gameObject.AddMissingComponent<SpriteRenderer> ();
			Renderer_Ground.sortingLayerID = 2;
			// Block cells show no floor, and their collider is turned off further down.
			Renderer_Ground.gameObject.SetActive (GridKind != EGrid.Block);
			// Only the play-mode branch sets the material; the Resources branch sets just the
			// sprite.
			if (Application.isPlaying == true)
			{
				Renderer_Ground.sprite = Singleton<StageMgr>.Inst.Sprite_Ground;
				Renderer_Ground.material = Singleton<StageMgr>.Inst.Material_Ground;
			}
			else
			{
				Renderer_Ground.sprite = Resources.Load<Sprite> ("Stage/Grid/Battlefield_Monopoly_BOX01");
			}
			
			//检查&建立格子迷雾元件
			trans = transform.FindChild ("Fog");
			if (trans == null)
			{
				trans = new GameObject ("Fog").transform;
				trans.parent = transform;
				trans.localPosition = Vector3.zero;
				trans.localScale = Vector3.one;
			}
			
			Renderer_Fog = trans.gameObject.AddMissingComponent<SpriteRenderer> ();
			Renderer_Fog.sortingLayerID = 4;
			// Fog always starts hidden; only UpdateFog turns it on.
			Renderer_Fog.gameObject.SetActive (false);
			if (Application.isPlaying == true)
			{
				Renderer_Fog.sprite = Singleton<StageMgr>.Inst.Sprite_Fog;
			}
			else
			{
				Renderer_Fog.sprite = Resources.Load<Sprite> ("Stage/Grid/Battlefield_Monopoly_BOX02");
			}
		}
		
		
		// 清空格子内容
		if (transform.FindChild ("Object") != null)
		{
			if (Application.isPlaying == true)
			{
				// Destroy is deferred to the end of the frame, and Unity does not allow it outside
				// play mode, which is why DestroyImmediate is used there.
				Destroy (transform.FindChild("Object").gameObject);
			}
			else
			{
				DestroyImmediate (transform.FindChild("Object").gameObject);
			}
		}
		if (transform.FindChild ("TriggedObject") != null)
		{
			if (Application.isPlaying == true)
			{
				Destroy (transform.FindChild("TriggedObject").gameObject);
			}
			else
			{
				DestroyImmediate (transform.FindChild("TriggedObject").gameObject);
			}
		}
		// The "Object" and "TriggedObject" children from an earlier call are destroyed above,
		// and their references are dropped here.
		GameObject_Object = null;
		GameObject_TriggedObject = null;

		// 种类区分(敌人/物件)
		if (GridKind == EGrid.Enemy)
		{
			// Stays 1 when no warrior data is found, so the instance keeps its own size.
			float scale = 1.0f;
			GameObject obj = null;

			// 地图上显示的外型用关卡中出现的第一个角色（怪物）
			if (GData.EnemyGridData.ContainsKey(GridValue) == true)
			{
				// The first warrior of the enemy group provides the look, so Warriors must hold at
				// least one entry.
				if (GData.WarriorData.ContainsKey(GData.EnemyGridData[GridValue].Warriors[0].ID))
				{
					// Scale is read as a percentage, e.g. a Scale of 80 gives a local scale of
					// 0.8.
					scale = GData.WarriorData[GData.EnemyGridData[GridValue].Warriors[0].ID].Scale * 0.01f;
					if (Application.isPlaying == true)
					{
						// RMS_Warriors_Table and RMS_Warriors are used as parallel lists: the
						// table's position for the LookID selects the prefab, and the bounds check
						// guards against a miss or a shorter prefab list.
						int index = Singleton<StageMgr>.Inst.RMS_Warriors_Table.IndexOf (GData.WarriorData[GData.EnemyGridData[GridValue].Warriors[0].ID].LookID);
						if (index >= 0 && index < Singleton<StageMgr>.Inst.RMS_Warriors.Count)
						{
							obj = Singleton<StageMgr>.Inst.RMS_Warriors[index];
						}
					}
					else
					{
						// The LookID is padded to five digits, e.g. 123 gives
						// "Npc/NPC_00123/NPC_00123".
						obj = Resources.Load<GameObject> ("Npc/NPC_" 
							+ GData.WarriorData[GData.EnemyGridData[GridValue].Warriors[0].ID].LookID.ToString ("00000") + "/NPC_" 
							+ GData.WarriorData[GData.EnemyGridData[GridValue].Warriors[0].ID].LookID.ToString ("00000"));
					}
	
				}
	
			}

			//添加上方贴图
			if (obj != null)
			{
				GameObject_Object = (GameObject)Instantiate (obj);
				GameObject_Object.name = "Object";
				GameObject_Object.transform.parent = transform;
				GameObject_Object.transform.localPosition = Vector3.zero;
				GameObject_Object.transform.localScale = Vector3.one * scale;
				GameObject_Object.SetActive (true);

				// The enemy shares sorting layer 3 with the object sprites, between the ground on
				// 2 and the fog on 4, and StageWalk false marks it as a board figure rather than
				// the walking player.
				RoleController roleController = GameObject_Object.AddMissingComponent<RoleController> ();
				roleController.SortingLayerID = 3;
				roleController.SortingOrder = sortingOrder;
				roleController.StageWalk = false;
			}
		}
		else
		{
			// Non-enemy cells can hold two objects: "Object" starts visible, and "TriggedObject"
			// starts hidden and is shown once the award is taken.
			if (GridObject != string.Empty)
			{
				GameObject obj = null;
				if (Application.isPlaying == true)
				{
					int index = Singleton<StageMgr>.Inst.RMS_Objects_Table.IndexOf (GridObject);
					if (index >= 0 && index < Singleton<StageMgr>.Inst.RMS_Objects.Count)
					{
						obj = Singleton<StageMgr>.Inst.RMS_Objects[index];
					}
				}
				else
				{
					obj = Resources.Load<GameObject> ("Stage/Object/" + GridObject);
				}
				
				//添加上方贴图
				if (obj != null)
				{
					GameObject_Object = (GameObject)Instantiate (obj);
					GameObject_Object.name = "Object";
					GameObject_Object.transform.parent = transform;
					GameObject_Object.transform.localPosition = Vector3.zero;
					GameObject_Object.transform.localScale = Vector3.one;
					GameObject_Object.SetActive (true);

					SpriteRenderer spriteRenderer = GameObject_Object.GetComponent<SpriteRenderer> ();
					if (spriteRenderer != null)
					{
						spriteRenderer.sortingLayerID = 3;
						spriteRenderer.sortingOrder = sortingOrder;
					}
				}
			}

			if (GridTriggedObject != string.Empty)
			{
				GameObject obj = null;
				if (Application.isPlaying == true)
				{
					int index = Singleton<StageMgr>.Inst.RMS_Objects_Table.IndexOf (GridTriggedObject);
					if (index >= 0 && index < Singleton<StageMgr>.Inst.RMS_Objects.Count)
					{
						obj = Singleton<StageMgr>.Inst.RMS_Objects[index];
					}
				}
				else
				{
					obj = Resources.Load<GameObject> ("Stage/Object/" + GridTriggedObject);
				}
				
				//添加上方贴图
				if (obj != null)
				{
					GameObject_TriggedObject = (GameObject)Instantiate (obj);
					GameObject_TriggedObject.name = "TriggedObject";
					GameObject_TriggedObject.transform.parent = transform;
					GameObject_TriggedObject.transform.localPosition = Vector3.zero;
					GameObject_TriggedObject.transform.localScale = Vector3.one;
					// Starts hidden; UpdateObject or UpdateFog decide when it appears.
					GameObject_TriggedObject.SetActive (false);
					
					SpriteRenderer spriteRenderer = GameObject_TriggedObject.GetComponent<SpriteRenderer> ();
					if (spriteRenderer != null)
					{
						spriteRenderer.sortingLayerID = 3;
						spriteRenderer.sortingOrder = sortingOrder;
					}
				}
			}
		}


		// UpdateObject reads runtime StageMgr and GRole state, so it only runs in play mode.
		if (Application.isPlaying == true)
		{
			UpdateObject ();
		}

		//障碍物不能触发Collider
		{
			BoxCollider2D collider;
			// The collider is disabled rather than removed on Block cells, so it stays in place if
			// the cell is later reinitialized as another kind.
			collider = gameObject.AddMissingComponent<BoxCollider2D> ();
			collider.enabled = (GridKind != EGrid.Block);
		}
	}

	//根据宝箱是否已开启更新格子内容
	public void UpdateObject()
	{
		//如果没有对应的奖励，则返回
		if (Singleton<GRole>.Inst.GameSetting.StageAwardTable.ContainsKey(GridIndex) == false) { return; }
		// StageAwardTable maps this cell's index to a slot in GridAwards; the method stops if
		// there is no entry or if the slot belongs to another cell. Otherwise Get decides
		// visibility: with Get false, Object is shown and TriggedObject hidden, and the reverse
		// once Get is true.
		if (Singleton<StageMgr>.Inst.GridAwards [Singleton<GRole>.Inst.GameSetting.StageAwardTable [GridIndex]].GridIndex != GridIndex) { return; }
		
		if (GameObject_Object != null)
		{
			GameObject_Object.SetActive (!Singleton<StageMgr>.Inst.GridAwards [Singleton<GRole>.Inst.GameSetting.StageAwardTable [GridIndex]].Get);
		}
		if (GameObject_TriggedObject != null)
		{
			GameObject_TriggedObject.SetActive (Singleton<StageMgr>.Inst.GridAwards [Singleton<GRole>.Inst.GameSetting.StageAwardTable [GridIndex]].Get);
		}
	}
	
	
	//展示获得道具
	public void AwardShow_Start(EAward kind, int value)
	{
		//获得失败或掉落，结束表演
		string effect = GFunction.Get_Award_Effect (kind, value);
		// With no effect name the show ends at once; otherwise AwardShow_End runs as the effect's
		// end callback. The sound plays in both cases.
		if (effect == string.Empty)
		{
			AwardShow_End ();
		}
		else
		{	
			EffectEndCallback callback = new EffectEndCallback (AwardShow_End);
			EffectController.PlayOnce (effect, 0, transform, Vector3.zero, 1.0f, callback);
		}

		//播放获得音效
		Singleton<AudioMgr>.Inst.PlaySound (GFunction.Get_Award_Sound (kind));
	}
	
	
	public void PlayEffect(string effect)
	{
		// No callback is passed, so unlike AwardShow_Start this never notifies StageMgr.
		EffectController.PlayOnce (effect, 0, transform, Vector3.zero, 1.0f, null);
	}
	
	
	/// <summary>
	/// Reached either directly or through the effect callback, and passes false on to StageMgr.
	/// </summary>
	private void AwardShow_End()
	{
		//通知战斗交互表现结束
		Singleton<StageMgr>.Inst.GetAward_ShowCallback (false);
	}
	
	
	public TStageGridData GetGridData()
	{
		return new TStageGridData()
		{
			Kind = GridKind,
			Trig = GridTrig,
			Item = GridObject,
			TriggedItem = GridTriggedObject,
			Value = GridValue,
		};
	}
	

	//更新迷雾
	public void UpdateFog(bool visible)
	{
		// visible means the fog is shown, which hides whatever lies beneath it.
		if (Renderer_Fog != null)
		{
			Renderer_Fog.gameObject.SetActive (visible);
		}
		
		// 只有格子不是障碍物时才可能有物件
		if (GridKind == EGrid.Block)
		{
			// Block cells hold no objects, so only the fog is changed for them.
			return;
		}

		// 有迷雾的格子不显示物件,否则显示物件
		if (visible == true)
		{
			if (GameObject_Object != null)
			{
				GameObject_Object.SetActive (false);
			}
			if (GameObject_TriggedObject != null)
			{
				GameObject_TriggedObject.SetActive (false);
			}
		}
		else if (GridKind == EGrid.Award || GridKind == EGrid.Enemy)
		{
			// UpdateObject leaves the objects untouched when the cell has no award entry, so they
			// keep their earlier visibility.
			UpdateObject ();
		}
		else
		{
			if (GameObject_Object != null)
			{
				GameObject_Object.SetActive (true);
			}
			if (GameObject_TriggedObject != null)
			{
				GameObject_TriggedObject.SetActive (false);
			}
		}
	}

}
