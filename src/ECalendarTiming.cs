/// <summary>
/// When a calendar entry (TDramaCalendarData Open_/Bonus_ window) is in force: always, every day
/// between the two times, between two dates, or on one weekday.
/// </summary>
public enum ECalendarTiming
{
    Always = 0,
    Daily = 1,
    Date = 2,
    Monday = 3,
    Tuesday = 4,
    Wednesday = 5,
    Thursday = 6,
    Friday = 7,
    Saturday = 8,
    Sunday = 9,
};
