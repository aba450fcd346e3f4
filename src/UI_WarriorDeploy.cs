/*
 * Builds a paged team-deploy screen. A drag-item controller hands over a grid of cell objects, and
 * the matching component references are cached in mDeploys. Each cell is then filled from one of
 * the role's deploy slots, with cost, HP, restore and per-element power summed over up to four
 * warriors. The controller's root-change callback and the Next/Prev buttons both record the
 * current page in the role's Deploy_LastIndex, and opening the screen scrolls back to that page.
 * Tapping a warrior in the centred cell opens the bag for editing. Holding a warrior for 0.6
 * seconds without dragging opens its info.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

public class UI_WarriorDeploy : UI_Base
{
    /// <summary>
    /// Holds cached component references for one grid cell. Each four-element array is indexed by
    /// team slot k, which maps to the cell child "TeamMate_(k+1)".
    /// </summary>
    public class DeployItem
    {
        public UILabel Label_Cost;
        public UILabel Label_Hp;
        public UILabel Label_Restore;
        public UILabel Label_Element_Metal;
        public UILabel Label_Element_Wood;
        public UILabel Label_Element_Water;
        public UILabel Label_Element_Fire;
        public UILabel Label_Element_Earth;
        public UILabel Label_Team;
        /// <summary>
        /// The array length of 4 matches the fixed loop bound of 4 used in ItemController_OnInit
        /// and ItemController_OnUpdate.
        /// </summary>
        public UIWidget[] Widget_Warriors = new UIWidget[4];
        public UIEventTrigger[] Trigger_Warriors = new UIEventTrigger[4];
        public UIWarriorHead[] Warriors = new UIWarriorHead[4];
        public UILabel[] Label_Lv = new UILabel[4];
        public UILabel[] Label_PassiveSkill_Name = new UILabel[4];
        public UILabel[] Label_PassiveSkill_Explane = new UILabel[4];
    }

    public TweenPosition PositionTweener;
    public UIDragItemController ItemController;

    /// <summary>
    /// Warrior_OnPress sets this and Warrior_OnRelease clears it. While it is non-null, Update
    /// times a long press on this trigger.
    /// </summary>
    private UIEventTrigger mPressedWarrior;
    private DateTime mPressTime;
    /// <summary>
    /// World x position of the pressed trigger at press time, used by Update to tell a hold apart
    /// from a drag.
    /// </summary>
    private float mPressedStartAxisX;

    /// <summary>
    /// Indexed [line, item] with the same shape as the controller's item grid. It stays null until
    /// ItemController_OnInit runs.
    /// </summary>
    private DeployItem[,] mDeploys;
    public DeployItem[,] Deploys { get { return mDeploys; } }

    void Update()
    {
        if (mPressedWarrior != null)
        {
            // A hold of at least 0.6 seconds counts as a long press. For example, a press at time
            // t opens the info screen on the first frame at or after t+0.6.
            if ((DateTime.Now - mPressTime).TotalSeconds >= 0.6f)
            {
                if (mPressedWarrior.TriggerInfo != null)
                {
                    // The cast relies on ItemController_OnUpdate only ever assigning a
                    // TWarriorFightData, or null, to TriggerInfo.
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorInfo>(
                        (TWarriorFightData)mPressedWarrior.TriggerInfo);
                }

                // Clearing the pressed trigger right after opening makes the info screen open once
                // per press instead of on every later frame.
                Warrior_OnRelease();
            }
            else if (Mathf.Abs(mPressedWarrior.transform.position.x - mPressedStartAxisX) > 0.05f)
            {
                Warrior_OnRelease();
            }
        }
    }

    /// <summary>
    /// The callbacks are assigned before Initialize is called, so they are in place for whatever
    /// the controller invokes during initialization.
    /// </summary>
    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;

        ItemController.OnInitializeEnd = ItemController_OnInit;
        ItemController.OnItemUpdate = ItemController_OnUpdate;
        ItemController.OnRootChange = ItemController_OnChange;
        ItemController.Initialize();
    }

    /// <summary>
    /// Looks up every widget by fixed child path in each cell. Each cell must contain these paths,
    /// otherwise GetComponent is called on a null transform.
    /// </summary>
    private void ItemController_OnInit(GameObject[,] items)
    {
        mDeploys = new DeployItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                mDeploys[i, j] = new DeployItem();
                for (int k = 0; k < 4; k++)
                {
                    mDeploys[i, j].Widget_Warriors[k] = 
                        items[i, j].transform.FindChild(
                            "TeamMate_" + (k + 1).ToString()).GetComponent<UIWidget>();
                    mDeploys[i, j].Trigger_Warriors[k] =
                        items[i, j].transform.FindChild(
                            "TeamMate_" + (k + 1).ToString()).GetComponent<UIEventTrigger>();
                    mDeploys[i, j].Warriors[k] =
                        items[i, j].transform.FindChild(
                            "TeamMate_" + (k + 1).ToString()).FindChild(
                            "WarriorHead").GetComponent<UIWarriorHead>();
                    mDeploys[i, j].Label_Lv[k] =
                        items[i, j].transform.FindChild(
                            "TeamMate_" + (k + 1).ToString()).FindChild(
                            "Label_Lv").GetComponent<UILabel>();
                    mDeploys[i, j].Label_PassiveSkill_Name[k] =
                        items[i, j].transform.FindChild(
                            "TeamMate_" + (k + 1).ToString()).FindChild(
                            "Label_PassiveSkill_Name").GetComponent<UILabel>();
                    mDeploys[i, j].Label_PassiveSkill_Explane[k] =
                        items[i, j].transform.FindChild(
                            "TeamMate_" + (k + 1).ToString()).FindChild(
                            "Label_PassiveSkill_Explane").GetComponent<UILabel>();
                }
                mDeploys[i, j].Label_Cost =
                    items[i, j].transform.FindChild(
                    "Sprite_CostBG").FindChild(
                    "Label_Cost").GetComponent<UILabel>();
                mDeploys[i, j].Label_Hp =
                    items[i, j].transform.FindChild(
                    "Label_Hp").GetComponent<UILabel>();
                mDeploys[i, j].Label_Restore =
                    items[i, j].transform.FindChild(
                    "Label_Restore").GetComponent<UILabel>();
                mDeploys[i, j].Label_Element_Metal =
                    items[i, j].transform.FindChild(
                    "Sprite_ElementBG").FindChild(
                    "Label_Element_Metal").GetComponent<UILabel>();
                mDeploys[i, j].Label_Element_Wood =
                    items[i, j].transform.FindChild(
                    "Sprite_ElementBG").FindChild(
                    "Label_Element_Wood").GetComponent<UILabel>();
                mDeploys[i, j].Label_Element_Water =
                    items[i, j].transform.FindChild(
                    "Sprite_ElementBG").FindChild(
                    "Label_Element_Water").GetComponent<UILabel>();
                mDeploys[i, j].Label_Element_Fire =
                    items[i, j].transform.FindChild(
                    "Sprite_ElementBG").FindChild(
                    "Label_Element_Fire").GetComponent<UILabel>();
                mDeploys[i, j].Label_Element_Earth =
                    items[i, j].transform.FindChild(
                    "Sprite_ElementBG").FindChild(
                    "Label_Element_Earth").GetComponent<UILabel>();
                mDeploys[i, j].Label_Team =
                    items[i, j].transform.FindChild(
                    "Sprite_Team").FindChild(
                    "Label_Team").GetComponent<UILabel>();
            }
        }
    }
    /// <summary>
    /// Fills cell [lineIndex, itemIndex] with deploy slot dataIndex. It returns false without
    /// touching the cell when the index is not a valid deploy index.
    /// </summary>
    private bool ItemController_OnUpdate(int dataIndex, int lineIndex, int itemIndex)
    {
        if (!GFunction.Check_Role_DeployIndex(dataIndex))
        {
            return false;
        }

        // Cost is summed as an int. The other totals are uints accumulated through GFunction.Inc.
        int cost = 0;
        uint hp = 0;
        uint restore = 0;
        uint metal = 0;
        uint wood = 0;
        uint water = 0;
        uint fire = 0;
        uint earth = 0;

        for (int j = 0; j < 4; j++)
        {
            // Each slot is blanked first, so an empty or invalid slot does not keep the heads or
            // labels from a deploy the cell showed before.
            mDeploys[lineIndex, itemIndex].Trigger_Warriors[j].TriggerInfo = null;
            mDeploys[lineIndex, itemIndex].Warriors[j].Refresh(0, 0, 0,
                typeof(UI_WarriorDeploy).ToString(),
                false, false,
                false, false, false, EWarriorInfo.None, 0, false, false, false);
            mDeploys[lineIndex, itemIndex].Label_Lv[j].text = string.Empty;
            mDeploys[lineIndex, itemIndex].Label_PassiveSkill_Name[j].text = string.Empty;
            mDeploys[lineIndex, itemIndex].Label_PassiveSkill_Explane[j].text = string.Empty;

            // A skipped slot adds nothing to the totals and keeps a null TriggerInfo, so
            // Warrior_OnPress ignores presses on it.
            if (!GFunction.Check_Role_WarriorIndex(
                Singleton<GRole>.Inst.Deploys[dataIndex].WarriorIndex[j]))
            {
                continue;
            }

            // The deploy's WarriorIndex entries are indices into the role's warrior list, not
            // warrior IDs.
            TWarriorSaveData warrior = Singleton<GRole>.Inst.RoleData.Warriors[
                (int)Singleton<GRole>.Inst.Deploys[dataIndex].WarriorIndex[j]];
            if (!GData.WarriorData.ContainsKey(warrior.WarriorID))
            {
                continue;
            }

            TWarriorFightData wfd = GFunction.Get_Warrior_FightData(
                warrior.WarriorID, warrior.LV, warrior.LimitLV);
            ushort id = GFunction.Get_Warrior_PassiveSkillID(wfd.ID, wfd.LV);

            // For example, warriors costing 3 and 5 give a cost of 8, shown as "COST: 8/<max>".
            cost += GData.WarriorData[warrior.WarriorID].Cost;
            GFunction.Inc(ref hp, GFunction.Get_Warrior_HP(wfd));
            GFunction.Inc(ref restore, GFunction.Get_Warrior_Restore(wfd));

            // Only the total for the warrior's own element receives its power. An element outside
            // these five cases adds to no total.
            switch (GData.WarriorData[warrior.WarriorID].Element)
            {
                case EElement.Metal:
                    GFunction.Inc(ref metal, GFunction.Get_Warrior_Power(wfd));
                    break;
                case EElement.Wood:
                    GFunction.Inc(ref wood, GFunction.Get_Warrior_Power(wfd));
                    break;
                case EElement.Water:
                    GFunction.Inc(ref water, GFunction.Get_Warrior_Power(wfd));
                    break;
                case EElement.Fire:
                    GFunction.Inc(ref fire, GFunction.Get_Warrior_Power(wfd));
                    break;
                case EElement.Earth:
                    GFunction.Inc(ref earth, GFunction.Get_Warrior_Power(wfd));
                    break;
            }

            // Storing the fight data on the trigger is what lets a long press open UI_WarriorInfo
            // for this warrior.
            mDeploys[lineIndex, itemIndex].Trigger_Warriors[j].TriggerInfo = wfd;
            mDeploys[lineIndex, itemIndex].Warriors[j].Refresh(wfd.ID, wfd.LV, wfd.LimitLV,
                typeof(UI_WarriorDeploy).ToString(),
                false, false,
                false, false, false, EWarriorInfo.None, 0, false, false, false);
            mDeploys[lineIndex, itemIndex].Label_Lv[j].text = "LV" + wfd.LV.ToString();
            // The skill name and explanation are left blank when the passive skill ID has no
            // SkillData entry.
            mDeploys[lineIndex, itemIndex].Label_PassiveSkill_Name[j].text =
                GData.SkillData.ContainsKey(id) ?
                Singleton<GString>.Inst[GData.SkillData[id].Name] :
                string.Empty;
            mDeploys[lineIndex, itemIndex].Label_PassiveSkill_Explane[j].text =
                GData.SkillData.ContainsKey(id) ?
                Singleton<GString>.Inst[GData.SkillData[id].Explain] :
                string.Empty;
        }

        // The maximum cost comes from the role's level.
        mDeploys[lineIndex, itemIndex].Label_Cost.text =
            "COST: " + cost.ToString() + "/" + 
            GFunction.Get_Role_MaxCost(Singleton<GRole>.Inst.RoleData.Level);
        mDeploys[lineIndex, itemIndex].Label_Hp.text =
            ": " + hp.ToString();
        mDeploys[lineIndex, itemIndex].Label_Restore.text =
            ": " + restore.ToString();
        // Each element label is a localized caption from GString followed by the summed power of
        // that element.
        mDeploys[lineIndex, itemIndex].Label_Element_Metal.text =
            Singleton<GString>.Inst[60035] + ": " + metal.ToString();
        mDeploys[lineIndex, itemIndex].Label_Element_Wood.text =
            Singleton<GString>.Inst[60036] + ": " + wood.ToString();
        mDeploys[lineIndex, itemIndex].Label_Element_Water.text =
            Singleton<GString>.Inst[60037] + ": " + water.ToString();
        mDeploys[lineIndex, itemIndex].Label_Element_Fire.text =
            Singleton<GString>.Inst[60038] + ": " + fire.ToString();
        mDeploys[lineIndex, itemIndex].Label_Element_Earth.text =
            Singleton<GString>.Inst[60039] + ": " + earth.ToString();
        // The team number is shown 1-based, so deploy index 0 appears as "1".
        mDeploys[lineIndex, itemIndex].Label_Team.text =
            (dataIndex + 1).ToString();

        return true;
    }
    /// <summary>
    /// When the controller's root cell changes, its deploy index is stored as the role's last
    /// deploy index, truncated to a byte. Invalid indices are rejected.
    /// </summary>
    private bool ItemController_OnChange(int dataIndex, int lineIndex, int itemIndex)
    {
        if (!GFunction.Check_Role_DeployIndex(dataIndex))
        {
            return false;
        }

        Singleton<GRole>.Inst.Deploy_LastIndex = (byte)dataIndex;

        return true;
    }

    /// <summary>
    /// Order: drop this screen from the previous-screen record, scroll to the last deploy, run the
    /// base open, then slide the panel in.
    /// </summary>
    protected override void OnOpenUI(object[] paramList)
    {
        UI_Previous previousUI = (UI_Previous)
            MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
        if (previousUI != null)
        {
            previousUI.Clear(typeof(UI_WarriorDeploy).ToString());
        }

        ItemController.UpdateTo(0, Singleton<GRole>.Inst.Deploy_LastIndex);

        base.OnOpenUI(paramList);

        PositionTweener.PlayForward();
    }
    /// <summary>
    /// Fires the guide step once the open tween has finished.
    /// </summary>
    protected override void OnOpenTweenFinish()
    {
        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorDeployOpen);
    }
    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();

        return true;
    }
    /// <summary>
    /// Texture references are dropped only after the close tween, once the panel has slid out.
    /// </summary>
    protected override void OnCloseTweenFinish()
    {
        Singleton<TextureManager>.Inst.Drop(typeof(UI_WarriorDeploy).ToString());
    }

    /// <summary>
    /// The click sound plays even when the tap is then ignored.
    /// </summary>
    public void Warrior_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        if (UIEventTrigger.current == null)
        {
            return;
        }

        GameObject root = ItemController.RootItem;
        if (root == null)
        {
            return;
        }
        // Only triggers whose parent is the controller's current root item react, so taps on
        // neighbouring cells do nothing.
        if (root.transform != UIEventTrigger.current.transform.parent)
        {
            return;
        }

        Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorBagStart);

        // The reset flags are set on an already-created bag screen before it is opened in Deploy
        // mode, with this screen passed along.
        UI_WarriorBag bagUI = (UI_WarriorBag)
            MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
        if (bagUI != null)
        {
            bagUI.ResetView = true;
            bagUI.ResetChoose = true;
            bagUI.UpdateDeploy = true;
        }
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_WarriorBag>(EWarriorBag.Deploy, this);
    }

    /// <summary>
    /// Empty slots (null TriggerInfo) never start long-press timing.
    /// </summary>
    public void Warrior_OnPress()
    {
        if (UIEventTrigger.current.TriggerInfo == null)
        {
            return;
        }

        mPressedWarrior = UIEventTrigger.current;
        mPressTime = DateTime.Now;
        mPressedStartAxisX = UIEventTrigger.current.transform.position.x;
    }
    public void Warrior_OnRelease()
    {
        mPressedWarrior = null;
    }

    public void Button_Next_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        // The index is clamped to 0..4, which gives five pages. The arithmetic is done in int
        // before the byte cast, so Prev at 0 computes -1, clamps to 0 and stays on the first page.
        // Next at 4 stays at 4.
        Singleton<GRole>.Inst.Deploy_LastIndex =
            (byte)Mathf.Clamp(Singleton<GRole>.Inst.Deploy_LastIndex + 1, 0, 4);
        ItemController.UpdateTo(0, Singleton<GRole>.Inst.Deploy_LastIndex);
    }
    public void Button_Prev_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        Singleton<GRole>.Inst.Deploy_LastIndex =
            (byte)Mathf.Clamp(Singleton<GRole>.Inst.Deploy_LastIndex - 1, 0, 4);
        ItemController.UpdateTo(0, Singleton<GRole>.Inst.Deploy_LastIndex);
    }
}
