/*
 * Drives scene Level1_1 through the GameTest host. Each fact starts the scene, advances frames,
 * sends input actions or teleports the player, then checks positions, HUD text, sprites, save
 * flags in SaveData_CS and the host's printed log of sounds and scene loads. Play waits out the
 * one-second freeze before input counts. Place teleports the player and then runs two frames so
 * that triggers at the new spot fire before any assertion. Flags saved between Start and the first
 * frame are read by the scene's startup, so they must come before that frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// J7, J8, J12, J13, J14 and J26 in scene Level1_1: the start at a checkpoint, moving, coins and
/// blueprints with their save flags, health and death, checkpoints and the level-end vortex.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Player's start at checkpoint zero; a start at checkpoint 1 puts it 40 further right
    /// (40.618), as the reload assertions check.
    /// </summary>
    private const float SpawnX = 0.618f;
    private const float SpawnY = 0.758f;

    private Vector3 PlayerPosition
    {
        get
        {
            return Find("Player").transform.position;
        }
    }

    /// <summary>
    /// Starts Level1_1 and runs past the 1 s before play starts.
    /// </summary>
    private void Play()
    {
        Start("Level1_1");
        // J7 shows input ignored for 40 frames and honoured after 20 more, so 62 frames is past
        // the start of play.
        Frames(62);
    }

    /// <summary>
    /// Teleports and then runs two frames so trigger contacts at the new spot register; the default
    /// y of 0.76 is about the standing height SpawnY.
    /// </summary>
    private void Place(float x, float y = 0.76f)
    {
        Find("Player").transform.position = new Vector3(x, y, 0f);
        Frames(2);
    }

    /// <summary>
    /// Walks the player from x for the given frames (right for a positive direction).
    /// </summary>
    private void WalkFrom(float x, int frames, float direction = 1f)
    {
        // Placing first makes each walk start from a known x, whatever earlier moves or knockback
        // did.
        Place(x);
        Hold("Move Horizontal", frames, direction);
    }

    private int FullHearts()
    {
        // Any heart whose sprite is not named HeartFull counts as lost, so the result runs 0..3
        // with the three hearts seen below.
        return Get<HealthManager_CS>("Health").hearts.Count(heart => heart.sprite.name == "HeartFull");
    }

    private string CoinsText()
    {
        return Get<Text>("CoinsText").text;
    }

    private string BlueprintIcon(int i)
    {
        return Get<Image>("BlueprintIcon" + i).sprite.name;
    }

    private static bool Saved(string key)
    {
        // Flags live in the SaveData_CS singleton, so they survive the scene reloads inside a
        // fact.
        return SaveData_CS.Instance.GetBool(key);
    }

    private static void Save(string key)
    {
        SaveData_CS.Instance.SetBool(key, true);
    }

    [Fact]
    public void J7_LevelStart_PlayerAtCheckpointZero_SavedPickupsOnHud_PlayAfterOneSecond()
    {
        Start("Level1_1");
        // Saved before the first frame so startup reads them: coin 2 and blueprint 1 count as
        // already owned.
        Save("world_1_1_coin_2");
        Save("world_1_1_blueprint_1");
        Frames(1);
        Assert.Equal(SpawnX, PlayerPosition.x, 2);
        Assert.Equal(SpawnY, PlayerPosition.y, 2);
        // One saved coin gives a HUD count of 1. Blueprint 1 fills icon 0, so icons fill by number
        // collected, not by blueprint index.
        Assert.Equal("1", CoinsText());
        Assert.Equal("BlueprintCollected", BlueprintIcon(0));
        Assert.Equal("BlueprintTransparent", BlueprintIcon(1));
        // Coins saved earlier stay in the scene but are drawn at alpha 0.4; new ones are drawn at
        // full alpha.
        Assert.Equal(0.4f, Get<SpriteRenderer>("Coin2").color.a, 2);
        Assert.Equal(1f, Get<SpriteRenderer>("Coin1").color.a, 2);

        // During the freeze, 40 frames of input move nothing. Twenty more frames end it, and the
        // next 30 frames of input carry the player over 1 unit.
        Hold("Move Horizontal", 40);
        Assert.Equal(SpawnX, PlayerPosition.x, 2);
        Frames(20);
        Hold("Move Horizontal", 30);
        Assert.True(PlayerPosition.x > SpawnX + 1f);
        Assert.True(Find("Main Camera").transform.position.x > SpawnX + 0.5f);
        // The camera keeps a vertical offset of about 4 above the player.
        Assert.Equal(PlayerPosition.y + 4f, Find("Main Camera").transform.position.y, 1);
    }

    [Fact]
    public void PickupRestore_FirstStartClearsCheckpointFlags_RestartCountsBothFlags()
    {
        Start("Level1_1");
        // Checkpoint 1 is set with only provisional _checkpoint flags. On this start the scene
        // clears them and spawns at checkpoint zero, keeping only the committed coin_0.
        SaveData_CS.Instance.SetInt("checkpoint", 1);
        Save("world_1_1_coin_0");
        Save("world_1_1_coin_1_checkpoint");
        Save("world_1_1_blueprint_1_checkpoint");
        Frames(1);
        Assert.Equal(SpawnX, PlayerPosition.x, 2);
        Assert.Equal("1", CoinsText());
        Assert.Equal("BlueprintTransparent", BlueprintIcon(0));
        Assert.False(Saved("world_1_1_coin_1_checkpoint"));
        Assert.False(Saved("world_1_1_blueprint_1_checkpoint"));
        Assert.Equal(1f, Get<SpriteRenderer>("Coin1").color.a, 2);

        // The provisional flags are saved again and the scene reloaded without Start. It now
        // spawns at checkpoint 1 and counts coin_0 plus provisional coin_1, so the HUD shows 2.
        Save("world_1_1_coin_1_checkpoint");
        Save("world_1_1_blueprint_1_checkpoint");
        EngineHost.LoadSceneNow("Level1_1");
        Frames(1);
        Assert.Equal(40f + SpawnX, PlayerPosition.x, 2);
        Assert.Equal("2", CoinsText());
        Assert.Equal("BlueprintCollected", BlueprintIcon(0));
        Assert.Equal(0.4f, Get<SpriteRenderer>("Coin1").color.a, 2);
        Assert.Equal(0.4f, Get<SpriteRenderer>("Blueprint1").color.a, 2);

        // An index with no matching checkpoint (7) falls back to the spawn at checkpoint zero.
        SaveData_CS.Instance.SetInt("checkpoint", 7);
        EngineHost.LoadSceneNow("Level1_1");
        Frames(1);
        Assert.Equal(SpawnX, PlayerPosition.x, 2);
    }

    [Fact]
    public void J8_WalkRunJump_HeldJumpGoesHigherThanTap()
    {
        Play();
        float x = PlayerPosition.x;
        Hold("Move Horizontal", 30);
        // Walking 30 frames covers about 1.5; running the same 30 frames covers about 2.5.
        Assert.Equal(1.5f, PlayerPosition.x - x, 1);
        // A zero-frame Hold leaves Run held while later frames run; the 1-frame Hold with 0 below
        // releases it.
        Hold("Run", 0);
        x = PlayerPosition.x;
        Hold("Move Horizontal", 30);
        Hold("Run", 1, 0f);
        Assert.Equal(2.5f, PlayerPosition.x - x, 1);
        Assert.True(Printed("[sound] Player_movement_walk (Player)"));
        Assert.True(Printed("[sound] Player_movement_run (Player)"));

        Press("Jump");
        // Press gives a one-frame jump tap. Peak samples its apex, and a held jump must peak more
        // than 0.8 above it.
        float tap = Peak(40);
        Hold("Jump", 0);
        float held = Peak(40);
        Hold("Jump", 1, 0f);
        Assert.True(tap > SpawnY + 0.2f);
        Assert.True(held > tap + 0.8f);
        // Both jumps must have landed again at standing height.
        Assert.Equal(SpawnY, PlayerPosition.y, 1);
        Assert.True(Printed("[sound] Player_movement_jump (Player)"));
    }

    /// <summary>
    /// Runs frames one by one and gives the player's highest y.
    /// </summary>
    private float Peak(int frames)
    {
        // Starts from the current y, so the result is never below the starting height.
        float peak = PlayerPosition.y;
        for (int i = 0; i < frames; i++)
        {
            Frames(1);
            peak = Mathf.Max(peak, PlayerPosition.y);
        }
        return peak;
    }

    [Fact]
    public void Movement_FallsToFloor_GlidesOnIceOnly_StopsAtWall()
    {
        Play();
        // Dropped from y 4 at x 35, the player reaches standing height within 50 frames.
        Place(35f, 4f);
        Frames(50);
        Assert.Equal(SpawnY, PlayerPosition.y, 1);
        Assert.True(Printed("[sound] Player_movement_falling (Player)"));

        // On ordinary floor the player stops within 20 frames of releasing input, to 2 places.
        WalkFrom(35f, 30);
        float x = PlayerPosition.x;
        Frames(20);
        Assert.Equal(x, PlayerPosition.x, 2);

        // From 52 the floor is ice: the player keeps gliding more than 0.2 after input ends.
        WalkFrom(52f, 30);
        x = PlayerPosition.x;
        Frames(20);
        Assert.True(PlayerPosition.x > x + 0.2f);
        Assert.True(Printed("[sound] Player_slipper_on_ice_start (Player)"));

        // Walking left from -11.2, a wall stops the player at about -11.7.
        WalkFrom(-11.2f, 30, -1f);
        Assert.Equal(-11.7f, PlayerPosition.x, 1);
    }

    [Fact]
    public void J12_CoinsAndBlueprints_CountedOnHud_SavedCoinDrawnFadedAndNotCountedTwice()
    {
        Start("Level1_1");
        Save("world_1_1_coin_0");
        Frames(62);
        Assert.Equal("1", CoinsText());
        Assert.Equal(0.4f, Get<SpriteRenderer>("Coin0").color.a, 2);

        // Touching a coin saved earlier removes it but leaves the count at 1. Its particles use
        // half alpha, where a new coin's use full alpha.
        Place(3f);
        Assert.Null(Find("Coin0"));
        Assert.Equal("1", CoinsText());
        Assert.Equal(0.5f, Get<ParticleSystem>("Coin0Particles").main.startColor.color.a, 2);
        // Forty frames right from 3 take two new coins, among them Coin2, raising the count from 1
        // to 3.
        Hold("Move Horizontal", 40);
        Assert.Equal("3", CoinsText());
        Assert.Equal(1f, Get<ParticleSystem>("Coin2Particles").main.startColor.color.a, 2);

        // The blueprint reached from 16.2 is the first one taken, so it fills icon 0.
        WalkFrom(16.2f, 20);
        Assert.Equal("BlueprintCollected", BlueprintIcon(0));
        Assert.Equal("BlueprintTransparent", BlueprintIcon(1));
        Assert.True(Find("Blueprint0Particles").activeInHierarchy);
    }

    [Fact]
    public void J13_Damage_KnocksBackStunsAndEmptiesAHeart_PizzaHeals()
    {
        Play();
        Assert.Equal(3, FullHearts());
        // Walking left from -2 reaches a hazard. One heart empties and the knockback keeps the
        // player right of -2.5.
        WalkFrom(-2f, 20, -1f);
        Frames(20);
        Assert.Equal(2, FullHearts());
        Assert.True(PlayerPosition.x > -2.5f);
        Assert.True(Printed("[sound] Player_movement_stunned (Player)"));

        // The pizza near 7.2 refills the lost heart and is removed.
        WalkFrom(7.2f, 20);
        Assert.Equal(3, FullHearts());
        Assert.Null(Find("Pizza0"));
    }

    [Fact]
    public void Pizza_AtFullLife_KeepsTheCapOfThree()
    {
        Play();
        // At full life the pizza is still eaten. The later hit at -5.5 leaving 2 shows the cap
        // stayed at 3.
        WalkFrom(7.2f, 20);
        Assert.Null(Find("Pizza0"));
        Assert.Equal(3, FullHearts());
        Place(-5.5f);
        Assert.Equal(2, FullHearts());
    }

    [Fact]
    public void DamageArea_InvulnerableForTwoSeconds_ThirdHitKillsAndReloadsAtSavedCheckpoint()
    {
        Play();
        // Touching checkpoint 1 at 40.5 saves index 1, so the death below reloads there.
        Place(40.5f);
        Assert.Equal(1, SaveData_CS.Instance.GetInt("checkpoint"));
        Place(-5.5f);
        Assert.Equal(2, FullHearts());
        Frames(40);
        // Stepping to -1 between hits makes each return to -5.5 a new contact. The hit about 44
        // frames after the first is ignored; the one about 128 frames after it counts.
        Place(-1f);
        Place(-5.5f);
        Assert.Equal(2, FullHearts());
        Frames(80);
        Place(-1f);
        Place(-5.5f);
        Assert.Equal(1, FullHearts());
        Frames(125);
        Place(-1f);
        Place(-5.5f);
        Assert.Equal(0, FullHearts());
        Assert.True(Printed("[sound] Player_movement_death (Player)"));
        // After 125 more frames the scene has loaded a second time at checkpoint 1 with full
        // hearts.
        Frames(125);
        Assert.Equal(2, Count("[scene] Level1_1"));
        Assert.Equal(40f + SpawnX, PlayerPosition.x, 2);
        Assert.Equal(3, FullHearts());
    }

    [Fact]
    public void Death_DrowningAndDeathSurface_ReloadAtSavedCheckpoint()
    {
        Play();
        Place(40.5f);
        // Water at 121.6 drowns the player with its own death sound; about 160 frames later the
        // reload still uses checkpoint 1.
        Place(121.6f, 3f);
        Frames(60);
        Assert.True(Printed("[sound] Player_movement_death_water (Player)"));
        Frames(100);
        Assert.Equal(2, Count("[scene] Level1_1"));
        Assert.Equal(40f + SpawnX, PlayerPosition.x, 2);

        // Waits out the new load's freeze before teleporting onto the death surface at 452.5.
        Frames(62);
        Place(452.5f, 2f);
        Frames(60);
        Assert.True(Printed("[sound] Player_movement_death (Player)"));
        Frames(100);
        Assert.Equal(3, Count("[scene] Level1_1"));
        Assert.Equal(40f + SpawnX, PlayerPosition.x, 2);
    }

    [Fact]
    public void J14_Checkpoint_AnimatesAndSoundsOnce_SavesIndex_RefillsLife_CommitsPickups()
    {
        Play();
        // A coin is taken from 2.5 and a heart lost at -5.5, so the checkpoint's refill and commit
        // show afterwards.
        WalkFrom(2.5f, 15);
        Place(-5.5f);
        Assert.Equal(2, FullHearts());
        Assert.False(Printed("Play_fx_checkpoint"));
        Frames(40);

        // Checkpoint 1 saves its index, restores 3 hearts and turns coin_0 into a provisional
        // _checkpoint flag while the permanent flag stays unset. Coin 1 was never taken, so it has
        // no flag.
        WalkFrom(39.2f, 15);
        Assert.Equal(1, SaveData_CS.Instance.GetInt("checkpoint"));
        Assert.True(Get<Animator>("Checkpoint1Anim").GetBool("checkpoint"));
        Assert.Equal(3, FullHearts());
        Assert.True(Saved("world_1_1_coin_0_checkpoint"));
        Assert.False(Saved("world_1_1_coin_0"));
        Assert.False(Saved("world_1_1_coin_1_checkpoint"));

        // The animator bool resets within 60 frames. A second pass, now carrying the blueprint
        // from 17, commits that as well, but the animation and sound do not play again.
        Frames(60);
        Assert.False(Get<Animator>("Checkpoint1Anim").GetBool("checkpoint"));
        Place(17f);
        WalkFrom(39.2f, 15);
        Assert.True(Saved("world_1_1_blueprint_0_checkpoint"));
        Assert.False(Saved("world_1_1_blueprint_0"));
        Assert.False(Get<Animator>("Checkpoint1Anim").GetBool("checkpoint"));
        Assert.Equal(1, Count("[sound] Play_fx_checkpoint (Checkpoint1)"));
    }

    [Fact]
    public void J26_LevelEnd_VortexSavesPickupsMarksDone_LoadsKickstarter()
    {
        Play();
        // Takes a coin and a blueprint, then enters the vortex at 68.8. It starts turning and
        // stores the level's totals at once.
        WalkFrom(2.5f, 15);
        WalkFrom(16.2f, 20);
        float angle = Find("Vortex").transform.eulerAngles.z;
        WalkFrom(68.8f, 15);
        Assert.NotEqual(angle, Find("Vortex").transform.eulerAngles.z);
        Assert.Equal(1, SaveData_CS.Instance.GetInt("world_1_1_coins"));
        Assert.Equal(1, SaveData_CS.Instance.GetInt("world_1_1_blueprints"));

        // About 65 frames later the pickups become permanent flags and the level is marked done.
        // About 185 frames after that, the next scene loads.
        Frames(65);
        Assert.True(Saved("world_1_1_done"));
        Assert.True(Saved("world_1_1_coin_0"));
        Assert.True(Saved("world_1_1_blueprint_0"));
        Assert.True(Printed("end_level_vortex_take"));
        Frames(185);
        Assert.True(Printed("[scene] Kickstarter_Scene"));
    }

    [Fact]
    public void LevelEnd_PromotesCheckpointFlags_AndLoadsHomeInPublisherDemo()
    {
        Start("Level1_1");
        GameController_CS.Instance.publisherDemo = true;
        // With the level marked started, checkpoint 1 and its provisional flags are kept as on a
        // restart.
        GameController_CS.Instance.SetLevelStarted();
        SaveData_CS.Instance.SetInt("checkpoint", 1);
        Save("world_1_1_coin_1_checkpoint");
        Save("world_1_1_blueprint_1_checkpoint");
        Frames(62);
        WalkFrom(42.5f, 15);
        WalkFrom(68.8f, 15);
        // The count of 2 is provisional coin_1 plus the coin taken on the walk from 42.5, which is
        // saved as coin_4.
        Assert.Equal(2, SaveData_CS.Instance.GetInt("world_1_1_coins"));
        Frames(65);
        Assert.True(Saved("world_1_1_coin_1"));
        Assert.True(Saved("world_1_1_coin_4"));
        // coin_0 was never taken in this run, and blueprint 2 stays unset.
        Assert.False(Saved("world_1_1_coin_0"));
        Assert.True(Saved("world_1_1_blueprint_1"));
        Assert.False(Saved("world_1_1_blueprint_2"));
        Frames(185);
        // In the publisher demo the level end loads Home instead of the campaign scene.
        Assert.True(Printed("[scene] Home"));
        Assert.False(Printed("[scene] Kickstarter_Scene"));
    }
}
