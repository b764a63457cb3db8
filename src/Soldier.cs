/*
 * Runs one soldier enemy as a set of state objects that are built from a SoldierConfig and
 * switched through the private Agent setter. Construct must run before OnStart, because OnStart
 * and most properties read the config that Construct stores. Physics triggers go to a
 * CollisionHelper, whose callbacks queue deferred actions. OnLateFixedUpdate runs them after the
 * helper updates and before the current agent updates. In OnFixedUpdate the MoveHelper produces
 * per-step deltas, which the collision helper corrects before they are applied. The geometry
 * queries sweep Physics2D overlap areas into shared cache buffers to find blocking colliders
 * between the soldier and a target x.
 */
using UnityEngine;
using System;
using Cydavia.Entity.PC;

public class Soldier : Enemy
{
    /// <summary>
    /// Comes from the stored config, so it needs Construct to have run first.
    /// </summary>
    protected override int ConfigHp
    {
        get { return _config.TotalHP; }
    }

    /// <summary>
    /// Stays EnemyType.None until Construct copies the type from the config.
    /// </summary>
    public override EnemyType EnemyType { get { return _enemyType; } }

    public override EnemyItem DefaultItem { get { return _config.Item; } }

    public Collider2D IgnorePlatform { get; set; }

    /// <summary>
    /// Turns raw trigger enters and exits into platform, block and landing callbacks, and corrects
    /// movement deltas in UpdateMove.
    /// </summary>
    CollisionHelper _collisionHelper = new CollisionHelper();

    /// <summary>
    /// Chooses the first state in OnStart: idle when true, patrol when false. InitIdle can
    /// overwrite it before OnStart runs.
    /// </summary>
    [SerializeField]
    private bool _initIdle = true;

    /// <summary>
    /// Runs from OnStart after InitStates. The forward-platform lambda reads _agent each time it is
    /// called, so the check follows whichever state is current.
    /// </summary>
    private void InitCollision()
    {
        _collisionHelper.Construct(this);
        _collisionHelper.OnLandingPlatform = OnLandingPlatform;
        _collisionHelper.OnForwardPlatform = OnForwardPlatform;
        _collisionHelper.OnOutOfPlatform = OnOutOfPlatform;
        _collisionHelper.OnLostPlatform = OnLostPlatform;
        _collisionHelper.OnHitBlock = OnHitBlock;
        _collisionHelper.CheckForwardPlatform = () =>
        {
            return _agent.CheckForwardPlatform();
        };
    }

    /// <summary>
    /// Attaches to the platform immediately, but defers the landing sound, effect and agent
    /// notification to FireEvents. OnForwardPlatform only attaches.
    /// </summary>
    private void OnLandingPlatform(Collider2D platform)
    {
        AttachPlatform(platform);
        // The method group becomes an Action, so this resolves to the parameterless
        // OnLandingPlatform overload, not to this method.
        AddEvent(OnLandingPlatform);
    }

    private void OnForwardPlatform(Collider2D platform)
    {
        AttachPlatform(platform);
    }

    private void OnOutOfPlatform(Collider2D platform)
    {
        AddEvent(OnOutOfPlatform);
    }

    private void OnLostPlatform(Collider2D platform)
    {
        AddEvent(OnLostPlatform);
    }

    private void OnHitBlock(Collider2D block)
    {
        AddEvent(OnHitBlock);
    }

    /// <summary>
    /// Routes a trigger by kind: platforms, then blocks, then enemies, then obstacles. Anything
    /// else goes to the helper's generic handler.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlatform(col))
        {
            // Re-entering the platform already attached restarts the helper on it instead of
            // treating it as a new platform.
            if (col == _platform)
            {
                _collisionHelper.OnStart(col);
            }
            else if (col != IgnorePlatform)
            {
                _collisionHelper.OnTriggerEnterPlatform(col);
            }
        }
        else if (ColliderHelper.IsBlock(col))
        {
            // A block named "Min" only counts while moving left (DeltaX < 0), and every other
            // block only while moving right. A block entered while moving away from it is ignored.
            if (col.name == "Min")
            {
                if (DeltaX < 0)
                {
                    _collisionHelper.OnTriggerEnterBlock(col);
                }
            }
            else
            {
                if (DeltaX > 0)
                {
                    _collisionHelper.OnTriggerEnterBlock(col);
                }
            }
        }
        else if (ColliderHelper.IsEnemy(col))
        {
            _agent.OnEnterEnemy(col);
        }
        else if (ColliderHelper.IsObstacle(col))
        {
            _agent.OnEnterObstacle(col);
        }
        else
        {
            _collisionHelper.OnTriggerEnter(col);
        }
    }

    protected override void OnTriggerExit2D(Collider2D col)
    {
        // Only leaving the attached platform detaches. The helper is told about every exit,
        // whatever its kind.
        if (ColliderHelper.IsPlatform(col) && col == _platform)
        {
            DetachPlatform();
        }

        _collisionHelper.OnTriggerExit(col);
    }

    private void OnLandingPlatform()
    {
        SoundManager.PlaySound(SoundID.PlayerLanding);
        EffectManager.PlayLandingEffect(transform);
        _agent.OnLanding();
    }

    private void OnOutOfPlatform()
    {
        _agent.OnOutOfPlatform();
    }

    private void OnLostPlatform()
    {
        _agent.OnLostPlatform();
    }

    private void OnHitBlock()
    {
        _agent.OnHitBlock();
    }

    [SerializeField]
    private bool _initRight;
    public bool InitRight
    {
        set { _initRight = value; }
    }

    public bool InitIdle
    {
        set { _initIdle = value; }
    }

    /// <summary>
    /// Computed on first use and cached in the config, where a value of zero or less means unset.
    /// Example: ChaseParabola.Id 100 with a 1 by 2 collider gives 100 + (int)(1 + 4) = 105, and
    /// later reads return 105 without measuring the collider again.
    /// </summary>
    public int JumpId
    {
        get
        {
            int id = _config.JumpId;
            if (id <= 0)
            {
                Vector3 size = _collider.bounds.size;
                id = _config.ChaseParabola.Id + (int)((size.x * size.x) + (size.y * size.y));
                _config.JumpId = id;
            }
            return id;
        }
    }

    public AttackRange AttackRange
    {
        get { return _config.AttackRange; }
    }

    public SoldierConfig Config
    {
        get { return _config; }
    }

    EnemyType _enemyType = EnemyType.None;

    SoldierConfig _config;

    protected override bool HasShadow
    {
        // RedBull is the only type drawn without a shadow.
        get { return (EnemyType != EnemyType.RedBull); }
    }

    public override bool Damageable
    {
        get { return _agent.Damageable; }
    }

    public override bool Fallable
    {
        get { return _enemyType.Fallable(); }
    }

    protected override bool CanBeBurned
    {
        get
        {
            return true;
        }
    }

    public override bool CanBeGrabbed
    {
        get
        {
            return _enemyType.CanBeGrabbed() && _agent.CanBeGrabbed;
        }
    }

    public override bool CanBeStunned
    {
        get
        {
            return _enemyType.CanBeStunned();
        }
    }

    /// <summary>
    /// Stores the config and type, applies the skin for this type and level from the SkinFactory
    /// singleton, then destroys the SkinController component.
    /// </summary>
    public void Construct(SoldierConfig config, int level)
    {
        _config = config;
        _enemyType = config.EnemyType;
        SkinController skin = GetComponent<SkinController>();
        skin.SetSkin(SingletonScriptableObject<SkinFactory>.Instance.GetSkin(_enemyType, level));
        Destroy(skin);
    }

    /// <summary>
    /// The base class starts first, and the states exist before the collision callbacks that reach
    /// into _agent. The initial state is entered last, which makes the Agent setter exit
    /// Agent.Null.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        Weight = _config.Weight;
        Direction = _initRight ? HDirection.Right : HDirection.Left;
        InitMove();
        InitStates();
        InitCollision();
        if (_initIdle)
        {
            OnIdle();
        }
        else
        {
            OnPatrol();
        }
    }

    /// <summary>
    /// Overlap with the player is allowed whenever either one is airborne. On the ground it is
    /// allowed only when the soldier is dead or its current state permits it.
    /// </summary>
    public override bool EnableToOverlap(Player player)
    {
        if (IsAir || player.IsAir)
        {
            return true;
        }
        return Died || _agent.CanBeOverlaped;
    }

    /// <summary>
    /// Moves first, then checks the position. If the position is invalid, the soldier dies facing
    /// away from its direction and the attack state's per-frame update is skipped. Otherwise that
    /// update runs every fixed step, whatever state is current.
    /// </summary>
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        UpdateMove(Time.deltaTime);
        if (!IsValidPosition())
        {
            StopMove();
            OnDie(Direction.Reverse());
            return;
        }
        _attack.OnOwnerUpdate();
    }

    /// <summary>
    /// A fixed queue holding at most four pending actions between drains. A fifth AddEvent before
    /// FireEvents would index past the array.
    /// </summary>
    int _eventCount;
    Action[] _events = new Action[4];
    private void AddEvent(Action evt)
    {
        _events[_eventCount++] = evt;
    }

    /// <summary>
    /// Runs actions in the order they were added. The loop re-reads _eventCount, so an action
    /// queued while firing also runs in this pass, before the count resets.
    /// </summary>
    private void FireEvents()
    {
        if (_eventCount > 0)
        {
            for (int i = 0; i < _eventCount; i++)
            {
                _events[i]();
            }
            _eventCount = 0;
        }
    }

    /// <summary>
    /// The collision update may queue events, so it runs before FireEvents. The agent updates after
    /// the queued reactions, and the base update runs last.
    /// </summary>
    public override void OnLateFixedUpdate()
    {
        _collisionHelper.OnUpdate();
        FireEvents();
        _agent.OnUpdate();
        base.OnLateFixedUpdate();
    }

    /// <summary>
    /// Walk when moving the way the soldier faces, and Walk2 when moving against it.
    /// </summary>
    public void SetWalkAnimation(HDirection moveDir)
    {
        AnimationTrigger = moveDir == Direction ? TriggerHelper.Walk : TriggerHelper.Walk2;
    }

    /// <summary>
    /// Returns a position whose collider edge sits one padding past the platform edge in the facing
    /// direction. Example facing right: platform right 10, padding 0.1, pos.x 5 and collider left
    /// 4.5 give x = 10 + 0.1 + 0.5 = 10.6, which puts the collider's left edge at 10.1.
    /// </summary>
    public Vector3 GetOutOfPlatformPosition()
    {
        Vector3 pos = transform.position;
        if (Direction.IsRight())
        {
            pos.x = ColliderHelper.Right(_platform) + Configs.CollisionPadding + (pos.x - ColliderHelper.Left(_collider));
        }
        else
        {
            pos.x = ColliderHelper.Left(_platform) - Configs.CollisionPadding - (ColliderHelper.Right(_collider) - pos.x);
        }
        return pos;
    }

    /// <summary>
    /// Dead soldiers ignore this call. When win is true, the die state is entered directly with no
    /// damage direction, bypassing OnDie. Otherwise only a grounded soldier switches to the win
    /// state, and an airborne one is left unchanged.
    /// </summary>
    public override void OnGameFinished(bool win)
    {
        if (Died)
        {
            return;
        }
        if (win)
        {
            DamagedDirection = HDirection.None;
            Agent = _die;
        }
        else if (IsGround)
        {
            OnWin();
        }
    }

    /// <summary>
    /// Living soldiers pick a fresh state through OnReset. Dead ones stay as they are.
    /// </summary>
    public override void OnPlayerRevived()
    {
        if (Died)
        {
            return;
        }
        OnReset();
    }

    /// <summary>
    /// Sweeps from the soldier's facing edge to the player's near edge, each offset by the padding.
    /// It returns the first reported collidable that blocks from the side facing the soldier, or
    /// null.
    /// </summary>
    public Collider2D GetObstacleToPlayer()
    {
        float startX, endX;
        if (Direction.IsLeft())
        {
            startX = ColliderHelper.Left(_collider) - Configs.CollisionPadding;
            endX = ColliderHelper.Right(_player.Collider) + Configs.CollisionPadding;
        }
        else
        {
            startX = ColliderHelper.Right(_collider) + Configs.CollisionPadding;
            endX = ColliderHelper.Left(_player.Collider) - Configs.CollisionPadding;
        }
        float botY = ColliderHelper.Bottom(_collider) + Configs.CollisionPadding;
        float topY = ColliderHelper.Top(_collider);


        // The results land in the shared Cache.Colliders buffer, so callers should finish with the
        // returned collider before any other overlap query here refills it.
        Collider2D[] colliders = Cache.Colliders;
        ICollidable[] collidables = Cache.Collidables;
        int count = GetOverlapArea(new Vector2(startX, botY), new Vector2(endX, topY), colliders, collidables);
        if (Direction.IsLeft())
        {
            for (int i = 0; i < count; ++i)
            {
                if (collidables[i].IsCollidableRight())
                {
                    return colliders[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < count; ++i)
            {
                if (collidables[i].IsCollidableLeft())
                {
                    return colliders[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The sign of deltaX picks the side. With deltaX -1, the sweep runs from Left - padding to
    /// Left - 1. It returns the first match in overlap order, without comparing distances.
    /// </summary>
    public Collider2D GetNearestObstacle(float deltaX)
    {
        float startX = deltaX < 0 ? ColliderHelper.Left(_collider) : ColliderHelper.Right(_collider);
        float endX = startX + deltaX;
        startX += Mathf.Sign(deltaX) * Configs.CollisionPadding;
        float botY = ColliderHelper.Bottom(_collider) + Configs.CollisionPadding;
        float topY = ColliderHelper.Top(_collider);


        Collider2D[] colliders = Cache.Colliders;
        ICollidable[] collidables = Cache.Collidables;
        int count = GetOverlapArea(new Vector2(startX, botY), new Vector2(endX, topY), colliders, collidables);
        if (deltaX < 0)
        {
            for (int i = 0; i < count; ++i)
            {
                if (collidables[i].IsCollidableRight())
                {
                    return colliders[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < count; ++i)
            {
                if (collidables[i].IsCollidableLeft())
                {
                    return colliders[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the transform x that places the soldier's collider one padding beyond col, on the
    /// side the soldier faces toward.
    /// </summary>
    public float GetNearPositionX(Collider2D col)
    {
        if (Direction.IsLeft())
        {
            return ColliderHelper.Right(col) + Configs.CollisionPadding + _collider.ExtentLeft();
        }
        else
        {
            return ColliderHelper.Left(col) - Configs.CollisionPadding - _collider.ExtentRight();
        }
    }

    /// <summary>
    /// Finds how far the soldier can go in its facing direction: the platform edge, or the edge of
    /// an obstacle found within one unit ahead. The result is converted to a transform x with
    /// padding and the collider's extent.
    /// </summary>
    public float GetEndX()
    {
        if (Direction.IsLeft())
        {
            float startX = ColliderHelper.Left(_platform);
            Collider2D col = GetNearestObstacle(-1);
            if (col != null)
            {
                startX = ColliderHelper.Right(col);
            }
            return startX + Configs.CollisionPadding + _collider.ExtentLeft();
        }
        else
        {
            float endX = ColliderHelper.Right(_platform);
            Collider2D col = GetNearestObstacle(1);
            if (col != null)
            {
                endX = ColliderHelper.Left(col);
            }
            return endX - Configs.CollisionPadding - _collider.ExtentRight();
        }
    }

    /// <summary>
    /// Overlaps into Cache.Colliders2 as scratch, then compacts the colliders that carry a
    /// component T into the parallel output arrays. It returns the number kept, so only entries
    /// below that count are valid.
    /// </summary>
    int GetOverlapArea<T>(Vector2 pointA, Vector2 pointB, Collider2D[] colliders, T[] results)
    {
        Collider2D[] temps = Cache.Colliders2;
        int count = Physics2D.OverlapAreaNonAlloc(pointA, pointB, temps);
        int index = 0;
        for (int i = 0; i < count; ++i)
        {
            Collider2D temp = temps[i];
            T result = temp.GetComponent<T>();
            if (result != null)
            {
                colliders[index] = temp;
                results[index] = result;
                index++;
            }
        }
        return index;
    }

    MoveHelper _moveHelper = new MoveHelper();
    public override MoveHelper MoveHelper { get { return _moveHelper; } }

    void InitMove()
    {
        _moveHelper.Owner = transform;
    }

    public HDirection MoveDirection
    {
        get { return _moveHelper.HDirection; }
        set { _moveHelper.HDirection = value; }
    }

    /// <summary>
    /// Fails when the platform border or a colliding platform is closer than minDistance. Otherwise
    /// distance is clamped to the border. Example: border 2, minDistance 0.5 and distance 3 give
    /// true with distance set to 2.
    /// </summary>
    public bool CanMove(HDirection moveDir, ref float distance, float minDistance)
    {
        float platformDistance = GetDistanceToPlatformBorder(moveDir);
        if (platformDistance < minDistance)
        {
            return false;
        }
        if (IsCollidePlatform(moveDir, minDistance))
        {
            return false;
        }
        if (distance > platformDistance)
        {
            distance = platformDistance;
        }
        return true;
    }

    public void HMove(float speed)
    {
        HMove(speed, Direction);
    }

    public void HMove(float speed, HDirection direction)
    {
        _moveHelper.HMove(speed, direction);
    }

    /// <summary>
    /// The completion callback is queued through AddEvent, so it runs in FireEvents during
    /// OnLateFixedUpdate rather than inside MoveHelper.Update.
    /// </summary>
    public override void HMoveBy(float delta, float speed, HDirection direction, Action callback)
    {
        _moveHelper.HMoveBy(delta, speed, direction, () => AddEvent(callback));
    }

    /// <summary>
    /// The direction comes from the sign of end minus the current x.
    /// </summary>
    public void HMoveTo(float end, float speed, Action callback)
    {
        HMoveTo(end, speed, (end - transform.position.x).ToHDirection(), callback);
    }

    public void HMoveTo(float end, float speed, HDirection direction, Action callback)
    {
        // Like HMoveBy, the arrival callback is deferred to the event queue.
        _moveHelper.HMoveTo(end, speed, direction, () => AddEvent(callback));
    }

    public void JumpUp(float height, float speedX, float speedY)
    {
        JumpUp(height, speedX, speedY, Direction);
    }

    public void JumpUp(float height, float speedX, float speedY, HDirection direction)
    {
        _moveHelper.JumpUp(height, speedX, speedY, direction);
    }

    public void JumpUp(Parabola parabola, HDirection direction)
    {
        _moveHelper.JumpUp(parabola, direction);
    }

    public void JumpUp(Parabola2 parabola)
    {
        _moveHelper.JumpUp(parabola, Direction);
    }

    public override void JumpUp(Parabola2 parabola, HDirection direction)
    {
        _moveHelper.JumpUp(parabola, direction);
    }

    public override void JumpUp(Parabola2 parabola, float top, HDirection direction)
    {
        _moveHelper.JumpUp(parabola, top, direction);
    }

    public void JumpDown(float height, float speedX, float speedY)
    {
        JumpDown(height, speedX, speedY, Direction);
    }

    public void JumpDown(float height, float speedX, float speedY, HDirection direction)
    {
        _moveHelper.JumpDown(height, speedX, speedY, direction);
    }

    public void JumpDown(Parabola2 parabola)
    {
        _moveHelper.JumpDown(parabola, Direction);
    }

    public override void JumpDown(Parabola2 parabola, HDirection direction)
    {
        _moveHelper.JumpDown(parabola, direction);
    }


    public override void StopMove()
    {
        _moveHelper.Stop();
    }

    /// <summary>
    /// Applies movement only on steps where the helper reports motion. The collision helper may
    /// shorten both deltas before Translate.
    /// </summary>
    void UpdateMove(float deltaTime)
    {
        if (_moveHelper.Update(deltaTime))
        {
            float deltaX = _moveHelper.DeltaX;
            float deltaY = _moveHelper.DeltaY;
            _collisionHelper.Fix(ref deltaX, ref deltaY);
            Translate(deltaX, deltaY);
        }
    }

    /// <summary>
    /// State checks compare references against the created state objects.
    /// </summary>
    private bool Falling
    {
        get { return _agent == _fall; }
    }

    public override bool Stunning
    {
        get { return _agent == _stun; }
    }

    public bool PrevStunning
    {
        get { return _prevAgent == _stun; }
    }

    public JokeType JokeType { get; private set; }

    public ThrowDataAdapter ThrowData { get; private set; }

    public bool UnlimitedChaseRange { get; private set; }

    public Vector3 PlayerAttackPos { get; set; }

    /// <summary>
    /// Exits the old state, marks ChaseActivated the first time chase is entered, and records the
    /// previous state for PrevStunning before entering the new one. Assigning the current state
    /// again still runs its exit and enter.
    /// </summary>
    private Agent Agent
    {
        set
        {
            _agent.OnExit();
            if (!ChaseActivated && value == _chase)
            {
                ChaseActivated = true;
            }
            _prevAgent = _agent;
            _agent = value;
            _agent.OnEnter();
        }
    }

    /// <summary>
    /// Every state except _win comes from the config. The burned state is cast so that OnBurned can
    /// set its BurnTime.
    /// </summary>
    private void InitStates()
    {
        _idle = _config.CreateIdle(this);
        _patrol = _config.CreatePatrol(this);
        _chase = _config.CreateChase(this);
        _attack = _config.CreateAttack(this);
        _search = _config.CreateSearch(this);
        _joke = _config.CreateJoke(this);
        _stun = _config.CreateStun(this);
        _fall = _config.CreateFall(this);
        _fallDown = _config.CreateFallDown(this);
        _standUp = _config.CreateStandUp(this);
        _die = _config.CreateDie(this);
        _grabbed = _config.CreateGrabbed(this);
        _throwed = _config.CreateThrowed(this);
        _burned = _config.CreateBurned(this) as Burned;
    }

    private Agent _idle;
    private Agent _patrol;
    private Agent _chase;
    private Agent _attack;
    private Agent _search;
    private Agent _joke;
    private Agent _stun;
    private Agent _fall;
    private Agent _fallDown;
    private Agent _standUp;
    private Agent _die;
    private Agent _grabbed;
    private Agent _throwed;
    private Burned _burned;
    private Agent _win;
    /// <summary>
    /// Starts as Agent.Null so that the first assignment has a state to exit.
    /// </summary>
    private Agent _agent = Agent.Null;
    private Agent _prevAgent;

    public void OnIdle()
    {
        Agent = _idle;
    }

    public void OnPatrol()
    {
        Agent = _patrol;
    }

    public void OnChase(bool unlimitedRange = false)
    {
        UnlimitedChaseRange = unlimitedRange;
        Agent = _chase;
    }

    /// <summary>
    /// When the attack is not ready, it falls back to a movement joke instead of attacking.
    /// </summary>
    public void OnAttack()
    {
        if (_attack.IsReady)
        {
            Agent = _attack;
        }
        else
        {
            OnJoke(global::JokeType.Move);
        }
    }

    public void OnSearch()
    {
        Agent = _search;
    }

    /// <summary>
    /// The stun request is dropped for types that cannot be stunned.
    /// </summary>
    protected override void OnStun(HDirection direction)
    {
        if (CanBeStunned)
        {
            Agent = _stun;
        }
    }

    public void OnFall()
    {
        Agent = _fall;
    }

    /// <summary>
    /// Fallable types go to the fall-down state. Others react only if already dead, by dying in the
    /// given direction.
    /// </summary>
    protected override void OnFall(HDirection direction, float downSlideDistance)
    {
        if (Fallable)
        {
            Agent = _fallDown;
        }
        else if (Died)
        {
            OnDie(direction);
        }
    }


    public void OnStandUp()
    {
        Agent = _standUp;
    }

    protected override void OnBurned(float burnTime)
    {
        _burned.BurnTime = burnTime;
        Agent = _burned;
    }

    /// <summary>
    /// Announces the death before switching to the burned state.
    /// </summary>
    protected override void OnBurnedDie()
    {
        Messenger.Broadcast<Enemy>(EventID.EnemyDied, this);
        Agent = _burned;
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        // The collider is re-enabled after the base death handling, so the dead body still reaches
        // the trigger callbacks.
        base.OnDie(direction);
        _collider.enabled = true;
        DamagedDirection = direction;
        Agent = _die;
    }

    public void OnJoke(JokeType type = global::JokeType.All)
    {
        JokeType = type;
        Agent = _joke;
    }

    public override void OnGrabbed(HDirection direction)
    {
        Direction = direction;
        Agent = _grabbed;
    }

    public override void OnReleased()
    {
        OnReset();
    }

    public override void OnPreThrowed()
    {
        AnimationTrigger = TriggerHelper.Fall;
    }


    /// <summary>
    /// Damage is applied first, so Died reflects this throw. If the throw kills, the platform
    /// currently overlapped becomes IgnorePlatform and is not landed on again. ThrowData is set
    /// before the state switch, so the thrown state can read it on entry.
    /// </summary>
    public override void OnThrowed(ThrowDataAdapter data, HDirection direction)
    {
        OnDamaged(data.Damage, data.Force, direction);
        if (Died)
        {
            Collider2D platform = GetOverlapPlatform();
            if (platform != null)
            {
                IgnorePlatform = platform;
            }
        }
        ThrowData = data;
        Agent = _throwed;
    }

    /// <summary>
    /// Picks a state in priority order: win if the player is dead, fall if airborne, attack if the
    /// config allows random attacks and CanAttack passes, and a movement joke otherwise.
    /// </summary>
    public void OnReset()
    {
        if (_player.Died)
        {
            OnWin();
        }
        else if (IsAir)
        {
            OnFall();
        }
        else if (_config.ResetRandomAttack && CanAttack())
        {
            OnAttack();
        }
        else
        {
            OnJoke(global::JokeType.Move);
        }
    }

    /// <summary>
    /// The win state is created on first use and not through the config.
    /// </summary>
    public void OnWin()
    {
        if (_win == null)
        {
            _win = new Win();
            _win.Construct(this);
        }
        Agent = _win;
    }

    /// <summary>
    /// Needs a living player inside the configured attack range. Walking attackers also need the
    /// player on the same platform and a clear path to run there.
    /// </summary>
    public bool CanAttack()
    {
        if (_player.Died)
        {
            return false;
        }
        if (_player.IsOverlap(transform, _config.AttackRange))
        {
            if (_config.AttackType == EnemyAttackType.Walk)
            {
                if (_platform != _player.Platform)
                {
                    return false;
                }
                if (!CanRunToPlayer())
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Targets the x that puts the soldier one padding beside the player, on the side the soldier
    /// is coming from.
    /// </summary>
    public bool CanRunToPlayer()
    {
        float endX;
        if (_player.transform.position.x < transform.position.x)
        {
            endX = ColliderHelper.Right(_player.Collider) + Configs.CollisionPadding + _collider.ExtentLeft();
        }
        else
        {
            endX = ColliderHelper.Left(_player.Collider) - Configs.CollisionPadding - _collider.ExtentRight();
        }
        return CanRunToPosition(endX);
    }

    /// <summary>
    /// Sweeps between the soldier's leading edge and that edge plus deltaX. Any collidable that
    /// blocks from the approaching side makes the path fail. A deltaX of zero takes the right-hand
    /// branch.
    /// </summary>
    public bool CanRunToPosition(float x)
    {
        float deltaX = x - transform.position.x;
        float startX, endX;
        float botY = ColliderHelper.Bottom(_collider) + Configs.CollisionPadding;
        float topY = ColliderHelper.Top(_collider);
        bool hasObstacle = false;

        if (deltaX < 0)
        {
            startX = ColliderHelper.Left(_collider);
            endX = startX + deltaX;
            startX -= Configs.CollisionPadding;
            // The callback returns false once an obstacle is found, which stops the traversal
            // early.
            TraverseOverlapArea<ICollidable>(startX, botY, endX, topY, (collider, collidable) =>
            {
                if (collidable.IsCollidableRight())
                {
                    hasObstacle = true;
                }
                return !hasObstacle;
            });
        }
        else
        {
            startX = ColliderHelper.Right(_collider);
            endX = startX + deltaX;
            startX += Configs.CollisionPadding;
            TraverseOverlapArea<ICollidable>(startX, botY, endX, topY, (collider, collidable) =>
            {
                if (collidable.IsCollidableLeft())
                {
                    hasObstacle = true;
                }
                return !hasObstacle;
            });
        }
        return !hasObstacle;
    }

    /// <summary>
    /// Visits each overlapped collider carrying a component T until the callback returns false. It
    /// refills Cache.Colliders, the same buffer that GetOverlapArea's callers receive results in.
    /// </summary>
    public void TraverseOverlapArea<T>(float x1, float y1, float x2, float y2, Func<T, bool> callback)
    {
        Collider2D[] colliders = Cache.Colliders;
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), colliders);
        for (int i = 0; i < count; i++)
        {
            T collidable = colliders[i].GetComponent<T>();
            if (collidable != null)
            {
                if (!callback(collidable))
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Same traversal, but it also hands the collider itself to the callback.
    /// </summary>
    public void TraverseOverlapArea<T>(float x1, float y1, float x2, float y2, Func<Collider2D, T, bool> callback)
    {
        Collider2D[] colliders = Cache.Colliders;
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), colliders);
        for (int i = 0; i < count; i++)
        {
            Collider2D collider = colliders[i];
            T collidable = collider.GetComponent<T>();
            if (collidable != null)
            {
                if (!callback(collider, collidable))
                {
                    return;
                }
            }
        }
    }
}
