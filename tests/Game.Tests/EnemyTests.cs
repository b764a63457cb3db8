using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Enemies, the boss bar and the stage camera in a stage scene.</summary>
public class EnemyTests : StageBuilder
{
    [Fact]
    public void ASpawnedSoldierHitUntilDeadIsBroadcastAndDropsItsLoot()
    {
        Enemy spawned = null;
        Enemy died = null;
        OpenStage(() =>
        {
            AddSoldier(2f);
            Messenger.AddListener<Enemy>(EventID.EnemySpawned, enemy => spawned = enemy);
            Messenger.AddListener<Enemy>(EventID.EnemyDied, enemy => died = enemy);
        });
        Assert.True(Engine.RunUntil(() => spawned != null, 3f));
        Engine.Step();
        Soldier soldier = Assert.IsType<Soldier>(spawned);
        int hp = soldier.Hp;

        Attack();
        Assert.True(soldier.Hp < hp);
        Attack();
        Assert.Equal(2, GetField<int>(GetField<object>(Player, "_groundAttackAgent"), "_hitCount"));
        for (int i = 0; i < 30 && died == null; i++)
        {
            Attack();
        }
        Assert.Same(soldier, died);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ItemObject>() != null, 3f));
        AssertNoExceptions();
    }

    /// <summary>
    /// A Wolf set to jump at the player with no jump bullet, which its attack allows, jumps on the
    /// player without a hit and without an error.
    /// </summary>
    [Fact]
    public void ASoldierJumpingWithoutAJumpBulletLandsOnThePlayerHarmlessly()
    {
        OpenStage(() =>
        {
            WalkAttackData walk = SingletonScriptableObject<ConfigFactory>.Instance.GetSoldierConfig(EnemyType.Wolf, 1, DifficultType.Normal).WalkAttackData;
            SetField(walk, "_randomJump", true);
            SetField(walk, "_jumpParabola", new Parabola2(4f, 1f, 5f));
            AddSoldier(3f, idle: false);
        });
        Engine.RunFor(4f);
        AssertNoExceptions();
    }

    /// <summary>
    /// A bomb thrown as an enemy's attack throws it flies toward the destination handed on: twice
    /// as fast to a target twice as far, and still toward a target above its arc's peak.
    /// </summary>
    [Fact]
    public void AThrownBombFliesTowardItsDestinationEvenAboveItsPeak()
    {
        GameObject prefab = Engine.CreatePrefab("Bomb");
        prefab.AddComponent<BoxCollider2D>();
        new GameObject("Render").transform.SetParent(prefab.transform, false);
        prefab.AddComponent<BombBullet>();
        float near = ThrownVelX(new Vector3(3f, 0f, 0f));
        Assert.True(near > 0f);
        Assert.Equal(2 * near, ThrownVelX(new Vector3(6f, 0f, 0f)), 3);
        Assert.Equal(7.67f, ThrownVelX(new Vector3(6f, 5f, 0f)), 2);

        float ThrownVelX(Vector3 destination)
        {
            BulletManager.CreateThrowBombBullet(prefab, Vector3.zero, null, HDirection.Right, destination);
            BombBullet bomb = Object.FindObjectOfType<BombBullet>();
            Object.DestroyImmediate(bomb.gameObject);
            return GetField<PhysicsMovement2>(bomb, "_physicsMovement").VelX;
        }
    }

    private static void Attack()
    {
        ControlButton attack = GetField<ControlButton>(SimpleSingleton<MainGameUI>.Instance, "_attackButton");
        attack.OnPointerDown(new PointerEventData(EventSystem.current));
        Engine.Step();
        attack.OnPointerUp(new PointerEventData(EventSystem.current));
        Engine.RunFor(0.4f);
    }

    [Fact]
    public void TheBossBarFollowsTheRhinoFromItsTriggerToItsDeath()
    {
        OpenStage(() =>
        {
            SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_rhino", RhinoPrefab());
            SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_bossHPBar", BossHPBarPrefab());
            SetField(SingletonScriptableObject<EffectFactory>.Instance, "_rhinoDie", Engine.CreatePrefab("RhinoDie"));
            GameObject spawner = new GameObject("RhinoSpawner");
            spawner.transform.SetParent(WaveChildren, false);
            spawner.transform.position = new Vector3(10f, GroundTop, 0f);
            Build<EnemySpawner>(spawner, ("_enemyType", EnemyType.Rhino));
            AddSoldier(40f);
            GameObject trigger = new GameObject("RhinoTrigger");
            trigger.transform.SetParent(AreaChildren, false);
            trigger.transform.position = new Vector3(3f, GroundTop + 1f, 0f);
            BoxCollider2D box = trigger.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1f, 2f);
            Build<RhinoTrigger>(trigger, ("_cameraFocusPoint", new Vector3(-3f, 3f, -10f)), ("_cameraFocusSpeed", 20f));
        });
        Assert.True(Engine.RunUntil(() => MainGame.Boss != null, 3f));
        Rhino rhino = (Rhino)MainGame.Boss;

        ControlButton right = GetField<ControlButton>(SimpleSingleton<MainGameUI>.Instance, "_rightButton");
        right.OnPointerDown(new PointerEventData(EventSystem.current));
        Assert.True(Engine.RunUntil(() => MainGame.BossHpBar != null, 5f), Log);
        right.OnPointerUp(new PointerEventData(EventSystem.current));
        BossHPBar bar = MainGame.BossHpBar;
        Text value = GetField<InfoBar>(bar, "_bar").txtValue;
        Assert.Equal("100/100", value.text);

        rhino.OnDamaged(Player, 30, 0, HDirection.Left);
        Engine.Step();
        Assert.Equal("70/100", value.text);

        rhino.OnDamaged(Player, 70, 0, HDirection.Left);
        Engine.Step();
        Assert.Equal("0/100", value.text);
        Assert.True(Engine.RunUntil(() => bar == null, 3f));
        Assert.Null(MainGame.BossHpBar);
        AssertNoExceptions();
    }

    /// <summary>The zone boss: body box and animator, its config asset as the designer set it.</summary>
    private static GameObject RhinoPrefab()
    {
        GameObject prefab = Engine.CreatePrefab("Rhino");
        prefab.tag = Constants.Enemy;
        prefab.layer = LayerMask.NameToLayer("Enemy");
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 2.7f);
        GameObject body = new GameObject("Body");
        body.transform.SetParent(prefab.transform, false);
        body.AddComponent<Animator>();
        RhinoConfig config = ScriptableObject.CreateInstance<RhinoConfig>();
        SetField(config, "_totalHp", 100);
        SetField(config, "_onlyDamagedWhenStun", false);
        SetField(config, "_standDuration", 100f);
        SetField(prefab.AddComponent<Rhino>(), "_config", config);
        return prefab;
    }

    private static GameObject BossHPBarPrefab()
    {
        GameObject prefab = Engine.CreatePrefab("BossHPBar");
        prefab.AddComponent<RectTransform>();
        InfoBar info = UI("Bar", prefab.transform).AddComponent<InfoBar>();
        info.barRoot = (RectTransform)UI("Root", info.transform).transform;
        info.lineRoot = (RectTransform)UI("Lines", info.barRoot).transform;
        info.bar = (RectTransform)UI("Fill", info.barRoot).transform;
        info.virtualBar = (RectTransform)UI("Virtual", info.barRoot).transform;
        info.txtValue = UI("Value", info.transform).AddComponent<Text>();
        BossHPBar bar = prefab.AddComponent<BossHPBar>();
        SetField(bar, "_bar", info);
        SetField(bar, "_icon", UI("Icon", prefab.transform).AddComponent<Image>());
        return prefab;
    }

    [Fact]
    public void CameraBoundsFollowAManualMoveThenTheFollowStopsAtTheDeadBound()
    {
        GameObject marker = null;
        OpenStage(() =>
        {
            AddSoldier(25f);
            marker = new GameObject("Marker");
            marker.transform.position = new Vector3(20f, GroundTop, 0f);
            marker.AddComponent<BoxCollider2D>();
        });
        CameraManager camera = CameraManager.Instance;
        Collider2D markerCollider = marker.GetComponent<Collider2D>();
        float width = CameraManager.CameraRight - CameraManager.CameraLeft;
        Assert.False(CameraManager.IsInCamera(markerCollider));

        bool arrived = false;
        Vector3 start = camera.transform.position;
        camera.ManualMove(new Vector3(20f, 0f, 0f), 20f, () => arrived = true);
        Assert.True(Engine.RunUntil(() => arrived, 3f));
        Assert.Equal(start.x + 20f - width / 2f, CameraManager.CameraLeft, 3);
        Assert.Equal(start.x + 20f + width / 2f, CameraManager.CameraRight, 3);
        Assert.True(CameraManager.IsInCamera(markerCollider));

        // Following the player again, the view stops at the right wall.
        camera.DeadBoundRight = Player.transform.position.x + 1f;
        Engine.RunFor(3f);
        Assert.Equal(camera.DeadBoundRight, CameraManager.CameraRight, 3);
        Assert.False(CameraManager.IsInCamera(markerCollider));
        AssertNoExceptions();
    }
}
