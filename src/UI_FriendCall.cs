/// <summary>
/// Friend call window; it is loaded with the social screens and closed with them by
/// GProtocol.CloseAllUI, and opens and closes with the plain UI_Base behaviour.
/// </summary>
public class UI_FriendCall : UI_Base
{
}
