/*
 * Rescales, and optionally shifts along x, its transform by how far the screen's aspect ratio
 * differs from a reference ratio, either once at Start or on every Update. After each fit the
 * current screen size becomes the reference, so later fits apply only the change since the last
 * one.
 */
using UnityEngine;

public class UIFitScreen : MonoBehaviour 
{
    public  enum    EFitTiming
    {
        Start,
        Update,
        Call,
    }

    public bool         FitPositionX;
    public bool         FitScaleWidth;
    public bool         FitScaleHeight;
    public EFitTiming   FitScreenWhen;

    public float        FitRate         = 1f;

    public float        DefaultWidth    = 9f;
    public float        DefaultHeight   = 16f;

    private float       mScreenWidth;
    private float       mScreenHeight;

    void Start()
    {
        if (FitScreenWhen != EFitTiming.Start) {
            return;
        }

        DoFitScreen();
    }

    void Update()
    {
        if (FitScreenWhen != EFitTiming.Update) {
            return;
        }

        DoFitScreen();
    }
    
    private void DoFitScreen()
    {
        mScreenWidth    = Screen.width;
        mScreenHeight   = Screen.height;

        // The reference starts as 9 by 16 while Screen gives pixels, so the first fit always runs.
        if (DefaultWidth != mScreenWidth || DefaultHeight != mScreenHeight) {
            // Ratio of screen width to the width the reference aspect would have at this height:
            // 1200x1920 against 9:16 gives 1200 / 1080, about 1.111.
            float   aFitValue   = mScreenWidth / (mScreenHeight / DefaultHeight * DefaultWidth);
            // FitRate blends from no change at 0 to the full ratio at 1; 0.5 turns 1.111 into
            // about 1.056.
            aFitValue = 1f + (aFitValue - 1f) * FitRate;

            if (FitPositionX) {
                DoFitPositionX(aFitValue);
            }

            DoFitScale(aFitValue);

            // Later calls on an unchanged screen do nothing, and a resize applies the ratio of the
            // new aspect to the old one on top of the transform already fitted.
            DefaultWidth    = mScreenWidth;
            DefaultHeight   = mScreenHeight;
        }
    }
    private void DoFitPositionX(float pFitValue)
    {
        this.transform.localPosition = new Vector3(this.transform.localPosition.x * pFitValue, this.transform.localPosition.y, this.transform.localPosition.z);
    }

    private void DoFitScale(float pFitValue)
    {
        this.transform.localScale = new Vector3(FitScaleWidth ? this.transform.localScale.x * pFitValue : this.transform.localScale.x,
                                                FitScaleHeight ? this.transform.localScale.y * pFitValue : this.transform.localScale.y,
                                                this.transform.localScale.z);
    }
}
