/// <summary>
/// Local notification hooks: UpdateNotificationTime is empty, so no reminder is scheduled.
/// </summary>
public class NotificationsSys : Singleton<NotificationsSys>
{
    public void UpdateNotificationTime()
    {
    }
}
