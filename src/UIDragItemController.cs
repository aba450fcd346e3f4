/*
 * Recycles a small fixed grid of copies of the first child to show a long list inside an NGUI
 * scroll view. Initialize sizes the grid from the panel's view plus two spare lines in each
 * scrolling direction, clones the template and hands the grid to OnInitializeEnd. UpdatePosition
 * maps the panel's scroll offset to a base line and item, moves each slot to its cell and asks
 * OnItemUpdate to fill it, using slot (line mod rows, item mod columns). FixedUpdate runs it when
 * the panel moves, while Refresh and UpdateTo force a full pass; before Initialize every pass does
 * nothing.
 */
using UnityEngine;
using Holoville.HOTween;

public delegate void    DragItemControllerInitEnd(GameObject[,] items);  // 初始化完毕响应
public delegate bool    DragItemUpdateProc(int index, int lineOffset, int itemOffset);   // 单个元素刷新，返回是否需要继续更新

public class UIDragItemController : MonoBehaviour
{
    public enum EArrangement
    {
        Horizontal,
        Vertical,
    }

    public GameObject   RootItem
    {
        get
        {
            if (mItems == null) {
                return null;
            }

            // The base cell is wrapped into the grid the same way UpdatePosition places data
            // cells.
            return mItems[mLineIndex % mItems.GetLength(0), mItemIndex % mItems.GetLength(1)];
        }
    }

    public int          RootIndex
    {
        get
        {
            if (mItems == null) {
                return -1;
            }

            return mLineIndex * mItems.GetLength(1) + mItemIndex; 
        }
    }

    public int          RootLine
    {
        get
        {
            return mLineIndex;
        }
    }


    void Awake()
    {
        // 获取面板
        mPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);

        mScrollView = NGUITools.FindInParents<UIScrollView>(this.gameObject);

        // 获取元素模板
        mItem = this.transform.GetChild(0) != null ? this.transform.GetChild(0).gameObject : null;
    }

    public void Initialize()
    {
        if (mPanel == null) {
            return;
        }

        if (mScrollView == null) {
            return;
        }

        if (mItem == null) {
            return;
        }

        mDefaultOffset      = mPanel.clipOffset;
        mLastPosition       = mPanel.transform.localPosition;
        mDefaultPosition    = mPanel.transform.localPosition;

        Vector2 aPanelSize  = mPanel.GetViewSize();

        // 计算项目数量
        int aItemCountHori  = Mathf.FloorToInt(aPanelSize.x / Mathf.Max(ItemWidth, 1f));
        int aItemCountVert  = Mathf.FloorToInt(aPanelSize.y / Mathf.Max(ItemHeight, 1f));

        switch (mScrollView.movement) {
        case UIScrollView.Movement.Horizontal:
            aItemCountHori += 2;

            if (aItemCountVert % 2 == 0) {
                mItemDefaultPosition = new Vector3(mItem.transform.localPosition.x, (aItemCountVert * 0.5f - 0.5f) * ItemHeight, mItem.transform.localPosition.z);
            } else {
                // Odd counts start floor(count / 2) items from the centre, even counts half an
                // item further, so the block stays centred: 3 columns start at x = -200, 4 at x =
                // -300.
                mItemDefaultPosition = new Vector3(mItem.transform.localPosition.x, Mathf.FloorToInt(aItemCountVert * 0.5f) * ItemHeight, mItem.transform.localPosition.z);
            }
            break;
        case UIScrollView.Movement.Vertical:
            aItemCountVert += 2;

            if (aItemCountHori % 2 == 0) {
                mItemDefaultPosition = new Vector3((aItemCountHori * 0.5f - 0.5f) * -ItemWidth, mItem.transform.localPosition.y, mItem.transform.localPosition.z);
            } else {
                mItemDefaultPosition = new Vector3(Mathf.FloorToInt(aItemCountHori * 0.5f) * -ItemWidth, mItem.transform.localPosition.y, mItem.transform.localPosition.z);
            }
            break;
        default:
            aItemCountHori += 2;
            aItemCountVert += 2;

            mItemDefaultPosition = mItem.transform.localPosition;
            break;
        }


        // The first dimension holds rows and the second columns, matching how UpdatePosition reads
        // GetLength(0) and GetLength(1).
        mItems = new GameObject[aItemCountVert, aItemCountHori];

        for (int i = 0; i < aItemCountVert; ++i) {
            for (int j = 0; j < aItemCountHori; ++j) {
                GameObject  aObj;

                if (i == 0 && j == 0) {
                    aObj = mItem;
                } else {
                    aObj = GameObject.Instantiate(mItem) as GameObject;
                }

                // Clones get the template's parent and scale so all slots share one coordinate
                // space.
                aObj.transform.parent           = mItem.transform.parent;
                aObj.transform.localScale       = mItem.transform.localScale;
                mItems[i, j] = aObj;
            }
        }

        if (OnInitializeEnd != null) {
            OnInitializeEnd(mItems);
        }

        UpdatePosition(true);
    }


    void FixedUpdate()
    {
        if (mPanel == null) {
            return;
        }

        // The whole vector is compared, so a change in z alone also triggers an update.
        if (mPanel.transform.localPosition == mLastPosition) {
            return;
        }

        UpdatePosition();
    }

    public void Refresh()
    {
        UpdatePosition(true);
    }

    // 参数为带滚动跳跃的位置
    public void UpdateTo(int line = 0, int item = 0)
    {
        mPanel.clipOffset = new Vector2(mDefaultOffset.x + ItemWidth * item, mDefaultOffset.y - ItemHeight * line);
        mPanel.transform.localPosition = new Vector3(-mPanel.clipOffset.x, -mPanel.clipOffset.y, mPanel.transform.localPosition.z);

        UpdatePosition(true);

        // Moving z by 0.01 changes localPosition, so FixedUpdate sees a difference from
        // mLastPosition and runs another pass.
        HOTween.To(mPanel.transform, 0.01f, new TweenParms().Prop("localPosition", mPanel.transform.localPosition + Vector3.forward * 0.01f));
    }


    private void UpdatePosition(bool init = false)
    {
        if (mPanel == null) {
            return;
        }

        if (mItems == null) {
            return;
        }

        mLastPosition   = mPanel.transform.localPosition;

        // Half an item is added before flooring, so the index steps at each item's midpoint: a
        // panel 350 left of its start with 200-wide items gives floor(450 / 200) = 2.
        int   aItemIndex    = Mathf.Max(Mathf.FloorToInt((mDefaultPosition.x - mLastPosition.x + ItemWidth * 0.5f) / ItemWidth), 0);
        int   aLineIndex    = Mathf.Max(Mathf.FloorToInt((mLastPosition.y - mDefaultPosition.y + ItemHeight * 0.5f) / ItemHeight), 0);

        if (init) {
            // A full pass starts one line and one item earlier when possible, so the cells just
            // before the base are filled too.
            aItemIndex = aItemIndex > 0 ? aItemIndex - 1 : aItemIndex;
            aLineIndex = aLineIndex > 0 ? aLineIndex - 1 : aLineIndex;
        }

        // 位置没变化，取消更新
        if (!init && mLineIndex == aLineIndex && mItemIndex == aItemIndex) {
            return;
        }

        mLineIndex  = aLineIndex;
        mItemIndex  = aItemIndex;

        // aArrayWidth holds the row count and aArrayHeight the column count.
        int aArrayWidth  = mItems.GetLength(0);
        int aArrayHeight = mItems.GetLength(1);

        // On scroll passes the range starts one line (or item) before the base along the scrolling
        // axes, covering lines base - 1 to base + rows - 2.
        int aBaseIndexX = !init && mScrollView.movement != UIScrollView.Movement.Horizontal ? -1 : 0; // 保持和新增方向相同，不然位置和更新匹配会错位
        int aBaseIndexY = !init && mScrollView.movement != UIScrollView.Movement.Vertical ? -1 : 0;


        // 开始更新
        bool    aEndUpdate  = true;

        for (int i = Mathf.Max(mLineIndex + aBaseIndexX, 0); i < mLineIndex + aArrayWidth + aBaseIndexX; ++i) {
            for (int j = Mathf.Max(mItemIndex + aBaseIndexY, 0); j < mItemIndex + aArrayHeight + aBaseIndexY; ++j) {
                int aIndex  = i * aArrayHeight + j;

                int aArrayX = i % aArrayWidth;
                int aArrayY = j % aArrayHeight;

                Vector3     aPos    = mItemDefaultPosition + new Vector3(ItemWidth * j, -(ItemHeight * i), 0f);

                // Scroll passes skip slots already at their cell; full passes rebind every slot.
                if (!init && mItems[aArrayX, aArrayY].transform.localPosition == aPos)
                    continue;

                // Once OnItemUpdate returns false or is unset, every later slot in this pass takes
                // the fallback branch without calling it for its own index.
                aEndUpdate  = aEndUpdate && (OnItemUpdate != null && OnItemUpdate(aIndex, aArrayX, aArrayY));

                if (aEndUpdate) {
                    mItems[aArrayX, aArrayY].SetActive(true);
                } else {
                    int aUpdateLineIndex    = mScrollView.movement != UIScrollView.Movement.Horizontal ? i - aArrayWidth : i;
                    int aUpdateItemIndex    = mScrollView.movement != UIScrollView.Movement.Vertical ? j - aArrayHeight : j;
                    int aUpdateIndex        = aUpdateLineIndex * aArrayHeight + aUpdateItemIndex;

                    int aUpdateArrayX       = aUpdateLineIndex % aArrayWidth;
                    int aUpdateArrayY       = aUpdateItemIndex % aArrayHeight;

                    aPos = mItemDefaultPosition + new Vector3(ItemWidth * aUpdateItemIndex, -(ItemHeight * aUpdateLineIndex), 0f);

                    mItems[aArrayX, aArrayY].SetActive(aUpdateLineIndex >= 0 && aUpdateItemIndex >= 0 && OnItemUpdate != null && OnItemUpdate(aUpdateIndex, aUpdateArrayX, aUpdateArrayY));
                }

                mItems[aArrayX, aArrayY].transform.localPosition    = aPos;
            }
        }

        // Only scroll passes report the base change; the callback's return value is ignored.
        if (!init && OnRootChange != null) {
            OnRootChange(mLineIndex * aArrayHeight + mItemIndex, mLineIndex, mItemIndex);
        }
    }


    public  float                   ItemWidth               = 200f;  // 元素宽度
    public  float                   ItemHeight              = 200f;  // 元素高度

    public  DragItemControllerInitEnd   OnInitializeEnd;    // 初始化完毕响应
    public  DragItemUpdateProc          OnItemUpdate;       // 单个元素刷新列表

    public  DragItemUpdateProc          OnRootChange;       // 当刷新结束后，基准位置发生了改变

    private UIPanel                 mPanel;                 // 滚动面板
    private UIScrollView            mScrollView;
    private GameObject              mItem;                  // 元素模板

    private Vector2                 mDefaultOffset;         // 初始剪裁偏移，用于跳转
    private Vector3                 mLastPosition;          // 上次更新坐标
    /// <summary>
    /// Panel position at Initialize, the zero-scroll origin for the line and item indices.
    /// </summary>
    private Vector3                 mDefaultPosition;       // 默认坐标

    private Vector3                 mItemDefaultPosition;   // 元素默认坐标

    private int                     mLineIndex              = 0;    // 基准元素
    private int                     mItemIndex              = 0;

    private GameObject[,]           mItems;
}
