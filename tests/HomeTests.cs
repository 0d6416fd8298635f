/*
 * Drives the Home scene through the GameTest helpers. Each test starts the scene and may seed save
 * keys through SaveData_CS.Instance before its first two frames run. It then sends Rewired actions
 * with Hold or Press and steps frames. Results are read back from the scene: RectTransform slots,
 * text and image alphas, active flags, animator parameters, and the "[sound]" and "[scene]" lines
 * the host prints. The asserts fix the carousels' three-slot layout (selected at 0, next at 300,
 * previous at 600), wrapping both ways, held-stick repeat timing and which save keys feed the
 * counts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// J4–J6: the Home scene's shows carousel, episodes carousel and shop.
/// </summary>
public class HomeTests : GameTest
{
    private const string Horizontal = "Move Horizontal";
    /// <summary>
    /// Matched with Contains, so Count(Select) counts every select sound line whatever object name
    /// follows it; each carousel move prints one.
    /// </summary>
    private const string Select = "[sound] Play_fx_home_select";

    /// <summary>
    /// anchoredPosition is the local x and y here, so slots compare positions within the carousel's
    /// parent.
    /// </summary>
    private Vector2 Slot(string name)
    {
        return Get<RectTransform>(name).anchoredPosition;
    }

    private float Alpha(string name)
    {
        return Get<Text>(name).color.a;
    }

    /// <summary>
    /// A tap of the stick (value -1 left, 1 right), then the carousel's 0.3 s slide and cooldown.
    /// </summary>
    private void Tap(float value)
    {
        // One frame of the action at the given value, then 20 idle frames, so the next call starts
        // with the stick released.
        Hold(Horizontal, 1, value);
        Frames(20);
    }

    /// <summary>
    /// Jump, then the 0.3 s before the opened carousel takes input.
    /// </summary>
    private void Jump()
    {
        Press("Jump");
        Frames(20);
    }

    [Fact]
    public void J4_Home_RightSelectsTheNextShowAndFadesItsTexts()
    {
        Start("Home");
        Frames(2);
        Tap(1f);
        // Three shows rotate Show1, Show2, Shop: after one step right, Show2 takes slot 0, the
        // next one (Shop) slot 300 and the previous one (Show1) slot 600.
        Assert.Equal(new Vector2(0f, 0f), Slot("Show2Item"));
        Assert.Equal(new Vector2(300f, 0f), Slot("ShopItem"));
        Assert.Equal(new Vector2(600f, 0f), Slot("Show1Item"));
        Assert.Equal(1f, Alpha("Show2Title"));
        Assert.Equal(1f, Alpha("Show2Text"));
        // Shows that lost the selection are faded to alpha 0, texts and preview image alike.
        Assert.Equal(0f, Alpha("Show1Title"));
        Assert.Equal(0f, Get<Image>("Show1Preview").color.a);
    }

    [Fact]
    public void J5_Home_JumpOnFirstEpisodeWalksIntoTheVortexThenLoadsTheLevel()
    {
        Start("Home");
        Frames(2);
        Jump();
        Press("Jump");
        Frames(100);
        Assert.True(Printed("[sound] Player_home_jump"));
        Animator sprite = Get<Animator>("PlayerSprite");
        Assert.True(sprite.GetBool("walk") && sprite.GetBool("Jump") && sprite.GetBool("Fall"));
        // Scale 1 once the walk has begun, against 0 when a locked episode ignores Jump in the
        // last episodes test.
        Assert.Equal(Vector3.one, Find("Vortex").transform.localScale);
        // The level loads only after the walk: not within 100 frames of the press, but within 115.
        Assert.False(Printed("[scene] Level"));
        Frames(15);
        Assert.True(Printed("[scene] Level1_1"));
    }

    [Fact]
    public void J6_Home_ShopShowsSelectedItemAndBlueprintTotal()
    {
        Start("Home");
        // Distinct bit values show which keys are counted: the expected "7" is 1 + 2 + 4, so the 8
        // under world_3_1 is left out of the total.
        SaveData_CS.Instance.SetInt("world_1_1_blueprints", 1);
        SaveData_CS.Instance.SetInt("world_1_3_blueprints", 2);
        SaveData_CS.Instance.SetInt("world_2_3_blueprints", 4);
        SaveData_CS.Instance.SetInt("world_3_1_blueprints", 8);
        Frames(2);
        Tap(-1f);
        Jump();
        Assert.True(Find("ShopParent").activeSelf);
        Assert.Equal("BURP", Get<Text>("ShopPreviewTitle").text);
        Assert.Equal("7", Get<Text>("ShopBlueprints").text);
        Tap(1f);
        Assert.Equal("BURP AREA", Get<Text>("ShopPreviewTitle").text);
        Assert.Equal("What BURP AREA does.", Get<Text>("ShopPreviewDescription").text);
        Assert.Equal("ShopItemSelected", Get<Image>("ShopItem2").sprite.name);
        Assert.Equal("ShopItemNotSelected", Get<Image>("ShopItem1").sprite.name);
        Assert.Equal(1, Get<Animator>("ShopDude").GetInteger("power"));
    }

    [Fact]
    public void Shows_WrapBothWaysAndTheDocWalksOnTheShop()
    {
        Start("Home");
        Frames(2);
        Tap(-1f);
        Assert.Equal(new Vector2(0f, 0f), Slot("ShopItem"));
        Assert.Equal(1f, Alpha("ShopTitle"));
        // Doc's local x follows the selected show: 550 with the shop in slot 0, 750 with Show1.
        Assert.Equal(550f, Find("Doc").transform.localPosition.x);
        Tap(1f);
        Assert.Equal(new Vector2(0f, 0f), Slot("Show1Item"));
        Assert.Equal(new Vector2(600f, 0f), Slot("ShopItem"));
        Assert.Equal(1f, Alpha("Show1Title"));
        Assert.Equal(750f, Find("Doc").transform.localPosition.x);
    }

    [Fact]
    public void Shows_HeldStickRepeatsAfterTheLongDelayThenEveryShortOne()
    {
        Start("Home");
        Frames(2);
        // A frame count of 0 leaves the stick held through the following Frames calls, as the
        // rising select count shows.
        Hold(Horizontal, 0, 1f);
        Frames(85);
        // One move comes right away, the second between frames 86 and 95, the third by 115 and the
        // fourth by 125: a long first delay, then shorter ones.
        Assert.Equal(1, Count(Select));
        Frames(10);
        Assert.Equal(2, Count(Select));
        Frames(20);
        Assert.Equal(3, Count(Select));
        Frames(10);
        Assert.Equal(4, Count(Select));
        // Four steps right from show 0 wrap through three shows: 0, 1, 2, 0, 1.
        Assert.Equal(1, Get<ShowScrollController_CS>("Shows").getSelectedShow());
    }

    [Fact]
    public void Home_BackClosesWhatIsOpenElseLoadsStartScene()
    {
        Start("Home");
        Frames(2);
        Jump();
        Assert.False(Find("ShowArrows").activeSelf);
        Press("Start");
        Frames(20);
        Assert.True(Find("ShowArrows").activeSelf);
        Assert.False(Find("EpisodeArrows").activeSelf);
        // Closing the episodes also hides the collectibles panel (alpha 0) and brings back the
        // show arrows.
        Assert.Equal(0f, Get<CanvasGroup>("Collectibles").alpha);
        Assert.False(Printed("[scene] StartScene"));
        Press("Power1");
        // Two back sounds: one from Start closing the episodes, one from Power1 at the shows
        // level. No Frames call follows this Press, so the load is expected from Press alone.
        Assert.Equal(2, Count("[sound] Play_fx_home_back"));
        Assert.True(Printed("[scene] StartScene"));
    }

    [Fact]
    public void Episodes_OpeningSavesTheShowAndReadsTheCountsFromTheSave()
    {
        Start("Home");
        SaveData_CS.Instance.SetInt("world_2_1_coins", 12);
        SaveData_CS.Instance.SetInt("world_2_2_coins", 34);
        SaveData_CS.Instance.SetInt("world_2_2_blueprints", 2);
        Frames(2);
        Tap(1f);
        Jump();
        Assert.Equal(1, SaveData_CS.Instance.GetInt("lastPlayedShow"));
        // Show index 1 is world 2, so the first episode reads world_2_1 keys; no
        // world_2_1_blueprints key was set, which gives 0.
        Assert.Equal("EPISODE 2-1", Get<Text>("EpisodeText1").text);
        Assert.Equal(1f, Alpha("EpisodeText1"));
        Assert.Equal("12/100", Get<Text>("CoinsAmount").text);
        Assert.Equal("0/3", Get<Text>("BlueprintsAmount").text);
        Tap(1f);
        Assert.Equal("34/100", Get<Text>("CoinsAmount").text);
        Assert.Equal("2/3", Get<Text>("BlueprintsAmount").text);
        Assert.Equal(1f, Alpha("EpisodeText2"));
        Assert.Equal(0f, Alpha("EpisodeText1"));
    }

    [Fact]
    public void Episodes_OpeningShowsTheCountsOfTheLastPlayedEpisode()
    {
        Start("Home");
        // lastPlayedEpisode 1 opens on the second episode (EpisodeText2), whose counts come from
        // the world_1_2 keys.
        SaveData_CS.Instance.SetInt("lastPlayedEpisode", 1);
        SaveData_CS.Instance.SetInt("world_1_2_coins", 7);
        Frames(2);
        Jump();
        Assert.Equal(1f, Alpha("EpisodeText2"));
        Assert.Equal("7/100", Get<Text>("CoinsAmount").text);
    }

    [Fact]
    public void Episodes_WrapBothWaysAndRepeatWhileHeld()
    {
        Start("Home");
        Frames(2);
        Jump();
        Tap(-1f);
        Assert.Equal(new Vector2(0f, 0f), Slot("Episode3"));
        Assert.Equal(new Vector2(300f, 0f), Slot("Episode1"));
        Tap(1f);
        Assert.Equal(new Vector2(0f, 0f), Slot("Episode1"));
        Assert.Equal(new Vector2(600f, 0f), Slot("Episode3"));
        Hold(Horizontal, 0, 1f);
        Frames(85);
        // The two taps already printed two select lines, so the hold's first move makes three.
        Assert.Equal(3, Count(Select));
        Frames(10);
        Assert.Equal(4, Count(Select));
        Frames(20);
        Assert.Equal(5, Count(Select));
        Frames(10);
        Assert.Equal(6, Count(Select));
    }

    [Fact]
    public void Episodes_LockedIgnoresJump_UnlockedOneIsSavedAndItsLevelLoads()
    {
        Start("Home");
        // No tap moves the shows, so setting lastPlayedShow 1 before the first frames makes Show2
        // the selected one, as the later Level2_2 load confirms.
        SaveData_CS.Instance.SetInt("lastPlayedShow", 1);
        Frames(2);
        Jump();
        Tap(1f);
        Jump();
        // Episode 2-2 is locked: Jump leaves the player idle, plays no second confirm and keeps
        // the vortex at scale 0.
        Assert.False(Get<Animator>("PlayerSprite").GetBool("walk"));
        Assert.Equal(1, Count("[sound] Play_fx_home_confirm"));
        Assert.Equal(Vector3.zero, Find("Vortex").transform.localScale);
        Press("Power1");
        // With world_2_1_done saved, reopening the episodes makes episode 2-2 playable.
        SaveData_CS.Instance.SetBool("world_2_1_done", true);
        Frames(20);
        Jump();
        Tap(1f);
        Press("Jump");
        // The chosen episode index is saved at the press, before the level loads.
        Assert.Equal(1, SaveData_CS.Instance.GetInt("lastPlayedEpisode"));
        Frames(115);
        Assert.True(Printed("[scene] Level2_2"));
    }

    [Fact]
    public void Shop_BuyCancelPromptAndPower1ClosesIt()
    {
        Start("Home");
        Frames(2);
        Tap(-1f);
        Jump();
        Jump();
        Assert.True(Find("ConfirmBuy").activeSelf);
        // A second Jump on the buy prompt leaves it open.
        Jump();
        Assert.True(Find("ConfirmBuy").activeSelf);
        Tap(1f);
        Assert.False(Find("ConfirmBuy").activeSelf);
        Assert.True(Find("ConfirmCancel").activeSelf);
        // While a prompt is open, the stick moves between its buy and cancel options, not between
        // the shop items.
        Assert.Equal("BURP", Get<Text>("ShopPreviewTitle").text);
        Jump();
        Assert.False(Find("ConfirmBuy").activeSelf || Find("ConfirmCancel").activeSelf);
        Jump();
        // Power1 closes the open prompt first, and the shop only on the next press, without
        // leaving the scene.
        Press("Power1");
        Assert.False(Find("ConfirmBuy").activeSelf);
        Assert.True(Find("ShopParent").activeSelf);
        Press("Power1");
        Assert.False(Find("ShopParent").activeSelf);
        Assert.False(Printed("[scene] StartScene"));
    }
}
