/*
 * Shakes its object around the local position it had at Start by jumping, at each step, to one of
 * eight offsets chosen at random: the four axis directions and the four diagonals, sized by
 * TrembleXValue and TrembleYValue. Without Loop it steps every TrembleInterval seconds and, once
 * TrembleTime has passed, restores the start position and removes itself; with Loop it steps every
 * frame and never ends by itself.
 */
using UnityEngine;

public class TrembleEffect : MonoBehaviour
{

    public float    TrembleTime = 1f;         //特效持续时间

    public float    TrembleInterval = 0.02f;  //震动间隔时间
    public float    TrembleXValue = 0f;       //X轴偏移值
    public float    TrembleYValue = 0f;       //Y轴偏移值
    public bool     Loop = false;

    private Vector3 mOriPos;
    private float   mPassedTime = 0f;
    private float   mTotalTime = 0f;

    System.Random   rd = new System.Random();

    void Start()
    {
        mOriPos = this.gameObject.transform.localPosition;
    }

    private void Shake()
    {
        // Next(0, 8) returns 0 to 7, one per case; case 0 is straight up and the following cases
        // go clockwise.
        int aRan = rd.Next(0, 8);
        switch (aRan)
        {
            case 0:
                this.gameObject.transform.localPosition = mOriPos + new Vector3(0, TrembleYValue, 0);
                break;
            case 1:
                this.gameObject.transform.localPosition = mOriPos + new Vector3(TrembleXValue, TrembleYValue, 0);
                break;
            case 2:
                this.gameObject.transform.localPosition = mOriPos + new Vector3(TrembleXValue, 0, 0);
                break;
            case 3:
                this.gameObject.transform.localPosition = mOriPos + new Vector3(TrembleXValue, -TrembleYValue, 0);
                break;
            case 4:
                this.gameObject.transform.localPosition = mOriPos + new Vector3(0, -TrembleYValue, 0);
                break;
            case 5:
                this.gameObject.transform.localPosition = mOriPos + new Vector3(-TrembleXValue, -TrembleYValue, 0);
                break;
            case 6:
                this.gameObject.transform.localPosition = mOriPos + new Vector3(-TrembleXValue, 0, 0);
                break;
            case 7:
                this.gameObject.transform.localPosition = mOriPos + new Vector3(-TrembleXValue, TrembleYValue, 0);
                break;
        }
    }


    void Update()
    {
        if (!Loop)
        {
            mPassedTime += Time.deltaTime;
            mTotalTime += Time.deltaTime;

            if (mPassedTime > TrembleInterval)
            {
                // Resetting to 0 drops the leftover time, so with 0.02 and frames of about 0.0167
                // s a shake happens every second frame.
                mPassedTime = 0;
                this.Shake();
            }

            if (mTotalTime > TrembleTime)
            {
                this.gameObject.transform.localPosition = mOriPos;
                // Destroy(this) removes only the component; the GameObject stays, back at its
                // original position.
                Destroy(this);
            }
        }
        else
        {
            this.Shake();
        }
    }

}
