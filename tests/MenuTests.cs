/*
 * Checks what a fresh save shows on the menu: the Speed upgrade labels, no coins and no collect
 * popup. It also checks that agreeing on the consent panel hides the panel, and that the answer is
 * saved across a restart.
 */
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void FreshSaveBootsToTheMenuAndTheConsentPanel()
    {
        Assert.Equal("Speed", Label("lbl_AttributeUpgradeTitle"));
        Assert.Equal("3 shots/s", Label("lbl_AttributeUpgrade"));
        Assert.Equal("1", Label("lbl_Cost"));
        Assert.Equal("0", Label("lbl_TotalCoin"));
        Assert.True(Shown("btn_SwipeToBegin"));
        Assert.False(Shown("btn_Collect"));

        Click("btn_Agree");
        Host.Wait(0.1f);
        Assert.False(Shown("btn_Agree"));
        Restart();
        Assert.False(Shown("btn_Agree"));
        Assert.True(Data.m_IsGdpr);
    }
}
