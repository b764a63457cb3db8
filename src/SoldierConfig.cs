/*
 * Holds the inspector tuning of one soldier enemy type at one level and builds the soldier's AI
 * states from it. The nested agents read these values through _config, watch the player through
 * _player and change state by calling owner methods such as OnChase, OnSearch, OnAttack, OnStandUp
 * and OnReset. Create runs Construct on each new agent before returning it, so every soldier gets
 * agents with their own fields. JumpId is the only value with a setter, so a config object shared
 * by several soldiers also shares the id cached in it.
 */
using UnityEngine;

/// <summary>
/// Tuning of one soldier enemy type at one level, and the factory of the soldier's AI states
/// (agents). Every Create method builds a new agent already constructed for the owner.
/// </summary>
public class SoldierConfig : ScriptableObject
{
    [Header("Stats")]
    [SerializeField] private EnemyType _enemyType = EnemyType.Wolf;
    /// <summary>
    /// Hit points of a soldier that uses this config.
    /// </summary>
    [SerializeField] private int _totalHP = 60;
    [SerializeField] private int _weight = 10;
    [SerializeField] private EnemyItem _item = new EnemyItem();

    [Header("Patrol")]
    [SerializeField] private DetectRange _patrolDetectRange = new DetectRange(6f, 2f, 2f, 1f);
    [SerializeField, Tooltip("Pause with the search animation at each end of the patrol")]
    private bool _patrolRandomSearch = true;
    [SerializeField] private float _patrolSpeed = 1.5f;
    [SerializeField] private float _patrolWidth = 4f;

    [Header("Search")]
    [SerializeField] private DetectRange _searchDetectRange = new DetectRange(8f, 8f, 3f, 2f);
    [SerializeField, Tooltip("Spotting the player plays a joke before the chase")]
    private bool _searchRandomJoke;
    /// <summary>
    /// ChaseAgent also uses this as its limit for standing at a platform edge with no jump to the
    /// player.
    /// </summary>
    [SerializeField] private float _searchTime = 2f;

    [Header("Chase")]
    [SerializeField] private float _chaseSpeed = 4f;
    [SerializeField, Tooltip("Jump used to reach the player's platform")]
    private Parabola2 _chaseParabola = new Parabola2(2.56f, 1.6f, 4f);
    [SerializeField, Tooltip("Path id of the chase jump; 0 or less is derived from the collider")]
    private int _jumpId;

    [Header("Attack")]
    [SerializeField] private EnemyAttackType _attackType = EnemyAttackType.Normal;
    [SerializeField] private AttackRange _attackRange = new AttackRange();
    [SerializeField, Tooltip("Cooldown between attacks")]
    private float _attackRate = 1.5f;
    [SerializeField, Tooltip("Time into the attack when the bullet fires")]
    private float _attackBulletTime = 0.3f;
    [SerializeField, Tooltip("Length of the attack")]
    private float _attackAttackTime = 0.6f;
    [SerializeField] private GameObject _attackBullet;
    [SerializeField] private GameObject _attackBulletEffect;
    [SerializeField] private SoundID _attackSoundID = SoundID.None;
    [SerializeField, Tooltip("After a stun or release, attack at once when the player is in reach")]
    private bool _resetRandomAttack = true;
    [SerializeField] private PrepareAttackData _prepareAttackData = new PrepareAttackData();
    [SerializeField] private RollAttackData _rollAttackData = new RollAttackData();
    [SerializeField] private WalkAttackData _walkAttackData = new WalkAttackData();

    [Header("Stun")]
    [SerializeField] private float _stunTime = 1f;
    [SerializeField] private SoundID _stunSoundID = SoundID.None;

    [Header("Fall Down")]
    [SerializeField] private Parabola2 _fallDownParabola = new Parabola2(1.5f, 0.8f, 3f);
    /// <summary>
    /// FallDownAgent and DieAgent pass this distance and the slide speed below to
    /// FallDownHelper.Play.
    /// </summary>
    [SerializeField] private float _fallDownSlideDistance = 1f;
    [SerializeField] private float _fallDownSlideSpeed = 4f;

    [Header("Stand Up")]
    [SerializeField] private float _standUpDelayTime = 0.5f;

    public EnemyType EnemyType { get { return _enemyType; } }

    public int TotalHP { get { return _totalHP; } }

    public int Weight { get { return _weight; } }

    public EnemyItem Item { get { return _item; } }

    public DetectRange PatrolDetectRange { get { return _patrolDetectRange; } }

    public bool PatrolRandomSearch { get { return _patrolRandomSearch; } }

    public float PatrolSpeed { get { return _patrolSpeed; } }

    public float PatrolWidth { get { return _patrolWidth; } }

    public DetectRange SearchDetectRange { get { return _searchDetectRange; } }

    public bool SearchRandomJoke { get { return _searchRandomJoke; } }

    public float SearchTime { get { return _searchTime; } }

    public float ChaseSpeed { get { return _chaseSpeed; } }

    public Parabola2 ChaseParabola { get { return _chaseParabola; } }

    /// <summary>
    /// Settable so the first soldier using this config can cache the derived id.
    /// </summary>
    public int JumpId
    {
        get { return _jumpId; }
        // Writing changes this config object, so every soldier that holds it reads the new id.
        set { _jumpId = value; }
    }

    public EnemyAttackType AttackType { get { return _attackType; } }

    public AttackRange AttackRange { get { return _attackRange; } }

    public float AttackRate { get { return _attackRate; } }

    public float AttackBulletTime { get { return _attackBulletTime; } }

    public float AttackAttackTime { get { return _attackAttackTime; } }

    public GameObject AttackBullet { get { return _attackBullet; } }

    public GameObject AttackBulletEffect { get { return _attackBulletEffect; } }

    public SoundID AttackSoundID { get { return _attackSoundID; } }

    public bool ResetRandomAttack { get { return _resetRandomAttack; } }

    public PrepareAttackData PrepareAttackData { get { return _prepareAttackData; } }

    public RollAttackData RollAttackData { get { return _rollAttackData; } }

    public WalkAttackData WalkAttackData { get { return _walkAttackData; } }

    public float StunTime { get { return _stunTime; } }

    public SoundID StunSoundID { get { return _stunSoundID; } }

    public Parabola2 FallDownParabola { get { return _fallDownParabola; } }

    public float FallDownSlideDistance { get { return _fallDownSlideDistance; } }

    public float FallDownSlideSpeed { get { return _fallDownSlideSpeed; } }

    public float StandUpDelayTime { get { return _standUpDelayTime; } }

    #region Agent factory

    /// <summary>
    /// Each call returns a new agent, so state kept in agent fields, such as ChaseAgent's wait
    /// time, is never shared between soldiers or between two creations.
    /// </summary>
    public Agent CreateIdle(Soldier owner) { return Create(new IdleAgent(), owner); }

    public Agent CreatePatrol(Soldier owner) { return Create(new Patrol(), owner); }

    public Agent CreateSearch(Soldier owner) { return Create(new Search(), owner); }

    public Agent CreateChase(Soldier owner) { return Create(new ChaseAgent(), owner); }

    public Agent CreateJoke(Soldier owner) { return Create(new JokeAgent(), owner); }

    /// <summary>
    /// The attack state chosen by AttackType; Walk, Prepare and Roll wrap a normal attack of their
    /// own.
    /// </summary>
    public Agent CreateAttack(Soldier owner)
    {
        switch (_attackType)
        {
            case EnemyAttackType.Walk:
                return Create(new WalkAttack(), owner);
            case EnemyAttackType.Prepare:
                return Create(new PrepareAttack(), owner);
            case EnemyAttackType.Roll:
                return Create(new RollAttack(), owner);
            // Normal and any value not listed above get the plain attack.
            default:
                return CreateNormalAttack(owner);
        }
    }

    /// <summary>
    /// The plain attack: stand, fire AttackBullet at AttackBulletTime, end at AttackAttackTime.
    /// </summary>
    public Agent CreateNormalAttack(Soldier owner) { return Create(new Attack(), owner); }

    public Agent CreateStun(Soldier owner) { return Create(new Stun(), owner); }

    public Agent CreateFall(Soldier owner) { return Create(new FallAgent(), owner); }

    public Agent CreateFallDown(Soldier owner) { return Create(new FallDownAgent(), owner); }

    public Agent CreateStandUp(Soldier owner) { return Create(new StandUp(), owner); }

    public Agent CreateDie(Soldier owner) { return Create(new DieAgent(), owner); }

    public Agent CreateGrabbed(Soldier owner) { return Create(new GrabbedAgent(), owner); }

    public Agent CreateThrowed(Soldier owner) { return Create(new Throwed(), owner); }

    public Agent CreateBurned(Soldier owner) { return Create(new Burned(), owner); }

    private static Agent Create(Agent agent, Soldier owner)
    {
        // Construct runs before the agent is handed out, so no caller can get an agent without its
        // owner.
        agent.Construct(owner);
        return agent;
    }

    #endregion

    #region Agents without a class of their own

    /// <summary>
    /// Stands still until the player comes into the patrol detect range, then chases.
    /// </summary>
    private sealed class IdleAgent : Agent
    {
        public override void OnEnter()
        {
            base.OnEnter();
            // Any move left over from the previous state is stopped on entry, so the soldier
            // stands still.
            _owner.StopMove();
            AnimationTrigger = TriggerHelper.Stand;
        }

        public override void OnUpdate()
        {
            // Both the detect range and CanChase must agree before a chase starts; while either
            // fails, the base check runs instead.
            if (_owner.IsPlayerInDetectRange(_config.PatrolDetectRange) && CanChase())
            {
                _owner.OnChase(false);
                return;
            }
            CheckChaseToActiveWindow();
        }
    }

    /// <summary>
    /// Runs at the player along the platform and attacks when in reach. A player on another
    /// platform is reached with the chase jump when it lands inside that platform; otherwise the
    /// soldier waits at the edge. Losing the player (out of the search range, unless the chase is
    /// unlimited) or waiting longer than SearchTime starts a search.
    /// </summary>
    private sealed class ChaseAgent : Agent
    {
        /// <summary>
        /// _isJumping makes OnUpdate skip all chase decisions until OnLanding clears it; _isRunning
        /// records whether the Chase animation is on, so triggers are set only when it changes;
        /// _waitTime counts the time stood at an edge.
        /// </summary>
        private bool _isJumping;
        private bool _isRunning;
        private float _waitTime;

        public override void OnEnter()
        {
            base.OnEnter();
            _isJumping = false;
            _isRunning = false;
            _waitTime = 0f;
            _owner.SetDirectionToPlayer();
        }

        public override void OnExit()
        {
            base.OnExit();
            _isJumping = false;
        }

        public override void OnUpdate()
        {
            if (_isJumping)
            {
                return;
            }

            // Losing the player is checked before the attack, so a soldier out of the search range
            // searches instead of attacking.
            if (!CanChase() || (!_owner.UnlimitedChaseRange && !_owner.IsPlayerInDetectRange(_config.SearchDetectRange)))
            {
                _owner.OnSearch();
                return;
            }

            _owner.SetDirectionToPlayer();
            // An attack in reach takes priority over any movement this frame.
            if (_owner.CanAttack())
            {
                _owner.OnAttack();
                return;
            }

            if (_owner.IsPlayerOnSamePlatform())
            {
                // Reaching the player's platform clears the edge wait, so only waiting while cut
                // off from the player counts toward the search.
                _waitTime = 0f;
                // GetNearPositionX gives the x to run to beside the player's collider; RunTo still
                // caps it at GetEndX.
                RunTo(_owner.GetNearPositionX(_player.Collider));
            }
            else if (CanJumpToPlayer())
            {
                Jump();
            }
            else
            {
                // No way over: go to the edge nearest the player and wait there.
                if (!RunTo(_owner.GetEndX()))
                {
                    // RunTo returned false, so the soldier already stands at the edge; with
                    // SearchTime 2 at 60 frames a second, about 120 frames of waiting start a
                    // search.
                    _waitTime += Time.deltaTime;
                    if (_waitTime >= _config.SearchTime)
                    {
                        _owner.OnSearch();
                    }
                }
            }
        }

        public override void OnLanding()
        {
            // Only a landing after the chase jump counts; the soldier is stopped and the run state
            // cleared, so the next OnUpdate chooses afresh from the ground.
            if (_isJumping)
            {
                _isJumping = false;
                _isRunning = false;
                _owner.StopMove();
            }
        }

        public override void OnHitBlock()
        {
            _owner.StopMove();
            // Running into a block ends the chase at once with a search.
            _owner.OnSearch();
        }

        /// <summary>
        /// Moves toward x without passing the farthest reachable point ahead; returns false and
        /// stands when already there.
        /// </summary>
        private bool RunTo(float x)
        {
            HDirection direction = _owner.Direction;
            float sign = direction.IsRight() ? 1f : -1f;
            float endX = _owner.GetEndX();
            // The target is capped at the reachable end ahead: facing right at x 3 with x 7 and
            // end 5 gives targetX 5 and distance 2; facing left at x 3 with x 1 and end 2 gives
            // targetX 2 and distance (2 - 3) * -1 = 1.
            float targetX = direction.IsRight() ? Mathf.Min(x, endX) : Mathf.Max(x, endX);
            float distance = (targetX - _owner.transform.position.x) * sign;
            // A target behind the soldier gives zero or a negative distance and counts as reached,
            // as does anything within CollisionEps.
            if (distance <= Configs.CollisionEps)
            {
                if (_isRunning)
                {
                    _isRunning = false;
                    _owner.StopMove();
                    AnimationTrigger = TriggerHelper.Stand;
                }
                return false;
            }

            // The Chase trigger is set only when running starts, not on each update that issues
            // HMoveBy again.
            if (!_isRunning)
            {
                _isRunning = true;
                AnimationTrigger = TriggerHelper.Chase;
            }
            // Issued again on each update with the new distance; OnRunFinished clears the run
            // state when HMoveBy calls it back.
            HMoveBy(distance, _config.ChaseSpeed, OnRunFinished);
            return true;
        }

        private void OnRunFinished()
        {
            _isRunning = false;
            AnimationTrigger = TriggerHelper.Stand;
        }

        private bool CanJumpToPlayer()
        {
            Collider2D platform = _player.Platform;
            Parabola2 parabola = _config.ChaseParabola;
            if (platform == null || _owner.Platform == null)
            {
                return false;
            }
            // Only the landing x is tested, and only horizontally against the player's platform:
            // facing right at x 4 with a Distance of 3 checks x 7.
            float sign = _owner.Direction.IsRight() ? 1f : -1f;
            float targetX = _owner.transform.position.x + sign * parabola.Distance;
            return ExtensionMethods.IsHInside(targetX, platform);
        }

        private void Jump()
        {
            // The flag is set before JumpUp, so the updates that follow skip the chase until
            // OnLanding.
            _isJumping = true;
            _isRunning = false;
            AnimationTrigger = TriggerHelper.Jump;
            _owner.JumpUp(_config.ChaseParabola);
        }
    }

    /// <summary>
    /// Taunts the player: a Move joke backs off about one tile while facing the player, the other
    /// joke plays the joke animation (All picks one at random). The chase resumes afterwards.
    /// </summary>
    private sealed class JokeAgent : Agent
    {
        private float _jokeAnimLength;
        private float _remainTime;

        public override void OnStart()
        {
            // The clip length is read once when the agent starts, not on each entry.
            _jokeAnimLength = _owner.Animator.GetLength("Joke");
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _owner.StopMove();
            _owner.SetDirectionToPlayer();
            // -1 means no timer: a back-off ends through its move callback, and OnUpdate then does
            // nothing.
            _remainTime = -1f;

            // The Move joke always tries to back off; any other type does so only when
            // Random.value is below 0.5, about half the time.
            bool move = _owner.JokeType == JokeType.Move || Random.value < 0.5f;
            // A back-off that CanMove refuses falls back to the joke animation, so the state
            // always sets up a way back to the chase.
            if (!move || !TryBackOff())
            {
                AnimationTrigger = TriggerHelper.Joke;
                // Floored at 0.01 s so a zero-length clip still gives a positive timer, which runs
                // out on the next update.
                _remainTime = Mathf.Max(_jokeAnimLength, 0.01f);
            }
        }

        public override void OnUpdate()
        {
            if (_remainTime > 0f)
            {
                _remainTime -= Time.deltaTime;
                if (_remainTime <= 0f)
                {
                    _owner.OnChase(false);
                }
            }
        }

        private bool TryBackOff()
        {
            HDirection direction = _owner.Direction.Reverse();
            float distance = Configs.TileWidth;
            // HMoveBy uses the distance as CanMove leaves it through ref, which can be less than a
            // whole tile.
            if (!_owner.CanMove(direction, ref distance, Configs.TileWidth * 0.5f))
            {
                return false;
            }
            _owner.SetWalkAnimation(direction);
            HMoveBy(distance, _config.PatrolSpeed, direction, () => _owner.OnChase(false));
            return true;
        }
    }

    /// <summary>
    /// Falls after losing the platform, keeping the horizontal move it had, until it lands.
    /// </summary>
    private sealed class FallAgent : Agent
    {
        public override bool CanBeGrabbed { get { return false; } }

        protected override bool FallWhenLostPlatform()
        {
            return false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The move direction is read before StopMove, so the fall keeps the heading the
            // soldier had when it lost the platform.
            HDirection direction = _owner.MoveDirection;
            _owner.StopMove();
            AnimationTrigger = TriggerHelper.Fall;
            _owner.JumpDown(_config.FallDownParabola, direction);
        }

        public override void OnLanding()
        {
            // Landing hands control back to the soldier through OnReset.
            _owner.OnReset();
        }
    }

    /// <summary>
    /// Knocked down by a strong hit: flies along FallDownParabola away from the hit, slides, then
    /// stands up, or stays down and is removed if the hit was fatal.
    /// </summary>
    private sealed class FallDownAgent : Agent
    {
        /// <summary>
        /// Each agent has its own helper; OnStart gives it the owner before any Play.
        /// </summary>
        private readonly FallDownHelper _fallDownHelper = new FallDownHelper();

        public override bool Damageable { get { return false; } }

        public override bool CanBeOverlaped { get { return true; } }

        public override bool CanBeGrabbed { get { return false; } }

        protected override bool FallWhenLostPlatform()
        {
            return false;
        }

        public override void OnStart()
        {
            _fallDownHelper.Owner = _owner;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // IsAir tells the helper whether the knockdown starts in the air.
            _fallDownHelper.Play(_config.FallDownParabola, _config.FallDownSlideDistance, _config.FallDownSlideSpeed,
                _owner.IsAir, () =>
                {
                    // The callback can run after this state has been left: a dead soldier is still
                    // removed, but a live one stands up only while the state is current (_isExited
                    // false).
                    if (_owner.Died)
                    {
                        AnimationTrigger = TriggerHelper.Die;
                        // The same removal as DieAgent: the Die trigger, then Destroy with a
                        // one-second delay.
                        Object.Destroy(_owner.gameObject, 1f);
                    }
                    else if (!_isExited)
                    {
                        _owner.OnStandUp();
                    }
                });
        }

        public override void OnLanding()
        {
            // Landing and platform events are handed on so the helper can carry out the flight and
            // slide it started.
            _fallDownHelper.OnLanding();
        }

        public override void OnOutOfPlatform()
        {
            _fallDownHelper.OnOutOfPlatform();
        }

        public override void OnLostPlatform()
        {
            _fallDownHelper.OnLostPlatform();
        }
    }

    /// <summary>
    /// Dead: knocked away from the killing hit (or straight down when it has no direction, as
    /// when the player wins), then plays the death animation and is removed one second later.
    /// </summary>
    private sealed class DieAgent : Agent
    {
        private readonly FallDownHelper _fallDownHelper = new FallDownHelper();
        /// <summary>
        /// Finish can be reached both from OnEnter directly and from the helper's callback; this
        /// flag keeps it to one run.
        /// </summary>
        private bool _isFinished;

        public override bool Damageable { get { return false; } }

        public override bool CanBeOverlaped { get { return true; } }

        public override bool CanBeGrabbed { get { return false; } }

        protected override bool FallWhenLostPlatform()
        {
            return false;
        }

        public override void OnStart()
        {
            _fallDownHelper.Owner = _owner;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _isFinished = false;
            // A death with no hit direction on the ground finishes on the spot; in the air the
            // helper still plays, so the body falls first.
            if (_owner.DamagedDirection.IsNone() && _owner.IsGround)
            {
                _owner.StopMove();
                Finish();
                return;
            }
            _fallDownHelper.Play(_config.FallDownParabola, _config.FallDownSlideDistance, _config.FallDownSlideSpeed,
                _owner.IsAir, Finish);
        }

        public override void OnLanding()
        {
            _fallDownHelper.OnLanding();
        }

        public override void OnOutOfPlatform()
        {
            _fallDownHelper.OnOutOfPlatform();
        }

        public override void OnLostPlatform()
        {
            _fallDownHelper.OnLostPlatform();
        }

        private void Finish()
        {
            if (_isFinished)
            {
                // A second call is ignored, so the Die trigger and the delayed Destroy are issued
                // once.
                return;
            }
            _isFinished = true;
            AnimationTrigger = TriggerHelper.Die;
            Object.Destroy(_owner.gameObject, 1f);
        }
    }

    /// <summary>
    /// Held by the player until it is released or thrown.
    /// </summary>
    private sealed class GrabbedAgent : Agent
    {
        public override bool CanBeOverlaped { get { return true; } }

        /// <summary>
        /// A held soldier cannot be grabbed again, and overlap with it is allowed.
        /// </summary>
        public override bool CanBeGrabbed { get { return false; } }

        protected override bool FallWhenLostPlatform()
        {
            return false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Any move left over from the previous state is stopped on entry.
            _owner.StopMove();
            AnimationTrigger = TriggerHelper.Grabbed;
        }
    }

    #endregion
}
