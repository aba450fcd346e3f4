using Xunit;

/// <summary>
/// The warrior screens' views played by taps: browse the bag and open a warrior's info (W1).
/// </summary>
[Collection("Engine")]
public class ViewsWarriorTests
{
    [Fact]
    public void BagCellTapOpensWarriorInfoWithItsModel()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            GameRun.Tap<UI_Main>("Buttom/Button_Warrior");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_Warrior>(), 5f), "no warrior menu");
            GameRun.Tap<UI_Warrior>("Button_Bag");
            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior bag");

            GameRun.Tap<UI_WarriorBag>("ScrollView/ItemController/Warrior");

            Assert.True(GameRun.RunUntil(() => GameRun.Visible<UI_WarriorInfo>() && !GameRun.Visible<UI_WarriorBag>(), 5f), "no warrior info");
            UI_WarriorInfo aInfo = GameRun.Screen<UI_WarriorInfo>();
            Assert.StartsWith("NO.", aInfo.Label_ID.text);
            Assert.NotNull(aInfo.Warrior.GetComponentInChildren<RoleController>());
        }
    }
}
