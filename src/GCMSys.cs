/// <summary>
/// Push-message hooks: InitGCMSys is empty, so the device never registers for push messages.
/// </summary>
public class GCMSys : Singleton<GCMSys>
{
    public void InitGCMSys()
    {
    }
}
