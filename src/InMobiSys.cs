/// <summary>
/// Advertising hooks: InitInMobi is empty, so the ad service is never started.
/// </summary>
public class InMobiSys
{
    public void InitInMobi()
    {
    }
}
