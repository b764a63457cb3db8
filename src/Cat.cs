/*
 * Drives the cat boss as a state machine of six BaseState objects, each built in InitState from an
 * enter, update and exit method. OnFixedUpdate advances two clocks and then runs the current
 * state's update. _stateTime is zeroed by every ChangeState, and _summonTime only when a summon
 * starts, so every timed transition compares one of them with a serialized duration. Stand is the
 * hub: appear, walk, attack and summon all lead back to it, while die ends by destroying the
 * object. The fight also drives the arena's BossSummon, the win screen delay and the boss HP bar.
 */
using UnityEngine;

/// <summary>
/// The cat boss. It waits hidden until GorillaTrigger calls StartBoss, then appears with the
/// enemy appear effect, roars (summoning its minions) while its HP bar comes up, and hands
/// control back to the player. In the fight it stands for StandDuration, then walks toward the
/// player; a player inside AttackRange gets a swing (the attack bullet leaves AttackBulletTime into
/// it), and every SummonRate seconds it summons again if the arena's BossSummon allows.
/// </summary>
public class Cat : Boss
{
    /// <summary>
    /// Reported to the base enemy through ConfigHp.
    /// </summary>
    [SerializeField]
    private int _totalHp = 30;

    /// <summary>
    /// Seconds of the entrance before the HP bar is built and the player resumes.
    /// </summary>
    [SerializeField]
    private float _appearDuration = 1.5f;

    /// <summary>
    /// Seconds of standing before a walk starts, unless an attack or a summon comes first.
    /// </summary>
    [SerializeField]
    private float _standDuration = 1.5f;

    /// <summary>
    /// Units per second, so one step asks GetMaxDistance for at most speed times deltaTime; at 2.5
    /// and a 0.02 s step that is 0.05 units.
    /// </summary>
    [SerializeField]
    private float _walkSpeed = 2.5f;

    /// <summary>
    /// Checked in stand and walk; any overlap with the player switches straight to the attack
    /// state.
    /// </summary>
    [SerializeField]
    private AttackRange _attackRange = new AttackRange();

    /// <summary>
    /// When null the swing still plays for its full duration, but nothing is fired.
    /// </summary>
    [SerializeField]
    private GameObject _attackBullet;

    /// <summary>
    /// Seconds into the attack state at which the bullet leaves, once per attack.
    /// </summary>
    [SerializeField]
    private float _attackBulletTime = 0.3f;

    /// <summary>
    /// Length of the attack state; it is checked after the firing test in the same update, so a
    /// value below _attackBulletTime leaves before firing.
    /// </summary>
    [SerializeField]
    private float _attackDuration = 1f;

    /// <summary>
    /// Minimum seconds on _summonTime between summons; the clock runs in every state, so time spent
    /// walking or attacking counts toward it.
    /// </summary>
    [SerializeField]
    private float _summonRate = 10f;

    [SerializeField]
    private float _summonDuration = 1.5f;

    /// <summary>
    /// Seconds from death to Destroy; OnStart also hands it to MainGameUI as the win screen delay.
    /// </summary>
    [SerializeField]
    private float _dieDuration = 3f;

    /// <summary>
    /// Contact damage and knockback, applied only while walking or attacking.
    /// </summary>
    [SerializeField]
    private int _bodyDamage = 1;

    [SerializeField]
    private int _bodyForce = 1;

    /// <summary>
    /// Null until the first ChangeState; while it is null OnFixedUpdate skips the state update.
    /// </summary>
    private BaseState _currentState;
    private BaseState _appearState;
    private BaseState _standState;
    private BaseState _walkState;
    private BaseState _attackState;
    private BaseState _summonState;
    private BaseState _dieState;
    private float _stateTime;
    /// <summary>
    /// Seconds since the last summon; zeroed when the entrance ends and on entering summon.
    /// </summary>
    private float _summonTime;
    private bool _attackFired;
    /// <summary>
    /// Set once by StartBoss, so repeat calls are ignored and OnPlayerRevived only re-enables a cat
    /// that has appeared.
    /// </summary>
    private bool _isStarted;

    public override EnemyType EnemyType
    {
        get { return EnemyType.Cat; }
    }

    protected override int ConfigHp
    {
        get { return _totalHp; }
    }

    protected override bool HasShadow
    {
        get { return true; }
    }

    public override bool EnableToOverlap(Player player)
    {
        return player.FallingDown || CurrentState(_dieState);
    }

    protected override void OnStart()
    {
        base.OnStart();
        SimpleSingleton<MainGameUI>.Instance.DelayWinUI = _dieDuration;
        InitState();
        Messenger.AddListener(EventID.LoseGame, OnLoseGame);

        // Hidden until the arena trigger starts the fight.
        enabled = false;
        gameObject.SetActive(false);
    }

    public void StartBoss()
    {
        // Any later call returns here, so the appear effect and state play only once.
        if (_isStarted)
        {
            return;
        }
        _isStarted = true;

        gameObject.SetActive(true);
        enabled = true;
        EffectManager.PlayEnemyAppearEffect(transform);
        ChangeState(_appearState);
    }

    public override void OnPlayerRevived()
    {
        // Undoes OnLoseGame's disable, but only for an appeared, living cat; one still waiting for
        // StartBoss stays off.
        if (_isStarted && !Died)
        {
            enabled = true;
        }
        base.OnPlayerRevived();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        // The base update runs even while disabled; the clocks and the state update only run past
        // this guard.
        if (!enabled || _currentState == null)
        {
            return;
        }
        _stateTime += Time.deltaTime;
        _summonTime += Time.deltaTime;
        _currentState.Update();
    }

    protected override void OnTriggerEnterPlayer(Collider2D col)
    {
        // No contact reaction while dying or while the player cannot be damaged.
        if (CurrentState(_dieState) || !_player.Damageable)
        {
            return;
        }
        if (_player.IsCollideBottom(this))
        {
            // A player landing on top slips off instead of being hit.
            _player.OnSlip(_collider);
            return;
        }
        // Appearing, standing and summoning bodies are harmless; only walk and attack hurt, sent
        // with the cat's facing direction.
        if (CurrentState(_walkState, _attackState))
        {
            _player.OnDamaged(this, _bodyDamage, _bodyForce, Direction);
        }
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);
        // The base death handling runs first, then the die state kills the minions and starts the
        // countdown to Destroy.
        ChangeState(_dieState);
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener(EventID.LoseGame, OnLoseGame);
        base.OnDestroy();
    }

    private void OnLoseGame()
    {
        // A dead cat keeps its die state and stays enabled, so it still gets destroyed.
        if (Died)
        {
            return;
        }
        // A neutral pose, then nothing until the player revives.
        ChangeState(_standState);
        // Stops the state updates in OnFixedUpdate until OnPlayerRevived turns them back on.
        enabled = false;
    }

    private void InitState()
    {
        _appearState = new BaseState(OnEnterAppear, OnUpdateAppear, OnExitAppear);
        _standState = new BaseState(OnEnterStand, OnUpdateStand, OnExitStand);
        _walkState = new BaseState(OnEnterWalk, OnUpdateWalk, OnExitWalk);
        _attackState = new BaseState(OnEnterAttack, OnUpdateAttack, OnExitAttack);
        _summonState = new BaseState(OnEnterSummon, OnUpdateSummon, OnExitSummon);
        _dieState = new BaseState(OnEnterDie, OnUpdateDie, OnExitDie);
    }

    private void ChangeState(BaseState state)
    {
        // Order: reset the clock, exit the old state, then set and enter the new one; re-entering
        // the current state reruns its Exit and Enter.
        _stateTime = 0f;
        if (_currentState != null)
        {
            _currentState.Exit();
        }
        _currentState = state;
        _currentState.Enter();
    }

    private bool CurrentState(params BaseState[] states)
    {
        for (int i = 0; i < states.Length; i++)
        {
            // Null entries never match, so a state not yet built by InitState is never current.
            if (states[i] != null && states[i] == _currentState)
            {
                return true;
            }
        }
        return false;
    }

    private bool CanSummon
    {
        get
        {
            var summon = BossSummon.Instance;
            // Needs the arena's BossSummon with room left, plus at least _summonRate seconds since
            // the last summon (10 s by default).
            return summon != null && summon.CanSummon && _summonTime >= _summonRate;
        }
    }

    private void OnEnterAppear()
    {
        SetDirectionToPlayer();
        AnimationTrigger = HashDictionary.Summon;
    }

    private void OnUpdateAppear()
    {
        if (_stateTime >= _appearDuration)
        {
            // The HP bar comes up only when the entrance ends, with the icon of the current zone.
            SimpleSingleton<MainGameUI>.Instance.ConstructBossHPBar(this, SingletonScriptableObject<SpriteFactory>.Instance.IconBoss(GamePrefs.CurrentZone));
            var summon = BossSummon.Instance;
            if (summon != null && summon.CanSummon)
            {
                summon.Summon(false);
            }
            // Starting the clock here makes the first summon from stand come a full _summonRate
            // after the entrance.
            _summonTime = 0f;
            _player.Resume();
            ChangeState(_standState);
        }
    }

    private void OnExitAppear()
    {
    }

    private void OnEnterStand()
    {
        SetDirectionToPlayer();
        AnimationTrigger = HashDictionary.Stand;
    }

    private void OnUpdateStand()
    {
        // Priority: attack if the player is in range, then a due summon, then a walk once
        // _standDuration passes; by default an out-of-range cat stands 1.5 s before walking.
        if (_player.IsOverlap(transform, _attackRange))
        {
            ChangeState(_attackState);
        }
        else if (CanSummon)
        {
            ChangeState(_summonState);
        }
        else if (_stateTime >= _standDuration)
        {
            ChangeState(_walkState);
        }
    }

    private void OnExitStand()
    {
    }

    private void OnEnterWalk()
    {
        SetDirectionToPlayer();
        AnimationTrigger = HashDictionary.Move;
    }

    private void OnUpdateWalk()
    {
        // Facing is refreshed every step, so the cat turns as the player crosses it.
        SetDirectionToPlayer();
        if (_player.IsOverlap(transform, _attackRange))
        {
            ChangeState(_attackState);
            return;
        }

        // Stays on its platform and stops at obstacles; a blocked walk ends in standing.
        var distance = GetMaxDistance(Direction, _walkSpeed * Time.deltaTime);
        if (distance <= 0f)
        {
            ChangeState(_standState);
            return;
        }
        Translate(distance * Direction.Sign(), 0f);
    }

    private void OnExitWalk()
    {
    }

    private void OnEnterAttack()
    {
        SetDirectionToPlayer();
        AnimationTrigger = HashDictionary.Attack;
        _attackFired = false;
    }

    private void OnUpdateAttack()
    {
        // With the defaults the bullet leaves at 0.3 s and the state returns to stand at 1 s.
        if (!_attackFired && _stateTime >= _attackBulletTime)
        {
            _attackFired = true;
            if (_attackBullet != null)
            {
                BulletManager.CreateEnemyBullet(_attackBullet, transform.position, this, Direction);
            }
        }
        if (_stateTime >= _attackDuration)
        {
            ChangeState(_standState);
        }
    }

    private void OnExitAttack()
    {
    }

    private void OnEnterSummon()
    {
        AnimationTrigger = HashDictionary.Summon;
        _summonTime = 0f;
        // No null check here, because stand only enters this state after CanSummon found a
        // BossSummon.
        BossSummon.Instance.Summon(false);
    }

    private void OnUpdateSummon()
    {
        if (_stateTime >= _summonDuration)
        {
            ChangeState(_standState);
        }
    }

    private void OnExitSummon()
    {
    }

    private void OnEnterDie()
    {
        var summon = BossSummon.Instance;
        if (summon != null)
        {
            // The minions are cleared as the boss dies, so none outlive the fight.
            summon.KillAll();
        }
        SetDirectionToPlayer();
        AnimationTrigger = HashDictionary.Die;
    }

    private void OnUpdateDie()
    {
        if (_stateTime >= _dieDuration)
        {
            // Destroy runs Boss.OnDestroy, which clears MainGame.Boss, and this class's OnDestroy,
            // which drops the LoseGame listener.
            Destroy(gameObject);
        }
    }

    private void OnExitDie()
    {
    }
}
