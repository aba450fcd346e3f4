/*
 * Moves the player piece across the stage board one cell at a time. StartMove takes the first cell
 * in DestinationList, spends one MoveStep, turns the role toward that cell and tweens there. On
 * arrival, DoGridEvent removes the cell, stores it in NowGrid and acts on its kind: it keeps
 * walking, adds one more destination for turn and teleport cells once the steps run out, or
 * scrolls the map and starts an award, enemy or boss event. StartMove and DoGridEvent thus call
 * each other until the list empties or an event takes over. One tweener moves the piece and a
 * second scrolls the stage map.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class StageRoleController : MonoBehaviour 
{
	//现在到达的格子
	[HideInInspector]
	public StageGridController NowGrid;
	//读档时会用的前进过程暂存
	[HideInInspector]
	public List<StageGridController> DestinationList = new List<StageGridController> (6);
	public bool IsWalking { get { return mIsWalking; } }

	[HideInInspector]
	public ushort WarriorID;

	void Awake()
	{
		// Initialization needs a RoleController on this GameObject; if it is missing, the
		// exception is logged and mController stays null.
		Initialization ();
	}

	public void Initialization ()
	{
		try
		{
			mController = GetComponent<RoleController> ();
			mController.StageWalk = true;
			mController.SortingLayerID = 3;
			// The highest sorting order keeps the piece in front of the cell objects, which share
			// sorting layer 3.
			mController.SortingOrder = short.MaxValue;
		}
		catch(System.Exception ex)
		{
			Debug.LogException (ex);
		}
	}

	//刷新位置
	public void StartMove()
	{
		// IsWalking is only updated here, so it turns false on the first StartMove call that finds
		// the list empty.
		mIsWalking = DestinationList.Count > 0;
		if (DestinationList.Count <= 0) { return; }
		// Each step costs one MoveStep, including extra cells added by turn, teleport or Teleport.
		Singleton<StageMgr>.Inst.Stage.MoveStep = Singleton<StageMgr>.Inst.Stage.MoveStep - 1;
		
		// The target combines the cell's own x with its parent row's y plus the GridRoot offset,
		// which places it in the same space as the piece's local position.
		Vector3 position = new Vector3 (DestinationList [0].transform.localPosition.x, DestinationList [0].transform.parent.localPosition.y
		                                + Singleton<StageMgr>.Inst.Stage.GridRoot.localPosition.y, 0.0f);
		// 根据与中心点的距离判断往哪个方向
		{
			// Within 0.001 on x the move counts as vertical, and the piece faces up.
			if (position.x < transform.localPosition.x && Mathf.Abs (position.x - transform.localPosition.x) > 0.001f)
			{
				mController.FaceLeft ();
			}
			else if (position.x > transform.localPosition.x && Mathf.Abs (position.x - transform.localPosition.x) > 0.001f)
			{
				mController.FaceRight ();
			}
			else
			{
				mController.FaceUp ();
			}
		}

		
		// The previous move is killed so two tweens never drive the position at once.
		if (mPlayerTweener != null)
		{
			mPlayerTweener.Kill ();
		}
		
		mPlayerTweener = HOTween.To (transform, 0.5f, new TweenParms()
		                             .Prop("localPosition", position)
		                             .Ease(EaseType.Linear)
		                             .OnComplete(DoGridEvent));
		Singleton<AudioMgr>.Inst.PlaySound (46);
	}

	public void DoGridEvent()
	{
		try
		{
			bool tweened = false;
			if (DestinationList.Count > 0)
			{
				NowGrid = DestinationList [0];
				DestinationList.RemoveAt (0);
				Singleton<StageMgr>.Inst.NowGridIndex = NowGrid.GridIndex;
				Debug.Log ("Do Grid Event " + NowGrid.GridKind.ToString ());
				switch (NowGrid.GridKind)
				{
				case EGrid.Award:
					// Stop-type award cells, or any award cell where the steps run out, scroll the
					// map and open the award; otherwise the piece walks past.
					if (NowGrid.GridTrig == EGridTrig.Stop || Singleton<StageMgr>.Inst.Stage.MoveStep == 0)
					{
						TweenStageMap (StartAwardEvent);
						tweened = true;
					}
					else
					{
						StartMove ();
					}
					break;
				case EGrid.Enemy:
					tweened = true;
					TweenStageMap(StartEnemyEvent);
					break;
				case EGrid.Boss:
					Singleton<StageMgr>.Inst.Stage.UpdateFog (false);
					CoroutineManager.StartCoroutineEx(Singleton<StageMgr>.Inst.UIStage.ShowBossAlert());
					if (mStageTweener != null)
					{
						mStageTweener.Kill ();
					}

					// The boss scroll takes 1 s while the piece walks 3 s to BossPosition, and
					// StartBossEvent runs when the walk ends.
					Vector3 pos = Singleton<StageMgr>.Inst.Stage.BossPosition;
					mStageTweener = HOTween.To (Singleton<StageMgr>.Inst.Stage.transform, 1.0f, new TweenParms ()
					                            .Prop ("localPosition", new Vector3 (0.0f, -(pos.y) * 0.1953125f, 0.0f))
					                            .Ease (EaseType.Linear));
					
					if (mPlayerTweener != null)
					{
						mPlayerTweener.Kill ();
					}
					
					mPlayerTweener = HOTween.To (transform, 3f, new TweenParms ()
					                             .Prop ("localPosition", pos)
					                             .Ease (EaseType.Linear)
					                             .OnComplete (StartBossEvent));
					tweened = true;
					Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AutoEnemyDice);
					break;
				case EGrid.TurnLeft:
					// The turn only applies after the last step: e.g. standing on cell 7, cell 6
					// is added if it exists, is not a Block and lies left of the piece.
					if (Singleton<StageMgr>.Inst.Stage.MoveStep == 0)
					{
						int newIndex = NowGrid.GridIndex - 1;
						if (newIndex >= 0 && newIndex < Singleton<StageMgr>.Inst.Stage.Grids.Count
						    && Singleton<StageMgr>.Inst.Stage.Grids[newIndex].GridKind != EGrid.Block
						    && Singleton<StageMgr>.Inst.Stage.Grids[newIndex].transform.localPosition.x < transform.localPosition.x)
						{
							DestinationList.Add (Singleton<StageMgr>.Inst.Stage.Grids[newIndex]);
						}
					}
					StartMove ();
					Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AutoEnemyDice);
					break;
				case EGrid.TurnRight:
					if (Singleton<StageMgr>.Inst.Stage.MoveStep == 0)
					{
						int newIndex = NowGrid.GridIndex + 1;
						if (newIndex >= 0 && newIndex < Singleton<StageMgr>.Inst.Stage.Grids.Count
						    && Singleton<StageMgr>.Inst.Stage.Grids[newIndex].GridKind != EGrid.Block
						    && Singleton<StageMgr>.Inst.Stage.Grids[newIndex].transform.localPosition.x > transform.localPosition.x)
						{
							DestinationList.Add (Singleton<StageMgr>.Inst.Stage.Grids[newIndex]);
						}
					}
					StartMove ();
					Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AutoEnemyDice);
					break;
				case EGrid.Teleport:
					if (Singleton<StageMgr>.Inst.Stage.MoveStep == 0)
					{
						// GridValue is unsigned, so only the upper bound can fail.
						int newIndex = NowGrid.GridValue;
						if (newIndex >= 0 && newIndex < Singleton<StageMgr>.Inst.Stage.Grids.Count
						    && Singleton<StageMgr>.Inst.Stage.Grids[newIndex].GridKind != EGrid.Block)
						{
							DestinationList.Add (Singleton<StageMgr>.Inst.Stage.Grids[newIndex]);
							Singleton<StageMgr>.Inst.Stage.Grids[newIndex].PlayEffect ("Effect_00016");
							Singleton<AudioMgr>.Inst.PlaySound (29);
						}
					}
					StartMove ();
					break;
				case EGrid.Fog:
					Singleton<StageMgr>.Inst.Stage.UpdateFog (true);
					StartMove ();
					break;
				default:
					StartMove ();
					break;
				}
				Singleton<StageMgr>.Inst.Stage.UpdateRoleFog ();
			}

			// Also reached after a plain StartMove with no cells left; when no event tween was
			// started, the map is still scrolled to follow the piece.
			if (DestinationList.Count == 0)
			{
				if (mController != null)
				{
					mController.FaceUp ();
				}
				if (tweened == false)
				{
					TweenStageMap (null);
				}
			}
		}
		catch(System.Exception ex)
		{
			Debug.LogException (ex);
		}
	}


	//地图滚动
	public void TweenStageMap(TweenDelegate.TweenCallback callback)
	{
		//地图
		if (Mathf.Abs (transform.position.y + 0.6445313f) > 0.0f)
		{
			Vector3 position = new Vector3 (0.0f, -(transform.localPosition.y * 0.1953125f + 0.6445313f), 0.0f);
			
			if (mStageTweener != null)
			{
				// The earlier scroll is completed rather than killed, so the map reaches its end
				// position before the new tween starts.
				mStageTweener.Complete ();
			}
			mStageTweener = HOTween.To (Singleton<StageMgr>.Inst.Stage.transform, 0.5f, new TweenParms()
			                            .Prop("localPosition", position)
			                            .Ease (EaseType.Linear)
			                            .OnComplete (callback));
		}
		else
		{
			if (callback != null)
			{
				callback ();
			}
		}
	}
	
	
	
	//开启翻牌事件
	private void StartAwardEvent()
	{
		Singleton<StageMgr>.Inst.GetAward (false);
	}
	
	//信息事件
	private void StartEnemyEvent()
	{
		// An enemy ID of 0 skips the guide and fade and goes straight to the battle callback.
		if (Singleton<StageMgr>.Inst.GetEnemyData().ID == 0)
		{
			Singleton<StageMgr>.Inst.BattleFadeCallback();
		}
		else
		{
			Singleton<GRole>.Inst.NextGuide(EGuideTrigger.AutoEnemyDice);
			if(Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageEnemy)) { return; }

			MonoSingleton<UIMgr>.Inst.OpenUI<UI_BattleFade> (new FadeInCallback (Singleton<StageMgr>.Inst.BattleFadeCallback),
                                                Singleton<StageMgr>.Inst.BattleFadeWait);
		}
	}

	//Boss事件
	private void StartBossEvent()
	{
		// The boss checks the StageEnemy guide before the enemy data, whereas the enemy event
		// checks it only when the ID is not 0.
		if(Singleton<GRole>.Inst.NextGuide(EGuideTrigger.StageEnemy)) { return; }

		if (Singleton<StageMgr>.Inst.GetEnemyData().ID == 0)
		{
			Singleton<StageMgr>.Inst.BattleFadeCallback();
		}
		else
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_BattleFade> (new FadeInCallback (Singleton<StageMgr>.Inst.BattleFadeCallback),
                                                 Singleton<StageMgr>.Inst.BattleFadeWait);
		}
	}

	
	//传送事件
	public void Teleport(ushort gridIndex)
	{
		// Indices past the end are ignored; a valid index walks there as one more step.
		if (gridIndex >= Singleton<StageMgr>.Inst.Stage.Grids.Count) { return; }

		DestinationList.Add (Singleton<StageMgr>.Inst.Stage.Grids [gridIndex]);
		StartMove ();
	}


	private RoleController mController;
	//前往下一格
	private Tweener mPlayerTweener;
	//滚动下一格
	private Tweener mStageTweener;
	/// <summary>
	/// Set only in StartMove.
	/// </summary>
	private bool mIsWalking;
}
