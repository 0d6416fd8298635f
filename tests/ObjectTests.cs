/*
 * Exercises the enemies, hazards and props of Level1_1 by teleporting the player next to each,
 * sending actions, and reading positions, rigidbody velocities, animator flags, collider states
 * and the host's printed sound log. Facts about timed objects call Start without Level, so their
 * timings count from the scene's first frame. Facts that burp call TakeBeers first, and Burp turns
 * the player before pressing Power1. Until polls a condition frame by frame and returns its last
 * value, so a timeout fails as a false assertion.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J9, J10 and J19–J28's level objects in Level1_1 (ladder, boxes, soldiers and their bullets,
/// crows, spiders, tentacle, laser camera, spikes, stalactite, bomb balloons, crumbling and
/// breakable tiles, decoration), driven through the player's Rewired actions; the player is moved
/// next to each object (positions from the headers of LevelScene.cs and LevelObjects.cs).
/// </summary>
public class ObjectTests : GameTest
{
    /// <summary>
    /// Loads the level and waits until the player's play has started (1 s).
    /// </summary>
    private void Level()
    {
        Start("Level1_1");
        Frames(65);
    }

    private Transform Player()
    {
        return Find("Player").transform;
    }

    private void Go(float x, float y = 0.758f)
    {
        // Sets the transform directly and runs no frames, unlike LevelTests.Place, so callers step
        // frames themselves; the default y is the standing height.
        Player().position = new Vector3(x, y, 0f);
    }

    private int Life()
    {
        // Reads the private life counter by reflection: 3 at full health and one less for each hit
        // in the facts below.
        return Field<int>(Get<PlayerController_CS>("Player"), "lifeAvailable");
    }

    private float X(string name)
    {
        return Find(name).transform.position.x;
    }

    private float Y(string name)
    {
        return Find(name).transform.position.y;
    }

    /// <summary>
    /// Runs frames until done holds (at most max frames); true when it does.
    /// </summary>
    private bool Until(Func<bool> done, int max)
    {
        // done is checked before each frame, so a condition that is already true costs no frames;
        // after max frames it is checked once more.
        for (int i = 0; i < max && !done(); i++)
        {
            Frames(1);
        }
        return done();
    }

    /// <summary>
    /// Walks the player over Beer0..Beer2 (x 11..13): three burps.
    /// </summary>
    private void TakeBeers()
    {
        // Three frames at each beer let its trigger fire before the next teleport.
        for (int i = 0; i < 3; i++)
        {
            Go(11f + i);
            Frames(3);
        }
    }

    /// <summary>
    /// Faces the player left (-1) or right (1) with a two-frame step, then burps (Power1).
    /// </summary>
    private void Burp(float side)
    {
        // Two frames of input turn the player toward side before the burp.
        Hold("Move Horizontal", 2, side);
        Press("Power1");
    }

    [Fact]
    public void J9_Ladder_ClimbUpAndDown_JumpOff_RefreshRebuildsIt()
    {
        Level();
        // Grabbing snaps the player to the ladder's x; it climbs 2 a second until its feet pass
        // 4.8 (the ladder's top less 0.2) and stands on LadderTop, then climbs down through it.
        Go(84.8f);
        // Two frames let the ladder trigger register before up is held.
        Frames(2);
        Hold("Move Vertical", 30);
        Assert.Equal(85f, Player().position.x, 2);
        Assert.InRange(Player().position.y, 1.6f, 1.9f);
        // 130 more frames reach the top, where the player stands on LadderTop at about 5.5.
        Hold("Move Vertical", 130);
        Assert.InRange(Player().position.y, 5.5f, 5.6f);
        // Thirty frames down take the player back through the top. With no input it then hangs
        // still on the ladder until the jump lets go.
        Hold("Move Vertical", 30, -1f);
        float y = Player().position.y;
        Assert.InRange(y, 4.4f, 4.7f);
        Frames(10);
        Assert.Equal(y, Player().position.y, 3);
        Press("Jump");
        Frames(40);
        Assert.InRange(Player().position.y, 0.7f, 0.8f);

        LadderCreator_CS ladder = Get<LadderCreator_CS>("Ladder");
        // A height of 3 rebuilds the rungs at local y 0, 1 and 2 with the collider scaled to 3,
        // and refresh clears itself after one frame.
        ladder.ladderHight = 3;
        ladder.refresh = true;
        Frames(1);
        float[] rungs = Find("Ladder").GetComponentsInChildren<SpriteRenderer>().Select(r => r.transform.localPosition.y).ToArray();
        Assert.Equal(new[] { 0f, 1f, 2f }, rungs);
        Assert.Equal(3f, Find("LadderCollider").transform.localScale.y);
        Assert.False(ladder.refresh);
    }

    [Fact]
    public void J10_Box_PushedAtHalfSpeed_BlockedByABox_FloatsOnWater_Breaks()
    {
        Level();
        TakeBeers();
        Go(102.5f);
        Frames(2);
        // Pushing halves the walk speed of 3; BoxBlock at 108 stops BoxPlain 0.03 short of it.
        Hold("Move Horizontal", 0);
        Frames(20);
        // Measured after 20 frames of settling. Forty frames at the halved speed of 1.5 move the
        // box about 1.
        float x = X("BoxPlain");
        Frames(40);
        Assert.InRange(X("BoxPlain") - x, 0.95f, 1.05f);
        Assert.True(Printed("[sound] Play_fx_box_drag_start (BoxPlain)"));
        Frames(100);
        Assert.InRange(X("BoxPlain"), 106.9f, 107.0f);
        Assert.Equal(108f, X("BoxBlock"), 2);
        Hold("Move Horizontal", 0, 0f);
        // BoxWater bobs over the water's top (1); sunk, it would rest on the floor at 0.5.
        Assert.InRange(Y("BoxWater"), 1.3f, 1.8f);

        Go(111f);
        Frames(2);
        // A burp to the right from 111 breaks BoxBreakable. Its pieces appear at 113 and are
        // removed 40 frames later.
        Burp(1f);
        Frames(30);
        Assert.Null(Find("BoxBreakable"));
        Assert.True(Find("BoxBreakablePieces").activeInHierarchy);
        Assert.Equal(113f, X("BoxBreakablePieces"), 2);
        Frames(40);
        Assert.Null(Find("BoxBreakablePieces"));
    }

    [Fact]
    public void J19_Soldier_PatrolsBetweenItsBounds_ChasesAndPunches()
    {
        Level();
        Transform soldier = Find("SoldierMelee").transform;
        Rigidbody2D body = soldier.GetComponent<Rigidbody2D>();
        // Its bounds are 136 .. 140, walked at 2; a player ahead within 6 is chased at 4.
        soldier.position = new Vector3(136.5f, 0.85f, 0f);
        // Placed 0.5 inside the left bound, the soldier has passed 136 and turned within 22
        // frames, now walking right at 2.
        Frames(22);
        Assert.InRange(soldier.position.x, 135.95f, 136.3f);
        Assert.Equal(2f, body.velocity.x);
        // Placed 0.4 inside the right bound, it has passed 140 and turned left within 16 frames.
        soldier.position = new Vector3(139.6f, 0.85f, 0f);
        Frames(16);
        Assert.InRange(soldier.position.x, 139.75f, 140.1f);
        Assert.Equal(-2f, body.velocity.x);

        // The player at 134 is ahead and within 6, so the soldier runs left at 4, punches, and
        // costs one life.
        Go(134f);
        Frames(10);
        Assert.Equal(-4f, body.velocity.x);
        Assert.True(Printed("[sound] Play_fx_soldier_run (SoldierMelee)"));
        Assert.True(Until(() => Printed("[sound] Play_fx_soldier_punch (SoldierMelee)"), 120));
        Frames(30);
        Assert.Equal(2, Life());
        Assert.True(soldier.position.x < 136f);
    }

    [Fact]
    public void Soldier_TurnsAfterAPause_AtALedgeAndAtAWall()
    {
        Start("Level1_1");
        Frames(5);
        Transform soldier = Find("SoldierPatrol").transform;
        Rigidbody2D body = soldier.GetComponent<Rigidbody2D>();
        soldier.position = new Vector3(184f, 2.85f, 0f);
        // On the raised ledge it walks left to the edge near 183.4 and stops. It is still standing
        // at 70 frames and walking right at 2 by 100.
        Frames(30);
        Assert.InRange(soldier.position.x, 183.3f, 183.45f);
        Assert.Equal(0f, body.velocity.x);
        Frames(40);
        Assert.Equal(0f, body.velocity.x);
        Frames(30);
        Assert.Equal(2f, body.velocity.x);

        // Its patrol bound is 194.5; the wall at 195 stops it first, 0.7 from its pivot.
        soldier.position = new Vector3(193.5f, 2.85f, 0f);
        Frames(30);
        Assert.InRange(soldier.position.x, 194.3f, 194.4f);
        Assert.Equal(0f, body.velocity.x);
        // After the pause at the wall it walks back left at 2.
        Frames(80);
        Assert.Equal(-2f, body.velocity.x);
    }

    [Fact]
    public void Soldier_StompedUnstunnedPunches_StunnedByABurpThenStompedDies()
    {
        Level();
        TakeBeers();
        // Dropped from y 3 onto the soldier while it is not stunned, the player is punched and
        // does not kill it.
        Go(160f, 3f);
        Frames(60);
        Assert.True(Printed("[sound] Play_fx_soldier_punch (SoldierRifle)"));
        Assert.Equal(2, Life());
        Assert.False(Printed("Play_fx_soldier_death (SoldierRifle)"));

        Go(163f);
        Frames(2);
        // A burp to the left from 163 stuns it. The stomp that follows kills it, bounces the
        // player up, costs no life, and the body is gone 60 frames later.
        Burp(-1f);
        Frames(35);
        Assert.True(Printed("[sound] Play_fx_soldier_stunned (SoldierRifle)"));
        Assert.True(Get<Animator>("SoldierRifleSprite").GetBool("burped"));
        Go(160f, 3f);
        Frames(20);
        Assert.True(Printed("[sound] Play_fx_soldier_death (SoldierRifle)"));
        Assert.True(Get<Rigidbody2D>("Player").velocity.y > 0f);
        Assert.Equal(2, Life());
        Frames(60);
        Assert.Null(Find("SoldierRifle"));
    }

    [Fact]
    public void Soldier_KilledByTheSword_AThrownBox_AndADeathTrigger()
    {
        Level();
        Press("Power Right");
        Frames(60);
        Go(161f);
        Frames(2);
        Hold("Move Horizontal", 2, -1f);
        // After Power Right and a turn to the left at 161, Power3 kills SoldierRifle at close
        // range.
        Press("Power3");
        Frames(20);
        Assert.True(Printed("[sound] Play_fx_soldier_death (SoldierRifle)"));

        // A box entering a soldier faster than 1 a second kills it.
        Find("BoxPlain").transform.position = new Vector3(X("SoldierMelee"), 4f, 0f);
        Frames(30);
        Assert.True(Printed("[sound] Play_fx_soldier_death (SoldierMelee)"));

        // SoldierDeathTrap patrols left into DeathSurface (x 451 .. 454).
        Assert.True(Until(() => Printed("[sound] Play_fx_soldier_death (SoldierDeathTrap)"), 150));
        Frames(60);
        Assert.Null(Find("SoldierRifle"));
        Assert.Null(Find("SoldierMelee"));
        Assert.Null(Find("SoldierDeathTrap"));
        // Three soldiers killed and no life lost.
        Assert.Equal(3, Life());
    }

    [Fact]
    public void SoldierBullet_RemovedByGroundAndByABox_HurtsThePlayer()
    {
        Level();
        Go(157f);
        // Waits up to 30 frames for the rifle's first bullet.
        Assert.True(Until(() => Find("SoldierBullet(Clone)") != null, 30));
        Assert.True(Printed("[sound] Play_fx_soldier_fire (SoldierRifle)"));
        Transform wall = Find("SoldierWall").transform;
        Vector3 wallAt = wall.position;
        // SoldierWall moved into the bullet's path removes it within 6 frames; the wall is then
        // put back.
        wall.position = new Vector3(158.5f, 1.7f, 0f);
        Frames(6);
        Assert.Null(Find("SoldierBullet(Clone)"));
        wall.position = wallAt;

        Assert.True(Until(() => Find("SoldierBullet(Clone)") != null, 100));
        // A box placed in the path removes the next bullet as well, and the player keeps 3 lives.
        Find("BoxPlain").transform.position = new Vector3(158.5f, 1.2f, 0f);
        Frames(6);
        Assert.Null(Find("SoldierBullet(Clone)"));
        Assert.Equal(3, Life());

        // With nothing in the way, the third bullet reaches the player at 157 within 20 frames and
        // costs one life.
        Assert.True(Until(() => Find("SoldierBullet(Clone)") != null, 100));
        Frames(20);
        Assert.Null(Find("SoldierBullet(Clone)"));
        Assert.Equal(2, Life());
    }

    [Fact]
    public void J20_Crow_PatrolsDivesAtAPlayerBelowAndAhead_DiesWhenStompedOrHit()
    {
        Level();
        Transform crow = Find("CrowPatrol").transform;
        // Its bounds are 206 .. 212; CrowCharge (x 228, y 3.5) faces left.
        crow.position = new Vector3(206.6f, 1.2f, 0f);
        // From 0.6 inside the left bound, it has turned and flies right at 2 within 20 frames;
        // from the right bound it flies back at -2.
        Frames(20);
        Assert.InRange(crow.position.x, 205.95f, 206.3f);
        Assert.Equal(2f, crow.GetComponent<Rigidbody2D>().velocity.x);
        crow.position = new Vector3(211.6f, 1.2f, 0f);
        Frames(20);
        Assert.InRange(crow.position.x, 211.7f, 212.05f);
        Assert.Equal(-2f, crow.GetComponent<Rigidbody2D>().velocity.x);

        TakeBeers();
        // At 230 the player is behind the left-facing crow at 228, so it does not attack. At 226
        // the player is ahead of it and below, and it dives.
        Go(230f);
        Frames(10);
        Assert.False(Get<Animator>("CrowCharge").GetBool("attack"));
        Go(226f);
        Frames(10);
        Assert.True(Get<Animator>("CrowCharge").GetBool("attack"));
        Assert.True(Printed("[sound] Play_fx_bat_attack (CrowCharge)"));
        // The burp area reaches it within its radius of 3.
        Go(228f);
        Frames(2);
        // Power2 fires the area burp from 228.
        Press("Power2");
        Frames(40);
        Assert.True(Printed("[sound] Play_fx_bat_death (CrowCharge)"));

        // Landing on CrowPatrol from y 3 stomps it: it dies, the player bounces and no life is
        // lost.
        Go(crow.position.x, 3f);
        Frames(20);
        Assert.True(Printed("[sound] Play_fx_bat_death (CrowPatrol)"));
        Assert.True(Get<Animator>("CrowPatrolSprite").GetBool("Hit"));
        Assert.True(Get<Rigidbody2D>("Player").velocity.y > 0f);
        Assert.Equal(3, Life());
    }

    [Fact]
    public void J21_Spider_DropsOnItsTimerOrWhenThePlayerIsBelow_WebStretches_StompKills()
    {
        // SpiderTimed drops 4 at 1.5 s, stays 0.5 s and climbs back in 0.4 s; web scale 1 a unit.
        Start("Level1_1");
        // At 105 frames the timed drop has reached 1 and its web has stretched to 5. By 160
        // frames, past the stay and the climb, both are back.
        Frames(105);
        Assert.Equal(1f, Y("SpiderTimedBody"), 1);
        Assert.Equal(5f, Find("SpiderTimedWeb").transform.localScale.y, 1);
        Frames(55);
        Assert.Equal(5f, Y("SpiderTimedBody"), 2);
        Assert.Equal(1f, Find("SpiderTimedWeb").transform.localScale.y, 2);
        Assert.Equal(5f, Y("SpiderTriggeredBody"), 2);

        // Its rays are 0.33 and 1 either side of it: the player at 257.5 is seen, and hit.
        Go(257.5f);
        Frames(20);
        Assert.Equal(1f, Y("SpiderTriggeredBody"), 1);
        Assert.Equal(2, Life());
        // At 262 the player is no longer below, so over 140 frames the spider climbs back and
        // drops only the once.
        Go(262f);
        Frames(140);
        Assert.Equal(5f, Y("SpiderTriggeredBody"), 2);
        Assert.Equal(1, Count("Play_fx_spider_move (SpiderTriggered)"));

        // Landing on it from y 7 stomps it, and its web fades to transparent.
        Go(257f, 7f);
        Frames(30);
        Assert.True(Printed("[sound] Play_fx_spider_death (SpiderTriggered)"));
        Assert.True(Get<Rigidbody2D>("Player").velocity.y > 0f);
        Assert.Equal(0f, Get<SpriteRenderer>("SpiderTriggeredWeb").color.a, 2);
    }

    [Fact]
    public void Spider_BurpedAtTheBottom_DiesAndStopsItsCycle()
    {
        Level();
        TakeBeers();
        Go(243f);
        Frames(2);
        Hold("Move Horizontal", 2);
        // Waits up to 150 frames for SpiderTimed to start down, then burps. After its death the
        // drop count stays the same for 120 frames.
        Assert.True(Until(() => Y("SpiderTimedBody") < 4.9f, 150));
        Press("Power1");
        Frames(30);
        Assert.True(Printed("[sound] Play_fx_spider_death (SpiderTimed)"));
        int drops = Count("Play_fx_spider_move (SpiderTimed)");
        Frames(120);
        Assert.Equal(drops, Count("Play_fx_spider_move (SpiderTimed)"));
        Assert.Equal(0f, Get<SpriteRenderer>("SpiderTimedWeb").color.a, 2);
    }

    [Fact]
    public void J22_Tentacle_HitsOnContact_WithACooldown()
    {
        Level();
        // Damage lands 0.2 s after the attack; another contact within 0.5 s of it is ignored.
        Go(270f);
        // The first contact at 270 attacks once and costs a life. A return about 7 frames later is
        // ignored; one after 20 more frames attacks again.
        Frames(15);
        Assert.Equal(1, Count("Play_fx_tentacle_attack (Tentacle)"));
        Assert.Equal(2, Life());
        Go(267f);
        Frames(5);
        Go(270f);
        Frames(2);
        Assert.Equal(1, Count("Play_fx_tentacle_attack (Tentacle)"));
        Go(267f);
        Frames(20);
        Go(270f);
        Frames(2);
        Assert.Equal(2, Count("Play_fx_tentacle_attack (Tentacle)"));
    }

    [Fact]
    public void LaserCamera_Sweeps_FiresAtThePlayer_StunnedByABurp()
    {
        Start("Level1_1");
        // The beam's ground spot starts at the right edge (290 + 0.75 x 5.5), rests 1 s, then
        // sweeps left.
        Transform spot = Find("LaserParticles").transform;
        Frames(30);
        // The spot is still at the edge at 60 frames, inside the 1 s rest. Ninety frames later it
        // is near 290.
        Assert.Equal(294.125f, spot.position.x, 2);
        Assert.Equal(0f, spot.position.y, 2);
        Frames(30);
        Assert.Equal(294.125f, spot.position.x, 2);
        Frames(90);
        Assert.InRange(spot.position.x, 289.7f, 290.4f);

        // Standing on the beam's spot makes the camera fire, costing a life.
        Go(spot.position.x);
        Frames(3);
        Assert.True(Printed("[sound] Play_fx_surveillance_camera_laser_hit (LaserCamera)"));
        Assert.True(Get<Animator>("LaserCameraSprite").GetBool("fire"));
        Assert.Equal(2, Life());

        TakeBeers();
        // From 285 at height 5.6, a burp to the right stuns the camera and switches its beam off.
        Go(285f, 5.6f);
        Frames(30);
        Burp(1f);
        Frames(45);
        Assert.True(Get<Animator>("LaserCameraSprite").GetBool("stunned"));
        Assert.False(Find("LaserBeam").activeSelf);
    }

    [Fact]
    public void LaserCamera_TurnsAtOnceOnItsFirstArrivalAtTheLeftEdge()
    {
        Start("Level1_1");
        Transform spot = Find("LaserParticles").transform;
        // The spot passes 285.9 on its first sweep and is back over 286.2 twenty frames later, so
        // it turned without a rest.
        Assert.True(Until(() => spot.position.x < 285.9f, 300));
        Frames(20);
        Assert.True(spot.position.x > 286.2f);
    }

    [Fact]
    public void J23_Spikes_RiseAndRetract_PlatformTurnsHalfATurnWithAShakeBefore()
    {
        Start("Level1_1");
        // SpikeSingle: warning lift at 2.2 s, up at 2.5 .. 2.7 s, down at 3.7 .. 3.9 s. The platform
        // turns at 1 .. 2 s, shakes at 3.5 s and turns again at 4 .. 5 s.
        Transform blade = Find("SpikeSingleBlade").transform;
        Transform platform = Find("SpikePlatform").transform;
        // At 60 frames the blade is still down at -0.6 and the platform is level. At 130 frames
        // the first half turn is done and the top effector is on.
        Frames(60);
        Assert.Equal(-0.6f, blade.localPosition.y, 2);
        Assert.Equal(0f, platform.eulerAngles.z, 1);
        Frames(70);
        Assert.Equal(180f, platform.eulerAngles.z, 1);
        Assert.True(Get<PlatformEffector2D>("SpikePlatformTop").enabled);
        Frames(10);
        // At 140 frames the warning lift holds the blade at -0.33; at 165 frames it is fully up at
        // 0.
        Assert.Equal(-0.33f, blade.localPosition.y, 2);
        Frames(25);
        Assert.Equal(0f, blade.localPosition.y, 2);
        Assert.True(Printed("[sound] Play_fx_spike_out (SpikeSingleBlade)"));

        Assert.False(Printed("Play_fx_platform_rotating_shake"));
        // At 215 frames the shake has played and moved the platform right of 330, still at 180°,
        // and the blade has not retracted.
        Frames(50);
        Assert.True(Printed("[sound] Play_fx_platform_rotating_shake (SpikePlatform)"));
        Assert.True(platform.localPosition.x > 330f);
        Assert.Equal(180f, platform.eulerAngles.z, 1);
        Assert.False(Printed("Play_fx_spike_in (SpikeSingleBlade)"));
        // At 310 frames the blade is down and the platform is back at 0 (mod 360), settled at 330,
        // with the effector off.
        Frames(95);
        Assert.Equal(-0.6f, blade.localPosition.y, 2);
        Assert.True(Printed("[sound] Play_fx_spike_in (SpikeSingleBlade)"));
        Assert.Equal(0f, platform.eulerAngles.z % 360f, 1);
        Assert.Equal(330f, platform.localPosition.x, 3);
        Assert.False(Get<PlatformEffector2D>("SpikePlatformTop").enabled);
    }

    [Fact]
    public void SpikeRowFixerAndRails_RebuildOnRefresh()
    {
        Start("Level1_1");
        Frames(2);
        // Refresh rebuilds SpikeRow as five Spike(Clone) children spaced 0.31 apart from 0.25,
        // with start delays 0.1 to 0.5. Rails of length 3 give rungs 0.25 apart going down.
        Get<SpikeGenerator_CS>("SpikeRow").refresh = true;
        PlatformSpikeRailCreator_CS rails = Get<PlatformSpikeRailCreator_CS>("SpikePlatformRails");
        rails.lenght = 3;
        rails.refresh = true;
        Frames(1);
        Spike_CS[] spikes = Find("SpikeRow").GetComponentsInChildren<Spike_CS>();
        Assert.Equal(5, spikes.Length);
        Assert.All(spikes, s => Assert.Equal("Spike(Clone)", s.name));
        Assert.Equal(new[] { 0.25f, 0.56f, 0.87f, 1.18f, 1.49f }, spikes.Select(s => (float)Math.Round(s.transform.localPosition.x, 2)));
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f }, spikes.Select(s => (float)Math.Round(s.startDelay, 2)));
        float[] rungs = Find("SpikePlatformRails").GetComponentsInChildren<SpriteRenderer>().Select(r => r.transform.localPosition.y).ToArray();
        Assert.Equal(new[] { 0f, -0.25f, -0.5f }, rungs);

        // SpikeFixer moves every spike's sprite from order -5 to -6 and clears its own refresh
        // flag.
        Assert.Equal(-5, Get<SpriteRenderer>("SpikeSingleBlade").sortingOrder);
        Get<SpikeFixer_CS>("SpikeFixer").refresh = true;
        Frames(1);
        Assert.All(UnityEngine.Object.FindObjectsOfType<Spike_CS>(), s => Assert.Equal(-6, s.spike.GetComponent<SpriteRenderer>().sortingOrder));
        Assert.False(Get<SpikeFixer_CS>("SpikeFixer").refresh);
    }

    [Fact]
    public void J24_Stalactite_FallsOnThePlayerBelow_AndLands()
    {
        Level();
        // Standing under it at 350 makes it fall. It lands at y 0.5, is reparented to Floor and
        // moved to the default layer 0.
        Go(350f);
        Frames(50);
        Assert.True(Printed("[sound] Play_fx_stalactite_fall (Stalactite)"));
        Assert.True(Printed("[sound] Play_fx_stalactite_crash (Stalactite)"));
        Assert.Equal(2, Life());
        Assert.Equal(0.5f, Y("Stalactite"), 2);
        Assert.Equal("Floor", Find("Stalactite").transform.parent.name);
        Assert.Equal(0, Find("Stalactite").layer);
    }

    [Fact]
    public void J24_Stalactite_FallsOnAnEnemyBelow_AndKillsIt()
    {
        // Put there at the start, the patrolling soldier walks left under the stalactite.
        Start("Level1_1");
        Find("SoldierDeathTrap").transform.position = new Vector3(353f, 0.85f, 0f);
        Assert.True(Until(() => Printed("Play_fx_stalactite_fall (Stalactite)"), 60));
        Assert.True(Until(() => Printed("Play_fx_soldier_death (SoldierDeathTrap)"), 60));
    }

    [Fact]
    public void BombBaloon_DropsOnThePlayerBelowAndExplodes_RespawnsStillInPlaceOrGoes()
    {
        Level();
        // Below BombBaloonRespawn at 369, its bomb drops while the balloon stays above 4, and the
        // explosion costs a life.
        Go(369f);
        Frames(10);
        Assert.True(Printed("[sound] Play_fx_bomb_fall (BombBaloonRespawnBomb)"));
        Assert.True(Y("BombBaloonRespawnBaloon") > 4f);
        Assert.True(Until(() => Printed("Play_fx_bomb_explode (BombBaloonRespawnBomb)"), 60));
        Frames(10);
        Assert.Equal(2, Life());
        Assert.True(Get<Animator>("BombBaloonRespawnBomb").GetBool("Explosion"));

        // BombBaloonOnce goes 1.5 s after its bomb explodes.
        Go(384f);
        Assert.True(Until(() => Printed("Play_fx_bomb_explode (BombBaloonOnceBomb)"), 60));
        Frames(40);
        Assert.Null(Find("BombBaloonOnceBomb"));
        Assert.NotNull(Find("BombBaloonOnce"));
        Frames(55);
        Assert.Null(Find("BombBaloonOnce"));

        // BombBaloonRespawn comes back 2.5 s after its explosion, hanging still.
        Assert.True(Y("BombBaloonRespawnBaloon") > 10f);
        // The balloon is away above 10 at first. Fifteen frames later it hangs at 4 with the bomb
        // 0.9 below it.
        Frames(15);
        Assert.Equal(3.1f, Y("BombBaloonRespawnBomb"), 2);
        Assert.Equal(4f, Y("BombBaloonRespawnBaloon"), 2);
        Frames(30);
        Assert.Equal(4f, Y("BombBaloonRespawnBaloon"), 2);
        Assert.Equal(Vector2.zero, Get<Rigidbody2D>("BombBaloonRespawnBaloon").velocity);
        Assert.True(Get<CircleCollider2D>("BombBaloonRespawnBomb").enabled);
        Assert.False(Get<Animator>("BombBaloonRespawnBomb").GetBool("Explosion"));
        // No longer falling: an enemy touching the hanging bomb sets nothing off.
        Find("SoldierPatrol").transform.position = new Vector3(370f, 3.1f, 0f);
        Frames(5);
        Assert.Equal(1, Count("Play_fx_bomb_explode (BombBaloonRespawnBomb)"));

        // Armed again: it drops its bomb on a player below.
        Go(369f);
        Frames(10);
        Assert.Equal(2, Count("Play_fx_bomb_fall (BombBaloonRespawnBomb)"));
    }

    [Fact]
    public void BombBaloon_PoppedByThePlayerFallingThroughIt_DropsItsBomb()
    {
        Level();
        // Falling through the balloon from y 5.5 pops it: its collider goes off and the bomb falls
        // under gravity scale 1, while the balloon stays at 4.
        Go(385f, 5.5f);
        Frames(12);
        Assert.Equal(1, Count("Play_fx_baloon_explode (BombBaloonOnceBaloon)"));
        Assert.False(Get<CapsuleCollider2D>("BombBaloonOnceBaloon").enabled);
        Assert.True(Get<Animator>("BombBaloonOnceBomb").GetBool("Falling"));
        Assert.Equal(1f, Get<Rigidbody2D>("BombBaloonOnceBomb").gravityScale);
        Assert.Equal(4f, Y("BombBaloonOnceBaloon"), 2);
    }

    [Fact]
    public void J25_CrumblingTileFallsAlone_BreakableTileOnlyCracksUnderAPlainLanding()
    {
        Level();
        // On the crumbling tile at 400 the warning plays and the tile is still solid at 30 frames.
        // By 50 it has fallen, the player is on the floor, and the sprite fades out.
        Go(400f, 2.8f);
        Frames(30);
        Assert.True(Get<EdgeCollider2D>("TileFall").enabled);
        Assert.True(Printed("[sound] Play_fx_platform_warning (TileFallSprite)"));
        Frames(20);
        Assert.False(Get<EdgeCollider2D>("TileFall").enabled);
        Assert.True(Printed("[sound] Play_fx_platform_fall (TileFallSprite)"));
        Frames(30);
        Assert.InRange(Player().position.y, 0.7f, 0.8f);
        Assert.Equal(0f, Get<SpriteRenderer>("TileFallSprite").color.a, 2);

        // The first landing only cracks the breakable tile; a plain (not petrified) landing after
        // that leaves it (J16 breaks it with a petrified one).
        Go(420f, 3f);
        Frames(30);
        Assert.False(Find("TileBreakableTiles").activeSelf);
        Assert.True(Find("TileBreakableBroken").activeSelf);
        Go(420f, 3.5f);
        Frames(30);
        Assert.NotNull(Find("TileBreakable"));
        Assert.True(Find("TileBreakableBroken").activeSelf);
        Assert.False(Find("TileBreakableParticles").activeSelf);
        // The player still stands on the cracked tile at about 2.75.
        Assert.InRange(Player().position.y, 2.7f, 2.8f);
    }

    [Fact]
    public void FallStepGroup_WaitsForThePlayerToLeave_FallsTogether_TilesComeBackAfter4s()
    {
        Level();
        string[] tiles = { "FallStepTile0", "FallStepTile1", "FallStepTile2" };
        // Standing on the group damages all three tiles, and they hold for as long as the player
        // stays.
        Go(408f, 2.8f);
        Frames(30);
        Assert.All(tiles, t => Assert.Equal("TileDamaged", Get<SpriteRenderer>(t + "Sprite").sprite.name));
        Frames(60);
        Assert.All(tiles, t => Assert.True(Get<EdgeCollider2D>(t).enabled));
        Assert.InRange(Player().position.y, 2.7f, 2.8f);

        // Leaving the group for the lone crumbling tile: the group falls at once, that tile 0.7 s later.
        Go(400f, 2.8f);
        Frames(3);
        Assert.All(tiles, t => Assert.False(Get<EdgeCollider2D>(t).enabled));
        Assert.All(tiles, t => Assert.True(Printed("[sound] Play_fx_platform_fall (" + t + "Sprite)")));
        Assert.True(Until(() => !Get<EdgeCollider2D>("TileFall").enabled, 60));
        // After 200 frames the group is solid again with the undamaged sprite. TileFall returns
        // within 45 frames after that and stays.
        Frames(200);
        Assert.All(tiles, t => Assert.True(Get<EdgeCollider2D>(t).enabled));
        Assert.All(tiles, t => Assert.Equal("Tile", Get<SpriteRenderer>(t + "Sprite").sprite.name));
        Frames(45);
        Assert.True(Get<EdgeCollider2D>("TileFall").enabled);
        Frames(60);
        Assert.True(Get<EdgeCollider2D>("TileFall").enabled);
        Assert.Equal(1f, Get<SpriteRenderer>("TileFallSprite").color.a, 2);

        // The restored group is damaged again by a new visit.
        Go(410f, 2.8f);
        Frames(20);
        Assert.All(tiles, t => Assert.Equal("TileDamaged", Get<SpriteRenderer>(t + "Sprite").sprite.name));
    }

    [Fact]
    public void J28_Decoration_Butterflies_CoinCounter_BoxLines_EffectsRemoved()
    {
        // Three seeds give six butterflies. Each wing speed must be within 0.8..1.2, and the flips
        // must include both values.
        bool[] flips = new bool[6];
        for (int seed = 0; seed < 3; seed++)
        {
            Start("Level1_1");
            UnityEngine.Random.InitState(seed + 1);
            Frames(2);
            for (int b = 0; b < 2; b++)
            {
                string name = b == 0 ? "Butterfly" : "Butterfly2";
                Assert.InRange(Get<Animator>(name + "Sprite").GetFloat("WingsSpeed"), 0.8f, 1.2f);
                flips[seed * 2 + b] = Get<SpriteRenderer>(name + "Sprite").flipX;
            }
        }
        Assert.Contains(true, flips);
        Assert.Contains(false, flips);
        // The coin counter's log line reads 5.
        Assert.True(Printed("[log] 5"));

        Vector3 start = Find("Butterfly").transform.position;
        // The host's command sets BoxLines' refresh flag.
        Host.Execute("set BoxLines.BoxLines_CS.refresh true");
        Frames(48);
        // EffectDemo still exists at 48 frames and is gone by 68.
        Assert.NotNull(Find("EffectDemo"));
        Frames(20);
        Assert.Null(Find("EffectDemo"));
        // Over those 68 frames the butterfly drifts a little from its start, more than 0.01 and
        // less than 0.3.
        float drift = (Find("Butterfly").transform.position - start).magnitude;
        Assert.InRange(drift, 0.01f, 0.3f);
        Assert.False(Printed("[error]"));
    }
}
