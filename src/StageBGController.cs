using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 地圖背景
/// </summary>
public class StageBGController : MonoBehaviour
{
    /// <summary>
    /// 主要的背景貼圖
    /// </summary>
    [HideInInspector]
    public Sprite MainSprite;

    /// <summary>
    /// 偏移量
    /// </summary>
    float mOffset;

    /// <summary>
    /// 背景的圖片
    /// </summary>
    [HideInInspector]
    public List<SpriteRenderer> mBGRenderer = new List<SpriteRenderer>();

    /// <summary>
    /// 紀錄相機最後的位置
    /// </summary>
    Vector3 mLastPosition = Vector3.zero;

    /// <summary>
    /// 放置背景的圖片
    /// </summary>
    /// <param name="sprite"></param>
    public void Initialization(Sprite sprite)
    {
        if (sprite == null)
            return;

        MainSprite = sprite; /// 把圖片儲存起來

        foreach (SpriteRenderer oldRenderer in mBGRenderer)
            if (oldRenderer != null)
                Destroy(oldRenderer.gameObject);
        mBGRenderer.Clear(); /// 重置背景所使用到的圖片

        // The tile count is floor(1024 / sprite height), plus 2 if the sprite is shorter than 1024
        // pixels and plus 1 otherwise, and never fewer than two. A 768-pixel sprite gives 1 + 2 = 3
        // tiles. mOffset is half the height difference from 1024, in world units:
        // (768 - 1024) × 0.01 / 2 = -1.28.
        int maxSpirte = 1024f > MainSprite.textureRect.height ? 2 : 1; /// 1024 是 ＷＩＤＥ的最大值

        ///---------------------------------------------------------------------------------
        /// 計算出要產生幾個背景
        /// 至少產生兩個 否貼圖會被拉長
        /// 因為ngui的預設攝影機只有filter到 -1024 ~ 1024 的ｘ軸範圍
        /// 所以超出範圍會被強迫拉伸 所以保持畫面的和諧以及品質
        /// 至少需要兩個圖片在ｙ軸方向不重複
        int count = Mathf.Max(2, Mathf.FloorToInt(1024f / MainSprite.textureRect.height) + maxSpirte);

        /// 1 pixel 是 0.01 world position (ngui 原則)
        /// 偏移量只要超過解析度的第四分之一就會偏移背景到可以重用的狀態
        /// （攝影機有個偏移位置，不在圖片正中間）
        mOffset = (MainSprite.textureRect.height - 1024f) * 0.01f / 2;

        /// 全部生成
        for (int i = 0; i < count; i++)
        { 
            /// 新的背景物件
            Transform obj = new GameObject((i + 1).ToString("0000")).transform;

            /// 隸屬到那個世界
            obj.parent = transform;

            /// 放置在該放的位置
            obj.localPosition = new Vector3(0, MainSprite.textureRect.height * 0.01f * i + mOffset, 0);

            /// 初始化縮放大小
            obj.localScale = Vector3.one;

            /// 貼圖
            SpriteRenderer tRender = NGUITools.AddMissingComponent<SpriteRenderer>(obj.gameObject);

            /// 背景貼圖
            tRender.sprite = MainSprite;

            /// 放置最底層
            tRender.sortingLayerID = 1;

            /// 加入背景集合
            mBGRenderer.Add(tRender);
        }
    }

#region 更新程序 當場景移動時
    /// <summary>
    /// 更新掃描
    /// </summary>
    void Update()
    {
        // If this object moved down since last frame, the scroll-up wrap runs; if it moved up, the
        // scroll-down wrap runs; if it did not move, neither runs.
        if (mLastPosition.y - transform.position.y > 0)
            UpdateCameraScrollUp();
        if (mLastPosition.y - transform.position.y < 0)
            UpdateCameraScrollDown();


        mLastPosition = transform.position;
    }

    /// <summary>
    /// 更新畫面
    /// </summary>
    void UpdateCameraScrollUp()
    {
        if (MainSprite == null)
            return;

        if (mBGRenderer.Count <= 0) /// 背景分布至少要有兩個
            return;

        SpriteRenderer firstRenderer = mBGRenderer[0];
        SpriteRenderer lastRenderer = mBGRenderer[mBGRenderer.Count - 1];

        int range = 0;

        // mBGRenderer stays ordered bottom to top. While the camera is at least mOffset above the
        // top tile, the bottom tile moves one tile height above it (768 pixels is 7.68 units). At
        // most 10 tiles move per call.
        while (Camera.main.transform.position.y - lastRenderer.transform.position.y >= mOffset && range < 10)
        {
            mBGRenderer.RemoveAt(0);
            firstRenderer.transform.localPosition = new Vector3(0, lastRenderer.transform.localPosition.y + MainSprite.textureRect.height * 0.01f, 0);
            mBGRenderer.Add(firstRenderer);
            firstRenderer = mBGRenderer[0];
            lastRenderer = mBGRenderer[mBGRenderer.Count - 1];
            range++;
        }
    }

    void UpdateCameraScrollDown()
    {
        if (MainSprite == null)
            return;

        if (mBGRenderer.Count <= 0) /// 背景分布至少要有兩個
            return;

        SpriteRenderer firstRenderer = mBGRenderer[0];
        SpriteRenderer lastRenderer = mBGRenderer[mBGRenderer.Count - 1];

        int range = 0;

        while (Camera.main.transform.position.y - firstRenderer.transform.position.y <= -mOffset && range < 10)
        {
            // This is the mirror case. The top tile moves one height below the bottom tile, and
            // every other tile is restacked above it in order, so all positions are rewritten and
            // the bottom-to-top order holds.
            List<SpriteRenderer> tList = mBGRenderer.GetRange(0, mBGRenderer.Count - 1);
            mBGRenderer.Clear();
            lastRenderer.transform.localPosition = new Vector3(0, firstRenderer.transform.localPosition.y - MainSprite.textureRect.height * 0.01f, 0);
            mBGRenderer.Add(lastRenderer);
            for (int i = 0; i < tList.Count; i++)
            {
                tList[i].transform.localPosition = new Vector3(0, mBGRenderer[mBGRenderer.Count - 1].transform.localPosition.y + MainSprite.textureRect.height * 0.01f, 0);
                mBGRenderer.Add(tList[i]);
            }

            firstRenderer = mBGRenderer[0];
            lastRenderer = mBGRenderer[mBGRenderer.Count - 1];
            range++;
        }
    }
#endregion
}
