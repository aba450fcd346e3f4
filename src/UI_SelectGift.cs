/*
 * Shows the gift table as a grid of reusable slots in a drag item controller and passes the key of
 * the tapped gift back to whoever opened the panel. OnLoadComplete registers InitItemController
 * and UpdateItemController with the controller. It does this before calling Initialize. OnOpenUI
 * then stores the caller's callback and scrolls back to the start. Each slot shows either a
 * warrior head or an award sprite, depending on the gift kind. Each slot also stores its gift key
 * on its event trigger, and Gift_OnClick reads it back from UIEventTrigger.current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_SelectGift : UI_Base
{
    //-------------------------------------------------
    //Private

    private class GiftItem
    {
        public UIEventTrigger EventTrigger;
        public UILabel Label_Item;
        public UISprite Sprite_Gift;
        public UIWarriorHead WarriorHead;
    }

    /// <summary>
    /// Cached components for each slot, indexed [line, item] in the same shape as the controller's
    /// GameObject grid. They are built once in InitItemController and reused each time a slot is
    /// refilled.
    /// </summary>
    private GiftItem[,] mGiftItemAy;

    /// <summary>
    /// Taken from paramList[0] on every open. If it stays null, a tap still closes the panel but
    /// reports nothing.
    /// </summary>
    private CheckBoxCallback mCallback = null;

    //-------------------------------------------------
    //Public

    public TweenPosition PositionTweener;

    public UIDragItemController ItemController;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;

        // Both handlers are assigned before Initialize runs, so the controller already has them
        // when it starts.
        ItemController.OnInitializeEnd = new DragItemControllerInitEnd(InitItemController);
        ItemController.OnItemUpdate = new DragItemUpdateProc(UpdateItemController);

        ItemController.Initialize();
    }

    /// <summary>
    /// Expects paramList[0] to be a CheckBoxCallback. An empty array throws, and so does a value of
    /// another type when it is cast.
    /// </summary>
    protected override void OnOpenUI(object[] paramList)
    {
        //Set Callback
        mCallback = (CheckBoxCallback)paramList[0];
        //Set ItemContorller        
        ItemController.UpdateTo(0, 0);

        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    //-----------------
    //ItemController

    private UI_Previous mPrevious;

    /// <summary>
    /// Looks up three children by name on each slot object. If a slot lacks one of them, FindChild
    /// returns null and the GetComponent call throws.
    /// </summary>
    private void InitItemController(GameObject[,] items)
    {
        //Fix List
        mGiftItemAy = new GiftItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
			for (int j = 0; j < items.GetLength(1); ++j)
			{
                mGiftItemAy[i, j] = new GiftItem();
                mGiftItemAy[i, j].EventTrigger = items[i, j].GetComponent<UIEventTrigger>();
                mGiftItemAy[i, j].Label_Item = items[i, j].transform.FindChild("Label_Item").GetComponent<UILabel>();
                mGiftItemAy[i, j].Sprite_Gift = items[i, j].transform.FindChild("Sprite_Gift").GetComponent<UISprite>();
                mGiftItemAy[i, j].WarriorHead = items[i, j].transform.FindChild("WarriorGiftOne").GetComponent<UIWarriorHead>();                
			}
        }
    }

    /// <summary>
    /// Returns false for any dataIndex outside the gift count. Otherwise it fills the slot and
    /// returns true. Gift keys are one-based, so dataIndex 0 reads key 1 and dataIndex 4 reads key
    /// 5.
    /// </summary>
    private bool UpdateItemController(int dataIndex, int lineIndex, int itemIndex)
    {
        if (dataIndex < 0 || dataIndex >= GData.GiftData.Count) return false;

        TGiftData tgData = GData.GiftData[(byte)(dataIndex + 1)];
        mGiftItemAy[lineIndex, itemIndex].Label_Item.text = GFunction.Get_Award_String((EAward)tgData.Kind, tgData.Num);
        // Warrior gifts show the warrior head, passing Num as its first argument. Every other kind
        // shows the award sprite for its kind. Exactly one of the two objects is left active.
        if (tgData.Kind == (byte)EAward.Warrior)
        {
            mGiftItemAy[lineIndex, itemIndex].WarriorHead.gameObject.SetActive(true);
            mGiftItemAy[lineIndex, itemIndex].Sprite_Gift.gameObject.SetActive(false);
            mGiftItemAy[lineIndex, itemIndex].WarriorHead.Refresh(tgData.Num, 1, 1, typeof(UI_SelectGift).ToString());
        }
        else
        {
            mGiftItemAy[lineIndex, itemIndex].WarriorHead.gameObject.SetActive(false);
            mGiftItemAy[lineIndex, itemIndex].Sprite_Gift.gameObject.SetActive(true);
            mGiftItemAy[lineIndex, itemIndex].Sprite_Gift.spriteName = GFunction.Get_Award_Sprite((EAward)tgData.Kind);
        }
        // The same one-based key is stored on the trigger, so the click handler receives the key
        // rather than the slot position.
        mGiftItemAy[lineIndex, itemIndex].EventTrigger.TriggerInfo = (byte)(dataIndex + 1);
        return true;
    }

    //-----------------
    //UIEvent
    
    //Gift Click 
    public void Gift_OnClick()
    {	
		//Close
		Singleton<AudioMgr>.Inst.PlaySound(19);        
        // Closes through the Previous button before the callback runs, so the caller gets control
        // after this panel has begun closing.
        Previous.Button_Previous_OnClick();
        //callback
        if (mCallback != null)
        {
            // TriggerInfo is the key that UpdateItemController set on the trigger that fired.
            mCallback(ECheckBoxResult.True, UIEventTrigger.current.TriggerInfo);
        }
    }

    /// <summary>
    /// Looks up UI_Previous on first use and caches it. If the lookup returns null, it tries again
    /// on the next access.
    /// </summary>
    UI_Previous Previous
    {
        get
        {
            if (mPrevious == null)
                mPrevious = (UI_Previous)MonoSingleton<UIMgr>.Inst.GetUI<UI_Previous>();
            return mPrevious;
        }
    }
}
