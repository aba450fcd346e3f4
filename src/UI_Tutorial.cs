/*
 * Lists tutorials in a recycled grid, one slot per entry in GData.TutorialData. Each slot carries
 * its tutorial record, and clicking one opens UI_TextArea with the tutorial's title ID and
 * localized content.
 */
using UnityEngine;


public class UI_Tutorial : UI_Base
{
    /// <summary>
    /// Cached trigger and title label for one pooled slot.
    /// </summary>
    private class Tutorialtem
    {
        public UIEventTrigger Trigger;
        public UILabel Label_Title;
    }

    #region Unity Member

    public TweenPosition PositionTweener;

    public UIDragItemController ItemController = null;

    #endregion

    private Tutorialtem[,] mTutorials;

    #region Overrides

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.300f;

        ItemController.OnInitializeEnd = ItemController_OnInit;
        ItemController.OnItemUpdate = ItemController_OnUpdate;

        ItemController.Initialize();
    }

    /// <summary>
    /// Builds the slot cache with the pooled grid's dimensions; each slot needs a Label_Title
    /// child.
    /// </summary>
    private void ItemController_OnInit(GameObject[,] items)
    {
        mTutorials = new Tutorialtem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                mTutorials[i, j] = new Tutorialtem();
                mTutorials[i, j].Trigger = items[i, j].GetComponent<UIEventTrigger>();
                mTutorials[i, j].Label_Title = items[i, j].transform.FindChild("Label_Title").GetComponent<UILabel>();
            }
        }
    }

    /// <summary>
    /// Tutorial keys start at 1, so data index 0 maps to key 1. The first missing key returns
    /// false, which marks the end of the data.
    /// </summary>
    private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
    {
        ushort mIndex = (ushort)(dataIndex + 1);
        if (false == GData.TutorialData.ContainsKey(mIndex))
        {
            return false;
        }

        mTutorials[lineIndex, itemIndex].Trigger.TriggerInfo = GData.TutorialData[mIndex];
        mTutorials[lineIndex, itemIndex].Label_Title.text = Singleton<GString>.Inst[GData.TutorialData[mIndex].Title];

        return true;
    }

    protected override void OnOpenUI(object[] paramList)
    {
        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    #endregion

    #region On Click

    /// <summary>
    /// Ignores clicks that have no current trigger or whose slot has no tutorial attached yet.
    /// </summary>
    public void Tutorial_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.TriggerInfo == null)
        {
            return;
        }

        TTutorialData mData = (TTutorialData)UIEventTrigger.current.TriggerInfo;

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_TextArea>((int)mData.Title, Singleton<GString>.Inst[mData.Content]);
    }

    #endregion
}
