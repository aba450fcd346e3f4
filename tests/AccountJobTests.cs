using Xunit;

/// <summary>
/// Account jobs played from the start: log in (J1, J2).
/// </summary>
[Collection("Engine")]
public class AccountJobTests
{
    [Fact]
    public void LoginReachesMainWithRoleName()
    {
        using (GameRun aRun = new GameRun())
        {
            aRun.Login();
            Assert.Equal("Tester", GameRun.Screen<UI_Main>().Label_Name.text);
        }
    }
}
