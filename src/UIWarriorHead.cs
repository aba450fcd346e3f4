/*
 * Fills one warrior portrait cell from a warrior ID, level and limit level. Refresh computes the
 * fight data and reads the table record, then switches each optional sprite or label on or off and
 * sets its content. SetEnable tints most of the same widgets white or gray. Any widget field may
 * be left unassigned, so every widget step is guarded and skipped when the widget is absent. The
 * head texture is requested under the caller's owner string, so the caller can later drop all the
 * textures it loaded together, as UI_Assist does on close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIWarriorHead : MonoBehaviour
{
    public UILabel Label_Info;
    public UILabel Label_Count;
    public UILabel Label_Limit;
    public UISprite Sprite_Choose;
    public UISprite Sprite_Using;
    public UISprite Sprite_CanEvolution;
    public UISprite Sprite_Leader;
    public UISprite Sprite_Career;
    public UISprite Sprite_Element;
    public UISprite Sprite_New;
    public UISprite Sprite_Lock;
    public UISprite Sprite_Star;
    public UISprite Sprite_StarBG;
    public UISprite Sprite_Statue;
    public UISprite Sprite_Ban;
    public UISprite Sprite_Expedition;
    public UITexture Texture_Head;

    public static List<Texture> WarriorHeads = new List<Texture>();

    /// <summary>
    /// Holds the fight data from the latest Refresh call, including calls that end early for statue
    /// cells.
    /// </summary>
    TWarriorFightData mFightData;
    public TWarriorFightData FightData { get { return mFightData; } }

    public void Refresh(
        ushort warriorID,
        byte level,
        byte limitLv,
        string owner,
        bool isLeader = false,
        bool isUsing = false,
        bool canEvolution = false,
        bool isNew = false,
        bool isLock = false,
        EWarriorInfo infoKind = EWarriorInfo.None,
        int count = 0,
        bool isStatue = false,
        bool isBan = false,
        bool isExpedition = false)
    {
        // Computed before the statue check, so FightData reflects this call even when the cell
        // turns out to be a statue.
        mFightData = GFunction.Get_Warrior_FightData(warriorID, level, limitLv);

        if (Sprite_Statue != null)
        {
            Sprite_Statue.gameObject.SetActive(isStatue);

            // A statue cell hides every child but the statue and returns, leaving the rest of the
            // cell as it was.
            if (isStatue)
            {
                // Sprite_Statue is one of these children, so this loop also hides it and it has to
                // be switched back on afterwards.
                for (int i = 0; i < transform.childCount; i++)
                    transform.GetChild(i).gameObject.SetActive(false);

                Sprite_Statue.gameObject.SetActive(true);
                return;
            }
        }

        TWarriorData data;
        // An ID that is not in the table yields a fallback record instead of throwing, so later
        // steps can read data fields without further checks.
        if (GData.WarriorData.ContainsKey(warriorID))
            data = GData.WarriorData[warriorID];
        else
            data = new TWarriorData(true);

        // A cell counts as filled only for a record with a nonzero ID and a level above zero; for
        // example, ID 5 at level 0 hides the head, element and career and draws stars for 0.
        bool isActive = data.ID != 0 && level > 0;

        if (Texture_Head != null)
        {
            // Cleared first so that a reused cell which is now inactive does not keep the previous
            // warrior's texture.
            Texture_Head.mainTexture = null;
            if (isActive)
            {
                TextureManager.Inst.Pick(GFunction.Get_Warrior_SmallHead(warriorID), owner, Texture_Head);
            }

            Texture_Head.gameObject.SetActive(isActive);
        }

        if (Sprite_Element != null)
        {
            Sprite_Element.spriteName = isActive ? GFunction.Get_Warrior_Element_Sprite(data.Element, false) : string.Empty;
            Sprite_Element.gameObject.SetActive(isActive);
        }

        if (Sprite_Career != null)
        {
            Sprite_Career.spriteName = isActive ? GFunction.Get_Warrior_Career_Sprite(data.Career, false) : string.Empty;
            Sprite_Career.gameObject.SetActive(isActive);
        }

        if (Sprite_Star != null)
        {
            // The star sprite stays visible even on empty cells, where it is drawn for star value
            // 0.
            Sprite_Star.spriteName = GFunction.Get_Warrior_Star_Sprite(isActive ? data.Star : (byte)0, true, false);
            Sprite_Star.gameObject.SetActive(true);
        }

        if (Sprite_StarBG != null)
        {
            // The background is picked from the element value rather than the star count, and the
            // third argument is true only when warriorID equals UInt16.MaxValue (65535).
            Sprite_StarBG.spriteName = GFunction.Get_Warrior_Star_Sprite(isActive ? (byte)(int)data.Element : (byte)0, false, warriorID == UInt16.MaxValue);
            Sprite_StarBG.gameObject.SetActive(true);
        }

        if (Sprite_Leader != null)
            Sprite_Leader.gameObject.SetActive(isLeader);

        if (Sprite_Using != null)
        {
            Sprite_Using.gameObject.SetActive(isUsing);
            // Restarts the alpha tween so that a reused cell's animation begins from its start;
            // the sprite's object must carry a TweenAlpha component.
            Sprite_Using.GetComponent<TweenAlpha>().ResetToBeginning();
        }

        if (Sprite_CanEvolution != null)
        {
            Sprite_CanEvolution.gameObject.SetActive(canEvolution);
            Sprite_CanEvolution.GetComponent<TweenAlpha>().ResetToBeginning();
        }

        if (Sprite_New != null)
            Sprite_New.gameObject.SetActive(isNew);

        if (Sprite_Lock != null)
            Sprite_Lock.gameObject.SetActive(isLock);

        if (Label_Count != null)
        {
            // A count of 0 or less leaves the label empty but active; Sprite_Choose below uses the
            // same test, so a count of 3 both prints "3" and shows the choose marker.
            Label_Count.text = count > 0 ? count.ToString() : string.Empty;
            Label_Count.gameObject.SetActive(true);
        }

        if (Sprite_Choose != null)
            Sprite_Choose.gameObject.SetActive(count > 0);

        if (Label_Limit != null)
        {
            // The text is always written but shown only for a positive limit level, so LimitLV 2
            // shows "+2" and LimitLV 0 shows nothing.
            Label_Limit.text = "+" + mFightData.LimitLV.ToString();
            Label_Limit.gameObject.SetActive(mFightData.LimitLV > 0);
        }

        if (Sprite_Ban != null)
        {
            Sprite_Ban.gameObject.SetActive(isBan);
        }

        if (Sprite_Expedition != null)
        {
            Sprite_Expedition.gameObject.SetActive(isExpedition);
            Sprite_Expedition.GetComponent<TweenAlpha>().ResetToBeginning();
        }

        if (Label_Info != null)
        {
            switch (infoKind)
            {
                case EWarriorInfo.Lv:
                    // "MAX" appears only when the table gives a positive MaxLV and the level has
                    // reached it; with MaxLV 50, level 50 shows "LV MAX" and level 49 shows "LV
                    // 49", and with MaxLV 0 the number is always shown.
                    Label_Info.text = "LV " + (data.MaxLV > 0 && level >= data.MaxLV ? "MAX" : level.ToString());
                    Label_Info.gameObject.SetActive(true);
                    break;

                case EWarriorInfo.Power:
                    // Power, HP and restore are each read from fight data computed again for the
                    // same ID, level and limit level.
                    Label_Info.text = "ATK\n" + GFunction.Get_Warrior_Power(GFunction.Get_Warrior_FightData(warriorID, level, limitLv)).ToString();
                    Label_Info.gameObject.SetActive(true);
                    break;

                case EWarriorInfo.Hp:
                    Label_Info.text = "HP\n" + GFunction.Get_Warrior_HP(GFunction.Get_Warrior_FightData(warriorID, level, limitLv)).ToString();
                    Label_Info.gameObject.SetActive(true);
                    break;

                case EWarriorInfo.Restore:
                    Label_Info.text = "RE\n" + GFunction.Get_Warrior_Restore(GFunction.Get_Warrior_FightData(warriorID, level, limitLv)).ToString();
                    Label_Info.gameObject.SetActive(true);
                    break;

                case EWarriorInfo.ID:
                    Label_Info.text = "NO." + warriorID.ToString();
                    Label_Info.gameObject.SetActive(true);
                    break;

                case EWarriorInfo.Cost:
                    Label_Info.text = "COST\n" + data.Cost.ToString();
                    Label_Info.gameObject.SetActive(true);
                    break;

                // EWarriorInfo.None and any other kind without a case hide the label.
                default:
                    Label_Info.gameObject.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Only changes tint: Label_Limit, Sprite_Choose, Sprite_CanEvolution, Sprite_Statue,
    /// Sprite_Ban and Sprite_Expedition are left untouched. Each test uses Unity object truthiness,
    /// which is false for an unassigned or destroyed widget.
    /// </summary>
    public void SetEnable(bool value)
    {
        if (Label_Info)
            Label_Info.color = value ? Color.white : Color.gray;

        if (Label_Count)
            Label_Count.color = value ? Color.white : Color.gray;

        if (Sprite_Using)
            Sprite_Using.color = value ? Color.white : Color.gray;

        if (Sprite_Leader)
            Sprite_Leader.color = value ? Color.white : Color.gray;

        if (Sprite_Career)
            Sprite_Career.color = value ? Color.white : Color.gray;

        if (Sprite_Element)
            Sprite_Element.color = value ? Color.white : Color.gray;

        if (Texture_Head)
            Texture_Head.color = value ? Color.white : Color.gray;

        if (Sprite_New)
            Sprite_New.color = value ? Color.white : Color.gray;

        if (Sprite_Lock)
            Sprite_Lock.color = value ? Color.white : Color.gray;

        if (Sprite_Star)
            Sprite_Star.color = value ? Color.white : Color.gray;

        if (Sprite_StarBG)
            Sprite_StarBG.color = value ? Color.white : Color.gray;
    }
}
