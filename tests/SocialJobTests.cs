/*
 * Each test plays the social hub's jobs end to end in a fresh GameRun logged in with the seed
 * account: requests, friends, search, gifts and mail. Row finds a list entry by the text of one of
 * its labels, not by position. It scans the list's direct children, skips inactive ones and throws
 * a plain Exception when nothing matches, so tests can pair it with Assert.Throws to show a row is
 * gone. Taps are followed by a second of frames, so server replies and screen changes have settled
 * before the asserts. CenterMessage reads the last label on the centre-message screen.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Social jobs played from the start: the social hub and its badges, friend requests received and
/// friends removed, a friend request sent after a search, gifts given, gifts received and wanted
/// gifts chosen, and mail.
/// </summary>
[Collection("Engine")]
public class SocialJobTests
{
    private static void OpenSocial()
    {
        GameRun.Tap<UI_Main>("Buttom/Button_Friend");
        // No wait is needed here: the social menu opens during the tap's second of frames.
        Assert.True(GameRun.Visible<UI_Social>(), "no social menu");
    }

    /// <summary>
    /// The row of the screen's list whose label at labelPath shows text.
    /// </summary>
    private static GameObject Row<T>(string listPath, string labelPath, string text) where T : UI_Base
    {
        Transform aList = GameRun.Screen<T>().transform.Find(listPath);
        for (int i = 0; i < aList.childCount; i++)
        {
            Transform aRow = aList.GetChild(i);
            Transform aLabel = aRow.Find(labelPath);
            // Inactive rows are skipped, as are rows without the label, so hidden list entries
            // never match.
            if (aRow.gameObject.activeSelf && aLabel != null && aLabel.GetComponent<UILabel>().text == text)
                return aRow.gameObject;
        }
        // The type must stay plain Exception, because xUnit's Assert.Throws<Exception> only
        // accepts that exact type, not a subclass.
        throw new Exception("no row showing " + text);
    }

    /// <summary>
    /// This is the same as GameRun.Tap but takes an object already found, such as a row or a button
    /// inside a row.
    /// </summary>
    private static void Tap(GameObject target)
    {
        Player.Tap(target);
        GameRun.Wait(1f);
    }

    /// <summary>
    /// The newest message shown in the centre of the screen (null: none).
    /// </summary>
    private static string CenterMessage()
    {
        UILabel[] aLabels = GameRun.Screen<UI_CenterMsg>().gameObject.GetComponentsInChildren<UILabel>();
        // The last label in hierarchy order is taken as the newest, and an empty array gives null,
        // which the gift test asserts after giving.
        return aLabels.Length == 0 ? null : aLabels[aLabels.Length - 1].text;
    }

    [Fact]
    public void SocialHubShowsRequestGiftAndMailBadges()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenSocial();
            UI_Social aSocial = GameRun.Screen<UI_Social>();
            // The seed has one friend request, one gift and two mails waiting, which matches the
            // "Mailbox (2/100)" title later on.
            Assert.Equal("1", aSocial.Label_ApplyHint.text);
            Assert.Equal("1", aSocial.Label_GiftHint.text);
            Assert.Equal("2", aSocial.Label_MailHint.text);
            GameRun.Tap<UI_Social>("Button_FriendList");
            Assert.True(GameRun.Visible<UI_FriendList>(), "no friend list");
        }
    }

    [Fact]
    public void AcceptRequestThenDeleteFriend()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenSocial();
            GameRun.Tap<UI_Social>("Button_FriendAdd");
            Tap(Row<UI_FriendApply>("ScrollView/ItemController", "Label_Name", "Visitor").transform.Find("Button_Accept").gameObject);
            Assert.Equal("Friend request answered.", CenterMessage());
            Assert.Equal("0", GameRun.Screen<UI_FriendApply>().Label_ApplyCount.text);

            GameRun.Tap<UI_Previous>("Button_Previous");
            GameRun.Tap<UI_Social>("Button_FriendList");
            // Two friends after accepting: the seed's Friend plus Visitor.
            Assert.Equal("2/20", GameRun.Screen<UI_FriendList>().Label_FriendCount.text);
            Tap(Row<UI_FriendList>("ScrollView/ItemController", "Label_Name", "Friend"));
            // For an existing friend, the info screen's No button reads Delete.
            Assert.Equal("Delete", GameRun.Screen<UI_FriendInfo>().Label_Button_No.text);
            GameRun.Tap<UI_FriendInfo>("Button_No");
            Assert.Equal("Friend removed.", CenterMessage());
            Assert.Equal("1/20", GameRun.Screen<UI_FriendList>().Label_FriendCount.text);
            // Visitor is the only friend left once Friend is removed.
            Assert.Equal("Visitor", Singleton<GRole>.Inst.FriendList[0].Name);
        }
    }

    [Fact]
    public void SearchPlayerAndSendFriendRequest()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenSocial();
            GameRun.Tap<UI_Social>("Button_FriendSearch");
            // Card ID 100001 finds the player's own account, Tester, so the request is refused.
            GameRun.Screen<UI_FriendSearch>().Input_CardID.value = "100001";
            GameRun.Tap<UI_FriendSearch>("Button_Search");
            Assert.Equal("Tester", GameRun.Screen<UI_FriendInfo>().Label_PlayerName.text);
            GameRun.Tap<UI_FriendInfo>("Button_Yes");
            Assert.Equal("You cannot add yourself.", CenterMessage());

            // Card ID 100004 finds Rival, who is not yet a friend.
            GameRun.Screen<UI_FriendSearch>().Input_CardID.value = "100004";
            GameRun.Tap<UI_FriendSearch>("Button_Search");
            Assert.True(GameRun.Visible<UI_FriendInfo>(), "no player found");
            Assert.Equal("Rival", GameRun.Screen<UI_FriendInfo>().Label_PlayerName.text);
            GameRun.Tap<UI_FriendInfo>("Button_Yes");
            Assert.Equal("Friend request sent.", CenterMessage());

            GameRun.Tap<UI_Previous>("Button_Previous");
            GameRun.Tap<UI_Social>("Button_FriendAdd");
            GameObject aRow = Row<UI_FriendApply>("ScrollView/ItemController", "Label_Name", "Rival");
            // On the request list, an outgoing request shows the waiting label.
            Assert.True(aRow.transform.Find("Label_Waiting").gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Nothing in the game opens UI_FriendGiveGift, so the screen is opened the way UIMgr opens
    /// screens, with today's gifts given by the server's seed.
    /// </summary>
    [Fact]
    public void GiveTodaysGiftToFriend()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenSocial();
            GameRun.Tap<UI_Social>("Button_Gift");
            GameRun.Tap<UI_FriendGetGift>("Button_GiveGift");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_FriendGiveGift>(), 5f), "no give-gift screen");
            // The extra second of frames lets the gift and friend lists fill before they are
            // searched.
            GameRun.Wait(1f);
            // This acts as an assert: Row throws if no gift shows MoneyX500.
            Row<UI_FriendGiveGift>("GiftView/GiftController", "Label_Item", "MoneyX500");

            // With the wanted-gift filter on, the third gift hides the friend (it wants gifts 1 and 2);
            // reopened, the screen is back on the first gift and lists the friend again.
            GameRun.Tap<UI_FriendGiveGift>("Button_WantGift");
            // The two Next taps move from the first gift to the third.
            GameRun.Tap<UI_FriendGiveGift>("Button_Next");
            GameRun.Tap<UI_FriendGiveGift>("Button_Next");
            Assert.Throws<Exception>(() => Row<UI_FriendGiveGift>("ScrollView/ItemController", "Label_Name", "Friend"));
            GameRun.Tap<UI_Previous>("Button_Previous");
            GameRun.Tap<UI_FriendGetGift>("Button_GiveGift");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_FriendGiveGift>(), 5f), "give-gift screen not reopened");
            GameRun.Wait(1f);
            Tap(Row<UI_FriendGiveGift>("ScrollView/ItemController", "Label_Name", "Friend").transform.Find("Button_Give").gameObject);

            // After the give, 100002 is expected in the role's sent-gift list.
            Assert.Contains(100002u, Singleton<GRole>.Inst.HaveSendGiftList);
            Assert.Null(CenterMessage());
            // A friend who has been given a gift today is left out of the list.
            Assert.Throws<Exception>(() => Row<UI_FriendGiveGift>("ScrollView/ItemController", "Label_Name", "Friend"));
        }
    }

    [Fact]
    public void ChooseWantedGiftAndCollectGift()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenSocial();
            GameRun.Tap<UI_Social>("Button_Gift");
            UI_FriendGetGift aGift = GameRun.Screen<UI_FriendGetGift>();
            // This opens UI_SelectGift, and tapping a row there picks the gift and returns to the
            // gift screen.
            GameRun.Tap<UI_FriendGetGift>("Button_WantGiftTwo");
            Tap(Row<UI_SelectGift>("ScrollView/ItemController", "Label_Item", "EnergyX5"));
            Assert.True(GameRun.Visible<UI_FriendGetGift>(), "gift screen not back");
            Assert.Equal("EnergyX5", aGift.Label_WantGiftTwo.text);
            // Index 1 is the second wanted-gift slot, which stores 3 for the EnergyX5 choice.
            Assert.Equal(3, Singleton<GRole>.Inst.RoleData.WantGift[1]);

            uint aMoney = Singleton<GRole>.Inst.RoleData.Money;
            Tap(Row<UI_FriendGetGift>("ScrollView/ItemController", "Label_Name", "Friend").transform.Find("Button_Get").gameObject);
            Assert.Empty(Singleton<GRole>.Inst.GiveMeGiftList);
            // The expected gain comes from GiftData entry 1's amount, not a number written into
            // the test.
            Assert.Equal(aMoney + GData.GiftData[1].Num, Singleton<GRole>.Inst.RoleData.Money);
            GameRun.Tap<UI_Previous>("Button_Previous");
            // With no gifts left to collect, the hub's gift badge is hidden.
            Assert.False(GameRun.Screen<UI_Social>().Label_GiftHint.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ClaimDeleteAndDeleteAllMail()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenSocial();
            GameRun.Tap<UI_Social>("Button_MailBox");
            UI_Previous aPrevious = GameRun.Screen<UI_Previous>();
            Assert.Equal("Mailbox (2/100)", aPrevious.Label_Message.text);

            uint aMoney = Singleton<GRole>.Inst.RoleData.Money;
            // Tapping a mail opens UI_MailInfo, and its Yes button claims the attachment.
            Tap(Row<UI_MailBox>("ScrollView/ItemController", "Label_MailContent", "MoneyX500"));
            GameRun.Tap<UI_MailInfo>("Button_Yes");
            GameObject aClaimed = Row<UI_MailBox>("ScrollView/ItemController", "Label_MailContent", "MoneyX500");
            // The delete button only shows on a claimed, read mail.
            Assert.True(aClaimed.transform.Find("Button_Del").gameObject.activeSelf);
            Assert.Equal(aMoney + 500, Singleton<GRole>.Inst.RoleData.Money);
            Tap(aClaimed.transform.Find("Button_Del").gameObject);
            // The delete asks for confirmation; Button_1 accepts.
            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.Equal("Mailbox (1/100)", aPrevious.Label_Message.text);

            GameRun.Tap<UI_MailBox>("Button_DeleteAll");
            // Only unread mail is left, so Delete All refuses with this message.
            Assert.Equal("There is no read mail to delete.", CenterMessage());
            // Claiming the last mail makes it read, so the following Delete All, once confirmed,
            // empties the mailbox.
            Tap(Row<UI_MailBox>("ScrollView/ItemController", "Label_MailContent", "Blade CaptainX1"));
            GameRun.Tap<UI_MailInfo>("Button_Yes");
            GameRun.Tap<UI_MailBox>("Button_DeleteAll");
            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.Equal("Mailbox (0/100)", aPrevious.Label_Message.text);
            Assert.Empty(Singleton<GRole>.Inst.MailList);
        }
    }
}
