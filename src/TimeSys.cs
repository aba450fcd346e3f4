/*
 * Keeps a running estimate of the server clock as an OLE Automation date. Setting ServerTime
 * stores the server value together with the local clock reading at that moment. Each Update then
 * moves the estimate forward by the local time elapsed since that reading. GetPreLoginTime and
 * GetTimeString format login times against this estimate.
 */
using System;

public class TimeSys : Singleton<TimeSys>
{
    private DateTime mOldTime;
    private DateTime mNowTime;
    /// <summary>
    /// Stays 0 until ServerTime is set, which keeps CheckServerTime false and makes Update return
    /// early.
    /// </summary>
    private double mServerTime;
    private double mBaseServerTime;

    public DateTime Now
    {
        get
        {
            return new DateTime(GFunction.Get_DateTime_Tick(this.mServerTime));
        }
    }

    public double ServerTime
    {
        get
        {
            return this.mServerTime;
        }
        set
        {
            // The base value and the local reference are taken together, because Update always
            // measures from this pair.
            this.mServerTime = value;
            this.mOldTime = DateTime.Now;
            this.mBaseServerTime = value;
        }
    }

    public bool CheckServerTime()
    {
        return this.mServerTime > 0.0 && this.mServerTime < double.MaxValue;
    }

    public void Update()
    {
        if (!this.CheckServerTime())
        {
            return;
        }
        this.mNowTime = DateTime.Now;
        // Server time is stored as an OLE Automation date; the value from the last sync is
        // converted to DateTime, the real time elapsed since that sync is added, and the result is
        // converted back.
        // Example: if 500 ms pass between frames, the server time moves forward 500 ms.
        this.mServerTime = DateTime.FromOADate(this.mBaseServerTime).Add(this.mNowTime - this.mOldTime).ToOADate();
    }

    /// <summary>
    /// Picks a unit from the age of LoginTime relative to the server time. Up to 59 minutes shows
    /// minutes; up to 23 hours shows hours, at least 1; beyond that shows days, at least 1.
    /// Example: 90 minutes shows 1 hour, and 23.5 hours has 0 whole days but shows 1 day.
    /// </summary>
    public string GetPreLoginTime(double LoginTime, string LoginTitle)
    {
        string text = string.Empty;
        DateTime dateTime = DateTime.FromOADate(Singleton<TimeSys>.Inst.ServerTime);
        DateTime dateTime2 = DateTime.FromOADate(LoginTime);
        TimeSpan timeSpan = dateTime - dateTime2;
        if (timeSpan.TotalMinutes <= 59.0)
        {
            text = LoginTitle + string.Format(Singleton<GString>.Inst[60258u], timeSpan.Minutes);
        }
        else if (timeSpan.TotalHours <= 23.0)
        {
            if (timeSpan.TotalHours <= 1.0)
            {
                text = LoginTitle + string.Format(Singleton<GString>.Inst[60101u], 1);
            }
            else
            {
                text = LoginTitle + string.Format(Singleton<GString>.Inst[60101u], timeSpan.Hours);
            }
        }
        else if (timeSpan.Days <= 1)
        {
            text = LoginTitle + string.Format(Singleton<GString>.Inst[60102u], 1);
        }
        else
        {
            text = LoginTitle + string.Format(Singleton<GString>.Inst[60102u], timeSpan.Days);
        }
        return text;
    }

    public string GetTimeString(double LoginTime)
    {
        DateTime dateTime = DateTime.FromOADate(LoginTime);
        // Uses a 24-hour clock, with the hour written without a leading zero.
        return dateTime.ToString("yyyy/MM/dd H:mm:ss");
    }
}
