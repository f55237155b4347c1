using UnityEngine;
using Xunit;

public class CoolingBtnTests : GameTest
{
    [Fact]
    public void ClickSendsItsMessageOnceAndNothingWhileCooling()
    {
        Player.Click("setting");
        Assert.True(Shown("Title/settingPopup"));
        Player.Click("Close");
        At("Title/setting").GetComponent<CoolingBtn>().OnClick();
        Player.Wait(0.1f);
        Assert.False(Shown("Title/settingPopup"));
        Player.Click("setting");
        Assert.True(Shown("Title/settingPopup"));
    }

    [Fact]
    public void ADisabledButtonIgnoresClicksAndThePressedColourGoesOnDragOut()
    {
        var button = At("Title/setting").GetComponent<CoolingBtn>();
        button.setDisable(true);
        Player.Click("setting");
        Assert.False(Shown("Title/settingPopup"));

        button.setDisable(false);
        button.OnPress(true);
        Assert.Equal(button.changedColor, button.label.color);
        UICamera.currentCamera = Camera.main;
        button.OnDrag(new Vector2());
        Assert.Equal(Color.white, button.label.color);
    }
}
