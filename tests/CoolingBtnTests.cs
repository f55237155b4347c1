using Xunit;

public class CoolingBtnTests : GameTest
{
    [Fact]
    public void ClickSendsItsMessageOnceAndNothingWhileCooling()
    {
        Player.Click("setting");
        Assert.NotNull(Active("settingPopup"));
        Player.Click("Close");
        Player.Click("setting");
        Assert.Null(Active("settingPopup"));
        Player.Wait(0.5f);
        Player.Click("setting");
        Assert.NotNull(Active("settingPopup"));
    }
}
