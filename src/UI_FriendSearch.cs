using UnityEngine;

/// <summary>
/// Finds a player by card ID (request 5/1). The found player opens in UI_FriendInfo, whose add
/// button sends a friend request through GRole.SendApplyFriend.
/// </summary>
public class UI_FriendSearch : UI_Base
{
    public TweenPosition PositionTweener;
    public UIInput Input_CardID;
    public UILabel Label_MyCardID;

    protected override void OnLoadComplete()
    {
        PositionTweener.duration = 0.3f;
    }

    protected override void OnOpenUI(object[] paramList)
    {
        Input_CardID.value = string.Empty;
        Label_MyCardID.text = "ID " + Singleton<GRole>.Inst.RoleData.CardId.ToString();
        base.OnOpenUI(paramList);
        PositionTweener.PlayForward();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        PositionTweener.PlayReverse();
        return true;
    }

    /// <summary>
    /// A field that is empty or not a card number shows the unknown-player error and sends
    /// nothing.
    /// </summary>
    public void Button_Search_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        uint cardID = 0;
        if (string.IsNullOrEmpty(Input_CardID.value) || !uint.TryParse(Input_CardID.value.Trim(), out cardID))
        {
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_Friend_ManID);
            return;
        }

        PacketData packet = new PacketData();
        packet.Push(cardID);
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 1, packet, true);
    }

    /// <summary>
    /// Called by the 5/1 reply with the player found.
    /// </summary>
    public void AskAddWarriorFriend(TPlayerInfo info)
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_FriendInfo>(new object[] { EUIFriendInfo.SearchFriend, info, new CheckBoxCallback(AddFriendCallback) });
    }

    /// <summary>
    /// UI_FriendInfo's add button reports True with the player shown.
    /// </summary>
    private void AddFriendCallback(ECheckBoxResult result, object param)
    {
        if (result != ECheckBoxResult.True)
            return;
        if (param == null)
            return;

        Singleton<GRole>.Inst.SendApplyFriend(((TPlayerInfo)param).CardID);
    }
}
