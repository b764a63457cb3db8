/*
 * Builds the smallest stage scene the game's stage code needs and opens a stage through the real
 * start-up and StageSelection.PlayStage. The constructor sends Console output into a StringWriter,
 * so Log and AssertNoExceptions see everything written during the test, and Dispose puts the old
 * writer back. OpenStage restarts into the loading scene, fills the prefab slots of the singleton
 * assets by reflection, and then plays the stage. A sceneLoaded handler builds the scene and then
 * runs the test's fill callback, so AreaChildren and WaveChildren are set before fill adds its
 * objects. OpenStage returns only once the game is active, the player exists and the control
 * buttons show.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shared set-up of a stage scene for the stage tests: runs the real start-up, then opens a
/// stage through StageSelection.PlayStage with the smallest scene MainGame, MainGameUI, Stage and
/// PlayerSpawner read (camera, HUD canvas, one area with a wave, a platform) and the prefabs they
/// create. Tests add their own objects to the area through the fill callback.
/// </summary>
public abstract class StageBuilder : GameTest
{
    /// <summary>The platform top the player stands on.</summary>
    protected const float GroundTop = 0f;

    /// <summary>
    /// Collects all Console output from construction until Dispose.
    /// </summary>
    private StringWriter _log;
    /// <summary>
    /// The writer that was current at construction, kept so Dispose can restore it.
    /// </summary>
    private TextWriter _console;

    /// <summary>
    /// Console.SetOut is process-wide, so anything that writes to Console during the test lands in
    /// _log, not only this class's code.
    /// </summary>
    protected StageBuilder()
    {
        _console = Console.Out;
        _log = new StringWriter();
        Console.SetOut(_log);
    }

    /// <summary>
    /// Base teardown runs while output still goes to _log; only afterwards is the saved writer
    /// restored.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        Console.SetOut(_console);
    }

    /// <summary>What the engine stand-in logged in this test; exceptions thrown in messages land here.</summary>
    protected string Log => _log.ToString();

    protected void AssertNoExceptions()
    {
        // A plain substring check: any logged text containing "Exception: " fails the test, with
        // the whole log as the failure message.
        Xunit.Assert.False(Log.Contains("Exception: "), Log);
    }

    /// <summary>The stage's area: children under "Children", its wave's spawners under "Wave/Children".</summary>
    protected Transform AreaChildren { get; private set; }

    /// <summary>
    /// Set by BuildScene, so it is null until the stage scene has loaded; AddSoldier needs it.
    /// </summary>
    protected Transform WaveChildren { get; private set; }

    protected Player Player => MainGame.MainPlayer;

    /// <summary>
    /// Runs the start-up, then opens Stage{zone}_{stage}; fill adds the test's own objects to the
    /// stage while the scene loads. Returns once the player has been started and is grounded.
    /// </summary>
    protected void OpenStage(Action fill = null, int zone = 1, int stage = 1)
    {
        // The loading scene has to finish and hand over to another scene within 60 seconds, or the
        // assertion fails.
        Restart("Loading");
        Program.BuildLoadingScene();
        Xunit.Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name != "Loading", 60f));
        // This result is not asserted: if the transition renderer is still enabled after 10
        // seconds, the set-up simply carries on.
        Engine.RunUntil(() => !TransitionManager.Instance.GetComponent<MeshRenderer>().enabled, 10f);

        // Prefabs go in before PlayStage, so the stage code finds them as soon as it starts
        // creating objects.
        SetPrefabs();

        // For the defaults, zone 1 and stage 1, this gives "Stage1_1".
        string sceneName = string.Format("Stage{0}_{1}", zone, stage);
        // The handler acts only on the matching scene, and it runs BuildScene before fill, so fill
        // can already use AreaChildren, WaveChildren and the ground.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == sceneName)
            {
                BuildScene();
                fill?.Invoke();
            }
        };
        // Loading the stage scene triggers the handler above while the scene loads.
        StageSelection.PlayStage(zone, stage);
        // Waits up to 20 seconds for three conditions at once: MainGame active, a main player
        // spawned and the control buttons shown.
        Xunit.Assert.True(Engine.RunUntil(() => MainGame.Active && MainGame.MainPlayer != null && SimpleSingleton<MainGameUI>.Instance.ShowingControlButtons, 20f), Log);
    }

    /// <summary>The prefabs the stage code creates, put where PrefabFactory/EffectFactory hand them out.</summary>
    private void SetPrefabs()
    {
        // Every SetField here writes a private field of a shared ScriptableObject singleton, so
        // later code reading these assets gets the test prefabs.
        PrefabFactory prefabs = SingletonScriptableObject<PrefabFactory>.Instance;
        SetField(prefabs, "_alex", MakePlayerPrefab());
        SetField(prefabs, "_enemyNavigation", MakeEnemyNavigationPrefab());
        SetField(prefabs, "_coinBar", MakeCurrencyBarPrefab<CoinBar>("CoinBar"));
        SetField(prefabs, "_gemBar", MakeCurrencyBarPrefab<GemBar>("GemBar"));
        SetField(prefabs, "_coinPlusObj", Engine.CreatePrefab("CoinPlus"));
        SetField(prefabs, "_gemPlusObj", Engine.CreatePrefab("GemPlus"));
        GameObject shadow = Engine.CreatePrefab("EntityShadow");
        shadow.AddComponent<SpriteRenderer>();
        shadow.AddComponent<EntityShadow>();
        prefabs.EntityShadow = shadow;
        GameObject itemShadow = Engine.CreatePrefab("ItemShadow");
        itemShadow.AddComponent<SpriteRenderer>();
        prefabs.ItemShadow = itemShadow;
        GameObject floatSprite = Engine.CreatePrefab("FloatSprite");
        floatSprite.AddComponent<SpriteRenderer>();
        floatSprite.AddComponent<FloatSprite>();
        SetField(prefabs, "_floatSprite", floatSprite);
        GameObject notification = Engine.CreatePrefab("NotificationText");
        GameObject notificationText = new GameObject("Text");
        notificationText.transform.SetParent(notification.transform, false);
        notificationText.AddComponent<SpriteRenderer>();
        SetField(prefabs, "_notificationText", notification);
        // GetEnemy keeps its table in a static built on first use: a new run starts without it.
        SetField(prefabs, "_enemyPrefabs", null);
        // Only the Wolf gets a full soldier prefab, because AddSoldier always spawns a Wolf.
        SetField(prefabs, "_wolf", MakeSoldierPrefab("Wolf"));
        // The Wolf config for level 1 on Normal difficulty gets a bullet whose box checks against
        // the player.
        SetField(SingletonScriptableObject<ConfigFactory>.Instance.GetSoldierConfig(EnemyType.Wolf, 1, DifficultType.Normal),
            "_attackBullet", MakeEnemyBulletPrefab("WolfBullet"));

        ItemConfig items = SingletonScriptableObject<ItemConfig>.Instance;
        // Each level of each item kind gets its own prefab, tagged and typed as ItemConfig would
        // leave it.
        SetItemPrefabs(GetField<ItemData[]>(items, "_coins"), ItemType.Coin);
        SetItemPrefabs(GetField<ItemData[]>(items, "_hps"), ItemType.Hp);
        SetItemPrefabs(GetField<ItemData[]>(items, "_manas"), ItemType.Mana);
        // Ammo and Gem have one entry each, so they are built as level 1.
        SetItemPrefabs(new[] { items.Ammo }, ItemType.Gun);
        SetItemPrefabs(new[] { items.Gem }, ItemType.Gem);

        // Effects are pictures only and a player bullet is its hit box: one plain prefab a slot,
        // except those whose components the code reads (set below).
        EffectFactory effects = SingletonScriptableObject<EffectFactory>.Instance;
        // Effect slots get empty prefabs, while player config slots get box prefabs that can hit
        // things.
        FillPrefabs(effects, false);
        FillPrefabs(SingletonScriptableObject<PlayerConfig>.Instance, true);
        FillPrefabs(SingletonScriptableObject<PlayerLevelConfig>.Instance.GetEffectConfig(1), false);
        // The air bullet is built by hand because it needs a trigger box and an AirAttackCollider,
        // which FillPrefabs does not add.
        GameObject airBullet = MakeBoxPrefab("AirBullet", true);
        airBullet.GetComponent<BoxCollider2D>().isTrigger = true;
        airBullet.AddComponent<AirAttackCollider>();
        SetField(SingletonScriptableObject<PlayerConfig>.Instance, "_playerAirBulletPrefab", airBullet);
        SetField(SingletonScriptableObject<PlayerConfig>.Instance, "_effectConfig", null);
        SingletonScriptableObject<PlayerConfig>.Instance.UpdateConfig();
        // Damage texts need a TextMesh, a MeshRenderer and a FloatTextEffect, so they replace
        // whatever FillPrefabs left there.
        SetField(effects, "_textNormalDamage", MakeTextPrefab("TextNormalDamage"));
        SetField(effects, "_textCriticalDamage", MakeTextPrefab("TextCriticalDamage"));
    }

    /// <summary>Puts a plain prefab with a box in every empty prefab slot of an asset, its arrays and its pairs.</summary>
    private static void FillPrefabs(object asset, bool box)
    {
        // Instance fields only, public and non-public; reflection does not return private fields
        // declared on base types this way.
        const System.Reflection.BindingFlags Fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
        foreach (System.Reflection.FieldInfo field in asset.GetType().GetFields(Fields))
        {
            // Only slots that are empty get a prefab; the cast makes the null check use Unity's
            // own equality, so a destroyed object also counts as empty.
            if (field.FieldType == typeof(GameObject))
            {
                if ((GameObject)field.GetValue(asset) == null)
                {
                    field.SetValue(asset, MakeBoxPrefab(field.Name, box));
                }
            }
            else if (field.FieldType == typeof(GameObject[]) && field.GetValue(asset) is GameObject[] prefabs)
            {
                // Only an array that already exists is filled, in place; new elements are named
                // from the field and index, for example "_hits2".
                for (int i = 0; i < prefabs.Length; i++)
                {
                    prefabs[i] = prefabs[i] != null ? prefabs[i] : MakeBoxPrefab(field.Name + i, box);
                }
            }
            else if (field.FieldType == typeof(DoubleGameObject))
            {
                FillPrefabs(field.GetValue(asset) ?? new DoubleGameObject(), box);
            }
            else if (field.FieldType == typeof(DoubleGameObject[]) && field.GetValue(asset) is DoubleGameObject[] pairs)
            {
                // Each pair is walked with the same rules, so its own GameObject fields get
                // filled.
                foreach (DoubleGameObject pair in pairs)
                {
                    FillPrefabs(pair, box);
                }
            }
        }
    }

    /// <summary>
    /// With box set, the prefab sits 0.6 ahead and 0.8 up with a 1.6 by 1.2 box; without it, the
    /// prefab is empty.
    /// </summary>
    private static GameObject MakeBoxPrefab(string name, bool box)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        if (box)
        {
            prefab.transform.localPosition = new Vector3(0.6f, 0.8f, 0f);
            prefab.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.2f);
        }
        return prefab;
    }

    private static GameObject MakePlayerPrefab()
    {
        // The collider is 1.6 high with a 0.8 offset, so it spans from the pivot at the feet up to
        // 1.6.
        GameObject prefab = Engine.CreatePrefab("Alex");
        prefab.tag = Constants.Player;
        BoxCollider2D collider = prefab.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(0.8f, 1.6f);
        collider.offset = new Vector2(0f, 0.8f);
        GameObject body = new GameObject("Body");
        body.transform.SetParent(prefab.transform, false);
        body.AddComponent<Animator>();
        Player player = prefab.AddComponent<Player>();
        // Points the player at the same PlayerConfig instance that SetPrefabs fills and updates.
        SetField(player, "_config", SingletonScriptableObject<PlayerConfig>.Instance);
        return prefab;
    }

    private static void SetItemPrefabs(ItemData[] levels, ItemType type)
    {
        // Array index i becomes level i + 1, so index 0 is level 1.
        for (int i = 0; i < levels.Length; i++)
        {
            SetField(levels[i], "_prefab", MakeItemPrefab(type, i + 1));
        }
    }

    /// <summary>An item as ItemConfig's OnValidate leaves its prefab: tagged, a trigger box, its type and level set.</summary>
    protected static GameObject MakeItemPrefab(ItemType type, int level)
    {
        // The enum name is joined with the level, so Hp with level 2 is named "Hp2".
        GameObject prefab = Engine.CreatePrefab(type + "" + level);
        prefab.tag = Constants.Item;
        BoxCollider2D box = prefab.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.4f, 0.4f);
        box.isTrigger = true;
        ItemObject item = prefab.AddComponent<ItemObject>();
        SetField(item, "_itemType", type);
        SetField(item, "_level", level);
        return prefab;
    }

    private static GameObject MakeSoldierPrefab(string name)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.tag = Constants.Enemy;
        prefab.layer = LayerMask.NameToLayer("Enemy");
        BoxCollider2D collider = prefab.AddComponent<BoxCollider2D>();
        // A 1.4 high box offset by 0.7 stands on the pivot, from the ground up to 1.4.
        collider.size = new Vector2(1f, 1.4f);
        collider.offset = new Vector2(0f, 0.7f);
        GameObject body = new GameObject("Body");
        body.transform.SetParent(prefab.transform, false);
        body.AddComponent<Animator>();
        prefab.AddComponent<SkinController>();
        prefab.AddComponent<Soldier>();
        return prefab;
    }

    /// <summary>A soldier's hit: a box just ahead of it at body height, checked once against the player.</summary>
    private static GameObject MakeEnemyBulletPrefab(string name)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        // With a 1 high box at 0.7 up, the hit covers 0.2 to 1.2 above the soldier's pivot,
        // centred 0.6 ahead.
        prefab.transform.localPosition = new Vector3(0.6f, 0.7f, 0f);
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1f);
        prefab.AddComponent<EnemyStaticBullet>();
        return prefab;
    }

    /// <summary>
    /// A spawner of the area's wave: a Wolf soldier standing at (x, y), facing left, idle (_bool2)
    /// or patrolling.
    /// </summary>
    protected EnemySpawner AddSoldier(float x, float y = GroundTop, bool idle = true)
    {
        GameObject spawner = new GameObject("EnemySpawner");
        spawner.transform.SetParent(WaveChildren, false);
        spawner.transform.position = new Vector3(x, y, 0f);
        // Build fills the named fields; the idle flag goes to _bool2.
        return Build<EnemySpawner>(spawner, ("_enemyType", EnemyType.Wolf), ("_bool2", idle));
    }

    /// <summary>An item spawner of the area, putting a level 1 item in the scene at x, just above the ground.</summary>
    protected void AddItem(ItemType type, float x)
    {
        GameObject spawner = new GameObject(type + "Spawner");
        spawner.transform.SetParent(AreaChildren, false);
        // The spawner sits 0.3 above the ground line; every item it spawns is level 1.
        spawner.transform.position = new Vector3(x, GroundTop + 0.3f, 0f);
        Build<ItemSpawner>(spawner, ("_itemType", type), ("_level", 1));
    }

    private static GameObject MakeEnemyNavigationPrefab()
    {
        GameObject prefab = Engine.CreatePrefab("EnemyNavigation");
        GameObject arrow = new GameObject("Arrow");
        arrow.transform.SetParent(prefab.transform, false);
        arrow.AddComponent<SpriteRenderer>();
        // The arrow child is the object EnemyNavigation keeps in _navigation.
        SetField(prefab.AddComponent<EnemyNavigation>(), "_navigation", arrow);
        return prefab;
    }

    private static GameObject MakeCurrencyBarPrefab<T>(string name) where T : CurrencyBar
    {
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<Button>();
        Image background = UI("BG", prefab.transform).AddComponent<Image>();
        Text text = UI("Text", prefab.transform).AddComponent<Text>();
        T bar = prefab.AddComponent<T>();
        SetField(bar, "_imgBarBG", background);
        SetField(bar, "_txtResource", text);
        SetField(bar, "_plusIcon", UI("Plus", prefab.transform));
        // Added resources target the bar's text transform.
        SetField(bar, "_addResourceTarget", text.transform);
        return prefab;
    }

    private static GameObject MakeTextPrefab(string name)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<TextMesh>();
        prefab.AddComponent<MeshRenderer>();
        prefab.AddComponent<FloatTextEffect>();
        return prefab;
    }

    /// <summary>What the stage scene holds: camera, controller, HUD, spawner and one area on a platform.</summary>
    private void BuildScene()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        // With an orthographic size of 5 and y at 3, the camera shows world y from -2 to 8,
        // whatever the aspect.
        cameraObject.transform.position = new Vector3(0f, 3f, -10f);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        cameraObject.AddComponent<CameraManager>();

        GameObject map = new GameObject("Map");
        GameObject bullets = new GameObject("Bullets");
        GameObject effects = new GameObject("Effects");

        BuildHud();

        GameObject stageObject = new GameObject("Stage");
        stageObject.transform.SetParent(map.transform, false);
        GameObject area = new GameObject("Area1");
        area.transform.SetParent(stageObject.transform, false);
        // AreaChildren is set here, which is what AddItem, AddPlatform and test objects parent to
        // once fill runs.
        AreaChildren = new GameObject("Children").transform;
        AreaChildren.SetParent(area.transform, false);
        GameObject wave = new GameObject("Wave");
        wave.transform.SetParent(AreaChildren, false);
        WaveChildren = new GameObject("Children").transform;
        WaveChildren.SetParent(wave.transform, false);
        // The wave starts at once, and the area targets it, so its Wolf spawners are active from
        // the start.
        Build<Wave>(wave, ("_condition", WaveCondition.Immediate));
        Build<Area>(area, ("_targetWave", wave.GetComponent<Wave>()));
        stageObject.AddComponent<Stage>();

        // AreaChildren is already set, so the ground is parented into the area; 60 wide and
        // centred on 0, it spans x from -30 to 30.
        AddPlatform("Ground", new Vector2(0f, GroundTop), 60f);

        GameObject spawner = new GameObject("PlayerSpawner");
        spawner.transform.position = new Vector3(0f, GroundTop, 0f);
        spawner.AddComponent<PlayerSpawner>();

        GameObject controller = new GameObject("MainGame");
        // MainGame gets the map, bullet and effect parents, and _skipDeploy is set.
        Build<MainGame>(controller, ("_mapTransform", map.transform), ("_bulletParent", bullets.transform),
            ("_effectParent", effects.transform), ("_skipDeploy", true));
    }

    /// <summary>A platform whose top is at top.y, centred on top.x, solid from above only.</summary>
    protected GameObject AddPlatform(string name, Vector2 top, float width)
    {
        GameObject platform = new GameObject(name);
        platform.tag = Constants.Platform;
        platform.layer = LayerMask.NameToLayer("Platform");
        // The box is 1 high, so its centre goes 0.5 below the top; for top.y = 0 it spans y from
        // -1 to 0.
        platform.transform.position = new Vector3(top.x, top.y - 0.5f, 0f);
        BoxCollider2D box = platform.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, 1f);
        // As PlatformBehaviour and TiledBehaviour make every platform collider: entities meet
        // platforms through trigger messages (taking off detaches them, so they land again).
        box.isTrigger = true;
        platform.AddComponent<CollidableObject>().CollisionSide = CollisionSide.Top;
        // Called before any stage scene is built, the platform stays at the scene root.
        if (AreaChildren != null)
        {
            // World position is kept, so the top computed above stays in place under the area.
            platform.transform.SetParent(AreaChildren, true);
        }
        return platform;
    }

    private void BuildHud()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // The canvas stays inactive while it is built; Unity runs Awake on its components only
        // when it is activated below, after every MainGameUI field is set.
        canvas.SetActive(false);

        Transform buttons = UI("Buttons", canvas.transform).transform;
        // Each control button is a 120 by 120 rect with a Touch child and an Icon image, and its
        // icon is assigned to ControlButton.
        ControlButton MakeButton(string name)
        {
            GameObject button = UI(name, buttons);
            ((RectTransform)button.transform).sizeDelta = new Vector2(120f, 120f);
            UI("Touch", button.transform);
            Image icon = UI("Icon", button.transform).AddComponent<Image>();
            return Build<ControlButton>(button, ("_icon", icon));
        }

        Transform info = UI("PlayerInfo", canvas.transform).transform;
        info.gameObject.AddComponent<Animator>();
        GameObject level = UI("Level", info);
        level.AddComponent<Image>();
        UI("Text", level.transform).AddComponent<Text>();
        GameObject avatar = UI("Avatar", info);
        avatar.AddComponent<Image>();
        UI("Icon", avatar.transform).AddComponent<Image>();
        GameObject ammo = UI("Ammo", info);
        UI("Text", ammo.transform).AddComponent<Text>();

        // Each bar sits in a 200 by 20 group carrying PlayerProgressBarDash, with Progress,
        // Virtual, Tint and Cursor children wired into PlayerProgressBar.
        PlayerProgressBar MakeBar(string name)
        {
            GameObject group = UI(name + "Group", info);
            ((RectTransform)group.transform).sizeDelta = new Vector2(200f, 20f);
            group.AddComponent<PlayerProgressBarDash>();
            GameObject bar = UI(name, group.transform);
            ((RectTransform)bar.transform).sizeDelta = new Vector2(200f, 20f);
            Image progress = UI("Progress", bar.transform).AddComponent<Image>();
            progress.rectTransform.sizeDelta = new Vector2(200f, 20f);
            Image virtualBar = UI("Virtual", bar.transform).AddComponent<Image>();
            Image tint = UI("Tint", bar.transform).AddComponent<Image>();
            RectTransform cursor = (RectTransform)UI("Cursor", bar.transform).transform;
            return Build<PlayerProgressBar>(bar, ("_progressBar", progress), ("_virtualBar", virtualBar), ("_tintBar", tint), ("_cursor", cursor));
        }

        GameObject arrow = UI("GoGo", canvas.transform);
        GoGoUI gogo = Build<GoGoUI>(arrow, ("_arrow", UI("Arrow", arrow.transform).transform));

        Button pause = UI("Pause", canvas.transform).AddComponent<Button>();

        // Every reference MainGameUI reads is wired here, including the ShopInGame root the shop
        // popups open under and the Popups root.
        MainGameUI ui = Build<MainGameUI>(canvas,
            ("_coinBarRoot", UI("CoinBarRoot", canvas.transform).transform),
            ("_gemBarRoot", UI("GemBarRoot", canvas.transform).transform),
            ("_leftButton", MakeButton("Left")), ("_rightButton", MakeButton("Right")), ("_attackButton", MakeButton("Attack")),
            ("_jumpButton", MakeButton("Jump")), ("_skillButton", MakeButton("Skill")),
            ("_btnPause", pause), ("_popupRoot", UI("Popups", canvas.transform).transform),
            ("_shopInGameRoot", UI("ShopInGame", canvas.transform).transform), ("_gogoUI", gogo),
            ("_playerInfoRoot", info), ("_hpBar", MakeBar("HP")), ("_shieldBar", MakeBar("Shield")), ("_manaBar", MakeBar("Mana")),
            ("_extraManaBar", MakeBar("ExtraMana")), ("_ammoRoot", ammo),
            ("_boosterDamage", UI("BoosterDamage", info)), ("_boosterShield", UI("BoosterShield", info)),
            ("_boosterMana", UI("BoosterMana", info)), ("_shieldBarCover", UI("ShieldCover", info)),
            ("_extraManaCover", UI("ExtraManaCover", info)));
        // Activation now runs the Awake of MainGameUI and the bars, with every field in place.
        canvas.SetActive(true);
    }

    protected static GameObject UI(string name, Transform parent)
    {
        // Each UI object carries a RectTransform and is parented without keeping its world
        // position, so it starts at its parent's origin.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }
}
