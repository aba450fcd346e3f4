/*
 * Drives the game through its screens against a running server and checks what the screens show,
 * what the role singleton holds and what the server recorded. Each test opens a GameRun in a using
 * block, so the run is disposed even when an assertion throws; most tests begin with aRun.Login,
 * while the login tests go through the login screen by hand. Expected texts are looked up by
 * string id or result code, so the asserts follow the loaded string table rather than literal
 * wording. The Engine collection keeps xUnit from running these tests in parallel with other tests
 * in that collection.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Account and session jobs played from the start: log in, create a role, change the name, bind
/// Facebook, log out, quit, background and resume, gift code.
/// </summary>
[Collection("Engine")]
public class AccountJobTests
{
    /// <summary>
    /// Looks up a string by its id in the GString table, so an expected message matches whatever
    /// text the table holds for that id.
    /// </summary>
    private static string Text(uint id)
    {
        return Singleton<GString>.Inst[id];
    }

    /// <summary>
    /// A result code is also a string id: the cast keeps the enum's numeric value, so
    /// ERR_PassWordErr looks up the string with that number.
    /// </summary>
    private static string Text(EProtocolResult result)
    {
        return Singleton<GString>.Inst[(uint)result];
    }

    /// <summary>
    /// Polls the center messages for up to 5 seconds and returns false on timeout, which is why
    /// callers wrap it in Assert.True.
    /// </summary>
    private static bool MessageShown(string text)
    {
        return GameRun.RunUntil(() => GameRun.CenterMessages().Contains(text), 5f);
    }

    /// <summary>
    /// Must be called with the welcome screen showing; it waits up to 10 seconds for the login
    /// screen and fails the test if it never appears.
    /// </summary>
    private static UI_Login OpenLogin()
    {
        GameRun.Tap<UI_Welcome>("Sprite_Start");
        Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Login>(), 10f), "no login screen");
        return GameRun.Screen<UI_Login>();
    }

    /// <summary>
    /// Checks visibility right after the tap without waiting, so the tap must open UI_Other at
    /// once; main must be showing first.
    /// </summary>
    private static void OpenOther()
    {
        GameRun.Tap<UI_Main>("Buttom/Button_Other");
        Assert.True(GameRun.Visible<UI_Other>());
    }

    [Fact]
    public void LoginReachesMainWithRoleName()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            Assert.Equal("Tester", GameRun.Screen<UI_Main>().Label_Name.text);
            Assert.Equal("test", Singleton<GRole>.Inst.GameSetting.Account);
            // The password is kept for this run only, not in the preferences.
            Assert.Equal(string.Empty, PlayerPrefs.GetString("PassWord", string.Empty));
        }
    }

    [Fact]
    public void LoginIsRefusedForAWrongPasswordAndWithoutFacebookThenTheRightPasswordLogsIn()
    {
        using (GameRun aRun = new GameRun())
        {
            UI_Login aLogin = OpenLogin();
            // An empty account is refused by the screen itself; the server would answer "register first".
            aLogin.Input_AC.value = string.Empty;
            GameRun.Tap<UI_Login>("Button_Login");
            // The empty account is expected to produce the illegal-account text while still on the
            // login screen.
            Assert.True(MessageShown(Text(EProtocolResult.ERR_Illegal_Account)));

            aLogin.Input_AC.value = "test";
            aLogin.Input_PW.value = "4321";
            GameRun.Tap<UI_Login>("Button_Login");
            Assert.True(MessageShown(Text(EProtocolResult.ERR_PassWordErr)));
            Assert.True(GameRun.Visible<UI_Login>());
            Assert.False(GameRun.Visible<UI_Main>());
            // A refused login must leave GameSetting.Account empty, so the account is expected to
            // be stored only once a login succeeds.
            Assert.Equal(string.Empty, Singleton<GRole>.Inst.GameSetting.Account);

            // With no Facebook session, the Facebook button must be refused with ERR_FBnotLogin
            // and the login screen must stay.
            GameRun.Tap<UI_Login>("Button_Facebook");
            Assert.True(MessageShown(Text(EProtocolResult.ERR_FBnotLogin)));
            Assert.True(GameRun.Visible<UI_Login>());

            // The right password on the same screen must still log in, showing that the earlier
            // refusals leave nothing that blocks a later attempt.
            aLogin.Input_PW.value = "1234";
            GameRun.Tap<UI_Login>("Button_Login");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Main>(), 10f), "second attempt not logged in");
            Assert.Equal("Tester", GameRun.Screen<UI_Main>().Label_Name.text);
        }
    }

    [Fact]
    public void RegisterAndCreateRoleReachesMainWithTheNewRole()
    {
        using (GameRun aRun = new GameRun())
        {
            UI_Login aLogin = OpenLogin();
            aLogin.Input_AC.value = "newbie";
            aLogin.Input_PW.value = "pw";
            GameRun.Tap<UI_Login>("Button_Register");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_CreateRole>(), 10f), "no create-role screen");

            UI_CreateRole aCreate = GameRun.Screen<UI_CreateRole>();
            aCreate.Input_Name.value = "Hero1";
            GameRun.Tap<UI_CreateRole>("Name/Button_NameSubmit");
            // The test takes string 60486 on the second career label as the sign that the name was
            // accepted, and gives it up to 5 seconds to appear.
            Assert.True(GameRun.RunUntil(() => aCreate.Label_WarriorCareer[1].text == Text(60486), 5f), "name not accepted");
            GameRun.Wait(0.5f);
            GameRun.Tap<UI_CreateRole>("Witcher");
            Assert.StartsWith("Witcher", aCreate.Label_Check.text);
            GameRun.Tap<UI_CreateRole>("Check/Button_Yes");

            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Main>(), 10f), "no main screen");
            Assert.False(GameRun.Visible<UI_CreateRole>());
            Assert.Equal("Hero1", GameRun.Screen<UI_Main>().Label_Name.text);
            // Choosing Witcher is expected to give the role's first warrior the id 9.
            Assert.Equal(9, Singleton<GRole>.Inst.RoleData.Warriors[0].WarriorID);
            // The new name is also checked on the server's record for the account, not only on the
            // screen.
            Assert.Equal("Hero1", aRun.Server.FindRole("newbie").Name);

            // The guide leads to the helper choice, which lists the seed's other players.
            GameRun.Tap<UI_Guide>("Sprite_Mask");
            GameRun.Tap<UI_Guide>("Talk");
            GameRun.Tap<UI_DramaGroup>("ScrollView/ItemController/Item");
            GameRun.Tap<UI_Drama>("ScrollView/ItemController/Item");
            Assert.True(GameRun.Visible<UI_Assist>(), "no helper choice");
            Assert.Equal(Text(70663), GameRun.Screen<UI_Guide>().Label_Talk.text);
            // The first entry in the helper list must be the player named Rival.
            Assert.Equal("Rival", GameRun.Screen<UI_Assist>().transform.Find("ScrollView/ItemController/Item/Label_Name").GetComponent<UILabel>().text);
        }
    }

    [Fact]
    public void ChangeNameShowsTheNewNameOnMain()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("EditName");
            Assert.True(GameRun.Visible<UI_EditBox>());
            GameRun.Screen<UI_EditBox>().Input_Value.value = "Renamed";
            GameRun.Tap<UI_EditBox>("Button_Yes");

            // Polls because the main screen's name label changes only after the rename is
            // answered.
            Assert.True(GameRun.RunUntil(() => GameRun.Screen<UI_Main>().Label_Name.text == "Renamed", 5f));
            Assert.False(GameRun.Visible<UI_EditBox>());
            Assert.Equal("Renamed", aRun.Server.FindRole("test").Name);
        }
    }

    [Fact]
    public void BindFacebookWithoutASessionClosesTheDialogAndSendsNothing()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("FBBind");
            Assert.Equal(Text(60355), GameRun.Screen<UI_CheckBox>().Label_Content.text);
            GameRun.Tap<UI_CheckBox>("Button_1");

            Assert.False(GameRun.Visible<UI_CheckBox>());
            Assert.True(GameRun.Visible<UI_Other>());
            // Neither the Facebook error message nor a binding may appear, since nothing is sent.
            Assert.DoesNotContain(Text(EProtocolResult.ERR_FBnotLogin), GameRun.CenterMessages());
            Assert.False(Singleton<GRole>.Inst.RoleData.FBBinding);
        }
    }

    [Fact]
    public void LogoutReturnsToTheWelcomeScreenWithoutSavedCredentials()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("Logout");
            Assert.Equal(Text(60346), GameRun.Screen<UI_CheckBox>().Label_Content.text);
            GameRun.Tap<UI_CheckBox>("Button_1");

            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Welcome>(), 5f), "no welcome screen");
            Assert.False(GameRun.Visible<UI_Main>());
            Assert.Equal(string.Empty, Singleton<GRole>.Inst.GameSetting.Account);
            // The account field on a freshly opened login screen must be empty, so logging out
            // leaves no credentials to refill it.
            Assert.Equal(string.Empty, OpenLogin().Input_AC.value);
        }
    }

    [Fact]
    public void EscapeOnMainAsksAndQuits()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            // The key is held for 0.1 seconds and then released, so the game sees the press across
            // its frames.
            Input.SetKey(KeyCode.Escape, true);
            GameRun.Wait(0.1f);
            Input.SetKey(KeyCode.Escape, false);
            Assert.True(GameRun.Visible<UI_CheckBox>());
            // The dialog only asks; a quit is requested only after Button_1 confirms it.
            Assert.False(Player.QuitRequested);

            GameRun.Tap<UI_CheckBox>("Button_1");
            Assert.True(Player.QuitRequested);
        }
    }

    [Fact]
    public void ResumeKeepsTheGameUntilTheIdleDeadlineThenRestarts()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            // A short pause and resume must keep the main screen for at least the 1.5 seconds
            // waited.
            Player.Pause(true);
            Player.Pause(false);
            GameRun.Wait(1.5f);
            Assert.True(GameRun.Visible<UI_Main>());

            // Fifteen minutes in the background: the deadline set at pause has passed on resume.
            Player.Pause(true);
            // The private mIdleTime deadline is read through reflection and moved back 16 minutes,
            // so resuming finds it already passed.
            FieldInfo aIdle = typeof(GameMgr).GetField("mIdleTime", BindingFlags.Instance | BindingFlags.NonPublic);
            GameMgr aMgr = Player.Find("GameMgr").GetComponent<GameMgr>();
            aIdle.SetValue(aMgr, ((DateTime)aIdle.GetValue(aMgr)).AddMinutes(-16));
            Player.Pause(false);

            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Welcome>() && !GameRun.Visible<UI_Main>(), 5f), "no restart");
            Assert.Equal(string.Empty, Singleton<GRole>.Inst.GameSetting.Account);
        }
    }

    [Fact]
    public void GiftCodeIsAcceptedOnceThenRefusedWithTheCardError()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("ItemExchange/GiftCard");
            // Title 60278 confirms that the edit box was opened for a gift code.
            Assert.Equal(Text(60278), GameRun.Screen<UI_EditBox>().Label_Title.text);
            GameRun.Screen<UI_EditBox>().Input_Value.value = "WELCOME";
            GameRun.Tap<UI_EditBox>("Button_Yes");
            Assert.True(MessageShown(Text(60469)));
            Assert.False(GameRun.Visible<UI_EditBox>());
            // The money label shows the new balance with a thousands separator, here 6,000.
            Assert.Equal("6,000", GameRun.Screen<UI_Main>().Label_Money.text);

            GameRun.Tap<UI_Other>("ItemExchange/GiftCard");
            GameRun.Screen<UI_EditBox>().Input_Value.value = "WELCOME";
            GameRun.Tap<UI_EditBox>("Button_Yes");
            Assert.True(MessageShown(Text(EProtocolResult.ERR_CardError)));
            // Using the same code again must show ERR_CardError and leave the edit box open.
            Assert.True(GameRun.Visible<UI_EditBox>());
        }
    }
}
