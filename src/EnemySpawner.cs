/*
 * Spawns one configured enemy after a delay, usually preceded by a short appearance animation.
 * OnStart arms a countdown that Update decrements, and when it runs out OnAppear picks an
 * appearance style. That style plays a visual-only copy of the enemy built by CreateAnim, and
 * OnSpawn runs once it finishes. OnSpawn builds the real enemy, copies level, wave, item and the
 * per-type options set by OnSpawnCallback, broadcasts EnemySpawned, then hands the enemy to
 * SpawnCallback or, if none is set, destroys the spawner. Stop cancels either the countdown or a
 * running appearance.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[SelectionBase]
public class EnemySpawner : MonoBehaviour
{
    [SerializeField] private EnemyType _enemyType;
    [SerializeField] private int _level = 1;
    [SerializeField] private DifficultType _difficultType = DifficultType.Normal;

    /// <summary>
    /// Seconds between OnStart and the appearance. Zero or negative values still wait one frame,
    /// because OnStart raises them to Epsilon.
    /// </summary>
    [SerializeField] private float _delayTime;
    /// <summary>
    /// OnAppear may overwrite this field when the enemy type cannot use the chosen style, so the
    /// change persists on this spawner.
    /// </summary>
    [SerializeField] private EnemyAppearType _appearType;
    /// <summary>
    /// Only Worm reads these: _float1 becomes Top and _float2 becomes Height.
    /// </summary>
    [SerializeField] private float _float1, _float2;
    /// <summary>
    /// _bool1 also backs IsRight, and Worm uses it as InitDown. _bool2 is InitIdle for soldiers and
    /// InitWalk for snails.
    /// </summary>
    [SerializeField] private bool _bool1, _bool2;

    [SerializeField] [Space(10)] private EnemyItem _item;

    /// <summary>
    /// With the Effect style the preview appears 0.15 s after OnAppear and stays 0.5 s, so the real
    /// enemy spawns about 0.65 s after OnAppear.
    /// </summary>
    private static readonly float AppearDelayTime = 0.15f;
    private static readonly float AppearDuration = 0.5f;

    /// <summary>
    /// The Fall preview starts FallOffset units above the camera's top edge and moves down to the
    /// spawner's y at FallSpeed with FallAcc.
    /// </summary>
    private static readonly float FallSpeed = 10f;
    private static readonly float FallAcc = 1f;
    private static readonly float FallOffset = 1f;

    private static readonly float RunSpeed = 5f;
    private static readonly float RunAcc;
    private static readonly float RunOffset = 1f;

    /// <summary>
    /// Countdown in seconds. It is positive while waiting, 0 before OnStart and -1 after Stop
    /// cancels it, and Update only counts while it is positive.
    /// </summary>
    private float _spawnTime;

    /// <summary>
    /// Temporary preview object during an appearance; it is null when none is showing.
    /// </summary>
    private GameObject _anim;

    public EnemyType EnemyType
    {
        get { return _enemyType; }
        set { _enemyType = value; }
    }

    public int EnemyLevel
    {
        get { return _level; }
        set { _level = value; }
    }

    public DifficultType DifficultType
    {
        get { return _difficultType; }
        set { _difficultType = value; }
    }

    public Wave Wave { get; set; }

    public bool IsTarget { get; set; }

    /// <summary>
    /// Receives this spawner and the new enemy. When it is null, OnSpawn destroys the spawner
    /// instead.
    /// </summary>
    public Action<EnemySpawner, Enemy> SpawnCallback { get; set; }

    public bool IsRight
    {
        get { return _bool1; }
        set { _bool1 = value; }
    }

    /// <summary>
    /// Removes any SpriteRenderer so the spawner itself isn't drawn during play; only the preview
    /// and the spawned enemy are visible.
    /// </summary>
    private void Awake()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            Destroy(spriteRenderer);
        }
    }

    public void OnStart()
    {
        // Epsilon keeps the value positive so Update still fires. For example, a delay of 0
        // becomes Epsilon, and the first Update subtracts deltaTime, reaches <= 0 and calls
        // OnAppear.
        _spawnTime = Mathf.Max(_delayTime, Mathf.Epsilon);
    }

    public void Stop()
    {
        // While still counting down, setting -1 stops Update from ever calling OnAppear. Otherwise
        // it stops the spawner's actions and destroys any preview.
        if (_spawnTime > 0f)
        {
            _spawnTime = -1f;
        }
        else
        {
            gameObject.StopAllActions();
            if (_anim != null)
            {
                Destroy(_anim);
                _anim = null;
            }
        }
    }

    private void OnAppear()
    {
        // Bosses skip every appearance animation and spawn at once.
        if (_enemyType.IsBoss())
        {
            OnSpawn();
            return;
        }

        // Birds cannot use Fall or Run and other types cannot use Run; those fall back to Effect.
        if (_enemyType == EnemyType.Bird)
        {
            if (_appearType == EnemyAppearType.Fall || _appearType == EnemyAppearType.Run)
            {
                _appearType = EnemyAppearType.Effect;
            }
        }
        else
        {
            if (_appearType == EnemyAppearType.Run)
            {
                _appearType = EnemyAppearType.Effect;
            }
        }

        if (_appearType == EnemyAppearType.Effect)
        {
            // Sequence: wait, create a preview with no animator trigger, wait again, then destroy
            // the preview and spawn the real enemy.
            DelayAction delayAction = DelayAction.Create(AppearDelayTime);
            CallFuncAction callFunc1Action = CallFuncAction.Create(() =>
            {
                _anim = CreateAnim(transform.position, TriggerHelper.Null);
            });
            DelayAction delayAction2 = DelayAction.Create(AppearDuration);
            SequenceAction seq = SequenceAction.Create(delayAction, callFunc1Action, delayAction2);
            gameObject.PlayAction(seq, () =>
            {
                Destroy(_anim);
                _anim = null;

                OnSpawn();
            });

            // Starts immediately, alongside the sequence rather than after it.
            EffectManager.PlayEnemyAppearEffect(transform);
        }
        else if (_appearType == EnemyAppearType.Fall)
        {
            Camera camera = Camera.main;
            Vector3 targetPos = transform.position;
            Vector3 animPos = targetPos;
            // Only y changes, so the preview drops straight down onto the spawn point from just
            // above the visible area.
            animPos.y = camera.GetTop() + FallOffset;
            _anim = CreateAnim(animPos, TriggerHelper.Jump);

            VMoveAccAction vMoveAccAction = VMoveAccAction.MoveTo(targetPos.y, FallSpeed, FallAcc);
            // The action runs on the preview, and its completion plays the landing sound and
            // effect at the preview's position before the preview is destroyed.
            _anim.PlayAction(vMoveAccAction, () =>
            {
                SoundManager.PlaySound(SoundID.PlayerLanding);
                EffectManager.PlayLandingEffect(_anim.transform);

                Destroy(_anim);
                _anim = null;

                OnSpawn();
            });
        }
        else if (_appearType == EnemyAppearType.Run)
        {
            Camera camera = Camera.main;
            Vector3 targetPos = transform.position;
            Vector3 animPos = targetPos;
            // The preview starts just off-screen on the opposite side: a right-facing enemy enters
            // from the left edge.
            if (IsRight)
            {
                animPos.x = camera.GetLeft() - RunOffset;
            }
            else
            {
                animPos.x = camera.GetRight() + RunOffset;
            }

            _anim = CreateAnim(animPos, TriggerHelper.Walk);

            HMoveAccAction runAction = HMoveAccAction.MoveTo(targetPos.x, RunSpeed, RunAcc);
            _anim.PlayAction(runAction, () =>
            {
                Destroy(_anim);
                _anim = null;

                OnSpawn();
            });
        }
        else
        {
            OnSpawn();
        }
    }

    /// <summary>
    /// Builds a visual-only double of the enemy from the same prefab and the same config as
    /// OnSpawn, so it looks identical. The tag and the Enemy, Rigidbody2D and Collider2D components
    /// are then removed so it neither acts nor collides.
    /// </summary>
    private GameObject CreateAnim(Vector3 position, int trigger)
    {
        GameObject prefab = SingletonScriptableObject<PrefabFactory>.Instance.GetEnemy(_enemyType);
        GameObject anim = prefab.Create(transform.parent, position);
        Enemy enemy = anim.GetComponent<Enemy>();
        if (_enemyType.IsSoldier())
        {
            Soldier soldier = (Soldier) enemy;
            SoldierConfig soldierConfig =
                SingletonScriptableObject<ConfigFactory>.Instance.GetSoldierConfig(_enemyType, _level, _difficultType);
            soldier.Construct(soldierConfig, _level);
        }
        else if (_enemyType == EnemyType.Bird)
        {
            Bird bird = (Bird) enemy;
            BirdConfig birdConfig = SingletonScriptableObject<ConfigFactory>.Instance.GetBirdConfig(_level);
            bird.Construct(birdConfig, _level);
        }

        anim.tag = "Untagged";
        anim.RemoveComponent<Enemy>();
        anim.RemoveComponent<Rigidbody2D>();
        anim.RemoveComponent<Collider2D>();

        // Flipped only when facing left and the type allows flipping.
        bool flipX = !IsRight && _enemyType.Flipable();
        anim.transform.SetFlipX(flipX);
        // TriggerHelper.Null means no animator trigger is set; the prefab's default animation
        // plays.
        if (trigger != TriggerHelper.Null)
        {
            Animator animator = anim.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(trigger);
            }
        }

        return anim;
    }

    /// <summary>
    /// The local gameObject below is the new enemy and shadows the spawner's own; base.gameObject
    /// refers to the spawner.
    /// </summary>
    private void OnSpawn()
    {
        GameObject prefab = SingletonScriptableObject<PrefabFactory>.Instance.GetEnemy(_enemyType);
        GameObject gameObject = prefab.Create(transform.parent, transform.position);
        Enemy enemy = gameObject.GetComponent<Enemy>();
        if (_enemyType.IsSoldier())
        {
            Soldier soldier = (Soldier) enemy;
            SoldierConfig soldierConfig =
                SingletonScriptableObject<ConfigFactory>.Instance.GetSoldierConfig(_enemyType, _level, _difficultType);
            soldier.Construct(soldierConfig, _level);
        }
        else if (_enemyType == EnemyType.Bird)
        {
            Bird bird = (Bird) enemy;
            BirdConfig birdConfig = SingletonScriptableObject<ConfigFactory>.Instance.GetBirdConfig(_level);
            bird.Construct(birdConfig, _level);
        }

        // These are set after Construct, and the per-type options follow, so listeners of
        // EnemySpawned see a fully set-up enemy.
        enemy.Level = _level;
        enemy.Wave = Wave;
        enemy.Item = _item;

        OnSpawnCallback(enemy);

        Messenger.Broadcast(EventID.EnemySpawned, enemy);

        // With a callback the spawner is left in place and the callback decides what happens to
        // it.
        if (SpawnCallback != null)
        {
            SpawnCallback(this, enemy);
        }
        else
        {
            Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// Copies the spawner's generic fields into type-specific options. Bosses get none, and only
    /// soldiers and birds receive IsTarget.
    /// </summary>
    private void OnSpawnCallback(Enemy enemy)
    {
        if (_enemyType.IsBoss())
        {
            return;
        }

        if (_enemyType.IsSoldier())
        {
            Soldier soldier = (Soldier) enemy;
            soldier.InitRight = _bool1;
            soldier.InitIdle = _bool2;
            enemy.IsTarget = IsTarget;
        }
        else if (_enemyType == EnemyType.Snail)
        {
            Shield shield = (Shield) enemy;
            shield.InitRight = _bool1;
            shield.InitWalk = _bool2;
        }
        else if (_enemyType == EnemyType.Worm)
        {
            Worm worm = (Worm) enemy;
            worm.Top = _float1;
            worm.Height = _float2;
            worm.InitDown = _bool1;
        }
        else if (_enemyType == EnemyType.Chicken)
        {
            Chicken chicken = (Chicken) enemy;
            chicken.InitRight = IsRight;
        }
        else if (_enemyType == EnemyType.Bird)
        {
            enemy.IsTarget = IsTarget;
        }
    }

    private void Update()
    {
        // Counts down only while positive. OnAppear runs on the frame the value first reaches zero
        // or below.
        if (_spawnTime > 0f)
        {
            _spawnTime -= Time.deltaTime;

            if (_spawnTime <= 0f)
            {
                OnAppear();
            }
        }
    }
}
