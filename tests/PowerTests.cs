/*
 * Drives Level1_1 with scripted input and frame counts, then checks scene objects, HUD images,
 * animator parameters and printed lines for the powers, pause menu, tutorial dialogue and HUD.
 * Each test starts with PlayLevel, then places the player with MovePlayer and feeds input through
 * Press and Hold. Frames advances time between steps. Assertions read state through Find, Get and
 * the sprite-counting helpers at the end. Each Frames count sets how far an animation, cooldown or
 * drain has run before a check, so changing one can move a value out of its asserted range.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// J11, J15–J18 and J27 in the level scene: beers and burps, the antenna and the black-and-white
/// switch with its air, the skins and their powers, the pause menu, the tutorial and the HUD parts.
/// </summary>
public class PowerTests : GameTest
{
    /// <summary>
    /// Full first tutorial line after typing ends, trailing empty colour pair included; J18 expects
    /// this same markup after a Jump skips the typing.
    /// </summary>
    private const string Typed1 = "Welcome to the <color=#EB212EFF>studio</color>!\nWalk with the stick.<color=#EB212EFF></color>";
    /// <summary>
    /// Second tutorial line as it reads once complete, checked after a mid-typing Jump.
    /// </summary>
    private const string Typed2 = "Press <color=#EB212EFF>Jump</color> to jump,\nhold it to jump <color=#EB212EFF>higher</color>.<color=#EB212EFF></color>";

    [Fact]
    public void J11_BeersFillTheHudUpToThree_BurpAndBurpAreaSpendOneAndStunSoldiers()
    {
        PlayLevel();
        // Power1 with no beers collected prints the error cue and does not burp.
        Press("Power1");
        Frames(2);
        Assert.True(Printed("Play_fx_error_power"));
        Assert.False(Printed("Player_movement_burp"));
        // Each teleport waits three frames so that pickups along x 11 to 14 register.
        foreach (float x in new[] { 11f, 12f, 13f, 14f })
        {
            MovePlayer(x);
        }
        Assert.Null(Find("Beer3"));
        // Collected count and total icon count are compared together, so the HUD is shown to hold
        // exactly three slots, all filled.
        Assert.Equal(new[] { 3, 3 }, new[] { BeersShown(), BeerIcons().Length });
        // From x 134 the area burp (Power2) stuns SoldierMelee and spends one beer, 3 to 2.
        MovePlayer(134f);
        Press("Power2");
        Frames(40);
        Assert.True(Printed("Player_movement_burp_area (Player)"));
        Assert.True(Get<EnemySoldier_CS>("SoldierMelee").IsStunned());
        Assert.Equal(2, BeersShown());
        // From x 150 a plain burp stuns SoldierRifle and spends the next beer, 2 to 1.
        MovePlayer(150f);
        Press("Power1");
        Frames(70);
        Assert.True(Printed("Burp Trigg: SoldierRifle"));
        Assert.True(Get<EnemySoldier_CS>("SoldierRifle").IsStunned());
        Assert.Equal(1, BeersShown());
        // Every heart still shows HeartFull after both encounters.
        Assert.All(Sprites("Health"), sprite => Assert.Equal("HeartFull", sprite));
    }

    [Fact]
    public void J15_WifiFollowsTheAntenna_SwitchNextToItSwapsMaps_AirDrainsAndRefills()
    {
        PlayLevel();
        // Offsets from x 22 shrink step by step and the sprite index rises with each: Wifi0 at 13
        // units, Wifi3 at 0.3.
        float[] distances = { 13f, 6f, 2f, 0.3f };
        for (int i = 0; i < distances.Length; i++)
        {
            MovePlayer(22f + distances[i]);
            Assert.Equal("Wifi" + i, Get<Image>("WifiSignal").sprite.name);
        }
        // At x 24 Power3 prints the error cue and the colour map stays active.
        MovePlayer(24f);
        Press("Power3");
        Frames(70);
        Assert.True(Printed("Play_fx_error_power"));
        Assert.True(Find("ColorMap").activeSelf);
        MovePlayer(22.3f);
        // At 0.3 units the antenna is online, and Power3 then swaps to the black-and-white map and
        // shows the air bar.
        Assert.True(Get<Animator>("AntennaSprite").GetBool("online"));
        Press("Power3");
        Frames(80);
        Assert.True(Get<Animator>("AntennaSprite").GetBool("activate"));
        Assert.False(Find("ColorMap").activeSelf);
        Assert.True(Find("BwMap").activeSelf);
        Assert.True(Find("AirBar").activeSelf);
        // After 60 more frames the air shown on PowerFG has drained to between 70 and 80 percent.
        Frames(60);
        Assert.InRange(Get<Image>("PowerFG").fillAmount, 0.7f, 0.8f);
        // At x 25 Air0 is collected and air refills to near full.
        MovePlayer(25f);
        Assert.Null(Find("Air0"));
        Assert.InRange(Get<Image>("PowerFG").fillAmount, 0.95f, 1f);
        MovePlayer(22.3f);
        // A second Power3 at the switch swaps back; switchColor is checked 10 frames in, and the
        // maps and air bar are checked after 70 more.
        Press("Power3");
        Frames(10);
        Assert.True(Get<Animator>("SpriteColor").GetBool("switchColor"));
        Frames(70);
        Assert.True(Find("ColorMap").activeSelf);
        Assert.False(Find("BwMap").activeSelf);
        Assert.False(Find("AirBar").activeSelf);
    }

    [Fact]
    public void J16_SkinTwoSwordBreaksABox_PetrifyDrainsStaminaAndItsLandingBreaksATile()
    {
        PlayLevel();
        MovePlayer(111.5f);
        // At x 111.5, Power Right selects skin two: after 40 frames PowerBG's Power is 1 and the
        // W2R sprite replaces the colour sprite.
        Press("Power Right");
        Frames(40);
        Assert.Equal(1, Get<Animator>("PowerBG").GetInteger("Power"));
        Assert.False(Get<SpriteRenderer>("SpriteColor").enabled);
        Assert.True(Get<SpriteRenderer>("SpriteW2R").enabled);
        // With this skin Power3 destroys BoxBreakable and activates its pieces object.
        Press("Power3");
        Frames(30);
        Assert.Null(Find("BoxBreakable"));
        Assert.True(Find("BoxBreakablePieces").activeSelf);
        // A plain drop from y 2.8 at x 420 activates TileBreakableBroken, yet TileBreakable still
        // exists until the petrified landing below.
        MovePlayer(420f, 2.8f, 10);
        Assert.True(Find("TileBreakableBroken").activeSelf);
        MovePlayer(420f, 4f);
        // From y 4, Power4 petrifies the player. Twenty frames in, PowerFG reads 0.9 to 0.97 and
        // the tile remains; twenty frames later the landing has destroyed it.
        Press("Power4");
        Frames(20);
        Assert.True(Get<PlayerController_CS>("Player").IsPetrified());
        Assert.InRange(Get<Image>("PowerFG").fillAmount, 0.9f, 0.97f);
        Assert.NotNull(Find("TileBreakable"));
        Frames(20);
        Assert.Null(Find("TileBreakable"));
        Assert.True(Find("TileBreakableParticles").activeSelf);
        Assert.True(Printed("Player_movement_petrify_fall_ground"));
    }

    [Fact]
    public void J17_StartPausesTime_Power1AndJumpOnResumeResume_JumpOnHomeLeaves()
    {
        PlayLevel();
        // The axis stays held, so the test can show movement stopping under pause and resuming
        // afterwards.
        Hold("Move Horizontal", 0);
        Frames(5);
        Press("Start");
        // The position is read right after Start, so any later change would have happened while
        // paused.
        float x = Find("Player").transform.position.x;
        Frames(30);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(x, Find("Player").transform.position.x);
        Assert.Equal(1f, Get<CanvasGroup>("Pause").alpha);
        // Power1 while paused closes the menu: timeScale returns to 1 and the held axis moves the
        // player again.
        Press("Power1");
        Frames(10);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Find("Player").transform.position.x > x);
        // Jump on Resume also unpauses, with no scene change.
        Press("Start");
        Press("Jump");
        Assert.False(Get<LevelController_CS>("LevelController").IsPause());
        Assert.False(Printed("[scene] Kickstarter_Scene"));
        Press("Start");
        // Moving down highlights Home in red; Jump there loads Kickstarter_Scene while
        // publisherDemo is not set.
        Hold("Move Vertical", 1, -1f);
        Assert.Equal(MenuScenes.Red, Get<Text>("HomeText").color);
        Press("Jump");
        Assert.True(Printed("[scene] Kickstarter_Scene"));
    }

    [Fact]
    public void J18_TutorialTypesAdvancesClosesAndIsNotShownAgain()
    {
        PlayLevel();
        // After 20 frames at x -9.8 the dialogue is open but still typing, so PressNext is hidden.
        MovePlayer(-9.8f, 0.76f, 20);
        Assert.Equal(1f, Get<CanvasGroup>("Cicerone").alpha);
        Assert.Equal("DOC", Get<Text>("CiceroName").text);
        Assert.StartsWith("Welc", Get<Text>("CiceroText").text);
        Assert.False(Find("PressNext").activeSelf);
        // The first Jump completes the typing instead of advancing.
        Press("Jump");
        Assert.Equal(Typed1, Get<Text>("CiceroText").text);
        Assert.True(Find("PressNext").activeSelf);
        // Further presses advance the lines: the speaker becomes TECH on the second, and the
        // fourth press closes the dialogue.
        Press("Jump");
        Assert.Equal("TECH", Get<Text>("CiceroName").text);
        Press("Jump");
        Press("Jump");
        Assert.Equal(0f, Get<CanvasGroup>("Cicerone").alpha);
        Assert.Null(Find("Tutorial0"));
        // After a reload with PlayLevel(false) the saved flag keeps the same trigger closed.
        Assert.True(SaveData_CS.Instance.GetBool("world_1_1_tutorial_0"));
        EngineHost.LoadSceneNow("Level1_1");
        PlayLevel(false);
        MovePlayer(-9.8f, 0.76f, 20);
        Assert.Equal(0f, Get<CanvasGroup>("Cicerone").alpha);
        // The trailing space excludes the Part_1_End line, so the count shows that part started
        // only once.
        Assert.Equal(1, Lines.Count(line => line.Contains("Level1_1_DG_1_Part_1 ")));
    }

    [Fact]
    public void J27_HudPartsShowStaminaAirBeersBlueprintsHeartsAndTheSelector()
    {
        PlayLevel();
        HUDManager_CS hud = Get<HUDManager_CS>("HUD");
        // Only the last value, 0.4, is shown, and the parent is fully opaque right after the
        // change.
        hud.setStaminaFill(1.4f);
        hud.setStaminaFill(0.4f);
        Frames(20);
        Assert.Equal(0.4f, Get<Image>("StaminaAmount").fillAmount);
        Assert.Equal(1f, Get<Image>("StaminaParent").color.a);
        // After 150 more idle frames the stamina amount has faded to alpha 0.
        Frames(150);
        Assert.Equal(0f, Get<Image>("StaminaAmount").color.a);
        hud.activateAir();
        // Air fill is clamped to 0..1: 1.3 shows as 1, and -0.2 shows as 0.
        hud.setAirFill(1.3f);
        Assert.True(Find("AirParent").activeSelf);
        Assert.Equal(1f, Get<Image>("AirAmount").fillAmount);
        hud.setAirFill(-0.2f);
        Assert.Equal(0f, Get<Image>("AirAmount").fillAmount);
        hud.deactivateAir();
        Assert.False(Find("AirParent").activeSelf);
        hud.SetBeer(2);
        Assert.Equal(2, BeersShown());
        // setBlueprint(2) marks the first two of three slots collected.
        hud.setBlueprint(2);
        Assert.Equal(new[] { "BlueprintCollected", "BlueprintCollected", "BlueprintTransparent" }, Sprites("Blueprints"));
        // setHealth(1) leaves one full heart out of three.
        hud.setHealth(1);
        Assert.Equal(new[] { "HeartFull", "HeartEmpty", "HeartEmpty" }, Sprites("Health"));
        hud.PowerRight();
        Assert.Equal(1, Get<Animator>("PowerFG").GetInteger("Power"));
        // Here SetSelectedPower(1) yields a Power of 0 on PowerFG, while PowerRight from 0 yielded
        // 1.
        hud.SetSelectedPower(1);
        Assert.Equal(0, Get<Animator>("PowerFG").GetInteger("Power"));
    }

    [Fact]
    public void PowerItemShowsTheDurationLeftWhileInUse_ThenTheCooldown()
    {
        PlayLevel();
        // Both power slots start fully loaded.
        Assert.Equal(new[] { 1f, 1f }, new[] { Get<Image>("PowerLoaded0").fillAmount, Get<Image>("PowerLoaded1").fillAmount });
        Press("Power Right");
        Frames(40);
        // On skin two, Power4 has run 58 frames: about 80 percent of its duration is left,
        // PowerLoaded1 matches to two decimals, and slot 0 stays full.
        Press("Power4");
        Frames(58);
        LevelController_CS level = Get<LevelController_CS>("LevelController");
        Assert.InRange(level.getPowerDurationPercentage(1), 0.75f, 0.85f);
        Assert.Equal(level.getPowerDurationPercentage(1), Get<Image>("PowerLoaded1").fillAmount, 2);
        Assert.Equal(1f, Get<Image>("PowerLoaded0").fillAmount);
        // A second Power4 ends it: duration left is 0, and after 58 frames the icon has refilled
        // to 0.1–0.2 as its cooldown runs.
        Press("Power4");
        Frames(58);
        Assert.Equal(0f, level.getPowerDurationPercentage(1));
        Assert.InRange(Get<Image>("PowerLoaded1").fillAmount, 0.1f, 0.2f);
    }

    [Fact]
    public void CiceroneTypesHighlightsAndBreaksAsItGoes_AndAnEarlyFinishGivesTheSameMarkup()
    {
        PlayLevel();
        // Sixty frames in, typing is mid-word inside the highlight, and the open colour tag is
        // already closed after "stu".
        MovePlayer(-9.8f, 0.76f, 60);
        Assert.Equal("Welcome to the <color=#EB212EFF>stu</color>", Get<Text>("CiceroText").text);
        // Left alone, the line finishes as Typed1 and prints its Part_1_End line.
        Frames(110);
        Assert.Equal(Typed1, Get<Text>("CiceroText").text);
        Assert.True(Printed("Level1_1_DG_1_Part_1_End"));
        // Eight frames into the next line only "Pr" is typed, already followed by the empty colour
        // pair.
        Press("Jump");
        Frames(8);
        Assert.Equal("Pr<color=#EB212EFF></color>", Get<Text>("CiceroText").text);
        // A Jump mid-typing completes the line and still prints Part_2_End, as a natural finish
        // would.
        Press("Jump");
        Frames(20);
        Assert.Equal(Typed2, Get<Text>("CiceroText").text);
        Assert.True(Printed("Level1_1_DG_1_Part_2_End"));
    }

    [Fact]
    public void PowerSelectorWrapsBothWaysWithItsDelay_AndSkinsCycleWithTheirCooldown()
    {
        PlayLevel();
        HUDManager_CS hud = Get<HUDManager_CS>("HUD");
        // With two powers, PowerLeft from 0 wraps to 1; an immediate second call is held back by
        // the delay, so it stays 1.
        hud.PowerLeft();
        Assert.Equal(1, Get<Animator>("PowerFG").GetInteger("Power"));
        hud.PowerLeft();
        Assert.Equal(1, Get<Animator>("PowerFG").GetInteger("Power"));
        // Sixteen frames clear the delay, and PowerRight wraps back to 0.
        Frames(16);
        hud.PowerRight();
        Assert.Equal(0, Get<Animator>("PowerFG").GetInteger("Power"));
        // Two quick Power Left presses end on skin two; the 20-frame wait lets the skin cooldown
        // pass before Power Right returns to the colour skin.
        Press("Power Left");
        Press("Power Left");
        Frames(40);
        Assert.Equal(1, Get<Animator>("PowerFG").GetInteger("Power"));
        Assert.True(Get<SpriteRenderer>("SpriteW2R").enabled);
        Frames(20);
        Press("Power Right");
        Frames(40);
        Assert.Equal(0, Get<Animator>("PowerFG").GetInteger("Power"));
        Assert.True(Get<SpriteRenderer>("SpriteColor").enabled);
        Assert.False(Get<SpriteRenderer>("SpriteW2R").enabled);
    }

    [Fact]
    public void WifiSignalThresholds_ClampAndTheSwitchDistanceGivesFullBars()
    {
        PlayLevel();
        WifiManager_CS wifi = Get<WifiManager_CS>("Wifi");
        // Read with shown: below 0.2 gives Wifi0, 0.2 to below 0.6 Wifi1, 0.6 to 0.9 Wifi2, and
        // 0.91 Wifi3; -1 and 3 show that both ends clamp.
        float[] signal = { -1f, 0.19f, 0.2f, 0.59f, 0.6f, 0.9f, 0.91f, 3f };
        string[] shown = { "Wifi0", "Wifi0", "Wifi1", "Wifi1", "Wifi2", "Wifi2", "Wifi3", "Wifi3" };
        for (int i = 0; i < signal.Length; i++)
        {
            wifi.setSignal(signal[i], 0.91f);
            Assert.Equal(shown[i], Get<Image>("WifiSignal").sprite.name);
        }
        // Signal 0.5 with a second argument of 0.4 still gives Wifi3, so the second argument alone
        // can give full bars.
        wifi.setSignal(0.5f, 0.4f);
        Assert.Equal("Wifi3", Get<Image>("WifiSignal").sprite.name);
        // At 0.95 units the bars read Wifi2 but the antenna is not online, unlike at 0.3.
        MovePlayer(22.95f);
        Assert.Equal("Wifi2", Get<Image>("WifiSignal").sprite.name);
        Assert.False(Get<Animator>("AntennaSprite").GetBool("online"));
    }

    [Fact]
    public void AirRunsOutInBlackAndWhite_LowAirCueThenDeathAndReload_NoSkinChangeMeanwhile()
    {
        PlayLevel();
        MovePlayer(22.3f);
        Press("Power3");
        Frames(80);
        // While black-and-white is active, a skin change prints the error cue and the selector
        // stays at 0.
        Press("Power Right");
        Frames(2);
        Assert.Equal(0, Get<Animator>("PowerFG").GetInteger("Power"));
        Assert.True(Printed("Play_fx_error_power"));
        // Air drains on its own: the low-oxygen cue comes within 230 frames, then death within 70
        // more, with the air shown empty.
        Frames(230);
        Assert.True(Printed("Player_movement_low_oxygen"));
        Assert.False(Printed("Player_movement_death"));
        Frames(70);
        Assert.True(Printed("Player_movement_death (Player)"));
        Assert.Equal(0f, Get<Image>("PowerFG").fillAmount);
        // The reload 125 frames later is counted as a second Level1_1 scene line.
        Frames(125);
        Assert.Equal(2, Lines.Count(line => line == "[scene] Level1_1"));
    }

    [Fact]
    public void PetrifiedLandingBreaksEvenAPlainBox_APlainLandingDoesNot()
    {
        PlayLevel();
        Press("Power Right");
        Frames(40);
        // A 40-frame plain drop from y 3 at x 104 leaves BoxPlain intact; the same drop with
        // Power4 destroys it.
        MovePlayer(104f, 3f, 40);
        Assert.NotNull(Find("BoxPlain"));
        MovePlayer(104f, 3f);
        Press("Power4");
        Frames(50);
        Assert.Null(Find("BoxPlain"));
        Assert.True(Find("BoxPlainPieces").activeSelf);
    }

    [Fact]
    public void PauseSelectionWrapsBothWays_AndHomeLeavesToHomeInThePublisherDemo()
    {
        Start("Level1_1");
        // publisherDemo is set after loading but before play begins, so Home leads to the Home
        // scene instead.
        GameController_CS.Instance.publisherDemo = true;
        PlayLevel(false);
        Press("Start");
        // Starting from Resume: up highlights Home, up again wraps to Resume, then down to Home
        // and down to Resume, the red and white colours swapping each time.
        int[] moves = { -1, -1, 1, 1 };
        bool[] homeSelected = { true, false, true, false };
        for (int i = 0; i < moves.Length; i++)
        {
            Hold("Move Vertical", 1, moves[i]);
            Frames(10);
            Assert.Equal(homeSelected[i] ? MenuScenes.Red : Color.white, Get<Text>("HomeText").color);
            Assert.Equal(homeSelected[i] ? Color.white : MenuScenes.Red, Get<Text>("ResumeText").color);
        }
        // One more down highlights Home before Jump.
        Hold("Move Vertical", 1, 1f);
        Press("Jump");
        Assert.True(Printed("[scene] Home"));
        Assert.False(Printed("[scene] Kickstarter_Scene"));
    }

    [Fact]
    public void PauseReopensWithResumeHighlighted_AfterPower1ClosedItOnHome()
    {
        PlayLevel();
        Press("Start");
        Hold("Move Vertical", 1, -1f);
        // Power1 closes the menu while Home is highlighted; reopening it highlights Resume again.
        Press("Power1");
        Frames(5);
        Press("Start");
        Assert.Equal(MenuScenes.Red, Get<Text>("ResumeText").color);
        Assert.Equal(Color.white, Get<Text>("HomeText").color);
    }

    /// <summary>
    /// Starts Level1_1 (unless already loaded) and runs until the player's play has begun.
    /// </summary>
    private void PlayLevel(bool start = true)
    {
        if (start)
        {
            Start("Level1_1");
        }
        // Every test waits these 65 frames before its first input or check.
        Frames(65);
    }

    private void MovePlayer(float x, float y = 0.76f, int frames = 3)
    {
        // Places the player by setting the transform directly at z 0; most tests stand at the
        // default y of 0.76, and the frames let triggers react.
        Find("Player").transform.position = new Vector3(x, y, 0f);
        Frames(frames);
    }

    private Image[] BeerIcons()
    {
        return Find("Beers").GetComponentsInChildren<Image>();
    }

    private int BeersShown()
    {
        // Counts only icons whose sprite is BeerCollected, so empty slots are not counted.
        return BeerIcons().Count(image => image.sprite.name == "BeerCollected");
    }

    private string[] Sprites(string parent)
    {
        // Names come in the order GetComponentsInChildren returns them, which the array assertions
        // depend on.
        return Find(parent).GetComponentsInChildren<Image>().Select(image => image.sprite.name).ToArray();
    }
}
