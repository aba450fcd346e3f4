/*
 * Plays the hub flows after login: main buttons, settings, texts, the web page tabs, the daily
 * login award, target rewards, the collection book and the tutorial guide. Each test owns a
 * GameRun, taps named UI children, and polls with RunUntil while server replies arrive. Some tests
 * pass the GameRun constructor a callback that edits the seeded role record before login, so a
 * case such as an unclaimed daily award can be set up. A few reach members by reflection or send
 * packets through GProtocol directly to test cases the UI can't reach. Results are checked both on
 * the client state and on the fake server's stored role.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Hub jobs played from the start: the main screen's buttons, settings, texts, web pages, the daily
/// login award, target rewards, the collection book and a new role's tutorial guide.
/// </summary>
[Collection("Engine")]
public class HubJobTests
{
    private static string Text(uint id)
    {
        return Singleton<GString>.Inst[id];
    }

    private static void OpenOther()
    {
        GameRun.Tap<UI_Main>("Buttom/Button_Other");
        Assert.True(GameRun.Visible<UI_Other>());
    }

    [Fact]
    public void MainButtonsOpenTheirScreensAndAHeldTopShowsTheHint()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            GameRun.Tap<UI_Main>("Buttom/Button_Warrior");
            Assert.True(GameRun.Visible<UI_Warrior>());
            GameRun.Tap<UI_Main>("Buttom/Button_Draw");
            Assert.True(GameRun.Visible<UI_Draw>());
            GameRun.Tap<UI_Main>("Buttom/Button_Store");
            Assert.True(GameRun.Visible<UI_Store>());
            GameRun.Tap<UI_Main>("Buttom/Button_Friend");
            Assert.True(GameRun.Visible<UI_Social>());
            GameRun.Tap<UI_Main>("Buttom/Button_Other");
            Assert.True(GameRun.Visible<UI_Other>());
            GameRun.Tap<UI_Main>("Buttom/Button_Drama");
            Assert.True(GameRun.Visible<UI_DramaGroup>());
            // Opening the drama groups hides Other, so bottom-bar screens replace one another
            // rather than stacking.
            Assert.False(GameRun.Visible<UI_Other>());

            GameObject aTop = GameRun.Screen<UI_Main>().transform.Find("Top").gameObject;
            // OnPress is sent by SendMessage to act as holding a finger on Top. The hint must
            // appear while held and be gone within 0.2 of the release.
            aTop.SendMessage("OnPress", true);
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Hint>(), 3f), "no hint");
            Assert.StartsWith(Text(60320), GameRun.Screen<UI_Hint>().Label_Hint.text);
            aTop.SendMessage("OnPress", false);
            GameRun.Wait(0.2f);
            Assert.False(GameRun.Visible<UI_Hint>());
        }
    }

    [Fact]
    public void SettingTogglesAreKeptForTheNextStart()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("Setting");
            UI_Setting aSetting = GameRun.Screen<UI_Setting>();
            // Music starts on and the PVP part of the settings is hidden before the toggles are
            // tapped.
            Assert.Equal("other_ON", aSetting.Sprite_Music.spriteName);
            Assert.False(aSetting.PVPObj.activeSelf);
            GameRun.Tap<UI_Setting>("Music");
            GameRun.Tap<UI_Setting>("Sound");

            Assert.Equal("other_OFF", aSetting.Sprite_Music.spriteName);
            Assert.Equal("other_OFF", aSetting.Sprite_Sound.spriteName);
            Assert.Equal("other_ON", aSetting.Sprite_Energy.spriteName);

            // A new start reads the settings back from the PlayerPrefs file.
            Player.Reset();
            TGameSetting aNext = new TGameSetting();
            Assert.False(aNext.EnableMusic);
            Assert.False(aNext.EnableSound);
            Assert.True(aNext.EnableEnergyPush);
        }
    }

    [Fact]
    public void NewsTermsAndTutorialOpenTheTextArea()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("Broadcast");
            Assert.Equal(Text(100000), GameRun.Screen<UI_TextArea>().Label_Content.text);
            // UI_Previous's back button returns from the text area to Other.
            GameRun.Tap<UI_Previous>("Button_Previous");
            Assert.True(GameRun.Visible<UI_Other>());

            GameRun.Tap<UI_Other>("Contract");
            Assert.Equal(Text(91783), GameRun.Screen<UI_TextArea>().Label_Content.text);
            GameRun.Tap<UI_Previous>("Button_Previous");

            GameRun.Tap<UI_Other>("Tutorial");
            Assert.True(GameRun.Visible<UI_Tutorial>());
            GameRun.Tap<UI_Tutorial>("ScrollView/ItemController/Tutorial");
            Assert.True(GameRun.Visible<UI_TextArea>());
            // The first tutorial entry opens the text whose string id is TutorialData[1].Content.
            Assert.Equal(Text(GData.TutorialData[1].Content), GameRun.Screen<UI_TextArea>().Label_Content.text);
        }
    }

    [Fact]
    public void WebPageTabLoadsAndShowsItsPage()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("OpenUrl");
            UI_OpenUrlInGame aPages = GameRun.Screen<UI_OpenUrlInGame>();
            UniWebView aView = aPages.GetComponent<UniWebView>();
            // The web view is hidden until a tab is tapped. Tab 3 then shows its Url and marks
            // customer service as the chosen tab.
            Assert.False(aView.isShown);

            GameRun.Tap<UI_OpenUrlInGame>("item_3");
            Assert.True(aView.isShown);
            Assert.Equal(GData.OpenUrlInGameData[3].Url, aView.url);
            Assert.Equal("Url_hit_01", aPages.ui_CustomerService.spriteName);
            Assert.True(aPages.ui_CustomerService_Hit.gameObject.activeSelf);

            GameRun.Tap<UI_OpenUrlInGame>("item_6");
            Assert.Equal(GData.OpenUrlInGameData[6].Url, aView.url);
            // Switching to tab 6 loads its Url and clears the customer service mark. BgClose hides
            // the view again.
            Assert.False(aPages.ui_CustomerService_Hit.gameObject.activeSelf);

            GameRun.Tap<UI_OpenUrlInGame>("BgClose");
            Assert.False(aView.isShown);
        }
    }

    [Fact]
    public void DailyLoginRevealsTodaysCellAndItsLine()
    {
        using (GameRun aRun = new GameRun(r =>
        {
            // The role record is edited before login so today's award is still unclaimed and the
            // reveal runs.
            r["IsGetLoginAward"] = false;
            // Full energy for level 3 (PlayerGrow), so no restore request adds a point of its own.
            r["Energy"] = 23;
        }))
        {
            aRun.Login();
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_LoginAwardInfo>(), 5f), "no award reveal");
            Assert.True(GameRun.Visible<UI_LoginAward>());
            // After login the count is 4 and cell 2 is marked got. Energy is the seeded 23 plus
            // that cell's Num, which shows the award paid energy.
            Assert.Equal(4, Singleton<GRole>.Inst.RoleData.LoginCount);
            Assert.True(Singleton<GRole>.Inst.RoleData.LoginAward[2].IsGet);
            Assert.Equal(23 + GData.LoginAwardData[Singleton<GRole>.Inst.RoleData.LoginAward[2].ID].Num, Singleton<GRole>.Inst.RoleData.Energy);
            // The third cell completes the top row: today's card and the row's three cards.
            Assert.Equal(new[] { 2, 0, 1, 2 }, Singleton<StoreSys>.Inst.OpenLoginAwardList.ToArray());
            Assert.Equal(1f, GameRun.Screen<UI_LoginAward>().SpriteLine[0].fillAmount);

            // The reveal may need several taps to close. The loop stops after 10 so a reveal that
            // never closes fails the assert instead of hanging.
            for (int i = 0; i < 10 && GameRun.Visible<UI_LoginAwardInfo>(); i++)
                GameRun.Tap<UI_LoginAwardInfo>("Sprite_Mask");
            Assert.False(GameRun.Visible<UI_LoginAwardInfo>());
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_DramaGroup>(), 5f), "no drama group after the reveal");
        }
    }

    [Fact]
    public void DailyLoginDrawsTheLineTodayCompletesBesideAnEarlierLine()
    {
        using (GameRun aRun = new GameRun(r =>
        {
            r["IsGetLoginAward"] = false;
            r["Energy"] = 23;
            // The top row is complete; today's cell (3, the first not got) completes the middle row.
            foreach (int aCell in new[] { 2, 4, 5 })
                r["LoginAward"][aCell]["IsGet"] = true;
        }))
        {
            aRun.Login();
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_LoginAwardInfo>(), 5f), "no award reveal");
            Assert.Equal(new[] { 3, 3, 4, 5 }, Singleton<StoreSys>.Inst.OpenLoginAwardList.ToArray());
            Assert.Equal(1f, GameRun.Screen<UI_LoginAward>().SpriteLine[1].fillAmount);
        }
    }

    [Fact]
    public void TargetRewardIsClaimedOnceThenRefused()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("TargetReward");
            // Single fails the test unless exactly one enabled receive button is on the screen.
            UIButton aReceive = GameRun.Screen<UI_TargetReward>().GetComponentsInChildren<UIButton>()
                .Single(b => b.name == "Button_Receive" && b.isEnabled);
            // The RewardID field is read by reflection from the button's info. Its flag, its award
            // and the current friend coins are noted so the claim's effects can be checked.
            ushort aRewardID = (ushort)aReceive.ButtonInfo.GetType().GetField("RewardID").GetValue(aReceive.ButtonInfo);
            ushort aFlag = GData.TargetRewardData[aRewardID].ForeverFlag;
            uint aCoin = Singleton<GRole>.Inst.RoleData.Friend_Coin;

            Player.Tap(aReceive.gameObject);
            Assert.True(GameRun.RunUntil(() => GameRun.CenterMessages().Contains(Text(60451)), 5f), "no success message");
            Assert.Equal(aCoin + GData.TargetRewardData[aRewardID].AwardValue, Singleton<GRole>.Inst.RoleData.Friend_Coin);
            Assert.True(Singleton<GRole>.Inst.ForeverFlag_Have(aFlag));
            // The flag must be set on the client and also in the server's stored ForeverFlag
            // bytes, and the claimed button must be hidden.
            Assert.True(GFunction.Check_ByteFlag(aRun.Server.FindRole("test").ForeverFlag, aFlag));
            Assert.False(aReceive.gameObject.activeSelf);

            // A second claim of the same reward is refused by its flag.
            PacketData aAgain = new PacketData();
            aAgain.Push(aRewardID);
            MonoSingleton<GProtocol>.Inst.SendMsg(1, 13, aAgain, true);
            Assert.True(GameRun.RunUntil(() => GameRun.CenterMessages().Contains(Text(60479)), 5f), "no refusal");
        }
    }

    [Fact]
    public void CollectionBookWarriorOpensItsInfo()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            OpenOther();
            GameRun.Tap<UI_Other>("Illustrator");
            Assert.True(GameRun.Visible<UI_CollectionBook>());
            GameRun.Tap<UI_CollectionBook>("ScrollView/ItemController/Warrior");

            Assert.True(GameRun.Visible<UI_WarriorInfo>());
            // The first book entry opens the warrior info labelled "NO.1".
            Assert.Equal("NO.1", GameRun.Screen<UI_WarriorInfo>().Label_ID.text);
        }
    }

    [Fact]
    public void NewRoleGuideStepsThroughTapsToTheFirstStory()
    {
        using (GameRun aRun = new GameRun())
        {
            // The guide only starts for a new role, so this test registers and creates one instead
            // of using aRun.Login.
            GameRun.Tap<UI_Welcome>("Sprite_Start");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Login>(), 10f), "no login screen");
            GameRun.Screen<UI_Login>().Input_AC.value = "pupil";
            GameRun.Screen<UI_Login>().Input_PW.value = "pw";
            GameRun.Tap<UI_Login>("Button_Register");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_CreateRole>(), 10f), "no create-role screen");
            GameRun.Screen<UI_CreateRole>().Input_Name.value = "Pupil";
            GameRun.Tap<UI_CreateRole>("Name/Button_NameSubmit");
            GameRun.Tap<UI_CreateRole>("Fighter");
            GameRun.Tap<UI_CreateRole>("Check/Button_Yes");

            // Step 0: a full-screen mask; a tap moves on to the welcome talk (step 1).
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Guide>(), 10f), "no guide");
            // GuideStep already reads 1 while the step-0 mask is showing.
            Assert.Equal(1, Singleton<GRole>.Inst.GuideStep);
            GameRun.Tap<UI_Guide>("Sprite_Mask");
            Assert.Equal(Text(70633), GameRun.Screen<UI_Guide>().Label_Talk.text);

            // The talk's end callback runs the next steps up to the drama group cell (step 3).
            GameRun.Tap<UI_Guide>("Talk");
            // After the talk the guide moves on by itself, so the test waits for GuideStep to
            // reach 4. The failure message includes the step where it stopped.
            Assert.True(GameRun.RunUntil(() => Singleton<GRole>.Inst.GuideStep == 4, 5f), "guide stopped at " + Singleton<GRole>.Inst.GuideStep);
            Assert.True(GameRun.Visible<UI_DramaGroup>());
            Assert.Equal(Text(70675), GameRun.Screen<UI_Guide>().Label_Talk.text);
            Assert.True(GameRun.Screen<UI_Guide>().Sprite_Mask.gameObject.activeSelf);
            // The server must also store guide step 4 for the role.
            Assert.True(GameRun.RunUntil(() => aRun.Server.FindRole("pupil").GuideStep == 4, 5f), "1/7 not received");
        }
    }

    [Fact]
    public void GuideEndsWithItsLastTalkOnTheDramaGroups()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            // The guide's last steps, from the end of its evolution (step 108): the login award's
            // reveal, then the drama groups with the closing talk.
            Singleton<GRole>.Inst.GuideStep = 108;
            Singleton<GRole>.Inst.NextGuide(EGuideTrigger.WarriorEvolutionDone);
            Assert.Equal(Text(70682), GameRun.Screen<UI_Guide>().Label_Talk.text);
            GameRun.Tap<UI_Guide>("Talk");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Guide>() && GameRun.Screen<UI_Guide>().Label_Talk.text == Text(70694), 10f), "no award talk");
            GameRun.Tap<UI_Guide>("Talk");
            // The test waits for GuideStep 255 as the guide's end. The closing talk on the drama
            // groups must then hide after one more tap.
            Assert.True(GameRun.RunUntil(() => Singleton<GRole>.Inst.GuideStep == 255, 10f), "guide stopped at " + Singleton<GRole>.Inst.GuideStep);
            Assert.True(GameRun.Visible<UI_DramaGroup>());
            Assert.True(GameRun.Visible<UI_Guide>(), "no closing talk");
            Assert.Equal(Text(70674), GameRun.Screen<UI_Guide>().Label_Talk.text);
            GameRun.Tap<UI_Guide>("Talk");
            Assert.True(GameRun.RunUntil(() => !GameRun.Visible<UI_Guide>(), 5f), "the closing talk stays");
        }
    }
}
