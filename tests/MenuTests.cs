/*
 * Checks the splash, start menu and campaign scene through frame steps, input actions and the
 * host's printed log of sounds, scene loads, opened links and quit requests. AssertSelected
 * compares every listed entry against MenuScenes.Red with a bold font for the selected one and
 * white with a regular font for the rest, so it also catches a highlight left behind on the
 * previous entry.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// J1–J3: the splash, the start menu and the campaign screen.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// This is the whole vertical axis: a held 1 moves up the list and -1 moves down, wrapping at
    /// both ends.
    /// </summary>
    private const string Down = "Move Vertical";

    /// <summary>
    /// Checks that only the entry named selected is red and bold, the others white and regular.
    /// </summary>
    private void AssertSelected(string selected, params string[] names)
    {
        foreach (string name in names)
        {
            Text text = Get<Text>(name);
            Assert.Equal(name == selected ? MenuScenes.Red : Color.white, text.color);
            Assert.Equal(name == selected ? "Bold" : "Regular", text.font.name);
        }
    }

    [Fact]
    public void J1_Splash_LoadsStartSceneAfterOneSecond()
    {
        Start("Splash");
        // Still on the splash after 55 frames and loaded by 65, which brackets the one-second
        // wait.
        Frames(55);
        Assert.False(Printed("[scene] StartScene"));
        Frames(10);
        Assert.True(Printed("[scene] StartScene"));
    }

    [Fact]
    public void J2_StartMenu_JumpOnStartLoadsHome()
    {
        Start("StartScene");
        Frames(2);
        // Outside the publisher demo, the middle entry shows the campaign label rather than
        // OPTIONS.
        Assert.Equal("KICKSTARTER", Get<Text>("Options").text);
        Press("Jump");
        Assert.True(Printed("[sound] Play_fx_start_confirm"));
        Assert.True(Printed("[scene] Home"));
    }

    [Fact]
    public void J3_Kickstarter_JumpOpensCampaignAndImagePulses()
    {
        Start("Kickstarter_Scene");
        // The image pulses, above 7.95 at 45 frames and below 7.6 at 80.
        Frames(45);
        Assert.True(Find("KickstarterImg").transform.localScale.x > 7.95f);
        Frames(35);
        Assert.True(Find("KickstarterImg").transform.localScale.x < 7.6f);
        // Jump on the default entry opens the campaign link and stays on this scene.
        Press("Jump");
        Assert.True(Printed("[url] https://kickstarter.example/projects/studio/game"));
        Assert.False(Printed("[scene] Home"));
    }

    [Fact]
    public void StartMenu_WrapsBothWaysAndRestylesTheSelectedEntry()
    {
        Start("StartScene");
        Frames(2);
        Hold(Down, 1, 1f);
        AssertSelected("Exit", "Start", "Options", "Exit");
        // The 10-frame rests keep each 1-frame hold a separate step.
        Frames(10);
        Hold(Down, 1, -1f);
        AssertSelected("Start", "Start", "Options", "Exit");
        Frames(10);
        Hold(Down, 1, -1f);
        AssertSelected("Options", "Start", "Options", "Exit");
        Assert.Equal(3, Count("[sound] Play_fx_start_select"));
    }

    [Fact]
    public void StartMenu_HeldStickStepsOncePerFifteenHundredths()
    {
        Start("StartScene");
        Frames(2);
        // Held for 8 frames the stick steps once. Held for 18 it steps twice, Options → Exit →
        // Start, which makes three select sounds in all.
        Hold(Down, 8, -1f);
        AssertSelected("Options", "Start", "Options", "Exit");
        Frames(10);
        Hold(Down, 18, -1f);
        AssertSelected("Start", "Start", "Options", "Exit");
        Assert.Equal(3, Count("[sound] Play_fx_start_select"));
    }

    [Fact]
    public void StartMenu_JumpOnCampaignOpensUrlAndOnExitQuits()
    {
        Start("StartScene");
        Frames(2);
        Hold(Down, 1, -1f);
        Press("Jump");
        Assert.True(Printed("[url] https://www.kickstarter.com/projects/"));
        // A 10-frame hold steps only once, to Exit, and moving there does not quit; the following
        // jump does.
        Hold(Down, 10, -1f);
        Assert.False(Printed("[quit]"));
        Press("Jump");
        Assert.True(Printed("[quit]"));
        Assert.False(Printed("[scene] Home"));
    }

    [Fact]
    public void StartMenu_PublisherDemoShowsOptionsWhereJumpDoesNothing()
    {
        Start("StartScene");
        // Set before the first frame so the menu builds with the OPTIONS label.
        GameController_CS.Instance.publisherDemo = true;
        Frames(2);
        Assert.Equal("OPTIONS", Get<Text>("Options").text);
        Hold(Down, 1, -1f);
        AssertSelected("Options", "Start", "Options", "Exit");
        Press("Jump");
        Assert.False(Printed("[url]"));
        // Only the initial StartScene load is logged: jump on Options opens nothing, loads nothing
        // and does not quit.
        Assert.Equal(1, Count("[scene]"));
        Assert.False(Printed("[quit]"));
    }

    [Fact]
    public void Kickstarter_DownSelectsContinueWhichLoadsHome_UpWraps()
    {
        Start("Kickstarter_Scene");
        Frames(2);
        Hold(Down, 1, -1f);
        AssertSelected("ContinueTxt", "KickstarterTxt", "ContinueTxt");
        Frames(10);
        Hold(Down, 1, 1f);
        AssertSelected("KickstarterTxt", "KickstarterTxt", "ContinueTxt");
        Frames(10);
        Hold(Down, 1, 1f);
        AssertSelected("ContinueTxt", "KickstarterTxt", "ContinueTxt");
        Press("Jump");
        Assert.True(Printed("[scene] Home"));
        Assert.False(Printed("[url]"));
    }
}
