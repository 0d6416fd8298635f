using Xunit;

/// <summary>
/// J1–J3: the splash, the start menu and the campaign screen.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void J1_Splash_LoadsStartSceneAfterOneSecond()
    {
        Start("Splash");
        Frames(55);
        Assert.False(Printed("[scene] StartScene"));
        Frames(10);
        Assert.True(Printed("[scene] StartScene"));
    }
}
