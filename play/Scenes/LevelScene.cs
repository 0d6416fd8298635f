// The level scene "Level{W}_{L}" (one layout for every show and episode), built as Unity's loader
// would: objects first, fields wired, Awake after the builder returns.
//
// Where things are (world x; the floor's top is y = 0; this part covers x in [-20, 75], the
// gameplay objects of LevelObjects.Build are at x >= 80):
//   Floor        x -20 .. 800, top y 0 (tag Ground, Default layer), root "Level"
//   Wall         x -13 .. -12, y 0 .. 8 (tag Ground)
//   Tutorial0    x -10  TutorialStarter_CS idx 0, two messages with £ and ^ (trigger x -10.5 .. -9.5)
//   DamageArea   x -8 .. -3, y 0 .. 1 (layer Damage, trigger; each hit knocks the player back
//                about 1.3 the way it faced, one hit every 3 s while inside: three from x -4 kill)
//   Checkpoint0  x 0    (index 0; the player starts at x 0.618, y 0.758)
//   Coin0..2     x 3, 4, 5  (y 0.8, coinNumber 0..2)
//   Pizza0       x 8
//   Beer0..3     x 11, 12, 13, 14 (four beers, the cap is 3)
//   Blueprint0   x 17
//   Antenna      x 22, y 0.76 (root "Level": in both maps; switching needs the player within 0.9)
//   Air0         x 25 (under BwMap: only in black and white)
//   Coin3        x 28
//   Blueprint1   x 32
//   Checkpoint1  x 40   (index 1; a restart from it puts the player at x 40.618)
//   Coin4        x 43
//   Blueprint2   x 46
//   Ice          x 50 .. 60, top y 0.0001 (tag GroundIce, flush with the floor)
//   EndTv        x 70, y 1 (tag EndTv, its "Vortex" child spins)
// Floor, Wall, Ice, checkpoints, Tutorial0, Antenna and EndTv are under the root "Level", seen in
// both maps; DamageArea, coins, blueprints, beers and pizza under "ColorMap" (active), Air0 under
// "BwMap" (inactive). Other objects: "LevelController", "Main Camera" with "TvNoise" (inactive),
// "HUD" (managers), "PlayerParent"/"Player". Prefabs (not in the scene): "BurpBullet",
// "HitEffect", "LightBlendDimensional".
// Layers: the player, its burp area, pickups, tutorial and EndTv are on NoRaycast (9), which the
// player's ground and wall rays and its burp bullet ignore; checkpoints on Checkpoint (10). The
// player's rays see Default (0), Water (4), Enemy (8) and PlatformMoving (11): ground, boxes and
// Death surfaces must be on one of those.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the level scene's core: controller, maps, HUD, camera, player, ground and the pickups
/// of the first stretch; the rest comes from LevelObjects.Build.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// Builds every object of scene "Level{world}_{level}".
    /// </summary>
    public static void Build(int world, int level)
    {
        // Shared placeholder assets.
        Material spriteDefault = Kit.Material("SpriteDefault");

        // Small helpers.
        SpriteRenderer Sprite(GameObject go, string sprite)
        {
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Kit.Sprite(sprite);
            sr.material = spriteDefault;
            return sr;
        }

        // A solid block spanning [x0, x1] x [y0, y1] with the given tag.
        GameObject Solid(string name, GameObject parent, float x0, float x1, float y0, float y1, string tag)
        {
            GameObject go = Kit.Obj(name, parent, (x0 + x1) / 2f, (y0 + y1) / 2f);
            go.tag = tag;
            Kit.Box(go, x1 - x0, y1 - y0, 0f, 0f, false);
            Sprite(go, name);
            return go;
        }

        // A child "Anim" whose clip, started with its animator, calls OnAnimationEnd after length
        // seconds, so DestroyOnAnimationEnd_CS removes go.
        void EndsAfter(GameObject go, float length)
        {
            GameObject anim = Kit.Obj("Anim", go);
            anim.layer = go.layer;
            anim.AddComponent<Animator>().AddClip("Play", length).AddEvent(length * 0.9f, "OnAnimationEnd");
            anim.AddComponent<DestroyOnAnimationEnd_CS>();
        }

        // An inactive effect object that removes itself after its animation.
        GameObject Effect(string name, GameObject parent, float length, bool particles)
        {
            GameObject go = Kit.Obj(name, parent);
            go.layer = Kit.NoRaycast;
            Sprite(go, name);
            if (particles)
            {
                go.AddComponent<ParticleSystem>();
            }
            EndsAfter(go, length);
            go.SetActive(false);
            return go;
        }

        // A pickup: trigger on NoRaycast with a sprite and its inactive particles child.
        GameObject Pickup(string name, GameObject parent, float x, string tag, out Transform particles)
        {
            GameObject go = Kit.Obj(name, parent, x, 0.8f);
            go.tag = tag;
            go.layer = Kit.NoRaycast;
            Sprite(go, tag);
            Kit.Box(go, 0.6f, 0.6f, 0f, 0f, true);
            particles = Effect(name + "Particles", go, 0.5f, true).transform;
            return go;
        }

        // A checkpoint: trigger at x covering the player's spawn point, with the animated child.
        void Checkpoint(GameObject parent, int index, float x)
        {
            GameObject go = Kit.Obj("Checkpoint" + index, parent, x, 0f);
            go.tag = "Checkpoint";
            go.layer = Kit.Checkpoint;
            Kit.Box(go, 1.2f, 2f, 0.6f, 1f, true);
            go.AddComponent<Checkpoint_CS>().index = index;
            GameObject anim = Kit.Obj("Checkpoint" + index + "Anim", go, 0f, 1f);
            anim.layer = Kit.Checkpoint;
            Sprite(anim, "Checkpoint");
            anim.AddComponent<Animator>().AddClip("Checkpoint", 1f, "checkpoint", true).AddEvent(0.95f, "CheckpointAnimationEndEvent");
            anim.AddComponent<CheckpointAnimationEvent_CS>();
        }

        // A prefab root (an asset, not in the scene).
        GameObject Prefab(string name)
        {
            GameObject go = Kit.Obj(name);
            go.layer = Kit.NoRaycast;
            return go;
        }

        // ---- LevelController, maps, TV noise, level root ----
        GameObject levelObject = Kit.Obj("LevelController");
        LevelController_CS levelController = levelObject.AddComponent<LevelController_CS>();
        GameObject colorMap = Kit.Obj("ColorMap");
        GameObject bwMap = Kit.Obj("BwMap");
        GameObject root = Kit.Obj("Level");
        levelController.world = world;
        levelController.level = level;
        levelController.colorMap = colorMap;
        levelController.bwMap = bwMap;
        levelController.powersAvailable = 2;
        levelController.playerId = 0;

        // ---- Camera ----
        Camera camera = MenuScenes.Camera();
        GameObject cameraObject = camera.gameObject;
        cameraObject.transform.position = new Vector3(0.618f, 4.758f, -10f);
        camera.backgroundColor = new Color(0.55f, 0.8f, 0.95f, 1f);
        CameraSmoothFollowPlayer_CS follow = cameraObject.AddComponent<CameraSmoothFollowPlayer_CS>();
        follow.shadow = Sprite(Kit.Obj("Shadow", cameraObject, 0f, 0f), "Shadow");
        follow.colorTop = new Color(0.55f, 0.8f, 0.95f, 1f);
        follow.colorBottom = new Color(0.2f, 0.3f, 0.45f, 1f);
        follow.colorTopBw = new Color(0.7f, 0.7f, 0.7f, 1f);
        follow.colorBottomBw = new Color(0.25f, 0.25f, 0.25f, 1f);
        GameObject tvNoise = Kit.Obj("TvNoise", cameraObject, 0f, 0f);
        Sprite(tvNoise, "TvNoise");
        tvNoise.SetActive(false);
        levelController.tvNoise = tvNoise;

        // ---- Ground: floor, wall, ice ----
        Solid("Floor", root, -20f, 800f, -1f, 0f, "Ground");
        Solid("Wall", root, -13f, -12f, 0f, 8f, "Ground");
        // The ice lies in the floor with its top 0.0001 higher: the player's ground rays find it
        // first, while the body (kept 0.001 over what it stands on) walks on without a step.
        Solid("Ice", root, 50f, 60f, -0.5f, 0.0001f, "GroundIce");

        // ---- Pickups and markers of this stretch ----
        Checkpoint(root, 0, 0f);
        Checkpoint(root, 1, 40f);

        GameObject tutorialObject = Kit.Obj("Tutorial0", root, -10f, 0f);
        tutorialObject.layer = Kit.NoRaycast;
        Kit.Box(tutorialObject, 1f, 3f, 0f, 1.5f, true);
        TutorialStarter_CS tutorial = tutorialObject.AddComponent<TutorialStarter_CS>();
        tutorial.idx = 0;
        tutorial.cicero = new int[] { 0, 1 };
        tutorial.texts = new string[]
        {
            "Welcome to the ^studio^!£Walk with the stick.",
            "Press ^Jump^ to jump,£hold it to jump ^higher^.",
        };
        tutorial.textsAmount = 2;

        GameObject damage = Kit.Obj("DamageArea", colorMap, -5.5f, 0f);
        damage.layer = Kit.Damage;
        Kit.Box(damage, 5f, 1f, 0f, 0.5f, true);
        Sprite(damage, "DamageArea");

        float[] coinX = { 3f, 4f, 5f, 28f, 43f };
        for (int i = 0; i < coinX.Length; i++)
        {
            Transform particles;
            Coin_CS coin = Pickup("Coin" + i, colorMap, coinX[i], "Coin", out particles).AddComponent<Coin_CS>();
            coin.coinNumber = i;
            coin.particles = particles;
        }
        float[] blueprintX = { 17f, 32f, 46f };
        for (int i = 0; i < blueprintX.Length; i++)
        {
            Transform particles;
            Blueprint_CS blueprint = Pickup("Blueprint" + i, colorMap, blueprintX[i], "Blueprint", out particles).AddComponent<Blueprint_CS>();
            blueprint.blueprintNumber = i;
            blueprint.particles = particles;
        }
        for (int i = 0; i < 4; i++)
        {
            Transform particles;
            Pickup("Beer" + i, colorMap, 11f + i, "Beer", out particles).AddComponent<Beer_CS>().particles = particles;
        }
        {
            Transform particles;
            Pickup("Pizza0", colorMap, 8f, "Pizza", out particles).AddComponent<Pizza_CS>().particles = particles;
            Pickup("Air0", bwMap, 25f, "Air", out particles).AddComponent<Air_CS>().particles = particles;
        }

        GameObject antenna = Kit.Obj("Antenna", root, 22f, 0.76f);
        antenna.tag = "Antenna";
        antenna.AddComponent<Antenna_CS>();
        GameObject antennaSprite = Kit.Obj("AntennaSprite", antenna, 0f, 0.5f);
        Sprite(antennaSprite, "Antenna");
        antennaSprite.AddComponent<Animator>();

        GameObject endTv = Kit.Obj("EndTv", root, 70f, 1f);
        endTv.tag = "EndTv";
        endTv.layer = Kit.NoRaycast;
        Kit.Box(endTv, 1f, 2f, 0f, 0f, true);
        Sprite(endTv, "EndTv");
        GameObject vortex = Kit.Obj("Vortex", endTv, 0f, 0f);
        Sprite(vortex, "Vortex");
        endTv.AddComponent<EndTv_CS>().vortex = vortex.transform;

        // ---- Prefabs the player instantiates ----
        GameObject bullet = Prefab("BurpBullet");
        bullet.transform.localPosition = new Vector3(-0.6f, 0.2f, 0f);
        Rigidbody2D bulletBody = bullet.AddComponent<Rigidbody2D>();
        bulletBody.gravityScale = 0f;
        bulletBody.constraints = RigidbodyConstraints2D.FreezeRotation;
        CircleCollider2D bulletCollider = bullet.AddComponent<CircleCollider2D>();
        bulletCollider.radius = 0.2f;
        bulletCollider.isTrigger = true;
        PlayerBurpBullet_CS burpBullet = bullet.AddComponent<PlayerBurpBullet_CS>();
        burpBullet.bulletSprite = Sprite(bullet, "BurpBullet");
        burpBullet.explosion = Effect("BurpExplosion", bullet, 0.4f, false).transform;
        EngineHost.MarkPrefab(bullet);

        GameObject hitEffect = Prefab("HitEffect");
        Sprite(hitEffect, "HitEffect");
        EndsAfter(hitEffect, 0.4f);
        EngineHost.MarkPrefab(hitEffect);

        GameObject lightBlend = Prefab("LightBlendDimensional");
        Sprite(lightBlend, "LightBlendDimensional");
        EndsAfter(lightBlend, 0.6f);
        EngineHost.MarkPrefab(lightBlend);

        // ---- Player ----
        GameObject playerParent = Kit.Obj("PlayerParent");
        GameObject player = Kit.Obj("Player", playerParent, 0.618f, 0.758f);
        player.tag = "Player";
        player.layer = Kit.NoRaycast;
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        body.gravityScale = 4f;
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        Kit.Box(player, 0.6f, 1.5f, 0f, 0f, false);
        PlayerController_CS controller = player.AddComponent<PlayerController_CS>();
        PlayerAnimator_CS animator = player.AddComponent<PlayerAnimator_CS>();

        // Child sprites with their animators; only the colour one has the event clips, since the
        // four animators get the same keys.
        Animator Look(string name, out SpriteRenderer sr)
        {
            GameObject go = Kit.Obj(name, player);
            go.layer = Kit.NoRaycast;
            sr = Sprite(go, name);
            return go.AddComponent<Animator>();
        }
        SpriteRenderer colorSprite, bwSprite, w2LSprite, w2RSprite;
        Animator colorAnimator = Look("SpriteColor", out colorSprite);
        colorAnimator.AddClip("Burp", 0.5f, "burp", true).AddEvent(0.45f, "BurpEnd");
        colorAnimator.AddClip("Attack", 0.4f, "attack", true).AddEvent(0.35f, "AttackEnd");
        colorAnimator.AddClip("SwitchBw", 1.2f, "switchBw", true).AddEvent(1.1f, "SwitchEnd");
        colorAnimator.AddClip("SwitchColor", 1.2f, "switchColor", true).AddEvent(1.1f, "SwitchEnd");
        colorAnimator.AddClip("SwitchSkinStart", 0.3f, "switchSkinStart", true)
            .AddEvent(0.02f, "SwitchSkinStartStart").AddEvent(0.25f, "SwitchSkinStartEnd");
        colorAnimator.AddClip("SwitchSkinEnd", 0.3f, "switchSkinEnd", true)
            .AddEvent(0.02f, "SwitchSkinEndStart").AddEvent(0.25f, "SwitchSkinEndEnd");
        colorAnimator.AddClip("Death", 1.2f, "death", true).AddEvent(0.05f, "DeathStart").AddEvent(1f, "DeathEnd");
        colorAnimator.AddClip("DeathWater", 1.2f, "deathWater", true).AddEvent(0.05f, "DeathWaterStart").AddEvent(1f, "DeathEnd");
        colorAnimator.AddClip("Stunned", 0.5f, "stunned", true).AddEvent(0.05f, "StunnedStart").AddEvent(0.45f, "StunnedEnd");
        colorAnimator.AddClip("Petrify", 0.4f, "petrify", true).AddEvent(0.35f, "PetrifyAnimationEnd");
        colorAnimator.AddClip("PetrifyEnd", 0.4f, "petrify", false).AddEvent(0.35f, "PetrifyAnimationEndEnd");
        colorAnimator.gameObject.AddComponent<PlayerAnimationEvent_CS>().playerController = controller;
        animator.playerAnimatorColor = colorAnimator;
        animator.playerAnimatorBw = Look("SpriteBw", out bwSprite);
        animator.player_W2_L_Animator = Look("SpriteW2L", out w2LSprite);
        animator.player_W2_R_Animator = Look("SpriteW2R", out w2RSprite);
        w2LSprite.enabled = false;
        w2RSprite.enabled = false;
        animator.playerSpriteColor = colorSprite;
        animator.playerSpriteBw = bwSprite;
        animator.playerSprite_W2_L_Color = w2LSprite;
        animator.playerSprite_W2_R_Color = w2RSprite;
        animator.playerFlashMaterial = Kit.Material("SpriteFlash");

        GameObject dust = Kit.Obj("Dust", player, 0f, -0.6f);
        animator.dustSprite = Sprite(dust, "Dust");
        animator.dustSprite.color = new Color(1f, 1f, 1f, 0f);
        GameObject dustParticles = Kit.Obj("DustParticles", player, -0.3f, 0f);
        controller.dustParticles = dustParticles.AddComponent<ParticleSystem>();

        SpriteRenderer petrifySprite;
        Animator petrifyAnimator = Look("PetrifyDust", out petrifySprite);
        petrifySprite.color = new Color(1f, 1f, 1f, 0f);
        petrifyAnimator.AddClip("PetrifyDust", 0.5f, "petrified", true)
            .AddEvent(0.02f, "PetrifyDustAnimationStart").AddEvent(0.45f, "PetrifyDustAnimationEnd");
        petrifyAnimator.gameObject.AddComponent<PlayerAnimationEvent_CS>().playerController = controller;
        animator.petrifyDustSprite = petrifySprite;
        animator.petrifyDustAnimator = petrifyAnimator;

        // The bars over the head: the fill is scaled along x.
        GameObject Bar(string name, out Transform fill)
        {
            GameObject bar = Kit.Obj(name, player, 0f, 1.1f);
            Sprite(bar, name);
            GameObject fillObject = Kit.Obj(name + "Fill", bar);
            Sprite(fillObject, name + "Fill");
            fill = fillObject.transform;
            return bar;
        }
        Transform staminaFill, airFill;
        controller.staminaBar = Bar("StaminaBar", out staminaFill);
        controller.staminaSprite = staminaFill;
        controller.airBar = Bar("AirBar", out airFill);
        controller.airSprite = airFill;
        controller.airBar.SetActive(false);

        // The burp area: an inactive child the player clones at its own position.
        GameObject burpArea = Kit.Obj("BurpArea", player);
        burpArea.layer = Kit.NoRaycast;
        Sprite(burpArea, "BurpArea");
        CircleCollider2D areaCollider = burpArea.AddComponent<CircleCollider2D>();
        areaCollider.radius = 0.3f;
        areaCollider.isTrigger = true;
        burpArea.AddComponent<Rigidbody2D>().isKinematic = true;
        burpArea.AddComponent<BurpArea_CS>();
        EndsAfter(burpArea, 0.8f);
        burpArea.SetActive(false);

        controller.velocity_Horizontal = 3f;
        controller.velocity_Run_Horizontal = 5f;
        controller.velocity_Jump = 6f;
        controller.jump_time = 0.25f;
        controller.airTimeMax = 5f;
        controller.petrificationTime = 5f;
        controller.raycastLayerMask = (1 << 0) | (1 << Kit.Water) | (1 << Kit.Enemy) | (1 << Kit.PlatformMoving);
        controller.burpEffectLayerMask = (1 << 0) | (1 << Kit.Enemy);
        ContactFilter2D damageFilter = new ContactFilter2D();
        damageFilter.SetLayerMask(1 << Kit.Damage);
        controller.damageAreaContactFilter = damageFilter;
        ContactFilter2D enemyFilter = new ContactFilter2D();
        enemyFilter.SetLayerMask((1 << 0) | (1 << Kit.Enemy) | (1 << Kit.Water));
        controller.enemyContactFilter = enemyFilter;
        controller.burpBullet = burpBullet;
        controller.burpAreaEffect = burpArea.transform;
        controller.hitAnimation = hitEffect.transform;
        controller.lightBlendDimensional = lightBlend;
        controller.coinsVect = new Coin_CS[0];
        controller.blueprintVect = new Blueprint_CS[0];

        // ---- HUD ----
        BuildHud();

        LevelObjects.Build(colorMap, bwMap);
        bwMap.SetActive(false);
    }

    /// <summary>
    /// The HUD: HUDManager_CS on "HUD" and every manager it forwards to, with their images, texts,
    /// sprites and canvas groups.
    /// </summary>
    private static void BuildHud()
    {
        Font bold = Kit.Font("Bold");
        Font normal = Kit.Font("Regular");

        GameObject Ui(string name, GameObject parent, float x, float y)
        {
            return MenuScenes.Ui(name, parent, x, y);
        }

        Image Picture(string name, GameObject parent, float x, float y, Color color)
        {
            return MenuScenes.Picture(name, parent, x, y, color);
        }

        GameObject hudObject = Ui("HUD", null, 0f, 0f);
        HUDManager_CS hud = hudObject.AddComponent<HUDManager_CS>();
        hud.playerId = 0;

        // Hearts and beers are cloned from their first icon, whose world y the clones keep as their
        // local y: so those managers sit at y 0 and the icon holds the height.
        HealthManager_CS health = Ui("Health", hudObject, -800f, 0f).AddComponent<HealthManager_CS>();
        Image heart = Picture("Heart", health.gameObject, 0f, 450f, Color.white);
        heart.sprite = Kit.Sprite("HeartFull");
        health.heartBase = heart.gameObject;
        health.heartOffset = 60f;
        health.heartOffsetY = 0f;
        health.fullHeart = heart.sprite;
        health.emptyHeart = Kit.Sprite("HeartEmpty");
        health.hearts = new Image[0];
        hud.healthMan = health;

        WifiManager_CS wifi = Ui("Wifi", hudObject, 800f, 450f).AddComponent<WifiManager_CS>();
        wifi.wifi = Picture("WifiSignal", wifi.gameObject, 0f, 0f, Color.white);
        wifi.signal = new Sprite[] { Kit.Sprite("Wifi0"), Kit.Sprite("Wifi1"), Kit.Sprite("Wifi2"), Kit.Sprite("Wifi3") };
        wifi.wifi.sprite = wifi.signal[0];
        hud.wifiMan = wifi;

        PowerManager_CS power = Ui("Power", hudObject, -800f, 350f).AddComponent<PowerManager_CS>();
        Image powerBG = Picture("PowerBG", power.gameObject, 0f, 0f, Color.white);
        Image powerFG = Picture("PowerFG", power.gameObject, 0f, 0f, Color.white);
        power.powerBG = powerBG.gameObject.AddComponent<Animator>();
        power.powerFG = powerFG.gameObject.AddComponent<Animator>();
        power.stopInputTime = 0.25f;
        for (int i = 0; i < 2; i++)
        {
            PowerItem_CS item = Ui("PowerItem" + i, power.gameObject, 120f + i * 90f, 0f).AddComponent<PowerItem_CS>();
            Picture("PowerIcon" + i, item.gameObject, 0f, 0f, Color.white);
            item.loaded = Picture("PowerLoaded" + i, item.gameObject, 0f, 0f, Color.white);
            item.idx = i;
            item.hasDuration = true;
        }
        hud.powerMan = power;

        AirManager_CS air = Ui("Air", hudObject, -800f, 250f).AddComponent<AirManager_CS>();
        GameObject airParent = Ui("AirParent", air.gameObject, 0f, 0f);
        Picture("AirFrame", airParent, 0f, 0f, Color.white);
        air.airParent = airParent;
        air.airAmount = Picture("AirAmount", airParent, 0f, 0f, Color.white);
        airParent.SetActive(false);
        hud.airMan = air;

        StaminaManager_CS stamina = Ui("Stamina", hudObject, -800f, 200f).AddComponent<StaminaManager_CS>();
        stamina.staminaParent = Picture("StaminaParent", stamina.gameObject, 0f, 0f, new Color(1f, 1f, 1f, 0f));
        stamina.staminaAmount = Picture("StaminaAmount", stamina.gameObject, 0f, 0f, new Color(1f, 1f, 1f, 0f));
        stamina.timeBeforeDisappear = 2f;
        stamina.fadeDuration = 0.3f;
        stamina.fadeAmount = 0f;
        hud.staminaMan = stamina;

        BeerManager_CS beers = Ui("Beers", hudObject, -800f, 0f).AddComponent<BeerManager_CS>();
        Image beerIcon = Picture("BeerIcon", beers.gameObject, 0f, 150f, Color.white);
        beers.beer = beerIcon.gameObject;
        beers.beerOffset = 50f;
        beers.collected = Kit.Sprite("BeerCollected");
        beers.used = Kit.Sprite("BeerUsed");
        beerIcon.sprite = beers.used;
        hud.beerMan = beers;

        HUDBlueprintsManages_CS blueprints = Ui("Blueprints", hudObject, 600f, 350f).AddComponent<HUDBlueprintsManages_CS>();
        blueprints.collected = Kit.Sprite("BlueprintCollected");
        blueprints.transparent = Kit.Sprite("BlueprintTransparent");
        blueprints.blueprints = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            blueprints.blueprints[i] = Picture("BlueprintIcon" + i, blueprints.gameObject, i * 60f, 0f, Color.white);
            blueprints.blueprints[i].sprite = blueprints.transparent;
        }
        hud.blueprintMan = blueprints;

        CoinsHUD_CS coins = Ui("Coins", hudObject, 600f, 250f).AddComponent<CoinsHUD_CS>();
        Picture("CoinIcon", coins.gameObject, 0f, 0f, Color.white);
        coins.text = MenuScenes.Label("CoinsText", coins.gameObject, 60f, 0f, "0", Color.white, bold);
        hud.coinsMan = coins;

        // Pause: hidden; resume is drawn selected (bold, red), the style PauseMenu_CS reads.
        GameObject pauseObject = Ui("Pause", hudObject, 0f, 0f);
        pauseObject.AddComponent<CanvasGroup>().alpha = 0f;
        PauseMenu_CS pause = pauseObject.AddComponent<PauseMenu_CS>();
        Picture("PauseBackground", pauseObject, 0f, 0f, new Color(0f, 0f, 0f, 0.6f));
        pause.resumeText = MenuScenes.Label("ResumeText", pauseObject, 0f, 50f, "RESUME", MenuScenes.Red, bold);
        pause.homeText = MenuScenes.Label("HomeText", pauseObject, 0f, -50f, "HOME", Color.white, normal);
        pause.fadeDuration = 0.3f;
        hud.pauseMenu = pause;

        // Cicerone: hidden until a tutorial starts.
        GameObject ciceroneObject = Ui("Cicerone", hudObject, 0f, -350f);
        ciceroneObject.AddComponent<CanvasGroup>().alpha = 0f;
        CiceroneHUD_CS cicerone = ciceroneObject.AddComponent<CiceroneHUD_CS>();
        cicerone.ciceroSprite = Picture("CiceroSprite", ciceroneObject, -600f, 0f, Color.white).gameObject.AddComponent<Animator>();
        cicerone.text = MenuScenes.Label("CiceroText", ciceroneObject, 0f, 0f, "", Color.white, normal);
        cicerone.name = MenuScenes.Label("CiceroName", ciceroneObject, -400f, 80f, "", Color.white, bold);
        cicerone.ciceroNames = new string[] { "DOC", "TECH" };
        cicerone.pressNext = Picture("PressNext", ciceroneObject, 600f, -60f, Color.white).gameObject;
        cicerone.pressNext.SetActive(false);
        hud.cicerone = cicerone;
    }
}
