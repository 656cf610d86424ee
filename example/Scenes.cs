// The scenes, built in code as Unity's scene files would hold them: objects, layers, tags, prefabs,
// serialized fields set by reflection as Unity's loader does, and buttons wired as in the editor.
// No art: a sprite, clip or material is a named blank object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Layer numbers for platforms and enemies; Player turns them into the masks 1&lt;&lt;8 = 256
    /// and 1&lt;&lt;9 = 512.
    /// </summary>
    public const int GroundLayer = 8, EnemyLayer = 9;

    // What the start prints and the tests read, set anew each time PlayScene is built.
    public static LevelController Level;
    public static InGameController Hud;
    public static Text Distance, Coins, ResultCoins, ResultTotal, ResultMeters, ResultScore, DeathText;
    public static Image Life, JumpSymbol, ShootSymbol, CoinImage;
    public static Transform SlotsBat, SlotsJoker, Icons;
    public static GameObject PausePanel, ResultPanel, Tutorial, Camera;
    /// <summary>
    /// Every button made by ButtonObj, listed under its short name in creation order, so powerup
    /// holds the IronBat button first and then the Joker one.
    /// </summary>
    public static Dictionary<string, List<Button>> Buttons = new Dictionary<string, List<Button>>();
    public static List<GameObject> Enemies = new List<GameObject>();
    /// <summary>
    /// Keys each decorative object by name: Bounce, SpinY, and the name given to each Painted prop.
    /// </summary>
    public static Dictionary<string, GameObject> Props = new Dictionary<string, GameObject>();

    /// <summary>
    /// Builds a camera and a GameController. Its deleteData field is set before its Awake runs,
    /// because during a scene load Awake waits until the whole build is done.
    /// </summary>
    public static void MainMenu(bool deleteData = false)
    {
        Obj("MainCamera", null, 0, 6, -20);
        var gameController = Add<GameController>(Obj("GameController"), "deleteData", deleteData);
        gameController.mainMenuController = Add<MainMenuController>(Obj("MainMenuController"));
    }

    /// <summary>
    /// Along x: tutorial trigger (8), 30 coins (14-72), ammo (80), shield (86), health (92),
    /// enemies (110, 130, 160), melee trap (200), the end of the ground and the death zone (270).
    /// </summary>
    public static void PlayScene()
    {
        // Cleared first so the lists hold only this build's objects; objects from the earlier
        // scene are destroyed but would otherwise still sit here.
        Buttons.Clear();
        Enemies.Clear();
        Props.Clear();
        Camera = Obj("MainCamera", null, 0, 6, -20);

        var level = Obj("LevelController");
        var music = level.AddComponent<AudioSource>();
        level.AddComponent<EnemiesProps>();
        var canvas = Obj("Canvas");
        var hud = Obj("HUD", canvas.transform);
        PausePanel = Obj("PausePanel", canvas.transform);
        ResultPanel = Obj("ResultPanel", canvas.transform);
        // Each Text helper call also stores the new Text in its static field, so one argument
        // builds the text, wires it to the controller and exposes it.
        Level = Add<LevelController>(level,
            "pauseInterface", PausePanel, "resultInterface", ResultPanel,
            "resultCoinsText", ResultCoins = Text("Coins", ResultPanel), "resultTotalCoinsText", ResultTotal = Text("TotalCoins", ResultPanel),
            "resultMeterText", ResultMeters = Text("Meters", ResultPanel), "deathText", DeathText = Text("Death", ResultPanel),
            "resultScoreText", ResultScore = Text("Score", ResultPanel),
            "playerPrefabs", new[] { Player("IronBat"), Player("Joker") },
            "gameSounds", new[] { new AudioClip("Music1"), new AudioClip("Music2") }, "audioSource", music,
            "powerUpsProperties", Items(typeof(LevelController.PowerUpsProperties),
                Item(typeof(LevelController.PowerUpsProperties), "type", PowerUps.Ammo, "lowLimit", 1, "highLimit", 2),
                Item(typeof(LevelController.PowerUpsProperties), "type", PowerUps.Shield, "lowLimit", 1, "highLimit", 2),
                Item(typeof(LevelController.PowerUpsProperties), "type", PowerUps.Health, "lowLimit", 1, "highLimit", 2)));

        // Each character has its own panel under the HUD, holding five hidden slots.
        // SlotsBat.parent is that panel, and the character's power-up button goes there.
        SlotsBat = Slots("SlotsIronBat", Obj("PowerUpIronBat", hud.transform));
        SlotsJoker = Slots("SlotsJoker", Obj("PowerUpJoker", hud.transform));
        // As the editor leaves them: the tutorial and the slots hidden, the power-up buttons off.
        Tutorial = Obj("Tutorial", hud.transform);
        Tutorial.SetActive(false);
        Icons = Obj("PowerUpIcons", hud.transform).transform;
        var fire = ButtonObj("fire", hud);
        fire.gameObject.AddComponent<Animator>();
        // slotsHolder starts on the IronBat slots. The 30 coins needed for a power-up match the 30
        // coins laid out below.
        Hud = Add<InGameController>(hud,
            "distanceRunText", Distance = Text("Distance", hud), "coinsText", Coins = Text("Coins", hud),
            "slotsHolder", SlotsBat, "numberOfCoinsToHavePowerUp", 30,
            "powerUpButtonBat", ButtonObj("powerup", SlotsBat.parent.gameObject), "slotHolderIronBat", SlotsBat,
            "powerUpButtonJoker", ButtonObj("powerup", SlotsJoker.parent.gameObject), "slotHolderJoker", SlotsJoker,
            "jumpButton", ButtonObj("jump", hud), "lifeBar", Life = Add<Image>(Obj("LifeBar", hud.transform)),
            "fireButton", fire, "tutorialObject", Tutorial, "tutorialCloseButton", ButtonObj("tutorial", Tutorial),
            "coinImage", CoinImage = Add<Image>(Obj("CoinImage", hud.transform)),
            "coinsSprite", new[] { new Sprite("yellow coin"), new Sprite("blue coin"), new Sprite("red coin") },
            "jumpSymbolImage", JumpSymbol = Add<Image>(Obj("JumpSymbol", hud.transform)),
            "jumpSprite", new Sprite("single jump"), "doubleJumpSprite", new Sprite("double jump"),
            "powerUpProp", Items(typeof(InGameController.PowerUpProp),
                Item(typeof(InGameController.PowerUpProp), "type", PowerUps.Ammo, "prefab", Icon(PowerUps.Ammo)),
                Item(typeof(InGameController.PowerUpProp), "type", PowerUps.Shield, "prefab", Icon(PowerUps.Shield)),
                Item(typeof(InGameController.PowerUpProp), "type", PowerUps.Health, "prefab", Icon(PowerUps.Health))),
            "powerUpsParent", Icons,
            "shootSymbolImage", ShootSymbol = Add<Image>(Obj("ShootSymbol", hud.transform)),
            "meleeIcon", new Sprite("melee"), "shootingIcon", new Sprite("shoot"));
        // Both power-up buttons start locked and are wired to ActivatePowerUp here, as the editor
        // would wire them.
        foreach (var b in Buttons["powerup"])
        {
            b.interactable = false;
            b.onClick.AddListener(Hud.ActivatePowerUp);
        }
        ButtonObj("pause", hud).onClick.AddListener(Level.PauseGame);
        ButtonObj("resume", PausePanel).onClick.AddListener(Level.ResumeGame);
        // Restart and menu go on both panels, so Buttons holds two of each, and only the visible
        // one can be clicked.
        foreach (var panel in new[] { PausePanel, ResultPanel })
        {
            ButtonObj("restart", panel).onClick.AddListener(Level.RestartGame);
            ButtonObj("menu", panel).onClick.AddListener(Level.MainMenu);
        }
        ButtonObj("leaderboard", ResultPanel).onClick.AddListener(Level.ShowLeaderboard);

        // Pools takes triples of type, prefab and amount: 5 player bullets, 4 bug bullets, 3 of
        // each hit effect and 1 of each power-up. PoolingController.Awake makes the copies.
        Add<PoolingController>(Obj("Pool"),
            "projectiles", Pools(ProjectileType.PlayerBullet, Bullet<PlayerBullet>("PlayerBullet", "Untagged", ProjectileEffectsOnHit.PlayerBulletHit), 5,
                                 ProjectileType.BugBullet, Bullet<BugBullet>("BugBullet", "EnemyBullet", ProjectileEffectsOnHit.EnemyBulletHit), 4),
            "effectsOnHit", Pools(ProjectileEffectsOnHit.PlayerBulletHit, Effect("PlayerBulletHit"), 3,
                                  ProjectileEffectsOnHit.EnemyBulletHit, Effect("EnemyBulletHit"), 3),
            "powerUps", Pools(PowerUps.Ammo, Pickup(PowerUps.Ammo, 0, true), 1, PowerUps.Shield, Pickup(PowerUps.Shield, 0, true), 1,
                              PowerUps.Health, Pickup(PowerUps.Health, 0, true), 1));

        // Platform(-30, 60) is centred at x 15 and is 90 long, so the trigger's local x of 8 - 15
        // = -7 puts it at world x 8.
        var first = Platform(-30, 60);
        var tutorialTrigger = Obj("TutorialTrigger", first.transform, 8 - 15, 2, 0);
        tutorialTrigger.tag = "Tutorial";
        Box(tutorialTrigger, Vector3.zero, new Vector3(1, 4, 4), true);
        Set(first.GetComponent<PlatformProperties>(), "tutorial", tutorialTrigger.transform);
        // The platforms join end to end from x -30 to x 270.
        Platform(60, 150);
        Platform(150, 240);
        Platform(240, 270);
        string[] coinTags = { "CoinYellow", "CoinBlue", "CoinRed" };
        // Coin i sits at x 14 + 2i, so from 14 to 72. Its tag cycles yellow, blue, red, giving 10
        // of each; e.g. i = 4 lies at x 22 and is CoinBlue.
        for (int i = 0; i < 30; i++)
        {
            var coin = Obj(coinTags[i % 3], null, 14 + 2 * i, 1, 0);
            coin.tag = coinTags[i % 3];
            Box(coin, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), true);
        }
        // Level pickups are live objects, unlike the pool templates made above.
        Pickup(PowerUps.Ammo, 80, false);
        Pickup(PowerUps.Shield, 86, false);
        Pickup(PowerUps.Health, 92, false);
        foreach (var x in new[] { 110, 130, 160 }) Enemies.Add(Enemy(x));
        var trap = Obj("MeleeTrap", null, 200, 0, 0);
        trap.tag = "Melee";
        Box(trap, new Vector3(0, 1, 0), new Vector3(1, 2, 2), true);
        Add<MeleeDamage>(trap, "damage", 20f);
        // Centred at x 290 and 60 wide, the zone spans x 260 to 320 at y -14 to -10: under the
        // ground's last 10 units and past its end at 270.
        var deathZone = Obj("DeathZone", null, 290, -12, 0);
        deathZone.tag = "DeathZone";
        Box(deathZone, Vector3.zero, new Vector3(60, 4, 10), true);
        Add<PlayerChaser>(Obj("Chaser", null, -10, 0, 0));

        // Moves between PointA at y 3 and PointB at y 6, with speed 1.
        var bounce = Props["Bounce"] = Obj("BounceProp", null, -5, 3, 5);
        Add<Bounce>(bounce, "PointA", Obj("PointA", null, -5, 3, 5).transform, "PointB", Obj("PointB", null, -5, 6, 5).transform, "speed", 1f);
        Add<SpinY>(Props["SpinY"] = Obj("SpinProp", null, 0, 3, 5), "rotationSpeed", 90f);
        // Painted gives the prop a renderer whose material has _Color. The values cycle red,
        // green, blue with time 1.
        Add<ColorPropertyChange>(Painted("ColorProp", "_Color"), "propertyName", "_Color",
            "colorValues", new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) }, "time", 1f);
        Add<FloatPropertyChange>(Painted("FloatProp", "_Glow"), "propertyName", "_Glow", "floatValues", new[] { 0f, 1f, 0.5f }, "time", 1f);
        var uv = Painted("UVProp", "_MainTex");
        var renderer = uv.GetComponent<Renderer>();
        // Lightmap index 0 with scale (1,1) and offset (0.5,0.25), set before LightMapData is
        // added.
        renderer.lightmapIndex = 0;
        renderer.lightmapScaleOffset = new Vector4(1, 1, 0.5f, 0.25f);
        uv.AddComponent<LightMapData>();
        var helper = Add<UNOShaderHelper>(uv);
        // One helper entry with two animations: _MainTex scrolling at 0.5 along x, and a rotation
        // about (0.5,0.5) at 90 written to the _Rotation matrix, with instantiate set.
        helper.materialsList.Add(new UNOShaderHelper.UNOShaderHelperData
        {
            animate = new List<UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData>
            {
                new UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData { propertyName = "_MainTex", ScrollSpeed = new Vector2(0.5f, 0) },
                new UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData
                {
                    AnimateUV = UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Rotate,
                    RotatePivot = new Vector3(0.5f, 0.5f, 0), RotateSpeed = 90, matrix = "_Rotation", instantiate = true
                }
            }
        });
        // matId 0 picks the single entry just added to materialsList.
        Add<UNOShaderUVAnimate>(uv, "compUNOShaderHelper", helper, "matId", 0);
    }

    /// <summary>
    /// Builds a player and returns it as a prefab. Engine.Prefab takes the whole tree out of the
    /// live objects, so it gets no messages until it is copied with Instantiate.
    /// </summary>
    static GameObject Player(string name)
    {
        var root = Obj(name);
        root.tag = "Player";
        root.AddComponent<Rigidbody>();
        var capsule = root.AddComponent<CapsuleCollider>();
        // A centre at y 2 and a height of 4 make the capsule span y 0 to 4, standing on the root's
        // origin.
        capsule.center = new Vector3(0, 2, 0);
        capsule.height = 4;
        var audio = root.AddComponent<AudioSource>();
        // Eight named sounds, each a SoundProperties filled by reflection, all sharing the root's
        // one AudioSource.
        var sounds = Array.ConvertAll(new[] { "jump", "shoot", "melee", "coin", "powerUp", "powerUpsCollectables", "hit", "death" },
            s => (SoundProperties)Item(typeof(SoundProperties), "soundName", s, "sound", new AudioClip(s), "audioSource", audio));
        Add<Sound_Player>(root, "soundProperties", sounds);
        var graphic = Obj("Graphic", root.transform);
        var animator = graphic.AddComponent<Animator>();
        Add<AnimatorIK>(graphic, "targetIK", Obj("AimTarget", root.transform, 3, 2, 0).transform,
            "currentHandPosition", Obj("HandRest", root.transform, 0.5f, 2, 0).transform, "handPosition", Obj("Hand", root.transform, 0.5f, 2, 0).transform);
        var muzzle = Obj("Muzzle", root.transform, 1, 1.5f, 0);
        // A yaw of 90 turns the muzzle's forward from +z to +x, the direction the level runs.
        muzzle.transform.localEulerAngles = new Vector3(0, 90, 0);
        var melee = Obj("Melee", root.transform);
        // The melee box sits in front, at x 1, and starts disabled. GenericEnemy compares an
        // entering collider against this one to apply melee damage.
        var meleeCollider = Box(melee, new Vector3(1, 1, 0), new Vector3(1.5f, 2, 1), true);
        meleeCollider.enabled = false;
        // whatIsGround and whatIsEnemy are single-layer masks that match the platforms' and the
        // enemies' layers.
        var move = Add<Player_Move>(root, "jumpPower", 500f, "maxSpeed", 10f, "life", 100f, "playerController", animator,
            "steam", Obj("Steam", root.transform), "explosion", Obj("Explosion", root.transform), "jets", new[] { Obj("Jet", root.transform) },
            "playerGraphic", graphic, "groundCheckPosition", Obj("GroundCheck", root.transform, 0, 0.1f, 0).transform,
            "enemyCheckPosition", Obj("EnemyCheck", root.transform, 0, 1, 0).transform,
            "whatIsGround", (LayerMask)(1 << GroundLayer), "whatIsEnemy", (LayerMask)(1 << EnemyLayer),
            "aripaStanga", Wing("WingLeft", root), "aripaDreapta", Wing("WingRight", root),
            "invulnerabilityParticle", Obj("Invulnerability", root.transform), "shieldParticle", Obj("ShieldParticle", root.transform),
            "healthParticle", Obj("HealthParticle", root.transform));
        // Get returns the object the field already holds, created when AddComponent filled the
        // serialized fields, and Set writes into that object.
        Set(Get(move, "playerWeaponProperties"), "bulletStartPosition", muzzle.transform);
        Set(Get(move, "playerWeaponProperties"), "bulletGlowPosition", Obj("BulletGlow", root.transform));
        Set(Get(move, "playerMeleeProperties"), "meleeCollider", meleeCollider);
        Set(Get(move, "playerMeleeProperties"), "meleeGlow", Obj("MeleeGlow", melee.transform));
        return Engine.Prefab(root);
    }

    static GameObject Wing(string name, GameObject player)
    {
        var wing = Obj(name, player.transform);
        wing.AddComponent<Animator>();
        return wing;
    }

    /// <summary>
    /// Builds an enemy at x on layer 9, with a solid 1x2x1 box, 100 health, and 10 touch damage in
    /// place of EnemyProperties' default of 20.
    /// </summary>
    static GameObject Enemy(int x)
    {
        var enemy = Obj("Enemy" + x, null, x, 0, 0);
        enemy.layer = EnemyLayer;
        Box(enemy, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
        Add<HealthProperties>(enemy, "health", 100f);
        Set(Get(Add<GenericEnemy>(enemy), "enemyProperties"), "damageOnTouch", 10f);
        var gun = Obj("Gun", enemy.transform, -0.6f, 1.5f, 0);
        // A yaw of 270 turns the gun's forward to -x, back toward lower x, where the level starts.
        gun.transform.localEulerAngles = new Vector3(0, 270, 0);
        // The gun holds 2 ammo and fires BugBullet, the type the pool keeps 4 of, for 10 damage.
        var weapon = Add<WeaponProperties>(gun, "bulletPosition", gun.transform, "ammo", 2f);
        Set(Get(weapon, "projectileProperties"), "projectileType", ProjectileType.BugBullet);
        Set(Get(weapon, "projectileProperties"), "damage", 10f);
        return enemy;
    }

    /// <summary>
    /// A ground block between from and to, centred at their midpoint, with its box lowered half a
    /// unit so its top sits at y 0. For example, Platform(60, 150) sits at x 105 and is 90 long.
    /// </summary>
    static GameObject Platform(float from, float to)
    {
        var platform = Obj("Platform", null, (from + to) / 2, 0, 0);
        platform.layer = GroundLayer;
        var box = Box(platform, new Vector3(0, -0.5f, 0), new Vector3(to - from, 1, 4), false);
        Add<PlatformProperties>(platform, "length", to - from, "buildingDimension", box);
        return platform;
    }

    /// <summary>A pickup in the level, or (as a prefab) the power-up an enemy drops: its trigger is a child.</summary>
    static GameObject Pickup(PowerUps type, float x, bool prefab)
    {
        // The trigger child sits 1 unit up and is tagged with the type name, e.g. Ammo. When
        // prefab is true, the pickup becomes a pool template.
        var pickup = Obj(type + "PowerUp", null, x, 0, 0);
        Add<PowerUpScript>(pickup, "powerUpType", type);
        var trigger = Obj("Trigger", pickup.transform, 0, 1, 0);
        trigger.tag = type.ToString();
        Box(trigger, Vector3.zero, Vector3.one, true);
        return prefab ? Engine.Prefab(pickup) : pickup;
    }

    static GameObject Icon(PowerUps type)
    {
        var icon = Obj(type + "Icon");
        Add<PowerUpScript>(icon, "powerUpType", type);
        // Only the Ammo icon gets a Count text, which the HUD reads as the bullet count.
        if (type == PowerUps.Ammo) Text("Count", icon);
        return Engine.Prefab(icon);
    }

    /// <summary>
    /// T needs a parameterless constructor for Add. The bullet is a trigger with a kinematic
    /// rigidbody, and its DestroyParticle gets second 2.
    /// </summary>
    static GameObject Bullet<T>(string name, string tag, ProjectileEffectsOnHit effect) where T : GenericProjectile, new()
    {
        var bullet = Obj(name);
        bullet.tag = tag;
        Add<T>(bullet, "effect", effect);
        Box(bullet, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), true);
        bullet.AddComponent<Rigidbody>().isKinematic = true;
        Add<DestroyParticle>(bullet, "second", 2f);
        return Engine.Prefab(bullet);
    }

    static GameObject Effect(string name)
    {
        var effect = Obj(name);
        Add<DestroyParticle>(effect, "second", 0.5f);
        return Engine.Prefab(effect);
    }

    /// <summary>
    /// Each painted prop gets a material named after it for its one property and is recorded in
    /// Props under its name.
    /// </summary>
    static GameObject Painted(string name, string property)
    {
        var prop = Obj(name, null, 0, 3, 5);
        prop.AddComponent<Renderer>().sharedMaterial = new Material(name + "Material", property);
        Props[name] = prop;
        return prop;
    }

    static Transform Slots(string name, GameObject panel)
    {
        var slots = Obj(name, panel.transform).transform;
        // Five slots, all hidden at the start.
        for (int i = 0; i < 5; i++) Obj("Slot" + i, slots).SetActive(false);
        return slots;
    }

    /// <summary>
    /// Text objects start out showing 0.
    /// </summary>
    static Text Text(string name, GameObject parent) => Add<Text>(Obj(name, parent.transform), "text", "0");

    static Button ButtonObj(string name, GameObject parent)
    {
        var button = Add<Button>(Obj(name + "Button", parent.transform));
        // The list is created on a name's first use; later buttons with the same name are appended
        // to it.
        if (!Buttons.ContainsKey(name)) Buttons[name] = new List<Button>();
        Buttons[name].Add(button);
        return button;
    }

    /// <summary>
    /// The array type comes from the first entry's runtime type; e.g. ProjectileType gives
    /// PoolEntry&lt;ProjectileType&gt;[]. Every three arguments make one entry, so 6 arguments give
    /// 2 entries.
    /// </summary>
    static Array Pools(params object[] entries)
    {
        var type = typeof(PoolEntry<>).MakeGenericType(entries[0].GetType());
        var pools = Array.CreateInstance(type, entries.Length / 3);
        for (int i = 0; i < entries.Length; i += 3)
            pools.SetValue(Item(type, "type", entries[i], "prefab", entries[i + 1], "amount", entries[i + 2]), i / 3);
        return pools;
    }

    static Array Items(Type type, params object[] items)
    {
        // A typed array rather than object[], so it can be stored in a field of that array type.
        var array = Array.CreateInstance(type, items.Length);
        for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
        return array;
    }

    static object Item(Type type, params object[] fields)
    {
        // The type needs a public parameterless constructor; fields come as name, value pairs.
        var item = Activator.CreateInstance(type);
        for (int i = 0; i < fields.Length; i += 2) Set(item, (string)fields[i], fields[i + 1]);
        return item;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Parent first, then localPosition, so x, y and z are relative to the parent.
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Fields are set after AddComponent. During a scene build Awake waits for the whole build, so
    /// the fields are in place when it runs.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        var component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    static FieldInfo Field(Type type, string name)
    {
        // Walks up the base types, because GetField does not return a base class's private fields.
        for (; type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null) return field;
        }
        // A misspelt field name stops the build here instead of leaving the field unset.
        throw new MissingFieldException(name);
    }

    /// <summary>Reads a field, private ones included, as the tests and the loader do.</summary>
    public static object Get(object target, string field) => Field(target.GetType(), field).GetValue(target);

    public static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);
}
