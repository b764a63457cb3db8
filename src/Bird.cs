/*
 * A flying enemy run by a hand-built state machine. Each BaseState bundles enter, update and exit
 * delegates; OnFixedUpdate ticks cooldowns, scripted movement, the current state and a cosmetic
 * hover of the renderer child on every physics step. Side hits reported by CollisionHandler3 are
 * routed through nullable callback fields that each state installs on enter and clears on exit, so
 * the same hit means different things while wandering, engaging or thrown. The usual loop is
 * wander, detect the player, chase around a blocking platform, engage, attack and wander again;
 * damage instead leads to stun, a throw, burning or death. Construct must set _config before
 * OnStart runs, because every Init step reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cydavia.Entity.PC;
using Random = UnityEngine.Random;

/// <summary>
/// Receives the side enter and exit events from CollisionHandler3, since InitCollision registers
/// this object as the handler's listener.
/// </summary>
public class Bird : Enemy, ICollisionListener
{
    /// <summary>
    /// Filters every displacement (MoveTo, UpdateMove) and reports side contacts back through the
    /// ICollisionListener methods below.
    /// </summary>
    private CollisionHandler3 _collisionHandler;
    private BirdConfig _config;
    private Transform _rendererRoot;
    /// <summary>
    /// Callback slots filled by the current state. Every enter side fires _onEnterColliderCallback,
    /// only a bottom contact fires _onEnterPlatformCallback, and only a bottom exit fires
    /// _onExitPlatformCallback.
    /// </summary>
    private Action _onEnterPlatformCallback;
    private Action _onEnterColliderCallback;
    private Action _onExitPlatformCallback;
    private Action<Enemy> _onEnterEnemyCallback;
    /// <summary>
    /// Taken from the throw data and passed on when this bird, while thrown, damages another enemy.
    /// </summary>
    private GameObject _throwBulletDamageEffectPrefab;

    private Vector3 _flyStartPos;
    private Vector3 _flyEndPos;
    /// <summary>
    /// Starting at 1 makes the first UpdateFly call pick a hover point at once, and _flyTime of 1
    /// keeps that first division finite.
    /// </summary>
    private float _flyProgress = 1;
    private float _flyTime = 1;
    private bool _stopFly = false;
    private MoveHelper _moveHelper;
    private float _attackCD = 0;
    private float _blindWanderCD;
    private bool _isAttacked = false;
    /// <summary>
    /// Copied from the config in InitBombing; Drop and DropFake clear it once the bomb is released.
    /// </summary>
    private bool CarryBomb;
    public GameObject bombObject;
    /// <summary>
    /// Seconds the player has stayed inside BombingDetectRange during the bombing state.
    /// </summary>
    private float _lockTime;
    private float _burnDuration = 0f;
    private bool _burnDie = false;
    private GameObject _burnObj;
    private bool _isChasing;
    private Vector3 _chaseDestination = Vector3.zero;
    private float _chaseStopTime = 0f;
    /// <summary>
    /// Shared by every bird; -1 means the clip lengths have not been read yet, so only the first
    /// bird to start reads them from its animator.
    /// </summary>
    private static float AnimLength_TouchGround = -1;
    private static float AnimLength_StandUp = -1;
    private static float AnimLength_Die = -1;
    private static float AnimLength_Attack = -1;
    private static float AnimLength_Joke = -1;
    private static float AnimLength_FallRotate = -1;
    private BaseState _currentState;
    private BaseState _wanderState;
    private BaseState _grabbedState;
    private BaseState _throwedState;
    private BaseState _standUpState;
    private BaseState _dieState;
    private BaseState _stunState;
    private BaseState _chaseState;
    private BaseState _engageState;
    private BaseState _attackState;
    private BaseState _jokeState;
    private BaseState _bombingState;
    private BaseState _dropState;
    private BaseState _burnState;

    /// <summary>
    /// Seconds in the current state. ChangeState resets it, and so do ChaseIdle, ChaseGiveUp,
    /// WanderIdle, Drop and the stand-up phase switch, which restart timing within one state.
    /// </summary>
    private float _stateTime;
    private bool _isDroped;
    private Vector3 _engagePaddingLeft;
    private Vector3 _engagePaddingRight;
    /// <summary>
    /// Together with _isStunning, alternates between the two stun animations on back-to-back stuns.
    /// </summary>
    private bool _isStun1 = true;
    private HDirection _engageSide;
    private Vector3 _grabbedPosition;
    private bool _grabbedComplete;
    private bool _readyStandUp;
    private bool _isStunning;
    private HDirection _throwedDirection;
    private Parabola2 _throwParabola;
    private int _throwDamage;
    private int _throwForce;
    /// <summary>
    /// Holds the slide distance passed to Throw; when positive, the first landing rolls over this
    /// distance before any plain slide.
    /// </summary>
    private float _rotateDistance;
    private float _slideSpeed;
    private bool _throwRotated;
    /// <summary>
    /// Enemies already damaged during the current throw, so each one is hit at most once; Throw
    /// clears it.
    /// </summary>
    private List<Enemy> _listEnemyHit = new List<Enemy>();
    private Vector2 _wanderMinPos;
    private Vector2 _wanderMaxPos;
    private Vector3 _wanderDestination = Vector3.zero;
    private bool _isWanderStop = true;
    private bool _blindWander = false;
    /// <summary>
    /// Set when wandering hands over to the joke state, so that the next wander entry keeps the old
    /// area instead of re-centering it.
    /// </summary>
    private bool _holdWanderRange = false;

    /// <summary>
    /// Fills the static clip lengths once. The joke state times itself with the "Idle" clip because
    /// that is the animation it triggers.
    /// </summary>
    private void InitAnimLength()
    {
        var animator = _animationCmp.Animator;
        if (AnimLength_TouchGround < 0)
        {
            AnimLength_TouchGround = animator.GetLength("TouchGround");
            AnimLength_StandUp = animator.GetLength("StandUp");
            AnimLength_Die = animator.GetLength("Die");
            AnimLength_Attack = animator.GetLength("Attack");
            AnimLength_Joke = animator.GetLength("Idle");
            AnimLength_FallRotate = animator.GetLength("FallRotate");
        }
    }

    /// <summary>
    /// Write-only forwarder to the handler, set by the wander state on entry and exit.
    /// </summary>
    private float CollisionPadding
    {
        set { _collisionHandler.CollisionPadding = value; }
    }

    private void InitCollision()
    {
        _collisionHandler = new CollisionHandler3(_collider);
        _collisionHandler.CollisionListener = this;
        // One-way platforms are ignored by default; the thrown state turns this off so a falling
        // bird can land on them.
        _collisionHandler.IgnoreOneWay = true;
    }

    private void IgnoreOneWay(bool ignore)
    {
        _collisionHandler.IgnoreOneWay = ignore;
    }

    private void LateUpdateCollision()
    {
        _collisionHandler.LateUpdate();
    }

    private void FixCollision(float collisionPadding)
    {
        _collisionHandler.FixCollision(collisionPadding);
    }

    /// <summary>
    /// An obstacle trigger first runs the handler's FixCollision with padding 0.5, then the handler
    /// and the base class each see the trigger.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsObstacle(col))
        {
            FixCollision(0.5f);
        }

        _collisionHandler.OnTriggerEnter(col);
        base.OnTriggerEnter2D(col);
    }

    protected override void OnTriggerExit2D(Collider2D col)
    {
        _collisionHandler.OnTriggerExit(col);
        base.OnTriggerExit2D(col);
    }

    public void OnEnterTop(Collider2D col)
    {
        InvokeAction(_onEnterColliderCallback);
    }

    /// <summary>
    /// Only a bottom contact counts as landing, which is what the thrown state listens for.
    /// </summary>
    public void OnEnterBottom(Collider2D col)
    {
        InvokeAction(_onEnterColliderCallback);
        InvokeAction(_onEnterPlatformCallback);
    }

    public void OnEnterRight(Collider2D col)
    {
        InvokeAction(_onEnterColliderCallback);
    }

    public void OnEnterLeft(Collider2D col)
    {
        InvokeAction(_onEnterColliderCallback);
    }

    /// <summary>
    /// A bottom exit means the bird slid off a ledge while thrown; the other exit sides have no use
    /// here.
    /// </summary>
    public void OnExitBottom(Collider2D col)
    {
        InvokeAction(_onExitPlatformCallback);
    }

    public void OnExitTop(Collider2D col)
    {
    }

    public void OnExitRight(Collider2D col)
    {
    }

    public void OnExitLeft(Collider2D col)
    {
    }

    /// <summary>
    /// The collider centre, not the transform pivot. Pathfinding and side checks use it, while
    /// MoveTo measures distance from transform.position.
    /// </summary>
    private Vector3 BirdPos
    {
        get { return _collider.bounds.center; }
    }

    private Vector3 PlayerPos
    {
        get { return _player.CenterPosition; }
    }

    public override EnemyType EnemyType
    {
        get { return global::EnemyType.Bird; }
    }

    /// <summary>
    /// Picks the skin for the given level, applies it and then removes the SkinController, which is
    /// only needed for this one step.
    /// </summary>
    public void Construct(BirdConfig config, int level)
    {
        _config = config;
        var skinController = GetComponent<SkinController>();
        var skin = SingletonScriptableObject<SkinFactory>.Instance.GetSkin(global::EnemyType.Bird, level);
        skinController.SetSkin(skin);
        Destroy(skinController);
    }

    /// <summary>
    /// Order matters: InitBombing and InitEngage read _config, and InitState must come last because
    /// entering the wander state already uses the collision handler and the move helper.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        _rendererRoot = transform.GetChild(0);
        InitBombing();
        InitEngage();
        InitAnimLength();
        InitCollision();
        InitMovement();
        InitProperty();
        InitState();
    }

    private void InitProperty()
    {
        Weight = _config.Weight;
    }

    /// <summary>
    /// Cooldowns tick first, then the MoveHelper step. If the new position is invalid, the bird is
    /// killed with a throw opposite its facing and the state update is skipped for that step.
    /// </summary>
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        UpdateRate();
        UpdateMove();

        if (!IsValidPosition())
        {
            StopMove();
            OnDie(this.Direction.Reverse());
            return;
        }

        UpdateState();
        UpdateFly();
    }

    public override void OnLateFixedUpdate()
    {
        base.OnLateFixedUpdate();
        LateUpdateCollision();
    }

    /// <summary>
    /// The player may pass through the bird while airborne, while the bird is thrown, standing up
    /// or burning, or once it is dead.
    /// </summary>
    public override bool EnableToOverlap(Player player)
    {
        if (player.IsAir)
        {
            return true;
        }

        if (CurrentState(_throwedState, _standUpState, _burnState))
        {
            return true;
        }

        return Died;
    }

    protected override bool SnapGround
    {
        get { return false; }
    }

    /// <summary>
    /// Only the idle-like and attacking states can be grabbed; a bird that is chasing, thrown,
    /// burning or dying cannot.
    /// </summary>
    public override bool CanBeGrabbed
    {
        get { return CurrentState(_wanderState, _jokeState, _engageState, _stunState, _attackState); }
    }

    protected override int ConfigHp
    {
        get { return _config.TotalHealth; }
    }

    protected override bool HasShadow
    {
        get { return true; }
    }

    public override EnemyItem DefaultItem
    {
        get { return _config.Item; }
    }

    private void InvokeAction(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public override void OnGrabbed(HDirection direction)
    {
        ChangeState(_grabbedState);
    }

    /// <summary>
    /// The bird itself is the thrown projectile. It first takes the hit's damage, then flies along
    /// the throw parabola carrying the bullet damage and force that it deals to enemies it touches.
    /// </summary>
    public override void OnThrowed(ThrowDataAdapter data, HDirection direction)
    {
        OnDamaged(data.Damage, data.Force, direction);
        var damageEffectPrefab = data.DamageEffectPrefab;
        if (damageEffectPrefab != null)
        {
            damageEffectPrefab.CreateWithLocalPosition(transform);
        }

        _throwBulletDamageEffectPrefab = data.BulletDamageEffectPrefab;
        Throw(direction, data.BulletDamage, data.BulletForce, data.Parabola, data.Top, false,
            data.FallSlideDistance, _player);
    }

    /// <summary>
    /// Returns to wandering, and OnEnterWander re-centres the wander area on the release point.
    /// </summary>
    public override void OnReleased()
    {
        ChangeState(_wanderState);
        FixCollision(0.1f);
    }

    /// <summary>
    /// The collider is re-enabled so the death arc can land on ground. A throw with no damage and
    /// throwUp set follows; when the slide ends, OnThrowedStopSlide sees Died and switches to the
    /// die state.
    /// </summary>
    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);
        _collider.enabled = true;
        if (direction == HDirection.None)
        {
            direction = this.Direction.Reverse();
        }

        Throw(direction, 0, 0, _config.FallParabola, 0, true, _config.SlideDistance, null);
    }

    /// <summary>
    /// Obstacle damage is ignored in the four freely moving states, while any other damage first
    /// requires Damageable. A hit stronger than CarryWeight makes a bomb carrier drop a fake bomb.
    /// Burn hits either kill into the burn-death animation or apply the damage and start burning;
    /// other hits either knock the bird away or stun it.
    /// </summary>
    public override bool OnDamaged(DamageData3 data)
    {
        if (data.IsSenderObstacle())
        {
            if (CurrentState(_wanderState, _chaseState, _engageState, _jokeState))
            {
                return false;
            }
        }
        else if (!Damageable)
        {
            return false;
        }
        
        if (Died)
        {
            return false;
        }
        
        if(CarryBomb && data.Force > _config.CarryWeight)
        {
            DropFake();
        }

        if (data.BurnTime > 0)
        {
            // Lethal burn, e.g. 10 HP and 12 damage. The damage text is created here instead of
            // going through base.OnDamaged, and OnBurnedDie then replaces the death throw that
            // OnDie just started with the burn state. With 4 damage the else branch runs instead.
            if (_hpCmp.Count - data.Damage <= 0)
            {
                if (data.IsCritical)
                {
                    MainGame.Instance.CreateCriticalDamageText(data.Damage, transform.position);
                }
                else
                {
                    MainGame.Instance.CreateNormalDamageText(data.Damage, transform.position);
                }

                OnDie();
                OnBurnedDie();
            }
            else
            {
                base.OnDamaged(data);
                OnBurned(data.BurnTime);
            }

            return true;
        }

        // Turns the bird to face where the hit came from.
        var direction = data.HDirection;
        if (!direction.IsNone())
        {
            this.Direction = direction.Reverse();
        }

        // Weight decides knockback: with Weight 5, a force of 6 throws the bird along
        // FallParabola, while a force of 5 only stuns it. The sender is passed so that an enemy
        // attacker is not hit back by the flying bird.
        if (data.Force > Weight)
        {
            var returnValue = base.OnDamaged(data);
            Throw(direction, 0, 0, _config.FallParabola, 0, true, _config.SlideDistance, data.CastSender<ObjectBehaviour>());
            return returnValue;
        }
        else
        {
            ChangeState(_stunState);
            return base.OnDamaged(data);
        }
    }

    /// <summary>
    /// Only the thrown state sets this callback, so at any other time touching enemies does
    /// nothing.
    /// </summary>
    protected override void OnTriggerEnterEnemy(Collider2D col)
    {
        if (_onEnterEnemyCallback == null)
        {
            return;
        }

        _onEnterEnemyCallback(col.GetComponent<Enemy>());
    }

    /// <summary>
    /// While standing up, the bird is vulnerable only after StandUpVulnerableDelay of _stateTime,
    /// which OnUpdateStandUp restarts when the animation begins. Thrown and burning birds cannot be
    /// damaged.
    /// </summary>
    public override bool Damageable
    {
        get
        {
            if (CurrentState(_standUpState))
            {
                return _stateTime > _config.StandUpVulnerableDelay;
            }
            else
            {
                return !CurrentState(_throwedState, _burnState);
            }
        }
    }

    #region Movement
    /// <summary>
    /// Hovering moves only _rendererRoot, never the transform, so collision and AI positions are
    /// unaffected.
    /// </summary>
    void UpdateFly()
    {
        if (_stopFly)
        {
            return;
        }

        _flyProgress += Time.deltaTime / _flyTime;
        if (_flyProgress >= 1)
        {
            FlyToNextPoint();
            return;
        }

        _rendererRoot.localPosition = Vector3.Lerp(_flyStartPos, _flyEndPos, _flyProgress);
    }

    /// <summary>
    /// Picks a random point in a square of half-size FlyRadius and sets the time so the speed stays
    /// constant: radius 0.5 and FlySpeed 1 with a distance of 0.3 gives _flyTime 0.3 s.
    /// </summary>
    void FlyToNextPoint()
    {
        _flyStartPos = _rendererRoot.localPosition;
        _flyEndPos = new Vector2(Random.Range(-_config.FlyRadius, _config.FlyRadius),
            Random.Range(-_config.FlyRadius, _config.FlyRadius));
        _flyProgress = 0;
        _flyTime = Vector3.Distance(_rendererRoot.localPosition, _flyEndPos) / _config.FlySpeed;
    }

    /// <summary>
    /// Freezes the hover with the sprite centred, for states whose animation must line up with the
    /// body.
    /// </summary>
    void FlyToCenter()
    {
        _stopFly = true;
        _rendererRoot.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Resumes hovering from wherever the renderer currently sits.
    /// </summary>
    void FlyContinue()
    {
        _stopFly = false;
        FlyToNextPoint();
    }

    private void InitMovement()
    {
        _moveHelper = new MoveHelper();
        _moveHelper.Owner = transform;
    }

    /// <summary>
    /// Applies scripted moves such as jump arcs and slides, passing each step through the collision
    /// filter before translating.
    /// </summary>
    private void UpdateMove()
    {
        if (_moveHelper.Update(Time.deltaTime))
        {
            var delta = new Vector3(_moveHelper.DeltaX, _moveHelper.DeltaY, 0);
            _collisionHandler.FixMovement(ref delta);
            transform.Translate(delta);
        }
    }

    /// <summary>
    /// Returns true without moving once the target is within minDistance. Otherwise it steps speed
    /// times deltaTime toward the target with z flattened: speed 2 at deltaTime 0.02 moves 0.04
    /// units.
    /// </summary>
    bool MoveTo(Vector3 targetPoint, float speed, float minDistance = 0.1f)
    {
        if (Vector3.Distance(targetPoint, transform.position) < minDistance)
        {
            return true;
        }

        targetPoint.Set(targetPoint.x, targetPoint.y, 0);
        var unitVelocity = (targetPoint - transform.position).normalized;
        var speedVector = unitVelocity * speed * Time.deltaTime;
        _collisionHandler.FixMovement(ref speedVector);
        transform.Translate(speedVector);
        return false;
    }

    void MoveHBy(float distance, float speed, HDirection direction, Action callback)
    {
        _moveHelper.HMoveBy(distance, speed, direction, callback);
    }

    public override void StopMove()
    {
        _moveHelper.Stop();
    }
    #endregion

    #region Attack
    /// <summary>
    /// The cooldown counts down in UpdateRate; zero or below means the bird may attack or react to
    /// the player.
    /// </summary>
    bool AttackReady => _attackCD <= 0;

    /// <summary>
    /// The blind-wander timer also clears _blindWander when it runs out, and that flag suppresses
    /// player detection while wandering.
    /// </summary>
    private void UpdateRate()
    {
        if (_attackCD > 0)
        {
            _attackCD -= Time.deltaTime;
        }

        if (_blindWanderCD > 0)
        {
            _blindWanderCD -= Time.deltaTime;

            if (_blindWanderCD <= 0)
            {
                _blindWander = false;
            }
        }
    }

    private void ResetAttackRate()
    {
        _attackCD = _config.AttackRate;
    }

    private void BlindWander(float time)
    {
        _blindWanderCD = time;
        _blindWander = true;
    }

    /// <summary>
    /// _isAttacked guarantees one bullet per attack state.
    /// </summary>
    private void OnEnterAttack()
    {
        FlyToCenter();
        AnimationTrigger = HashDictionary.Attack;
        _isAttacked = false;
    }

    /// <summary>
    /// Fires once after AttackTime, e.g. at 0.3 s of a 0.8 s clip, starting the cooldown at the
    /// shot. The FX prefab's own position serves as a local offset and is mirrored when the bird
    /// faces left. The state leaves once the clip has played out.
    /// </summary>
    private void OnUpdateAttack()
    {
        if (_stateTime > _config.AttackTime && !_isAttacked)
        {
            if (_config.AttackFx != null)
            {
                var fx = Instantiate(_config.AttackFx).transform;
                fx.position = transform.TransformPoint(_config.AttackFx.transform.position);
                fx.SetFlipX(Direction == HDirection.Left ? true : false);
            }

            BulletManager.CreateEnemyBullet(_config.BulletPrefab, transform.position, this, Direction);
            _isAttacked = true;
            ResetAttackRate();
        }

        if (_stateTime > AnimLength_Attack)
        {
            ChangeState(_wanderState);
        }
    }

    private void OnExitAttack()
    {
        FlyContinue();
    }
    #endregion

    #region Bombing

    /// <summary>
    /// bombObject is the visible carried bomb, hidden for birds configured without one.
    /// </summary>
    void InitBombing()
    {
        CarryBomb = _config.CarryBomb;
        if (!CarryBomb)
        {
            bombObject.SetActive(false);
            return;
        }

        bombObject.GetComponent<SpriteRenderer>().sprite = _config.BombSprite;
    }

    /// <summary>
    /// Directly above the player, with the height clamped relative to the player: with a range of 2
    /// to 4 and the player at y 0, a bird at y 6 aims for 4 and one at y 1 aims for 2.
    /// </summary>
    Vector3 BombingPosition
    {
        get
        {
            var y = Mathf.Clamp(transform.position.y,
                _player.transform.position.y + _config.BombingHeightRange.Min,
                _player.transform.position.y + _config.BombingHeightRange.Max);
            return new Vector3(_player.transform.position.x, y, 0);
        }
    }

    private void OnEnterBombing()
    {
        _lockTime = 0;
    }

    /// <summary>
    /// Time in range speeds up the animation linearly as a warning: with LockTime 2, one second in
    /// range gives speed 1.5, and passing 2 seconds drops the bomb. Leaving the range resets both
    /// the timer and the speed.
    /// </summary>
    private void OnUpdateBombing()
    {
        SetDirectionToPlayer();
        MoveTo(BombingPosition, _config.CarryBombSpeed);

        if (_player.IsOverlap(transform, _config.BombingDetectRange))
        {
            _lockTime += Time.deltaTime;
            _animationCmp.Speed = 1 + _lockTime / _config.LockTime;
            if (_lockTime > _config.LockTime)
            {
                ChangeState(_dropState);
            }
        }
        else
        {
            _lockTime = 0;
            _animationCmp.Speed = 1;
        }
    }

    private void OnExitBombing()
    {
        _animationCmp.Speed = 1;
    }

    #endregion

    #region Burn
    /// <summary>
    /// The bird's own renderer is hidden while a separate effect object shows the burning, playing
    /// the "BurnDie" or "Burn" clip.
    /// </summary>
    private void OnEnterBurn()
    {
        SetShow(false);
        _burnObj = SingletonScriptableObject<EffectFactory>.Instance.BirdBurned.CreateWithLocal(transform.position, Direction);

        if (_burnDie)
        {
            _burnObj.GetComponent<Animator>().Play("BurnDie");
        }
        else
        {
            _burnObj.GetComponent<Animator>().Play("Burn");
        }
    }

    /// <summary>
    /// When the duration has passed, a burn death destroys the bird and a survived burn returns it
    /// to wandering.
    /// </summary>
    private void OnUpdateBurn()
    {
        if (_stateTime >= _burnDuration)
        {
            if (_burnDie)
            {
                MakeFuneral();
            }
            else
            {
                ChangeState(_wanderState);
            }
        }
    }

    private void OnExitBurn()
    {
        SetShow(true);
        if (_burnObj != null)
        {
            Destroy(_burnObj);
        }
    }
    #endregion

    #region Chase

    /// <summary>
    /// PathFinding may switch straight to engage from inside this Enter. This works because
    /// ChangeState assigns _currentState before it calls Enter.
    /// </summary>
    private void OnEnterChase()
    {
        AnimationTrigger = HashDictionary.Fly;
        _isChasing = false;

        _chaseDestination = Vector3.zero;
        PathFinding();
    }

    /// <summary>
    /// While waiting after ChaseIdle or ChaseGiveUp, it re-enters the chase state once
    /// _chaseStopTime has passed, which runs PathFinding again. On reaching a corner, it engages if
    /// the line to the player is now clear.
    /// </summary>
    private void OnUpdateChase()
    {
        if (_isChasing)
        {
            if (MoveTo(_chaseDestination, CarryBomb ? _config.CarryBombSpeed : _config.ChaseSpeed))
            {
                if (GetBlockPlatform() != null)
                {
                    ChaseIdle();
                }
                else
                {
                    ChangeState(_engageState);
                }
            }
        }
        else if (_stateTime >= _chaseStopTime)
        {
            ChangeState(_chaseState);
        }
    }

    void OnExitChase()
    {
    }

    /// <summary>
    /// Linecasts from the bird's centre to the player's collider centre.
    /// </summary>
    Collider2D GetBlockPlatform()
    {
        return GetBlockPlatform(_collider.bounds.center, _player.Collider.bounds.center);
    }
    
    Collider2D GetBlockPlatform(Vector3 start, Vector3 end)
    {
        // Uses the shared Cache.RaycastHits buffer, so only as many hits as the buffer holds are
        // examined, and the first one whose ICollidable collides from the bottom counts as
        // blocking.
        var hits = Cache.RaycastHits;
        var resultCount = Physics2D.LinecastNonAlloc(start, end, hits);
        for (var i = 0; i < resultCount; i++)
        {
            var hit = hits[i].collider;
            if (hit == null) continue;

            var collidable = hit.GetComponent<ICollidable>();
            if (collidable != null && collidable.IsCollidableBottom())
            {
                return hit;
            }
        }

        return null;
    }

    /// <summary>
    /// With nothing in the way, the bird engages at once. Otherwise it considers four padded
    /// corners of the blocking platform, picks one it can reach in a straight line and faces it; if
    /// none is clear, it gives up for ChaseGiveUpTime.
    /// </summary>
    void PathFinding()
    {
        var platform = GetBlockPlatform();
        if (platform == null)
        {
            ChangeState(_engageState);
            return;
        }

        // The x offset clears half the bird's width plus ChasePadding; the bottom corners also
        // clear the bird's full height.
        var redirectXPadding = new Vector3(Collider.bounds.size.x / 2 + _config.ChasePadding, _config.ChasePadding, 0);
        var redirectXYPadding = new Vector3(Collider.bounds.size.x / 2 + _config.ChasePadding,
            Collider.bounds.size.y + _config.ChasePadding, 0);

        var resultPositions = new Vector3[]
        {
            platform.TopLeftPoint(redirectXPadding),
            platform.TopRightPoint(redirectXPadding),
            platform.BottomRightPoint(redirectXYPadding),
            platform.BottomLeftPoint(redirectXYPadding)
        };

        // The descending sort puts the corner nearest the bird last, so the resize drops that
        // corner and keeps three.
        resultPositions = resultPositions.OrderByDescending(v => Vector3.Distance(BirdPos, v)).ToArray();
        Array.Resize(ref resultPositions, resultPositions.Length - 1);

        // The three remaining corners are tried nearest-to-player first, and the first one with no
        // blocking platform between it and the bird becomes the destination.
        resultPositions = resultPositions.OrderBy(v => Vector3.Distance(_player.transform.position, v)).ToArray();

        for (var i = 0; i < 3; i++)
        {
            if (GetBlockPlatform(BirdPos, resultPositions[i]) == null)
            {
                _chaseDestination = resultPositions[i];
                break;
            }

            if (i == 2)
            {
                ChaseGiveUp();
                return;
            }
        }

        _isChasing = true;
        // When the destination is straight above or below, the bird faces the player instead.
        if (BirdPos.x == _chaseDestination.x)
        {
            Direction = (PlayerPos.x - BirdPos.x).ToHDirection();
        }
        else
        {
            Direction = (_chaseDestination.x - BirdPos.x).ToHDirection();
        }
    }

    /// <summary>
    /// Reached a corner but is still blocked: wait ChaseIdle seconds, then OnUpdateChase re-plans.
    /// </summary>
    void ChaseIdle()
    {
        _stateTime = 0;
        _isChasing = false;
        _chaseStopTime = _config.ChaseIdle;
    }

    private void ChaseGiveUp()
    {
        _stateTime = 0;
        _isChasing = false;
        _chaseStopTime = _config.ChaseGiveUpTime;
    }

    #endregion

    #region State
    /// <summary>
    /// All states are built once. The bird starts by entering wander directly, with no Exit call
    /// because there is no earlier state.
    /// </summary>
    private void InitState()
    {
        _burnState = new BaseState(OnEnterBurn, OnUpdateBurn, OnExitBurn);
        _wanderState = new BaseState(OnEnterWander, OnUpdateWander, OnExitWander);
        _grabbedState = new BaseState(OnEnterGrabbed, OnUpdateGrabbed, OnExitGrabbed);
        _throwedState = new BaseState(OnEnterThrowed, OnUpdateThrowed, OnExitThrowed);
        _standUpState = new BaseState(OnEnterStandUp, OnUpdateStandUp, OnExitStandUp);
        _dieState = new BaseState(OnEnterDie, OnUpdateDie, OnExitDie);
        _stunState = new BaseState(OnEnterStun, OnUpdateStun, OnExitStun);
        _chaseState = new BaseState(OnEnterChase, OnUpdateChase, OnExitChase);
        _engageState = new BaseState(OnEnterEngage, OnUpdateEngage, OnExitEngage);
        _attackState = new BaseState(OnEnterAttack, OnUpdateAttack, OnExitAttack);
        _jokeState = new BaseState(OnEnterJoke, OnUpdateJoke, OnExitJoke);
        _bombingState = new BaseState(OnEnterBombing, OnUpdateBombing, OnExitBombing);
        _dropState = new BaseState(OnEnterDrop, OnUpdateDrop, OnExitDrop);

        _currentState = _wanderState;
        _currentState.Enter();
    }

    void UpdateState()
    {
        _stateTime += Time.deltaTime;
        _currentState.Update();
    }

    /// <summary>
    /// Resets the timer, exits the old state, assigns the new one and then enters it.
    /// Self-transitions are allowed, and the chase state uses one to re-plan.
    /// </summary>
    void ChangeState(BaseState newState)
    {
        _stateTime = 0;
        _currentState.Exit();
        _currentState = newState;
        newState.Enter();
    }
    /// <summary>
    /// A survivable burn lasts burnTime, and the burn state then returns to wandering.
    /// </summary>
    protected override void OnBurned(float burnTime)
    {
        base.OnBurned(burnTime);
        _burnDuration = burnTime;
        _burnDie = false;
        ChangeState(_burnState);
    }
    /// <summary>
    /// Lethal burn: a fixed one-second burn-death effect, after which OnUpdateBurn destroys the
    /// bird.
    /// </summary>
    protected override void OnBurnedDie()
    {
        base.OnBurnedDie();
        _burnDuration = 1.0f;
        _burnDie = true;
        ChangeState(_burnState);
    }
    private bool CurrentState(BaseState state)
    {
        return _currentState == state;
    }

    /// <summary>
    /// True if the current state is any of the given ones; an empty list gives false.
    /// </summary>
    private bool CurrentState(params BaseState[] states)
    {
        for (var i = 0; i < states.Length; i++)
        {
            if (states[i] == _currentState)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// The collider is turned off so the corpse no longer triggers anything while the death clip
    /// plays.
    /// </summary>
    private void OnEnterDie()
    {
        _collider.enabled = false;
        AnimationTrigger = HashDictionary.Die;
    }
    /// <summary>
    /// Destroys the bird once the die clip length has passed.
    /// </summary>
    private void OnUpdateDie()
    {
        if (_stateTime >= AnimLength_Die)
        {
            MakeFuneral();
            _stateTime = 0;
        }
    }

    private void OnExitDie()
    {
    }

    private void MakeFuneral()
    {
        Destroy(gameObject);
    }
    #endregion

    #region Drop
    /// <summary>
    /// Drop runs at once on entry. OnUpdateDrop then waits DropIdle before wandering, and Drop's
    /// timer reset makes that wait start at the release.
    /// </summary>
    private void OnEnterDrop()
    {
        _isDroped = false;
        Drop();
    }

    private void OnUpdateDrop()
    {
        if (_isDroped && _stateTime > _config.DropIdle)
        {
            ChangeState(_wanderState);
        }
    }

    private void OnExitDrop()
    {
    }

    /// <summary>
    /// Spawns the drop effect and a live bomb at DropPadding from the bird, hides the carried bomb
    /// and clears CarryBomb so later engages no longer switch to bombing.
    /// </summary>
    void Drop()
    {
        bombObject.SetActive(false);
        Vector3 pos = transform.position + _config.DropPadding;
        GameObject.Instantiate(_config.DropEffect, pos, Quaternion.identity);
        GameObject bomb = GameObject.Instantiate(_config.DropBullet, pos, Quaternion.identity);
        BombBullet bombBullet = bomb.GetComponent<BombBullet>();
        if (bombBullet != null)
        {
            bombBullet.Init(this, HDirection.None);
        }
        
        _isDroped = true;
        _stateTime = 0;
        CarryBomb = false;
    }

    /// <summary>
    /// Same visuals but spawns the fake bullet and leaves the state unchanged; OnDamaged calls it
    /// when a hit is stronger than CarryWeight.
    /// </summary>
    void DropFake()
    {
        bombObject.SetActive(false);
        Vector3 pos = transform.position + _config.DropPadding;
        GameObject.Instantiate(_config.DropEffect, pos, Quaternion.identity);
        GameObject.Instantiate(_config.DropFakeBullet, pos, Quaternion.identity);
        CarryBomb = false;
    }
    #endregion

    #region Engage

    /// <summary>
    /// Engage targets sit EngagePadding to the left or right of the player and above by its y.
    /// </summary>
    Vector3 EngageLeftPos => _player.transform.position + _engagePaddingLeft;
    Vector3 EngageRightPos => _player.transform.position + _engagePaddingRight;

    private void InitEngage()
    {
        _engagePaddingLeft = new Vector3(-_config.EngagePadding.x, _config.EngagePadding.y, 0);
        _engagePaddingRight = new Vector3(_config.EngagePadding.x, _config.EngagePadding.y, 0);
    }

    /// <summary>
    /// A platform hit during engage re-checks the line to the player. Bomb carriers hand over to
    /// bombing at once.
    /// </summary>
    private void OnEnterEngage()
    {
        _onEnterColliderCallback = OnEngageHitPlatform;
        if (CarryBomb)
        {
            ChangeState(_bombingState);
        }
    }

    /// <summary>
    /// The bird keeps to whichever side of the player it is on. It approaches only when the attack
    /// is ready and attacks once the player overlaps AttackRange; during cooldown it stops in
    /// place.
    /// </summary>
    private void OnUpdateEngage()
    {
        SetDirectionToPlayer();

        _engageSide = BirdPos.x > PlayerPos.x ? HDirection.Right : HDirection.Left;
        if (AttackReady)
        {
            if (_engageSide == HDirection.Right)
            {
                MoveTo(EngageRightPos, _config.EngageSpeed);
            }
            else
            {
                MoveTo(EngageLeftPos, _config.EngageSpeed);
            }

            if (_player.IsOverlap(transform, _config.AttackRange))
            {
                StopMove();
                ChangeState(_attackState);
            }
        }
        else
        {
            StopMove();
        }
    }

    private void OnExitEngage()
    {
        _onEnterColliderCallback = null;
    }

    /// <summary>
    /// Re-checks line of sight only; if the platform does not block the view to the player,
    /// engaging continues.
    /// </summary>
    private void OnEngageHitPlatform()
    {
        if (GetBlockPlatform(BirdPos, PlayerPos) != null)
        {
            ChangeState(_chaseState);
        }
    }

    #endregion

    #region Grabbed

    /// <summary>
    /// The hold point is beside the player on the bird's side: player x 0, bird x -2 and padding
    /// (1, 0.5) give (-1, 0.5) relative to the player.
    /// </summary>
    private void OnEnterGrabbed()
    {
        SetDirectionToPlayer();
        AnimationTrigger = HashDictionary.BeHold;
        _grabbedComplete = false;
        var padX = _config.GrabbedPadding.x;
        var padY = _config.GrabbedPadding.y;
        _grabbedPosition = (_player.transform.position +
                            new Vector3(transform.position.x < _player.transform.position.x ? -padX : padX, padY, 0));
        FlyToCenter();
    }

    /// <summary>
    /// MoveTo reports arrival, after which the bird stays at that point.
    /// </summary>
    private void OnUpdateGrabbed()
    {
        if (!_grabbedComplete)
        {
            _grabbedComplete = MoveTo(_grabbedPosition, _config.GrabbedSpeed);
        }
    }

    private void OnExitGrabbed()
    {
    }
    #endregion

    #region Joke
    /// <summary>
    /// Random.Range with ints excludes the max, so value runs from 0 to 100. JokeChance 0.3 plays
    /// the idle joke for values up to 30, which is 31 of 101 outcomes; bomb carriers always skip
    /// it.
    /// </summary>
    private void OnEnterJoke()
    {
        FlyToCenter();
        var value = Random.Range(0, 101);
        if (CarryBomb)
        {
            ChangeState(_wanderState);
        }
        else if (value > _config.JokeChance * 100f)
        {
            ChangeState(_wanderState);
        }
        else
        {
            AnimationTrigger = HashDictionary.Idle;
        }
    }

    private void OnUpdateJoke()
    {
        if (_stateTime > AnimLength_Joke)
        {
            ChangeState(_wanderState);
        }
    }

    private void OnExitJoke()
    {
        FlyContinue();
    }
    #endregion

    #region StandUp
    /// <summary>
    /// Standing up has two phases: wait StandUpDelay on the ground, then reset the timer and play
    /// the StandUp clip until it ends.
    /// </summary>
    private void OnEnterStandUp()
    {
        _readyStandUp = false;
    }

    private void OnUpdateStandUp()
    {
        if (!_readyStandUp && _stateTime > _config.StandUpDelay)
        {
            _readyStandUp = true;
            _stateTime = 0;
            AnimationTrigger = HashDictionary.StandUp;
        }

        if (_readyStandUp && _stateTime >= AnimLength_StandUp)
        {
            ChangeState(_wanderState);
        }
    }

    private void OnExitStandUp()
    {
        FlyContinue();
    }
    #endregion

    #region Stun
    /// <summary>
    /// A stun that lands while a stun is still counted as active plays the other stun clip.
    /// _isStunning is cleared only when a stun runs its full StunDuration.
    /// </summary>
    private void OnEnterStun()
    {
        FlyToCenter();
        if (!_isStunning)
        {
            _isStun1 = true;
        }
        else
        {
            _isStun1 = !_isStun1;
        }

        if (_isStun1)
        {
            _animationCmp.Animator.Play(HashDictionary.Stun1);
        }
        else
        {
            _animationCmp.Animator.Play(HashDictionary.Stun2);
        }

        _isStunning = true;
    }

    private void OnUpdateStun()
    {
        if (_stateTime >= _config.StunDuration)
        {
            _isStunning = false;
            ChangeState(_wanderState);
        }
    }

    private void OnExitStun()
    {
        FlyContinue();
    }
    #endregion

    #region Throwed

    /// <summary>
    /// Stores what the throw needs for landing, sliding and hitting enemies. throwTop above zero
    /// jumps to that height, throwUp jumps up along the parabola, and otherwise the bird falls
    /// along it. The slide speed reuses the parabola's horizontal speed.
    /// </summary>
    private void Throw(HDirection throwDirection, int throwDamage, int throwForce, Parabola2 throwParabola, float throwTop,
        bool throwUp, float slideDistance, ObjectBehaviour sender)
    {
        _throwedDirection = throwDirection;
        _throwDamage = throwDamage;
        _throwForce = throwForce;
        _throwParabola = throwParabola;
        _rotateDistance = slideDistance;
        _slideSpeed = throwParabola.SpeedX;
        _listEnemyHit.Clear();

        // An enemy sender is marked as already hit, so the bird cannot damage whoever threw or
        // struck it.
        if (sender != null && sender.Type == ObjectType.Enemy)
        {
            _listEnemyHit.Add((Enemy) sender);
        }

        if (throwTop > 0)
        {
            _moveHelper.JumpUp(throwParabola, throwTop, throwDirection);
        }
        else if (throwUp)
        {
            _moveHelper.JumpUp(throwParabola, throwDirection);
        }
        else
        {
            _moveHelper.JumpDown(throwParabola, throwDirection);
        }

        ChangeState(_throwedState);
    }

    /// <summary>
    /// Landing on one-way platforms is enabled and the three throw callbacks are installed;
    /// OnExitThrowed removes them again.
    /// </summary>
    private void OnEnterThrowed()
    {
        FlyToCenter();
        IgnoreOneWay(false);
        _onEnterPlatformCallback = OnThrowedLanding;
        _onExitPlatformCallback = OnThrowedExitPlatform;
        _onEnterEnemyCallback = OnThrowedEnterEnemy;
        AnimationTrigger = HashDictionary.Fall;
        _throwRotated = false;
    }

    private void OnUpdateThrowed()
    {
    }

    private void OnExitThrowed()
    {
        _onEnterPlatformCallback = null;
        _onExitPlatformCallback = null;
        _onEnterEnemyCallback = null;
        IgnoreOneWay(true);
    }

    /// <summary>
    /// The first landing rolls over _rotateDistance when that is positive. Later landings, or
    /// throws with no roll, slide SlideDistance or stop. _throwRotated prevents a second roll after
    /// falling off a ledge.
    /// </summary>
    void OnThrowedLanding()
    {
        StopMove();
        if (_rotateDistance > 0 && !_throwRotated)
        {
            RotateSlide();
        }
        else if(_config.SlideDistance>0)
        {
            ThrowSlide();
        }
        else if (_config.SlideDistance <=0)
        {
            OnThrowedStopSlide();
        }

        _throwRotated = true;
    }

    /// <summary>
    /// With no throw direction there is nothing to slide along, so the throw ends at once.
    /// </summary>
    void ThrowSlide()
    {
        AnimationTrigger = HashDictionary.TouchGround;
        if (_throwedDirection != HDirection.None)
        {
            MoveHBy(_config.SlideDistance, _slideSpeed, _throwedDirection, OnThrowedStopSlide);
        }

        else
        {
            OnThrowedStopSlide();
        }
    }

    /// <summary>
    /// Scales the clip so one roll spans the slide: a 0.5 s clip, distance 2 and speed 4 give a 0.5
    /// s slide and speed 1, while distance 4 gives speed 0.5.
    /// </summary>
    void RotateSlide()
    {
        AnimationTrigger = HashDictionary.FallRotate;
        _animationCmp.Speed = AnimLength_FallRotate / (_rotateDistance / _slideSpeed);
        MoveHBy(_rotateDistance, _slideSpeed, _throwedDirection, OnThrowedStopRotate);
    }

    /// <summary>
    /// Sliding off an edge stops the slide and falls along the stored parabola, so the next bottom
    /// contact lands again.
    /// </summary>
    void OnThrowedExitPlatform()
    {
        AnimationTrigger = HashDictionary.Fall;
        StopMove();
        _moveHelper.JumpDown(_throwParabola, _throwedDirection);
    }

    void OnThrowedStopRotate()
    {
        _animationCmp.Speed = 1;
        if (_config.SlideDistance >0)
        {
            ThrowSlide();
        }
        else
        {
            AnimationTrigger = HashDictionary.TouchGround;
            OnThrowedStopSlide();
        }
    }

    /// <summary>
    /// Ends every throw: a dead bird goes to the die state and a living one stands up.
    /// </summary>
    void OnThrowedStopSlide()
    {
        _animationCmp.Speed = 1;
        StopMove();
        if (Died)
        {
            ChangeState(_dieState);
        }
        else
        {
            ChangeState(_standUpState);
        }
    }

    /// <summary>
    /// Only throws carrying damage hurt other enemies, and each enemy at most once per throw.
    /// </summary>
    void OnThrowedEnterEnemy(Enemy enemy)
    {
        if (_throwDamage > 0)
        {
            if (_listEnemyHit.Contains(enemy))
            {
                return;
            }
            else
            {
                enemy.OnDamaged(this, _throwDamage, _throwForce, _throwedDirection, Collider, _throwBulletDamageEffectPrefab);
                _listEnemyHit.Add(enemy);
            }
        }
    }
    #endregion

    #region Range Connect
    /// <summary>
    /// The wander area is re-centred on the current position unless the bird is coming back from a
    /// joke. Any collision while wandering makes the bird idle, and a new destination is picked at
    /// once.
    /// </summary>
    private void OnEnterWander()
    {
        FixCollision(0.1f);
        CollisionPadding = 0.1f;
        AnimationTrigger = HashDictionary.Fly;
        if (!_holdWanderRange)
        {
            CalculateWanderArea();
        }

        _holdWanderRange = false;
        _onEnterColliderCallback = OnWanderHitPlatform;
        MoveToNewWanderPos();
    }

    /// <summary>
    /// After idling WanderIdleTime it tries a joke, keeping the area. While moving, arrival
    /// switches to idle. Unless wandering blind, an attack-ready bird that detects the player
    /// starts chasing.
    /// </summary>
    private void OnUpdateWander()
    {
        if (_isWanderStop && _stateTime >= _config.WanderIdleTime)
        {
            _holdWanderRange = true;
            ChangeState(_jokeState);
        }

        if (!_isWanderStop)
        {
            if (MoveTo(_wanderDestination, CarryBomb ? _config.CarryBombSpeed : _config.WanderSpeed))
            {
                WanderIdle();
            }
        }

        if (_blindWander)
        {
            return;
        }

        if (AttackReady && _player.IsOverlap(transform, _config.WanderDetectRange))
        {
            ChangeState(_chaseState);
        }
    }

    /// <summary>
    /// Clears the padding and the hit callback set on entry so they do not leak into the next
    /// state.
    /// </summary>
    void OnExitWander()
    {
        CollisionPadding = 0;
        _onEnterColliderCallback = null;
    }

    /// <summary>
    /// A box of WanderArea around the bird: position (10, 5) and area (4, 2) give min (8, 4) and
    /// max (12, 6).
    /// </summary>
    void CalculateWanderArea()
    {
        _wanderMinPos = (Vector2) transform.position - _config.WanderArea / 2;
        _wanderMaxPos = (Vector2) transform.position + _config.WanderArea / 2;
    }

    /// <summary>
    /// Picks a random point in the box and faces it horizontally.
    /// </summary>
    void MoveToNewWanderPos()
    {
        _isWanderStop = false;
        _wanderDestination.Set(Random.Range(_wanderMinPos.x, _wanderMaxPos.x), Random.Range(_wanderMinPos.y, _wanderMaxPos.y), 0);
        Direction = _wanderDestination.x > transform.position.x ? HDirection.Right : HDirection.Left;
    }

    /// <summary>
    /// Restarts _stateTime so the idle time is counted from the stop.
    /// </summary>
    void WanderIdle()
    {
        StopMove();
        _isWanderStop = true;
        _stateTime = 0;
    }

    void OnWanderHitPlatform()
    {
        WanderIdle();
    }
    #endregion
}
