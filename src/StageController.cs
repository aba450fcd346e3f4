/*
 * Builds a stage from stage data by replacing the "Background" child with a StageBGController and
 * the "Root" child with rows of grid controllers; in play mode it also sets scroll limits, spawns
 * the role and starts the battle and stage display. Each frame, Update turns vertical finger or
 * mouse drags into clamped vertical movement of this transform, re-centres on the role one second
 * after input stops, and pulses the ground material's alpha. Raising MoveStep collects a straight
 * path one row per step, stopping at a block, and queues it on the role through SelectWalkEnd.
 * Grids is row-major, index = row × MAX_STAGE_ROW_GRID + column, and the path, walk-check and fog
 * code all rely on that layout and on Role, which Initialization assigns in play mode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 地圖戰場
/// 1.對地圖背景的放置
/// 2.對地圖格子的放置
/// 3.對角色的滑動控制
/// </summary>
public class StageController : MonoBehaviour
{ 
    /// <summary>
    /// 地圖ＩＤ
    /// </summary>
    [HideInInspector]
    public int ID = 0;

    /// <summary>
    /// 代表此地圖背景圖片編號
    /// </summary>
    [HideInInspector]
    public int Background_Sprite = 0;
    
    /// <summary>
    /// 代表此地圖背景音樂編號
    /// </summary>
    [HideInInspector]
    public int Background_Music = 0;

    /// <summary>
    /// 地圖背景
    /// </summary>
    [HideInInspector]
    public StageBGController Background;

    /// <summary>
    /// 所有可以走的格子
    /// </summary>
    [HideInInspector]
    public List<StageGridController> Grids = new List<StageGridController>();

    /// <summary>
    /// 放置所有格子控制器的物件
    /// </summary>
    [HideInInspector]
    public Transform GridRoot;

    /// <summary>
    /// Holds the input's screen y from the previous frame, not from the first press, because Update
    /// rewrites it every frame of a drag; each frame therefore applies only that frame's delta.
    /// </summary>
    float mStarDragAxisY; /// 一開始點擊的位置

    /// <summary>
    /// Upper scroll limit for localPosition.y, set to 0 in Initialization; until then both limits
    /// are 0 and drags cannot move the stage.
    /// </summary>
    float mMaxAxisY;

    /// <summary>
    /// Lower scroll limit, -BossPosition.y × 0.1953125, so the view can scroll up only as far as
    /// the boss row.
    /// </summary>
    float mMinAxisY;

    /// <summary>
    /// Seconds since the last press or drag frame; reset to 0 by either.
    /// </summary>
    float mReleaseTime;

    /// <summary>
    /// Set only when a drag actually changed the position, so dragging against a limit never
    /// triggers a re-centre.
    /// </summary>
    bool mDragged;

    int mMoveStep = 0;

    [HideInInspector]
    public StageRoleController Role;

    /// <summary>
    /// Set in Initialization: 0 or anything from 6 up becomes 6, otherwise the given value is kept
    /// (3 stays 3, 9 becomes 6).
    /// </summary>
    int mDiceMaxValue = 0; /// 骰子最高數值

    /// <summary>
    /// 移動值
    /// </summary>
    public int MoveStep
    {
        get { return mMoveStep; }
        set 
        {
            // Negative values are stored as 0.
            value = Mathf.Max(0, value);
            // Setting 0, as Initialization does, never starts a walk; going from 2 to 3 does.
            bool needmove = value > mMoveStep; /// 因為值改變了幾步 只做增加的動作 不做減少
            mMoveStep = value;
            if (needmove)
            {
                // Counts one per increase, however large it is; the clamp keeps the ushort cast
                // from wrapping past 65535.
                Singleton<StageMgr>.Inst.StepCount = (ushort)Mathf.Clamp(Singleton<StageMgr>.Inst.StepCount + 1, 0, 65535);

                List<Component> walksteps = new List<Component>();

                // Runs value + 1 times so that i = 0 adds the role's own grid first. From grid 7
                // with value 3 it visits 7, 7 + R, 7 + 2R and 7 + 3R, where R is
                // MAX_STAGE_ROW_GRID.
                for (int i = 0; i < (value + 1); i++)
                {
                    int index = Role.NowGrid.GridIndex + GD.MAX_STAGE_ROW_GRID * i;

                    // Indices past the end are skipped; every later index is larger, so they are
                    // skipped too.
                    if (index >= Grids.Count)
                        continue;
                    // A block ends the path and is not added itself.
                    if (Grids[index].GridKind == EGrid.Block)
                        break;

                    walksteps.Add(Grids[index]);
                }

                // At least one grid beyond the current one is needed. mMoveStep is then cut down
                // to the steps really possible: asking for 4 with a block at i = 2 leaves two
                // entries and mMoveStep = 1.
                if (walksteps.Count > 1)
                {
                    mMoveStep = (walksteps.Count - 1);

                    CoroutineManager.StartCoroutineEx(SelectWalkEnd(walksteps.ToArray()));
                }
            }
        }
    }

    /// <summary>
    /// Stored in the shared stage temporary data rather than on this component; writes go through
    /// SetStageTemporary.
    /// </summary>
    public int[] Dice
    {
        get { return Singleton<GRole>.Inst.GameSetting.StageTemporary.Dice; }
        set { Singleton<GRole>.Inst.GameSetting.SetStageTemporary(dice: value); }
    }

    public int DiceMaxValue
    {
        get { return mDiceMaxValue; }
    }

    /// <summary>
    /// 取得BOSS在grid idx位置
    /// </summary>
    public Vector3 BossPosition
    {
        get
        {
            // Index of the first grid four rows from the end. With 50 grids and a row size of 5
            // this is 50 − 20 = 30.
            int bossGridIndex = Grids.Count - Mathf.FloorToInt(4f) * GD.MAX_STAGE_ROW_GRID;

            if (bossGridIndex >= 0 && bossGridIndex < Grids.Count)
                return new Vector3(0, Grids[bossGridIndex].transform.parent.localPosition.y + GridRoot.localPosition.y);
            else
                return Vector3.zero;
        }
    }

    /// <summary>
    /// 允許使用滑動
    /// </summary>
    bool AllowDrag
    {
        // Any open top UI, an unfinished guide, the stage menu or an active drama talk blocks
        // dragging.
        get 
        {
            /// 如介面沒被打開 每個介面都要做這個檢查
            if (MonoSingleton<UIMgr>.Inst.TopUIVisible)
                return false;

            /// 檢查是否已經開啟引導
            if (Singleton<GRole>.Inst.Guide_End == false)
                return false;

            /// 檢查menu是否被打開
            if (MonoSingleton<UIMgr>.Inst.Visible<UI_StageMenu>())
                return false;

            /// 檢查是否在對話
            if (Singleton<StageMgr>.Inst.UIStage.DramaTalk.activeSelf)
                return false;

            return true;
        }
    }

    /// <summary>
    /// 滑動掃描
    /// </summary>
    void Update()
    { 
        /// 紀錄一開始點擊位置
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
        {
            /// 紀錄一下手指或鼠標 開始拖曳的位置
            mStarDragAxisY = Input.touchCount > 0 ? Input.touches[0].position.y : Input.mousePosition.y;

            /// 重置放開時間
            mReleaseTime = 0;
        }
        else /// 紀錄手指或鼠標拖曳後的位置差異
            if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved))
        {
            // Only the move step is gated; the start y is still refreshed below, so a blocked drag
            // does not pile up a jump for when dragging is allowed again.
            if (AllowDrag)
            {
                /// 現在手指或鼠標位置
                float dragPointY = Input.touchCount > 0 ? Input.touches[0].position.y : Input.mousePosition.y;

                // The delta is scaled to a 1024-pixel-high reference screen, then by 0.1953125 ×
                // 0.01. On a 2048-pixel screen a 100-pixel move gives 50, then 0.09765625 world
                // units.
                if (dragPointY != mStarDragAxisY)
                {
                    /// 因為我們的標準畫面解析度 1024 * 768 所以需要把拖曳距離改變一下以符合現實像素距離和場景像素位置
                    float dragDistance = (dragPointY - mStarDragAxisY) * 1024 / Screen.height;

                    /// 相加此次引響的距離 最小 = 0 , 最大 = min
                    float dragMove = Mathf.Clamp(transform.localPosition.y + (dragDistance * 0.1953125f * 0.01f), mMinAxisY, mMaxAxisY);

                    // The clamp can leave the position unchanged at either limit, and then nothing
                    // is flagged.
                    if (dragMove != transform.localPosition.y)
                    {
                        mDragged = true;
                        transform.localPosition = new Vector3(transform.localPosition.x, dragMove, transform.localPosition.z);
                    }
                }
            }

            /// 現在手指或鼠標位置
            mStarDragAxisY = Input.touchCount > 0 ? Input.touches[0].position.y : Input.mousePosition.y;

            mReleaseTime = 0;
        }
        else
        {
            // Only frames with no press or drag add time.
            mReleaseTime += Time.deltaTime;
        }

        // Fires once, one second after input stops, sending the view back to the role through
        // TweenStageMap.
        if (mDragged && mReleaseTime > 1)
        {
            mDragged = false;

            /// 重新定位現在的玩家位置
            Role.TweenStageMap(null);
        }


        // Alpha climbs at 0.5 per second until it passes 1, then falls until it drops below 0.5,
        // then climbs again; the two thresholds flip the direction, so each half cycle lasts about
        // one second.
        if (Singleton<StageMgr>.Inst.Material_Ground != null)
        {
            if (Singleton<StageMgr>.Inst.GroundAlpha > 1)
                Singleton<StageMgr>.Inst.GroundFadeIn = false;

            if (Singleton<StageMgr>.Inst.GroundAlpha < 0.5f)
                Singleton<StageMgr>.Inst.GroundFadeIn = true;

            Singleton<StageMgr>.Inst.GroundAlpha += Time.deltaTime * (Singleton<StageMgr>.Inst.GroundFadeIn ? 0.5f : -0.5f);

            Singleton<StageMgr>.Inst.Material_Ground.color = new Color(1f, 1f, 1f, Singleton<StageMgr>.Inst.GroundAlpha);
        }
    }

    /// <summary>
    /// Checks whether a grid may be added to a hand-drawn path. Nothing is accepted while the stage
    /// UI is drawing or the role is walking, and blocks are always refused. The first step must be
    /// the role's own grid; later steps must be the next row (+R) or a neighbour in the same row.
    /// </summary>
    private bool CheckWalkStep(Component[] walkSteps, Component newStep)
    {
        if (Singleton<StageMgr>.Inst.UIStage.Drawing) /// 如果開啟UI者 就禁止走路
            return false;

        if (Role.IsWalking) /// 是否在走
            return false;

        StageGridController go = (StageGridController)newStep;

        if (go.GridKind == EGrid.Block) /// 如果是障礙物 不行過去
            return false;

        if (walkSteps.Length == 0) /// 檢查是否是第一次觸碰
            return (go.GridIndex == Role.NowGrid.GridIndex);

        StageGridController lastStep = (StageGridController)walkSteps[(walkSteps.Length - 1)];

        switch (go.GridIndex - lastStep.GridIndex)
        {
            /// 下
            case GD.MAX_STAGE_ROW_GRID:
                return true;

            /// 左
            case -1:
                // Refused when the last step is in column 0, since index − 1 would be the end of
                // the previous row.
                return !(lastStep.GridIndex % GD.MAX_STAGE_ROW_GRID == 0);

            /// 右
            case 1:
                // Refused when the last step is in the last column; with R = 5, going from 4 to 5
                // would wrap onto the next row.
                return !((lastStep.GridIndex + 1) % GD.MAX_STAGE_ROW_GRID == 0);

            default:
                return false;
        }
    }

    /// <summary>
    /// 走到定點
    /// </summary>
    /// <returns></returns>
    IEnumerator SelectWalkEnd(Component[] walkSteps)
    {
        /// 判斷是否已經有移動
        if (Role.DestinationList.Count > 0)
            yield break;

        // Starts at 1 because entry 0 is the grid the role already stands on; if destinations are
        // already queued, nothing is added.
        for (int i = 1; i < walkSteps.Length; i++)
            Role.DestinationList.Add((StageGridController)walkSteps[i]);

        /// 確定移動
        Role.StartMove();
    }

    /// <summary>
    /// Gives every grid the same fog state.
    /// </summary>
    public void UpdateFog(bool visible)
    {
        for (int i = 0; i < Grids.Count; i++)
            Grids[i].UpdateFog(visible);
    }

    /// <summary>
    /// Clears fog on the role's grid and its up to eight neighbours. The column tests drop left
    /// neighbours in column 0 and right ones in the last column so they don't wrap into another
    /// row, and the range tests drop rows that don't exist.
    /// </summary>
    public void UpdateRoleFog()
    {
        int index = Role.NowGrid.GridIndex;
        if (index >= 0 && index < Grids.Count)
            Grids[index].UpdateFog(false);
        if (Role.NowGrid.GridIndex % GD.MAX_STAGE_ROW_GRID != 0)
        {
            index = Role.NowGrid.GridIndex - 1;
            if (index >= 0 && index < Grids.Count)
                Grids[index].UpdateFog(false);
        }
        if ((Role.NowGrid.GridIndex + 1) % GD.MAX_STAGE_ROW_GRID != 0)
        {
            index = Role.NowGrid.GridIndex + 1;
            if (index >= 0 && index < Grids.Count)
                Grids[index].UpdateFog(false);
        }
        // Same column, one row up (+R); the two below add the diagonals on that row.
        index = Role.NowGrid.GridIndex + GD.MAX_STAGE_ROW_GRID;
        if (index >= 0 && index < Grids.Count)
            Grids[index].UpdateFog(false);
        if (Role.NowGrid.GridIndex % GD.MAX_STAGE_ROW_GRID != 0)
        {
            index = Role.NowGrid.GridIndex + GD.MAX_STAGE_ROW_GRID - 1;
            if (index >= 0 && index < Grids.Count)
                Grids[index].UpdateFog(false);
        }
        if ((Role.NowGrid.GridIndex + 1) % GD.MAX_STAGE_ROW_GRID != 0)
        {
            index = Role.NowGrid.GridIndex + GD.MAX_STAGE_ROW_GRID + 1;
            if (index >= 0 && index < Grids.Count)
                Grids[index].UpdateFog(false);
        }
        // Same column, one row down (−R), with the diagonals after it.
        index = Role.NowGrid.GridIndex - GD.MAX_STAGE_ROW_GRID;
        if (index >= 0 && index < Grids.Count)
            Grids[index].UpdateFog(false);
        if (Role.NowGrid.GridIndex % GD.MAX_STAGE_ROW_GRID != 0)
        {
            index = Role.NowGrid.GridIndex - GD.MAX_STAGE_ROW_GRID - 1;
            if (index >= 0 && index < Grids.Count)
                Grids[index].UpdateFog(false);
        }
        if ((Role.NowGrid.GridIndex + 1) % GD.MAX_STAGE_ROW_GRID != 0)
        {
            index = Role.NowGrid.GridIndex - GD.MAX_STAGE_ROW_GRID + 1;
            if (index >= 0 && index < Grids.Count)
                Grids[index].UpdateFog(false);
        }
    }

    /// <summary>
    /// 放置地圖
    /// </summary>
    /// <param name="stageData"></param>
    /// <param name="isNew"></param>
    public void Initialization(TStageData stageData, bool isNew, byte diceMaxValue)
    {
        transform.position = Vector3.zero;
        ID = stageData.ID;
        Background_Sprite = stageData.Background_Sprite;
        Background_Music = stageData.Background_Music;
        // Only an increase starts a walk, so this resets the counter without moving.
        MoveStep = 0;

        /// 檢查有無背景 有的話就先刪除
        Transform tObj = transform.FindChild("Background");
        // Destroy waits until the end of the frame, which is only done while playing; in the
        // editor the object is removed at once.
        if (tObj != null)
        {
            if (Application.isPlaying)
                Destroy(tObj.gameObject);
            else
                DestroyImmediate(tObj.gameObject);
        }

        /// 創造背景
        tObj = new GameObject("Background").transform;
        tObj.parent = transform;
        tObj.localPosition = Vector3.zero;
        tObj.localScale = Vector3.one;
        // Play mode uses the sprite the stage manager already holds; in the editor the sprite is
        // loaded from Resources with a three-digit number, so 7 becomes
        // "STAGE_BG_007/STAGE_BG_007".
        Background = NGUITools.AddMissingComponent<StageBGController>(tObj.gameObject);

        /// 放置背景圖片
        if (Application.isPlaying)
            Background.Initialization(Singleton<StageMgr>.Inst.Sprite_StageBG);
        else
            Background.Initialization(Resources.Load<Sprite>("Stage/Background/STAGE_BG_" + stageData.Background_Sprite.ToString("000") + "/STAGE_BG_" + stageData.Background_Sprite.ToString("000")));

        /// 放置格子
        { 
            Grids.Clear();

            GridRoot = transform.FindChild("Root");

            if (GridRoot != null)
            {
                if (Application.isPlaying)
                    Destroy(GridRoot.gameObject);
                else
                    DestroyImmediate(GridRoot.gameObject);
            }

            // All rows hang under this root, which sits 3.3000002 units down and carries the
            // "Stage_Root" tag.
            GridRoot = new GameObject("Root").transform;
            GridRoot.parent = transform;
            GridRoot.localPosition = new Vector3(0, -3.3000002f, 0);
            GridRoot.localScale = Vector3.one;
            GridRoot.tag = "Stage_Root";

            /// 產生格子
            int count = Mathf.FloorToInt(stageData.Grids.Count / GD.MAX_STAGE_ROW_GRID);
            // count is the number of full rows (23 grids with R = 5 gives 4 rows); grids left over
            // are not built.
            for (int i = 0; i < count; i++)
            { 
                /// 生成列
                Transform row = new GameObject("Row_" + (i + 1).ToString("00000")).transform;
                row.parent = GridRoot;
                // Rows are 1.1 units apart going up.
                row.localPosition = new Vector3(0, i * 1.1f, 0);
                row.localScale = Vector3.one;
                row.tag = "Stage_Row";

                /// 面寬格子數量的一半
                int wNum = Mathf.FloorToInt(GD.MAX_STAGE_ROW_GRID / 2) + 1;

                /// 產生列裡面的格子
                for (int j = 0; j < GD.MAX_STAGE_ROW_GRID; j++)
                {
                    int gridIndex = i * GD.MAX_STAGE_ROW_GRID + j;

                    /// 不滿5個格子之行
                    if (gridIndex >= stageData.Grids.Count)
                        break;

                    /// 欄
                    Transform col = new GameObject("Grid").transform;
                    col.parent = row;
                    // Centres the row on x: with R = 5, wNum = 3, so x = (j − 2) × 1.1, running
                    // from −2.2 to 2.2.
                    col.localPosition = new Vector3((wNum - GD.MAX_STAGE_ROW_GRID + j) * 1.1f, 0, 0);
                    col.localScale = Vector3.one;
                    if (stageData.Grids[gridIndex].Kind == EGrid.Boss)
                    {
                        col.tag = "Stage_Grid_Boss";
                        // A single boss grid marks its whole row as the boss row.
                        row.tag = "Stage_Row_Boss";
                    }
                    else
                        col.tag = "Stage_Grid";

                    /// 加入此格的類別
                    StageGridController controller = col.gameObject.AddComponent<StageGridController>();
                    // Grids are added in row-major order with none skipped, so each grid's
                    // position in Grids equals its GridIndex, which every index lookup in this
                    // class depends on.
                    controller.GridIndex = (ushort)gridIndex;
                    // Rows left above this one: the top row gets 0, the bottom row gets count − 1.
                    controller.Initialization(stageData.Grids[gridIndex], (count - (i + 1)));

                    /// 此場景的格子集合
                    Grids.Add(controller);
                }
            }
        }

        // In the editor only the layout is built; no role, scrolling or battle is set up.
        if (!Application.isPlaying)
            return;

        mMinAxisY = -BossPosition.y * 0.1953125f;
        mMaxAxisY = 0;

        mDiceMaxValue = diceMaxValue == 0 || diceMaxValue >= 6 ? 6 : diceMaxValue;
        /// 生成角色
        tObj = transform.FindChild("Role");
        if (tObj != null)
            Destroy(tObj.gameObject);

        // The first deployed warrior must exist in the warrior data, or no role is made.
        if (Singleton<StageMgr>.Inst.Deploy == null || !GData.WarriorData.ContainsKey(Singleton<StageMgr>.Inst.Deploy[0].ID))
            return;

        // The warrior's look ID selects which prefab in RMS_Warriors to create.
        int look_idx = Singleton<StageMgr>.Inst.RMS_Warriors_Table.IndexOf(GData.WarriorData[Singleton<StageMgr>.Inst.Deploy[0].ID].LookID);

        if (look_idx < 0 || look_idx >= Singleton<StageMgr>.Inst.RMS_Warriors.Count)
            return;

        tObj = ((GameObject)Instantiate(Singleton<StageMgr>.Inst.RMS_Warriors[look_idx])).transform;

        tObj.name = "Role";
        tObj.transform.parent = transform; /// 所有地圖的共用角色
        tObj.transform.localScale = Vector3.one;
        tObj.transform.localPosition = Grids[Singleton<StageMgr>.Inst.NowGridIndex].Position;
        // Scale is stored as a percentage, so 120 gives 1.2; the controller is then moved so the
        // role's row is in view.
        tObj.transform.localScale = Vector3.one * GData.WarriorData[Singleton<StageMgr>.Inst.Deploy[0].ID].Scale * 0.01f;

        /// 對準角色
        transform.localPosition = new Vector3(0, -(tObj.transform.localPosition.y * 0.1953125f + 0.6445313f), 0);

        Role = NGUITools.AddMissingComponent<StageRoleController>(tObj.gameObject);
        Role.NowGrid = Grids[Singleton<StageMgr>.Inst.NowGridIndex];
        // The role starts with its current grid as its first destination.
        Role.DestinationList.Add(Grids[Singleton<StageMgr>.Inst.NowGridIndex]);
        
        /// 開始戰鬥服務
        int total = 0;
        // Adds up every die; a total of 0 is passed to ShowStage as its second argument.
        for (int i = 0; i < Dice.Length; i++)
            total += Dice[i];

        Singleton<StageMgr>.Inst.Battle.BattleStart(Singleton<StageMgr>.Inst.Deploy, null, EController.Computer);

        Singleton<StageMgr>.Inst.ShowStage(isNew, total == 0);

        MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>(EUIWaiting.Battle);
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_Main>();

        // Runs the event of the grid the role starts on, after the UI has been switched over.
        Role.DoGridEvent();
    }

    /// <summary>
    /// 獲得本地圖格子資料
    /// </summary>
    /// <returns></returns>
    public TStageData GetStageData()
    {
        // Returns null until Initialization has built both the root and the background.
        if (GridRoot == null || Background == null)
            return null;

        TStageData tData = new TStageData();

        tData.ID = ID;
        tData.Background_Sprite = Background_Sprite;
        tData.Background_Music = Background_Music;

        // Copies grid data in list order, which keeps each grid's index.
        for (int i = 0; i < Grids.Count; i++)
            tData.Grids.Add(Grids[i].GetGridData());

        return tData;
    }
}
