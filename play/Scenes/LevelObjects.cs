// The level's gameplay objects (J9, J10, J11 targets, J19-J25, J28), built under "ColorMap" by
// LevelScene.Build. ColorMap sits at the origin, so the positions below are world positions; the
// floor's top is y = 0. Each job has its own stretch so the objects do not disturb each other.
//
//   Ladder             x 85     LadderCreator_CS on "Ladder"; trigger "LadderCollider" (tag Ladder,
//                               NoRaycast) y 0 .. 5, rungs "Rung0".."Rung4"; one-way "LadderTop"
//                               x 84 .. 89, top y 4.8 (where a climb ends)
//   BoxPlain           x 104    pushable box (tag Box)
//   BoxBlock           x 108    a second box that blocks BoxPlain
//   BoxBreakable       x 113    breakable; "BoxBreakablePieces" appear when it breaks
//   Water              x 121 .. 125, y 0 .. 1 (layer Water, tag Death, trigger)
//   BoxWater           x 123    dropped from y 1.6 into Water, floats
//   SoldierMelee       x 140    patrols x 136 .. 140, chases and punches
//   SoldierRifle       x 160    faces left, shoots "SoldierBullet" clones from 4 units
//   SoldierPlatform    x 183 .. 196, top y 2; "SoldierWall" x 195 .. 196, y 2 .. 4
//   SoldierPatrol      x 194.5, y 2.85  walks left to the ledge at 183, turns, turns at the wall
//   CrowPatrol         x 212, y 1.2  patrols x 206 .. 212 (under "CrowPatrolRoot")
//   CrowCharge         x 228, y 3.5  waits, dives at a player below on its left ("CrowChargeRoot")
//   SpiderTimed        x 245, y 5   drops to y 1 every cycle ("SpiderTimedBody", "SpiderTimedWeb")
//   SpiderTriggered    x 257, y 5   drops only while the player is below
//   Tentacle           x 270    hits on contact (NoRaycast trigger)
//   CameraLedge        x 282 .. 286, top y 5 (to burp the camera from)
//   LaserCamera        x 290, y 6   sweeps its laser over x 286 .. 294
//   SpikeSingle        x 305    one timed spike (blade "SpikeSingleBlade", layer Damage)
//   SpikeRow           x 310    SpikeGenerator_CS, five spikes at x 310.25 .. 311.49
//   SpikeFixer         x 316    SpikeFixer_CS
//   SpikePlatform      x 330, y 2.5  PlatformSpike_CS; "SpikePlatformTop" (one-way, tag Ground),
//                               "SpikePlatformSpikes" (layer Damage) turn half a turn every 3 s
//   SpikePlatformRails x 332, y 2.5  PlatformSpikeRailCreator_CS, five rails
//   Stalactite         x 350, y 5   falls on a player (or enemy) below, lands on the floor
//   BombBaloonRespawn  x 370, y 3.5  "BombBaloonRespawnBomb"/"...Baloon"; comes back after 2.5 s
//   BombBaloonOnce     x 385, y 3.5  removed 1.5 s after it explodes
//   TileFall           x 400, y 2   crumbles alone
//   FallStep           x 408 .. 410, y 2  FallStepManager_CS over "FallStepTile0".."FallStepTile2"
//   TileBreakable      x 420, y 2   TileBreakable_CS (solid, tag Ground)
//   HazardDamageArea   x 440 .. 442, y 0 .. 1 (layer Damage, trigger)
//   DamageOnTouch      x 446    DamageOnTouch_CS (NoRaycast trigger)
//   DeathSurface       x 451 .. 454, y 0 .. 0.3 (tag Death, trigger)
//   SoldierDeathTrap   x 460    patrols left into DeathSurface and dies there
//   Butterfly          x 470, y 2; Butterfly2 x 472, y 2.5
//   CoinCounter        x 476    CoinCounter_CS
//   BoxLines           x 478, y 8  BoxLines_CS
//   EffectDemo         x 480, y 1  removed by DestroyOnAnimationEnd_CS after 1 s
// Prefabs (assets, not in the scene): "EnemyHit", "StalactiteCloud", "SoldierBullet", "Spike".
// Enemies (soldiers, crows, spider bodies) are on layer Enemy; their rays see everything but
// Ignore Raycast, Enemy, Checkpoint and Damage (the player is on NoRaycast).
using UnityEngine;

/// <summary>
/// Builds the level's enemies, hazards, boxes, ladder, tiles and decorations, each wired as the
/// scripts' fields ask, with placeholder clips for their animation events.
/// </summary>
public static class LevelObjects
{
    private const int IgnoreRaycast = 2;
    private const int Ground = (1 << 0) | (1 << Kit.Water) | (1 << Kit.PlatformMoving);
    private const int GroundAndPlayer = Ground | (1 << Kit.NoRaycast);
    private const int EnemyRays = ~((1 << IgnoreRaycast) | (1 << Kit.Enemy) | (1 << Kit.Checkpoint) | (1 << Kit.Damage));

    /// <summary>
    /// Builds every object under colorMap (bwMap gets none: these exist only in colour).
    /// </summary>
    public static void Build(GameObject colorMap, GameObject bwMap)
    {
        Material material = Kit.Material("SpriteDefault");

        SpriteRenderer Sprite(GameObject go, string sprite, int order = 0)
        {
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Kit.Sprite(sprite);
            sr.material = material;
            sr.sortingOrder = order;
            return sr;
        }

        Rigidbody2D Body(GameObject go, float gravity, bool kinematic)
        {
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.gravityScale = gravity;
            body.isKinematic = kinematic;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            return body;
        }

        // An object on a layer, under parent at (x, y).
        GameObject Obj(string name, GameObject parent, float x, float y, int layer = 0)
        {
            GameObject go = Kit.Obj(name, parent, x, y);
            go.layer = layer;
            return go;
        }

        // A block spanning [x0, x1] x [y0, y1]: solid ground, or a trigger zone.
        GameObject Block(string name, float x0, float x1, float y0, float y1, string tag, bool trigger = false, int layer = 0)
        {
            GameObject go = Obj(name, colorMap, (x0 + x1) / 2f, (y0 + y1) / 2f, layer);
            go.tag = tag;
            Kit.Box(go, x1 - x0, y1 - y0, 0f, 0f, trigger);
            Sprite(go, name);
            return go;
        }

        // A child "{name}Anim" whose clip, started with its animator, sends OnAnimationEnd, so
        // DestroyOnAnimationEnd_CS removes go.
        void EndsAfter(GameObject go, float length)
        {
            GameObject anim = Obj(go.name + "Anim", go, 0f, 0f, go.layer);
            Sprite(anim, go.name);
            anim.AddComponent<Animator>().AddClip("Play", length).AddEvent(length * 0.9f, "OnAnimationEnd");
            anim.AddComponent<DestroyOnAnimationEnd_CS>();
        }

        // An effect root that removes itself once its animation ends (callers make it a prefab or
        // deactivate it until needed).
        GameObject Effect(string name, GameObject parent, float length)
        {
            GameObject go = Obj(name, parent, 0f, 0f, Kit.NoRaycast);
            EndsAfter(go, length);
            return go;
        }

        GameObject Group(string name)
        {
            return Obj(name, colorMap, 0f, 0f);
        }

        // ---- Prefabs ----
        GameObject enemyHitObject = Effect("EnemyHit", null, 0.4f);
        EngineHost.MarkPrefab(enemyHitObject);
        Transform enemyHit = enemyHitObject.transform;

        GameObject cloud = Effect("StalactiteCloud", null, 0.5f);
        EngineHost.MarkPrefab(cloud);

        // The soldier's bullet keeps its local position in the soldier as the muzzle offset.
        GameObject bulletObject = Obj("SoldierBullet", null, -0.6f, 0.35f, IgnoreRaycast);
        Body(bulletObject, 0f, false);
        Kit.Box(bulletObject, 0.3f, 0.12f, 0f, 0f, true);
        Sprite(bulletObject, "SoldierBullet");
        SoldierBullet_CS soldierBullet = bulletObject.AddComponent<SoldierBullet_CS>();
        bulletObject.SetActive(false);
        EngineHost.MarkPrefab(bulletObject);

        // A spike: the blade (layer Damage) rises 0.6 from under the floor on Spike_CS's timers.
        Spike_CS Spike(string name, GameObject parent, float x, float delay)
        {
            GameObject go = Obj(name, parent, x, 0f);
            GameObject blade = Obj(name + "Blade", go, 0f, 0f, Kit.Damage);
            Sprite(blade, "Spike", -5);
            Kit.Box(blade, 0.3f, 0.6f, 0f, 0.3f, true);
            Spike_CS spike = go.AddComponent<Spike_CS>();
            spike.spike = blade.transform;
            spike.startDelay = delay;
            spike.activationOffset = 2f;
            spike.activationDuration = 0.2f;
            spike.deactivationOffset = 1f;
            spike.deactivationDuration = 0.2f;
            return spike;
        }
        Spike_CS spikePrefab = Spike("Spike", null, 0f, 0f);
        EngineHost.MarkPrefab(spikePrefab.gameObject);

        // ---- J9 ladder ----
        GameObject ladder = Obj("Ladder", colorMap, 85f, 0f, Kit.NoRaycast);
        ladder.tag = "Ladder";
        GameObject ladderColliderObject = Obj("LadderCollider", ladder, 0f, 0f, Kit.NoRaycast);
        ladderColliderObject.tag = "Ladder";
        ladderColliderObject.transform.localScale = new Vector3(1f, 5f, 1f);
        LadderCreator_CS ladderCreator = ladder.AddComponent<LadderCreator_CS>();
        ladderCreator.ladderCollider = Kit.Box(ladderColliderObject, 0.8f, 1f, 0f, 0.5f, true);
        ladderCreator.ladderHight = 5;
        // The template rung is inactive, so a refresh (which removes the active rungs) keeps it.
        GameObject rung = Obj("Rung", ladder, 0f, 0f, Kit.NoRaycast);
        Sprite(rung, "LadderRung");
        rung.SetActive(false);
        ladderCreator.sprite = rung.transform;
        for (int i = 0; i < 5; i++)
        {
            Sprite(Obj("Rung" + i, ladder, 0f, i, Kit.NoRaycast), "LadderRung");
        }
        Block("LadderTop", 84f, 89f, 4.55f, 4.8f, "Ground").AddComponent<PlatformEffector2D>();

        // ---- J10 boxes ----
        Box_CS Crate(string name, float x, float y, bool breakable)
        {
            GameObject go = Obj(name, colorMap, x, y);
            go.tag = "Box";
            Sprite(go, breakable ? "BoxBreakable" : "Box");
            Kit.Box(go, 1f, 1f, 0f, 0f, false);
            Body(go, 2f, false);
            Box_CS box = go.AddComponent<Box_CS>();
            box.breakable = breakable;
            // Every box can break (a petrified landing breaks any), so each has its pieces.
            GameObject pieces = Effect(name + "Pieces", go, 0.6f);
            pieces.SetActive(false);
            box.boxBroken = pieces.transform;
            return box;
        }
        Crate("BoxPlain", 104f, 0.5f, false);
        Crate("BoxBlock", 108f, 0.5f, false);
        Crate("BoxBreakable", 113f, 0.5f, true);
        Block("Water", 121f, 125f, 0f, 1f, "Death", true, Kit.Water);
        Crate("BoxWater", 123f, 1.6f, false);

        // ---- J19 soldiers ----
        GameObject soldiers = Group("Soldiers");
        EnemySoldier_CS Soldier(string name, float x, float y, float destination, bool right)
        {
            GameObject go = Obj(name, soldiers, x, y, Kit.Enemy);
            Body(go, 0f, true);
            Kit.Box(go, 0.8f, 1.6f, 0f, 0f, true);
            GameObject look = Obj(name + "Sprite", go, 0f, 0f, Kit.Enemy);
            Sprite(look, "Soldier");
            Animator animator = look.AddComponent<Animator>();
            animator.AddClip("Attack", 0.5f, "attack", true).AddEvent(0.2f, "AttackShoot").AddEvent(0.45f, "AttackEnd");
            animator.AddClip("Death", 1f, "death", true).AddEvent(0.1f, "DeathStart").AddEvent(0.9f, "DeathEnd");
            look.AddComponent<EnemyAnimationEvent_CS>();
            EnemySoldier_CS soldier = go.AddComponent<EnemySoldier_CS>();
            soldier.destination = Obj(name + "Destination", go, destination, 0f, Kit.Enemy).transform;
            soldier.directionRight = right;
            soldier.raycastLayerMask = EnemyRays;
            soldier.enemyHit = enemyHit;
            return soldier;
        }
        EnemySoldier_CS melee = Soldier("SoldierMelee", 140f, 0.85f, -4f, false);
        melee.patrol = true;
        melee.chase = true;
        EnemySoldier_CS rifle = Soldier("SoldierRifle", 160f, 0.85f, -1f, false);
        rifle.rifle = true;
        rifle.bulletDelay = 0.2f;
        rifle.soldierBullet = soldierBullet;
        Block("SoldierPlatform", 183f, 196f, 1.5f, 2f, "Ground");
        Block("SoldierWall", 195f, 196f, 2f, 4f, "Ground");
        Soldier("SoldierPatrol", 194.5f, 2.85f, -15f, false).patrol = true;
        Soldier("SoldierDeathTrap", 460f, 0.85f, -10f, false).patrol = true;

        // ---- J20 crows (each under its own root, which a dead crow removes) ----
        EnemyCrow_CS Crow(string name, float x, float y, float target, bool charge)
        {
            GameObject root = Group(name + "Root");
            GameObject go = Obj(name, root, x, y, Kit.Enemy);
            Body(go, 0f, false);
            Kit.Box(go, 0.8f, 0.6f, 0f, 0f, true);
            go.AddComponent<Animator>();
            GameObject look = Obj(name + "Sprite", go, 0f, 0f, Kit.Enemy);
            Sprite(look, "Crow");
            Animator animator = look.AddComponent<Animator>();
            animator.AddClip("Attack", 0.6f, "attack", true).AddEvent(0.55f, "stopAttack");
            animator.AddClip("Hit", 0.5f, "Hit", true).AddEvent(0.45f, "HitFinish");
            look.AddComponent<CrowAnimationEvent_CS>();
            EnemyCrow_CS crow = go.AddComponent<EnemyCrow_CS>();
            crow.target = Obj(name + "Target", go, target, 0f, Kit.Enemy).transform;
            crow.charge = charge;
            crow.raycastLayerMask = EnemyRays;
            crow.enemyHit = enemyHit;
            return crow;
        }
        Crow("CrowPatrol", 212f, 1.2f, -6f, false);
        Crow("CrowCharge", 228f, 3.5f, -1f, true);

        // ---- J21 spiders ----
        void Spider(string name, float x, bool triggered)
        {
            GameObject root = Obj(name, colorMap, x, 5f);
            GameObject web = Obj(name + "Web", root, 0f, 0f);
            Sprite(web, "SpiderWeb", -1);
            GameObject body = Obj(name + "Body", root, 0f, 0f, Kit.Enemy);
            Sprite(body, "Spider");
            Kit.Box(body, 0.6f, 0.5f, 0f, 0f, true);
            Body(body, 0f, false);
            Animator animator = body.AddComponent<Animator>();
            animator.AddClip("Land", 0.3f, "Fallen", true).AddEvent(0.25f, "EndAnim");
            animator.AddClip("Hit", 0.4f, "Hit", true).AddEvent(0.35f, "HitFinish");
            body.AddComponent<SpiderCollision_CS>().raycastLayerMask = EnemyRays;
            body.AddComponent<SpiderAnimatorEvent_CS>();
            Spider_CS spider = root.AddComponent<Spider_CS>();
            spider.spider = animator;
            spider.web = web.transform;
            spider.scalePerUnit = 1f;
            spider.target = Obj(name + "Target", root, 0f, -4f).transform;
            spider.triggered = triggered;
            spider.raycastLayerMask = EnemyRays;
            spider.enemyHit = enemyHit;
        }
        Spider("SpiderTimed", 245f, false);
        Spider("SpiderTriggered", 257f, true);

        // ---- J22 tentacle and laser camera ----
        GameObject tentacle = Obj("Tentacle", colorMap, 270f, 0.75f, Kit.NoRaycast);
        Sprite(tentacle, "Tentacle");
        Kit.Box(tentacle, 0.6f, 1.5f, 0f, 0f, true);
        tentacle.AddComponent<Animator>().AddClip("Attack", 0.4f, "Attack", true).AddEvent(0.35f, "AttackEnd");
        tentacle.AddComponent<Tentacle_CS>();

        Block("CameraLedge", 282f, 286f, 4.75f, 5f, "Ground");
        GameObject laserObject = Obj("LaserCamera", colorMap, 290f, 6f);
        Kit.Box(laserObject, 1f, 0.8f, 0f, 0f, false);
        GameObject cameraLook = Obj("LaserCameraSprite", laserObject, 0f, 0f);
        Sprite(cameraLook, "LaserCamera");
        cameraLook.AddComponent<Animator>();
        LineRenderer beam = Obj("LaserBeam", laserObject, 0f, -0.5f).AddComponent<LineRenderer>();
        beam.startColor = new Color(1f, 0.1f, 0.1f, 1f);
        beam.endColor = beam.startColor;
        GameObject laserParticles = Obj("LaserParticles", laserObject, 0f, -6f);
        laserParticles.AddComponent<ParticleSystem>();
        LaserCamera_CS laser = laserObject.AddComponent<LaserCamera_CS>();
        laser.speed = 0.5f;
        laser.particleGround = laserParticles;
        laser.laserStartPoint = Obj("LaserStart", laserObject, 0f, -0.5f).transform;
        laser.raycastLayerMask = Ground;
        laser.raycastLayerMask_2 = GroundAndPlayer;

        // ---- J23 spikes and spike platform ----
        Spike("SpikeSingle", colorMap, 305f, 0.5f);
        GameObject row = Obj("SpikeRow", colorMap, 310f, 0f);
        SpikeGenerator_CS generator = row.AddComponent<SpikeGenerator_CS>();
        generator.spike = spikePrefab;
        generator.spikesAmount = 5;
        for (int i = 0; i < generator.spikesAmount; i++)
        {
            // As the generator last built them: 0.31 apart from 0.25, delays 0.1, 0.2, ...
            Spike("Spike" + i, row, 0.25f + 0.31f * i, generator.cumulativeDelay * (i + 1));
        }
        Obj("SpikeFixer", colorMap, 316f, 0f).AddComponent<SpikeFixer_CS>();

        GameObject spikePlatform = Obj("SpikePlatform", colorMap, 330f, 2.5f);
        GameObject platformTop = Obj("SpikePlatformTop", spikePlatform, 0f, 0.15f);
        platformTop.tag = "Ground";
        Sprite(platformTop, "SpikePlatform");
        Kit.Box(platformTop, 3f, 0.3f, 0f, 0f, false);
        platformTop.AddComponent<PlatformEffector2D>();
        GameObject platformSpikes = Obj("SpikePlatformSpikes", spikePlatform, 0f, -0.2f, Kit.Damage);
        Sprite(platformSpikes, "SpikePlatformSpikes");
        Kit.Box(platformSpikes, 3f, 0.2f, 0f, 0f, true);
        PlatformSpike_CS platformSpike = spikePlatform.AddComponent<PlatformSpike_CS>();
        platformSpike.rotationStartDelay = 1f;
        GameObject rails = Obj("SpikePlatformRails", colorMap, 332f, 2.5f);
        PlatformSpikeRailCreator_CS railCreator = rails.AddComponent<PlatformSpikeRailCreator_CS>();
        GameObject rail = Obj("Rail", rails, 0f, 0f);
        Sprite(rail, "Rail");
        rail.SetActive(false);
        railCreator.railObj = rail.transform;
        for (int i = 0; i < railCreator.lenght; i++)
        {
            Sprite(Obj("Rail" + i, rails, 0f, -0.25f * i), "Rail");
        }

        // ---- J24 stalactite and bomb balloons ----
        // The body (layer Damage, which hurts the player it overlaps) is the platform that takes
        // the ground's layer on landing. Its pivot is its centre: the landing rays start 0.1 under
        // it, inside the body, so its bottom is put on the ground before the rays reach into it.
        // The sprite's trigger reaches 0.05 lower, so it touches the ground it lands on.
        GameObject stalactiteObject = Obj("Stalactite", colorMap, 350f, 5f, Kit.Damage);
        Kit.Box(stalactiteObject, 0.8f, 1f, 0f, 0f, true);
        Body(stalactiteObject, 0f, true);
        GameObject stalactiteLook = Obj("StalactiteSprite", stalactiteObject, 0f, 0f, Kit.Damage);
        Sprite(stalactiteLook, "Stalactite");
        Kit.Box(stalactiteLook, 0.5f, 0.9f, 0f, -0.1f, true);
        stalactiteLook.AddComponent<Animator>();
        stalactiteLook.AddComponent<StalactiteSprite_CS>().platform = stalactiteObject.transform;
        Stalactite_CS stalactite = stalactiteObject.AddComponent<Stalactite_CS>();
        stalactite.raycastLayerMask = GroundAndPlayer | (1 << Kit.Enemy);
        stalactite.cloud = cloud;
        stalactite.sprite = stalactiteLook;
        stalactite.fallOnEnemies = true;

        void BombBaloon(string name, float x, bool respawn)
        {
            GameObject root = Obj(name, colorMap, x, 3.5f);
            GameObject baloonObject = Obj(name + "Baloon", root, 0f, 0.5f);
            Sprite(baloonObject, "Baloon");
            CapsuleCollider2D baloon = baloonObject.AddComponent<CapsuleCollider2D>();
            baloon.size = new Vector2(0.6f, 0.8f);
            baloon.isTrigger = true;
            Body(baloonObject, 0f, false);
            baloonObject.AddComponent<Animator>();
            baloonObject.AddComponent<BaloonCollision_CS>();
            GameObject bombObject = Obj(name + "Bomb", root, 0f, -0.4f);
            Sprite(bombObject, "Bomb");
            CircleCollider2D bomb = bombObject.AddComponent<CircleCollider2D>();
            bomb.radius = 0.3f;
            bomb.isTrigger = true;
            Body(bombObject, 0f, false);
            bombObject.AddComponent<Animator>().AddClip("Explosion", 0.6f, "Explosion", true).AddEvent(0.55f, "DestroySelf");
            bombObject.AddComponent<BombCollision_CS>();
            BombBaloon_CS bombBaloon = root.AddComponent<BombBaloon_CS>();
            bombBaloon.raycastLayerMask = GroundAndPlayer;
            bombBaloon.bomb = bomb;
            bombBaloon.baloon = baloon;
            bombBaloon.explosionRange = 1.5f;
            bombBaloon.enemyContactFilter.SetLayerMask((1 << 0) | (1 << Kit.Enemy) | (1 << Kit.NoRaycast));
            bombBaloon.respawn = respawn;
        }
        BombBaloon("BombBaloonRespawn", 370f, true);
        BombBaloon("BombBaloonOnce", 385f, false);

        // ---- J25 crumbling and breakable tiles ----
        void Tile(string name, GameObject parent, float x, float y, bool fallStep)
        {
            GameObject go = Obj(name, parent, x, y);
            go.tag = "Ground";
            go.AddComponent<EdgeCollider2D>().points = new Vector2[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
            go.AddComponent<PlatformEffector2D>();
            PlatformTile_CS tile = go.AddComponent<PlatformTile_CS>();
            tile.fall = !fallStep;
            tile.fallStep = fallStep;
            tile.damagedSprite = Kit.Sprite("TileDamaged");
            tile.sprite = Sprite(Obj(name + "Sprite", go, 0f, -0.25f), "Tile");
            GameObject particles = Obj(name + "Particles", go, 0f, 0f);
            tile.particles = particles.AddComponent<ParticleSystem>();
            particles.SetActive(false);
        }
        Tile("TileFall", colorMap, 400f, 2f, false);
        GameObject fallStepGroup = Obj("FallStep", colorMap, 408f, 2f);
        fallStepGroup.AddComponent<FallStepManager_CS>();
        for (int i = 0; i < 3; i++)
        {
            Tile("FallStepTile" + i, fallStepGroup, i, 0f, true);
        }

        GameObject breakable = Obj("TileBreakable", colorMap, 420f, 2f);
        breakable.tag = "Ground";
        Kit.Box(breakable, 2f, 0.5f, 0f, -0.25f, false);
        TileBreakable_CS tileBreakable = breakable.AddComponent<TileBreakable_CS>();
        tileBreakable.tiles = Obj("TileBreakableTiles", breakable, 0f, -0.25f);
        Sprite(tileBreakable.tiles, "Tiles");
        tileBreakable.tilesBroken = Obj("TileBreakableBroken", breakable, 0f, -0.25f);
        Sprite(tileBreakable.tilesBroken, "TilesBroken");
        tileBreakable.tilesBroken.SetActive(false);
        tileBreakable.particles = Effect("TileBreakableParticles", breakable, 0.6f);
        tileBreakable.particles.AddComponent<ParticleSystem>();
        tileBreakable.particles.SetActive(false);

        // ---- Hazards ----
        Block("HazardDamageArea", 440f, 442f, 0f, 1f, "Untagged", true, Kit.Damage);
        Block("DamageOnTouch", 445.5f, 446.5f, 0f, 1f, "Untagged", true, Kit.NoRaycast).AddComponent<DamageOnTouch_CS>();
        Block("DeathSurface", 451f, 454f, 0f, 0.3f, "Death", true);

        // ---- J28 decoration ----
        void Butterfly(string name, float x, float y)
        {
            GameObject go = Obj(name, colorMap, x, y, Kit.NoRaycast);
            GameObject look = Obj(name + "Sprite", go, 0f, 0f, Kit.NoRaycast);
            Sprite(look, "Butterfly");
            look.AddComponent<Animator>();
            go.AddComponent<Butterfly_CS>();
        }
        Butterfly("Butterfly", 470f, 2f);
        Butterfly("Butterfly2", 472f, 2.5f);
        Obj("CoinCounter", colorMap, 476f, 0f).AddComponent<CoinCounter_CS>();
        Obj("BoxLines", colorMap, 478f, 8f).AddComponent<BoxLines_CS>();
        GameObject effect = Obj("EffectDemo", colorMap, 480f, 1f, Kit.NoRaycast);
        Sprite(effect, "EffectDemo");
        EndsAfter(effect, 1f);
    }
}
