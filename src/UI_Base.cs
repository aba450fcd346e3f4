/*
 * Base for screens handled by the UI manager. CompleteLoad prepares a newly loaded screen and
 * leaves it hidden, SetVisible routes a visibility change to the open or close hook, and
 * TweenFinish runs the matching hook once the animation ends. mVisible holds the requested state,
 * and UpdateActive applies it to the GameObject. The base hooks apply it at once, but a subclass
 * whose OnCloseUI skips the base call stays active until TweenFinish.
 */
using UnityEngine;
using System;

public class UI_Base : MonoBehaviour
{
    public int Title;
    public bool HavePrevious;

    private bool mVisible;
    public bool Visible { get { return mVisible; } }

    private void TranslateText()
    {
        UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i].text.Length < 3)
                continue;

            if (labels[i].text[0] != '@' || labels[i].text[labels[i].text.Length - 1] != '@')
                continue;

            uint code = 0;
            if (!uint.TryParse(labels[i].text.Substring(1, labels[i].text.Length - 2), out code))
                continue;

            labels[i].text = GString.Inst[code];
        }
    }

    protected virtual void OnOpenUI(object[] paramList)
    {
        UpdateActive();
    }

    protected virtual bool OnCloseUI(object[] paramList)
    {
        UpdateActive();
        return true;
    }

    public void SetVisible(bool isShow, params object[] paramList)
    {
        if (base.gameObject == null)
            return;

        // A request for the current state does nothing, so the hooks run only on a real change.
        if (mVisible == isShow)
            return;

        mVisible = isShow;
        if (isShow)
        {
            try
            {
                OnOpenUI(paramList);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        else
        {
            try
            {
                // Returning false from OnCloseUI cancels the close and keeps the screen marked
                // visible; an exception is logged while the new state is kept.
                if (!OnCloseUI(paramList))
                    mVisible = true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    protected virtual void OnOpenTweenFinish() { }
    protected virtual void OnCloseTweenFinish() { }

    public void TweenFinish()
    {
        if (mVisible)
            OnOpenTweenFinish();
        else
        {
            OnCloseTweenFinish();
            UpdateActive();
        }
    }

    protected void UpdateActive()
    {
        base.gameObject.SetActive(mVisible);
    }

    protected virtual void OnLoadComplete() { }
    public void CompleteLoad()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        TranslateText();
        OnLoadComplete();
        // Hidden only after OnLoadComplete, so the load hooks run while the object is still
        // active.
        mVisible = false;
        this.gameObject.SetActive(false);
    }
}
