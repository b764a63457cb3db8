/*
 * Runs a rhino boss as a frame-driven state machine: each state is a BaseState of enter, update
 * and exit callbacks. Update advances _stateTime and the current state, and ChangeState resets the
 * timer and swaps states. After OnStart the boss sits disabled until StartFight enters Stand. From
 * there it cycles through Stand and Move, then Attack, Summon, or a crawl charge that ends in Stun
 * and StandUp. Trigger contacts and OnDamaged check the current state to decide who is hurt.
 */
using UnityEngine;
using DG.Tweening;

public class Rhino : Boss
{
    [SerializeField]
    private RhinoConfig _config;

    /// <summary>
    /// Arena points fixed once in InitPoints from the spawn position; the crawl charge stops at the
    /// left or right point and Move walks toward the centre.
    /// </summary>
    private Vector3 _leftPoint;
    private Vector3 _rightPoint;
    private Vector3 _centerPoint;

    /// <summary>
    /// Set by CheckPlayerOverlapAttackRange and read by the attack state to choose the upward or
    /// forward animation, bullet and effect.
    /// </summary>
    private bool _attackUp;
    private bool _attackSpawnedBullet;
    private float _crawlAttackSpeed;
    private bool _crawlAttackPrepareBulletSpawned;

    private BaseState _currentState;
    private BaseState _standState;
    private BaseState _moveState;
    private BaseState _stunState;
    private BaseState _attackState;
    private BaseState _dieState;
    private BaseState _summonState;
    private BaseState _crawlAttackState;
    private BaseState _crawlAttackPrepareState;
    private BaseState _standUpState;
    /// <summary>
    /// Seconds spent in the current state; ChangeState resets it to zero, and every timed check in
    /// the state callbacks compares against it.
    /// </summary>
    private float _stateTime;

    private bool _dieFXSpawned;
    private bool _standUpFXSpawned;
    private GameObject _stunFX;

    /// <summary>
    /// Seconds accumulated toward the next summon; UpdateSummon advances it, and that is only
    /// called from the Move state.
    /// </summary>
    private float _summonCD;

    /// <summary>
    /// Fixed timings in seconds, measured against _stateTime, for states that do not read their
    /// timing from the config.
    /// </summary>
    private readonly float CrawlAttackPrepareDuration = 4.5f;
    private readonly float CrawlAttackPrepareBulletTime = 2f;
    private readonly float DieDuration = 2.5f;
    private readonly float DieFXTime = 1f;
    private readonly float StandUpDuration = 2f;
    private readonly float StandUpFXTime = 1.2f;
    private readonly float StunFXTime = 1.2f;
    private readonly float SummonDuration = 2f;

    /// <summary>
    /// Lets the player pass through the rhino during the crawl charge, and during stun or stand-up
    /// only while the player is also stunned.
    /// </summary>
    public override bool EnableToOverlap(Player player)
    {
        if (CurrentState(_crawlAttackState)) return true;
        if (CurrentState(_stunState, _standUpState) && player.Stunning) return true;
        return false;
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            OnHitPlayer(col);
        }
        else if (ColliderHelper.IsEnemy(col))
        {
            OnHitEnemy(col);
        }
    }

    private void OnHitEnemy(Collider2D enemy)
    {
        // Other enemies touched during the wind-up or charge are knocked with the configured force
        // in the facing direction but take zero damage.
        if (CurrentState(_crawlAttackPrepareState, _crawlAttackState))
        {
            var e = enemy.GetComponent<Enemy>();
            e.OnDamaged(this, 0, _config.Force, Direction);
        }
    }

    private void OnHitPlayer(Collider2D player)
    {
        // Uses the cached _player rather than the collider argument. Contact hurts the player
        // during the wind-up or charge unless the player is stunned; while standing, touching the
        // rhino from above makes the player slip off its collider.
        if (CurrentState(_crawlAttackPrepareState, _crawlAttackState) && !_player.Stunning)
        {
            _player.OnDamaged(this, _config.Damage, _config.Force, Direction.Reverse());
        }
        else if (CurrentState(_standState) && _player.IsCollideBottom(this))
        {
            _player.OnSlip(_collider);
        }
    }

    public override EnemyType EnemyType => EnemyType.Rhino;
    protected override int ConfigHp => _config.TotalHp;
    protected override bool HasShadow => true;
    protected override Vector3 ShadowScale => new Vector3(4f, 2f, 1f);

    protected override void OnStart()
    {
        base.OnStart();
        Direction = HDirection.Left;

        // The win screen waits DieDuration, the length this class allows for the death state,
        // before appearing.
        SimpleSingleton<MainGameUI>.Instance.DelayWinUI = DieDuration;

        InitPoints();
        InitState();

        InitSummon();

        // Hidden and not updating until StartFight re-enables it; the LoseGame listener added next
        // is removed in OnDestroy.
        enabled = false;
        gameObject.SetActive(false);

        Messenger.AddListener(EventID.LoseGame, OnLoseGame);
    }

    void InitPoints()
    {
        // Example: spawned at x = 0 with DistancePointLeft 8 and DistancePointRight 6, this gives
        // left -8, right 6 and centre -1.
        _leftPoint = _transformCmp.Position + _config.DistancePointLeft * Vector3.left;
        _rightPoint = _transformCmp.Position + _config.DistancePointRight * Vector3.right;
        _centerPoint = Vector3.Lerp(_leftPoint, _rightPoint, 0.5f);
    }

    public void StartFight()
    {
        enabled = true;
        SimpleSingleton<MainGameUI>.Instance.ConstructBossHPBar(this, SingletonScriptableObject<SpriteFactory>.Instance.IconBoss(GamePrefs.CurrentZone));

        ChangeState(_standState);
    }

    public void PlayKnightCinematic()
    {
        SetAnimationTrigger(HashDictionary.Crazy);
    }

    public void PlayCinematic(Callback onComplete)
    {
        // The cinematic lasts the length of the Stand2 clip while the Summon trigger plays. The
        // camera shakes from 0.6 s until that length, and then onComplete runs.
        var animLenght = _animationCmp.Animator.GetLength("Stand2");

        SetAnimationTrigger(HashDictionary.Summon);

        var delayShake = 0.6f;
        DOVirtual.DelayedCall(delayShake, () => CameraManager.Instance.ManualShake(0.2f, 7f, animLenght - delayShake));
        DOVirtual.DelayedCall(animLenght, () => onComplete.SafeInvoke());
    }

    void OnLoseGame()
    {
        // Returning to Stand before disabling leaves the boss in its idle animation and collider.
        // OnPlayerRevived re-enables Update, so the fight resumes from Stand.
        ChangeState(_standState);
        enabled = false;
    }

    public override void OnPlayerRevived()
    {
        enabled = true;
        base.OnPlayerRevived();
    }

    private void Update()
    {
        UpdateState();
    }

    public override bool OnDamaged(DamageData3 data)
    {
        // A player hit on a charging rhino rebounds: unless the player is using a skill, the
        // player takes contact damage and false is returned. A hit from a skilling player returns
        // true without base damage.
        if (CurrentState(_crawlAttackState) && data.IsSenderPlayer())
        {
            if (!_player.Skilling)
            {
                _player.OnDamaged(this, _config.Damage, _config.Force, Direction);
                return false;
            }

            return true;
        }

        // While stunned, damage always goes through. Otherwise it goes through only when
        // OnlyDamagedWhenStun is off and the rhino is not dying; every other case returns true
        // without applying it.
        if (CurrentState(_stunState)) return base.OnDamaged(data);
        if (!_config.OnlyDamagedWhenStun && !CurrentState(_dieState)) return base.OnDamaged(data);

        return true;
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);
        ChangeState(_dieState);
    }

    protected override void SetCollider(Vector2 size, Vector2 offset)
    {
        // Requires a BoxCollider2D on Collider; the size is set on that component, while the
        // offset goes through the base collider reference.
        Collider.GetComponent<BoxCollider2D>().size = size;
        Collider.offset = offset;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        gameObject.KillTweens();

        Messenger.RemoveListener(EventID.LoseGame, OnLoseGame);
    }

    void OnEnterAttack()
    {
        SetDirectionToPlayer();
        SetAnimationTrigger(_attackUp ? HashDictionary.AttackUp : HashDictionary.Attack);
        SetCollider(_config.StandColliderSize, _config.StandColliderOffset);
        _attackSpawnedBullet = false;
    }

    void OnUpdateAttack()
    {
        if (!_attackSpawnedBullet)
        {
            // The bullet spawns once at AttackBulletTime. AttackDuration is only checked on later
            // frames, so a duration shorter than the bullet time ends the attack the frame after
            // the spawn.
            if (_stateTime >= _config.AttackBulletTime)
            {
                _attackSpawnedBullet = true;
                BulletManager.CreateEnemyBullet(_attackUp ? _config.AttackUpBullet : _config.AttackBullet, transform.position, this, Direction, false);
                (_attackUp ? SingletonScriptableObject<EffectFactory>.Instance.RhinoAttackUp : SingletonScriptableObject<EffectFactory>.Instance.RhinoAttack).CreateWithLocal(transform.position, Direction);
            }
        }
        else if (_stateTime >= _config.AttackDuration)
        {
            ChangeState(_moveState);
        }
    }

    void OnExitAttack()
    {

    }

    bool CheckPlayerOverlapAttackRange()
    {
        // The forward range is tested first, so when the player overlaps both ranges the forward
        // attack wins.
        if (_player.IsOverlap(transform, _config.AttackRange))
        {
            _attackUp = false;
            return true;
        }

        if (_player.IsOverlap(transform, _config.AttackRangeUp))
        {
            _attackUp = true;
            return true;
        }

        return false;
    }

    void OnEnterCrawlAttack()
    {
        SetAnimationTrigger(HashDictionary.CrawAttack);
        _crawlAttackSpeed = _config.CrawlAttackStartSpeed;
    }

    void OnUpdateCrawlAttack()
    {
        // Acceleration is added once per frame without Time.deltaTime and clamped to 0 to
        // CrawlAttackMaxSpeed; only the displacement uses frame time. Example: start speed 2,
        // acceleration 0.5 and max 10 reach full speed after 16 frames.
        _crawlAttackSpeed += _config.CrawlAttackAccSpeed;
        _crawlAttackSpeed = Mathf.Clamp(_crawlAttackSpeed, 0f, _config.CrawlAttackMaxSpeed);

        transform.TranslateX(_crawlAttackSpeed * Time.deltaTime * Direction.Sign());

        if (Direction.IsRight())
        {
            if (transform.position.x >= _rightPoint.x)
            {
                OnCrawlAttackHitWall();
            }
        }
        else if (Direction.IsLeft())
        {
            if (transform.position.x <= _leftPoint.x)
            {
                OnCrawlAttackHitWall();
            }
        }
    }
    void OnExitCrawlAttack()
    {

    }

    void OnCrawlAttackHitWall()
    {
        // Snaps back inside the arena in case the last step passed the point, then enters Stun,
        // the one state where damage always applies.
        transform.SetPositionX(Mathf.Clamp(transform.position.x, _leftPoint.x, _rightPoint.x));
        ChangeState(_stunState);
        SingletonScriptableObject<EffectFactory>.Instance.RhinoCrawlAttackHit.CreateWithLocal(transform.position, Direction);
    }

    void OnEnterCrawlAttackPrepare()
    {
        _crawlAttackPrepareBulletSpawned = false;
        SetAnimationTrigger(HashDictionary.CrawAttackPrepare);
    }

    void OnUpdateCrawlAttackPrepare()
    {
        // The bullet and crawl collider come at 2 s, well before the charge starts at 4.5 s, even
        // though the transition is checked first.
        if (_stateTime > CrawlAttackPrepareDuration)
        {
            ChangeState(_crawlAttackState);
        }

        if (!_crawlAttackPrepareBulletSpawned && _stateTime > CrawlAttackPrepareBulletTime)
        {
            _crawlAttackPrepareBulletSpawned = true;
            BulletManager.CreateEnemyBullet(_config.CrawlPrepareBullet, transform.position, this, Direction, false);
            SetCollider(_config.CrawlColliderSize, _config.CrawlColliderOffset);
            SingletonScriptableObject<EffectFactory>.Instance.RhinoCrawlAttackPrepare.CreateWithLocal(transform.position, Direction);
        }
    }

    void OnExitCrawlAttackPrepare()
    {

    }

    void InitState()
    {
        _standUpState = new BaseState(OnEnterStandUp, OnUpdateStandUp, OnExitStandUp);
        _standState = new BaseState(OnEnterStand, OnUpdateStand, OnExitStand);
        _moveState = new BaseState(OnEnterMove, OnUpdateMove, OnExitMove);
        _summonState = new BaseState(OnEnterSummon, OnUpdateSummon, OnExitSummon);
        _stunState = new BaseState(OnEnterStun, OnUpdateStun, OnExitStun);
        _attackState = new BaseState(OnEnterAttack, OnUpdateAttack, OnExitAttack);
        _dieState = new BaseState(OnEnterDie, OnUpdateDie, OnExitDie);
        _crawlAttackState = new BaseState(OnEnterCrawlAttack, OnUpdateCrawlAttack, OnExitCrawlAttack);
        _crawlAttackPrepareState = new BaseState(OnEnterCrawlAttackPrepare, OnUpdateCrawlAttackPrepare, OnExitCrawlAttackPrepare);
    }

    void UpdateState()
    {
        _stateTime += Time.deltaTime;
        _currentState?.Update();
    }

    void ChangeState(BaseState newState)
    {
        // The timer resets before Exit and Enter run, so enter callbacks start at zero; on the
        // first call there is no current state to exit.
        _stateTime = 0;
        _currentState?.Exit();
        _currentState = newState;
        _currentState.Enter();
    }

    bool CurrentState(BaseState state)
    {
        return _currentState == state;
    }

    /// <summary>
    /// Single-argument calls bind to the overload above; this one scans the array for a match.
    /// </summary>
    bool CurrentState(params BaseState[] states)
    {
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i] == _currentState) return true;
        }

        return false;
    }

    void OnEnterDie()
    {
        _dieFXSpawned = false;
        SetAnimationTrigger(HashDictionary.Die);
    }

    void OnUpdateDie()
    {
        if (!_dieFXSpawned && _stateTime > DieFXTime)
        {
            _dieFXSpawned = true;
            SingletonScriptableObject<EffectFactory>.Instance.RhinoDie.CreateWithLocal(transform.position, Direction);
        }
    }

    void OnExitDie()
    {

    }

    void OnEnterMove()
    {
        FixMoveDirection();
    }

    void OnUpdateMove()
    {
        // Move to center
        transform.TranslateX(Mathf.Sign(_centerPoint.x - transform.position.x) * _config.MoveSpeed * Time.deltaTime);
        UpdateSummon();

        // Priority each frame: attack if the player is in range, then summon when ready, then
        // start the charge within 0.5 units of the centre. Otherwise it turns around if the player
        // is behind.
        if (CheckPlayerOverlapAttackRange())
        {
            ChangeState(_attackState);
        }
        else if (_readyToSummon)
        {
            ChangeState(_summonState);
        }
        else if (Mathf.Abs(transform.position.x - _centerPoint.x) < 0.5f)
        {
            ChangeState(_crawlAttackPrepareState);
        }
        else if (Mathf.Sign((_player.transform.position.x - transform.position.x)) != Direction.Sign())
        {
            FixMoveDirection();
        }
    }

    void OnExitMove()
    {

    }

    /// <summary>
    /// Faces the player and picks Move when that also points toward the centre, or Move2 when it
    /// points away. For example, left of centre with the player further left gives Move2, while the
    /// rhino still translates toward the centre.
    /// </summary>
    void FixMoveDirection()
    {
        SetDirectionToPlayer();

        if (transform.position.x < _centerPoint.x)
        {
            if (transform.position.x < _player.transform.position.x)
                SetAnimationTrigger(HashDictionary.Move);
            else
                SetAnimationTrigger(HashDictionary.Move2);
        }
        else
        {
            if (transform.position.x > _player.transform.position.x)
                SetAnimationTrigger(HashDictionary.Move);
            else
                SetAnimationTrigger(HashDictionary.Move2);
        }
    }

    void OnEnterStand()
    {
        SetAnimationTrigger(HashDictionary.Stand);
        SetCollider(_config.StandColliderSize, _config.StandColliderOffset);
        SetDirectionToPlayer();
    }

    /// <summary>
    /// Moves on to Move after StandDuration while the player stays outside both attack ranges.
    /// </summary>
    void OnUpdateStand()
    {
        if (CheckPlayerOverlapAttackRange())
        {
            ChangeState(_attackState);
        }
        else if (_stateTime >= _config.StandDuration)
        {
            ChangeState(_moveState);
        }
    }

    void OnExitStand()
    {

    }

    void OnEnterStandUp()
    {
        _standUpFXSpawned = false;
        SetAnimationTrigger(HashDictionary.StandUp);
    }

    void OnUpdateStandUp()
    {
        if (!_standUpFXSpawned && _stateTime > StandUpFXTime)
        {
            _standUpFXSpawned = true;
            SingletonScriptableObject<EffectFactory>.Instance.RhinoStandUp.CreateWithLocal(transform.position, Direction);
        }

        if (_stateTime > StandUpDuration)
        {
            ChangeState(_standState);
        }
    }

    void OnExitStandUp()
    {

    }

    void OnEnterStun()
    {
        SetAnimationTrigger(HashDictionary.Stun);
        SetCollider(_config.StandColliderSize, _config.StandColliderOffset);
        _stunFX = null;
    }
    void OnUpdateStun()
    {
        // The stun effect appears once after 1.2 s; OnExitStun destroys it, so it does not outlive
        // the stun.
        if (_stunFX == null && _stateTime > StunFXTime)
        {
            _stunFX = SingletonScriptableObject<EffectFactory>.Instance.RhinoStun.CreateWithLocal(transform.position, Direction);
        }

        // Stun always leads to StandUp, which after 2 s returns to Stand.
        if (_stateTime > _config.StunDuration)
        {
            ChangeState(_standUpState);
        }
    }

    void OnExitStun()
    {
        if (_stunFX != null) Destroy(_stunFX);
    }

    void OnEnterSummon()
    {
        SetAnimationTrigger(HashDictionary.Summon);
    }

    void OnUpdateSummon()
    {
        if (_stateTime > SummonDuration)
        {
            Summon();
            ChangeState(_moveState);
        }
    }

    void OnExitSummon()
    {

    }

    /// <summary>
    /// Ready when the cooldown reaches SummonRate and BossSummon allows it. InitSummon starts the
    /// cooldown full, so the first Move can summon at once. Example: with SummonRate 10, each later
    /// summon needs ten seconds spent in Move.
    /// </summary>
    bool _readyToSummon => _summonCD >= _config.SummonRate && BossSummon.Instance.CanSummon;

    void InitSummon()
    {
        _summonCD = _config.SummonRate;
    }

    void Summon()
    {
        _summonCD = 0;
        BossSummon.Instance.Summon(false);
    }

    void UpdateSummon()
    {
        _summonCD += Time.deltaTime;
    }
}
