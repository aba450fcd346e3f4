/*
 * Checks GFunction.Check_Calendar_OpenTime by adding two calendar entries to
 * GData.DramaCalendarData. It sets TimeSys server time, an OLE Automation date, to chosen moments
 * before each check. The finally block puts the server time back for the other tests.
 */
using System;
using Xunit;

/// <summary>
/// GFunction.Check_Calendar_OpenTime: which drama groups the group list offers at a given server time.
/// </summary>
[Collection("Engine")]
public class CalendarTests
{
    [Fact]
    public void OpenTime_AlwaysOpen_DateWindowByCardSlot()
    {
        double serverTime = TimeSys.Inst.ServerTime;
        try
        {
            // Built with the true constructor and no timing set, this entry counts as open at any
            // time (first assert).
            TDramaCalendarData always = new TDramaCalendarData(true);
            always.ID = 64001;
            GData.DramaCalendarData.Add(always.ID, always);

            // 1 March 2024, two hours from the role's start time: card 0 starts at 00:00, card 1 at 10:00.
            TDramaCalendarData date = new TDramaCalendarData(true);
            date.ID = 64002;
            date.Open_Timing = ECalendarTiming.Date;
            date.Open_Year = 2024; date.Open_Month = 3; date.Open_Day = 1;
            // With Open_Duration 2, card 1's window runs from 10:00 to 12:00. So 9:59 is shut,
            // 11:00 is open and 12:01 is shut again; card 0, from 00:00, is open at 1:00.
            date.Open_Time = new ushort[] { 0, 600 };
            date.Open_Duration = 2;
            GData.DramaCalendarData.Add(date.ID, date);

            Func<int, int, uint, bool> openAt = (hour, minute, card) =>
            {
                // ServerTime holds an OLE Automation date, so the DateTime is converted with
                // ToOADate.
                TimeSys.Inst.ServerTime = new DateTime(2024, 3, 1, hour, minute, 0).ToOADate();
                return GFunction.Check_Calendar_OpenTime(64002, card);
            };

            Assert.True(GFunction.Check_Calendar_OpenTime(64001, 1));
            // An id with no calendar entry, 64003, is reported as not open.
            Assert.False(GFunction.Check_Calendar_OpenTime(64003, 1));
            Assert.False(openAt(9, 59, 1));
            Assert.True(openAt(11, 0, 1));
            Assert.False(openAt(12, 1, 1));
            Assert.True(openAt(1, 0, 0));
        }
        finally
        {
            TimeSys.Inst.ServerTime = serverTime;
        }
    }
}
