/*
 * Tracks a chain of components that the pointer drags across and reports it through delegates.
 * OnDragStart starts a new chain from one component. OnDragPass extends the chain, or trims it
 * back when the pointer returns to an earlier member. OnDragEnd hands the chain to EndCallBack and
 * clears it, and DragCancel simply discards it. Update polls mouse or touch input each frame into
 * mIsPressed, which OnDragPass requires, and every change to the chain is reported to
 * ChangeCallBack as an array copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragListController : MonoBehaviour
{
    /// <summary>
    /// A chain shorter than this is cleared at OnDragEnd without EndCallBack being started.
    /// </summary>
    public int MinItem;
    /// <summary>
    /// Cap on chain length enforced in OnDragPass; zero or less means no cap.
    /// </summary>
    public int MaxItem;
    public List<Component> DragList = new List<Component>();
    /// <summary>
    /// Called with the current chain and the candidate before a component is appended; a null check
    /// accepts every candidate.
    /// </summary>
    public DragListCheck DragCheck;
    public DragListCallBack EndCallBack;
    public DragListChange ChangeCallBack;
    /// <summary>
    /// Recomputed by every Update; it is true while a mouse button is held, or on a frame where a
    /// touch begins.
    /// </summary>
    private bool mIsPressed;
    private bool mUseMouse = true;
    private bool mUseTouch = true;
    private bool mIsEditor = true;

    private void Awake()
    {
        // On handheld platforms mouse polling is turned off, so only touches drive mIsPressed.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.BlackBerryPlayer)
        {
            this.mUseMouse = false;
            this.mUseTouch = true;
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            this.mIsEditor = true;
        }
    }

    private void Update()
    {
        // Cleared first so that a press from an earlier frame never carries over.
        this.mIsPressed = false;
        if (this.mUseTouch)
        {
            // In the editor the mouse stands in for touch. Elsewhere touches are checked first,
            // and the mouse is polled only when mouse input is on and no finger is down.
            if (this.mIsEditor)
            {
                this.ProcessMouse();
            }
            else
            {
                this.ProcessTouch();
                if (this.mUseMouse && 0 == Input.touchCount)
                {
                    this.ProcessMouse();
                }
            }
        }
        else if (this.mUseMouse)
        {
            this.ProcessMouse();
        }
    }

    private void ProcessTouch()
    {
        this.mIsPressed = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            // Only the Began phase counts, so a finger resting after touching down sets no press
            // on later frames.
            if (Input.touches[i].phase == TouchPhase.Began)
            {
                this.mIsPressed = true;
                break;
            }
        }
    }

    private void ProcessMouse()
    {
        this.mIsPressed = false;
        for (int i = 0; i < 3; i++)
        {
            if (Input.GetMouseButton(i))
            {
                this.mIsPressed = true;
                break;
            }
        }
    }

    public void OnDragStart(Component sender)
    {
        // Any previous chain is dropped, so DragCheck judges the first component against an empty
        // array.
        this.DragList.Clear();
        try
        {
            if (this.DragCheck == null || this.DragCheck(this.DragList.ToArray(), sender))
            {
                this.DragList.Add(sender);
            }
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
        try
        {
            if (this.ChangeCallBack != null)
            {
                this.ChangeCallBack(this.DragList.ToArray());
            }
        }
        catch (Exception exception2)
        {
            Debug.LogException(exception2);
        }
    }

    public void OnDragEnd(Component sender)
    {
        // An empty chain has nothing to report, so ChangeCallBack is skipped too.
        if (0 >= this.DragList.Count)
        {
            return;
        }
        try
        {
            // Example: with MinItem 3, a two-item chain is cleared without starting EndCallBack,
            // while a chain of three or more starts it.
            if (this.DragList.Count >= this.MinItem && this.EndCallBack != null)
            {
                // The array is a copy, so clearing DragList just below does not change what the
                // coroutine receives.
                CoroutineManager.StartCoroutineEx(this.EndCallBack(this.DragList.ToArray()));
            }
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
        this.DragList.Clear();
        try
        {
            if (this.ChangeCallBack != null)
            {
                this.ChangeCallBack(this.DragList.ToArray());
            }
        }
        catch (Exception exception2)
        {
            Debug.LogException(exception2);
        }
    }

    public void OnDragPass(Component sender)
    {
        if (!this.mIsPressed)
        {
            return;
        }
        if (0 >= this.DragList.Count)
        {
            return;
        }
        // Passing back over a member cuts the chain after it. Example: for chain A,B,C,D, passing
        // over B gives index 1, and RemoveRange(2, 2) leaves A,B. Passing over the last member
        // removes nothing.
        int num = this.DragList.IndexOf(sender);
        if (num >= 0)
        {
            this.DragList.RemoveRange(num + 1, this.DragList.Count - (num + 1));
        }
        else
        {
            // New components are refused once the cap is reached, but members already in the chain
            // can still be revisited to trim it.
            if (this.MaxItem > 0 && this.DragList.Count >= this.MaxItem)
            {
                return;
            }
            // This call sits outside any try, so an exception from DragCheck leaves the method
            // before ChangeCallBack runs.
            if (this.DragCheck == null || this.DragCheck(this.DragList.ToArray(), sender))
            {
                this.DragList.Add(sender);
            }
        }
        try
        {
            if (this.ChangeCallBack != null)
            {
                this.ChangeCallBack(this.DragList.ToArray());
            }
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    public void DragCancel()
    {
        this.DragList.Clear();
        try
        {
            if (this.ChangeCallBack != null)
            {
                this.ChangeCallBack(this.DragList.ToArray());
            }
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }
}
