/*
 * Friend-info screen modes and friend-list sort keys, each numbered implicitly from zero.
 */
using UnityEngine;

public enum EUIFriendInfo
{
    Normal,
    FriendList,
    SearchFriend,
    AssistChoose,
    AssistAdd,
}
public enum FriendSort
{
    WarriorLv,
    PlayerLv,
    Element,
    Career,
    Star,
    Power,
    Hp,
    Restore,
    LoginTime,
}
