/*
 * Shows a grid of warrior heads for IDs 1 to 1000, each given a flag of 1 or 0 from the role's
 * collection-book bits. An item controller creates the head objects and asks for each cell's
 * content through a callback. The panel tweens in on open and back on close, and its textures are
 * dropped once the closing tween ends. Clicking a head with a nonzero level opens that warrior's
 * info window.
 */
using UnityEngine;

public class UI_CollectionBook : UI_Base
{
    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;
    /// <summary>
    /// When set before opening, the list returns to its first line; it is cleared on each open, so
    /// later opens keep the previous line.
    /// </summary>
    public bool Reset;

    private UIWarriorHead[,] mWarriors;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
        // Callbacks are assigned before Initialize so they are in place when it runs.
        ItemController.OnInitializeEnd = ItemController_OnInit;
        ItemController.OnItemUpdate = ItemController_OnUpdate;
        ItemController.Initialize();
    }

    protected override void OnOpenUI(params object[] paramList)
    {
        ItemController.UpdateTo(Reset ? 0 : ItemController.RootLine, 0);
        Reset = false;

        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override void OnCloseTweenFinish()
    {
        // Releases textures loaded under this class's name, the same tag each head's Refresh
        // receives.
        Singleton<TextureManager>.Inst.Drop(typeof(UI_CollectionBook).ToString());
    }

    private void ItemController_OnInit(GameObject[,] items)
    {
        mWarriors = new UIWarriorHead[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                mWarriors[i, j] = items[i, j].GetComponent<UIWarriorHead>();
            }
        }
    }

    private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
    {
        // Data indices are zero-based and IDs one-based: index 0 shows ID 1, index 999 shows ID
        // 1000, and index 1000 gives 1001, which returns false for that item.
        ushort ID = (ushort)(dataIndex + 1);

        if (ID > 1000)
        {
            return false;
        }

        // The second argument is 1 when the ID's bit is set in the role's collection book,
        // otherwise 0.
        mWarriors[lineIndex, itemIndex].Refresh(
            ID,
            GFunction.Check_ByteFlag(Singleton<GRole>.Inst.RoleData.CollectionBook, ID) ? (byte)1 : (byte)0,
            0,
            typeof(UI_CollectionBook).ToString());

        mWarriors[lineIndex, itemIndex].SetEnable(true);
        return true;
    }

    public void Warrior_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        if (UIEventTrigger.current == null)
        {
            return;
        }

        if (UIEventTrigger.current.gameObject == null)
        {
            return;
        }

        UIWarriorHead button = UIEventTrigger.current.gameObject.GetComponent<UIWarriorHead>();

        if (button == null)
        {
            return;
        }

        // Heads whose fight data has level 0 open no info window.
        if (button.FightData.LV == 0)
        {
            return;
        }

        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(UIEventTrigger.current.gameObject.GetComponent<UIWarriorHead>().FightData);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        // Returning true after starting the reverse tween lets the close go ahead; texture cleanup
        // waits for OnCloseTweenFinish.
        PositionTweener.PlayReverse();
        return true;
    }
}
