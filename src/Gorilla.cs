/*
 * A boss enemy run by a small state machine: each BaseState holds enter, update and exit
 * callbacks, UpdateState ticks the current one every fixed update, and ChangeState swaps states
 * and resets the shared _stateTime clock. OnStart builds the arena positions, clip lengths,
 * boomerang, states and phase list, then hides the object until AppearActing plays the entrance
 * (camera pan, a jump onto the right-side spot, a summon pose, the HP bar) and StartFight hands
 * control back to the player. From the stand state it melees when the player is within a range,
 * and otherwise cycles through the configured phase actions: summoning, a boomerang throw, calling
 * stones or jumping to the other side. Contact with the player deals body damage depending on the
 * current state and jump sub-step.
 */
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class Gorilla : Boss, ICollisionListener {


	// constant

    [SerializeField]
	private GorillaConfig _config;
    /// <summary>
    /// Added in OnStart, handed to the boomerang in InitRangedAttack, then initialised with the
    /// boomerang's transform.
    /// </summary>
    private GhostingEffect _ghostEffect;

    // appear

    private const float _appearDelay = 1f;
    private const float _appearDuration = 5f;
    /// <summary>
    /// Stays true through the entrance until StartFight; while true, stand plays no phase actions,
    /// the jump uses a DOJump arc, and joke uses the summon clip.
    /// </summary>
    private bool _appearActing = true;

    // jump
    private bool _leftSide;
    /// <summary>
    /// _rightSidePos is the spawn position; _leftSidePos lies ArenaWidth units to its left. The
    /// jump state moves between the two.
    /// </summary>
    private Vector3 _rightSidePos, _leftSidePos;
    /// <summary>
    /// Sub-steps of the jump state. OnUpdateJump advances them in the order PreJump, Jump, OnAir,
    /// Fall, Landing, resetting _stateTime at each step.
    /// </summary>
    private enum JumpState
    {
        PreJump,
        Jump,
        OnAir,
        Fall,
        Recovery,
        Landing,
    }

    // phase action
    private GorillaPhaseAction[] _currentPhaseActions;
    private int _currentPhaseIndex;
    private float _phaseCD;

    // pushout
    private float _pushOutRate;

    // callstone
    private bool _calledStone;

    // state
    private BaseState _currentState;
    /// <summary>
    /// Each field is created once in InitState and compared by reference in CurrentState.
    /// </summary>
    private BaseState _standState;
    private BaseState _meleeAttackState, _rangedAttackState, _dieState;
    private BaseState _summonState, _preAttackState, _jokeState, _callStoneState, _stonedState, _jumpState;
    /// <summary>
    /// Seconds since the current state was entered. Several states reset it part-way through so
    /// that each sub-step is timed from its own start.
    /// </summary>
    private float _stateTime;

    // joke
    private float _jokeTime;

    // jump
    private JumpState _jumpProgress;
    /// <summary>
    /// Platform captured at start; the jump detaches from the platform for the flight and
    /// reattaches this one on landing.
    /// </summary>
    private Collider2D _cachePlatform;

    // melee
    private float _meleeRateTime;
    /// <summary>
    /// Melee timing: the bullet spawns once _stateTime passes _meleeBulletTime, and the state ends
    /// at _meleeLifeTime plus MeleeHoldTime.
    /// </summary>
    private float _meleeLifeTime, _meleeBulletTime;
    private bool _isMeleeAttackUp = false;
    private bool _isMeleeAttacked = false;
    private float _meleeAnimLength;
    private float _meleeUpAnimLength;
    private float _jokeAnimLength;
    private float _catchAnimLength;
    private float _summonAnimLength;
    private float _preJumpAnimLenght;
    private float _jumpAnimLength;
    /// <summary>
    /// Once the die state has run longer than this, OnUpdateDie destroys the object.
    /// </summary>
    private readonly float DieDisappearTime = 8f;

    // ranged
    private Boomerang _boomerang;
    private bool _isReady;
    private bool _isThrowedBoomerang, _isCatchedBoomerang;

    // common
    private bool _joked;
    /// <summary>
    /// Added to on every stand update and never reset in this class, so the StandTime gate only
    /// holds back the first phase action after the fight starts.
    /// </summary>
    private float _totalStandTime;

    // stoned
    private Transform _stone;
    private GameObject _stunEffect;
    private float _stoneFallDuration;
    /// <summary>
    /// The stone starts this far above its hit point. The fall time is this height divided by
    /// StoneFallSpeed, for example 10 / 20 = 0.5 s.
    /// </summary>
    private readonly float _stoneHeight = 10;
    private bool _hitStone;

    // summon
    private bool _summoned;

    /// <summary>
    /// Schedules AppearBoss after _appearDelay, activates the object, and tweens the main camera to
    /// CenterArenaPos over the same second. The camera manager is then paused for _appearDuration
    /// seconds.
    /// </summary>
    public void AppearActing()
    {
        gameObject.DelayCall(_appearDelay, AppearBoss);
        gameObject.SetActive(true);
        var camMain = Camera.main.GetComponent<CameraManager>();
        camMain.transform.DOMove(CenterArenaPos, _appearDelay).OnComplete(() => {
            CameraManager.Instance.Paused = true;
            gameObject.DelayCall(_appearDuration, () => CameraManager.Instance.Paused = false);
        });
    }

    /// <summary>
    /// Setting _leftSide true makes OnEnterJump flip it to false, so the entrance jump lands on
    /// _rightSidePos.
    /// </summary>
    void AppearBoss()
    {
        enabled = true;
        _leftSide = true;
        _appearActing = true;
        ChangeState(_jumpState);
        // Waits out the PreJump and Jump sub-steps plus the flight, with 0.5 s spare. For example,
        // 0.5 + 0.8 + 1.2 + 0.5 = 3.0 s, after which the summon pose is forced.
        gameObject.DelayCall(_config.PreJumpDuration + _jumpAnimLength + _config.JumpDuration + 0.5f, () => {
            ChangeState(_jokeState);
            // The HP bar appears halfway through the summon clip. StartFight fires at its end,
            // when the joke state also returns to stand.
            gameObject.DelayCall(_summonAnimLength * 0.5f, () => {
                SimpleSingleton<MainGameUI>.Instance.ConstructBossHPBar(this, SpriteFactory.Instance.IconBoss(2));
            });
            gameObject.DelayCall(_summonAnimLength, StartFight);
        });
    }

    bool IsMeleeReady {
        get {
            return _meleeRateTime <= 0;
        }
    }

    /// <summary>
    /// Called from OnExitMeleeAttack, so the cooldown counts from the end of each attack rather
    /// than its start.
    /// </summary>
    void ResetMeleeAttackRate() {
        _meleeRateTime = _config.MeleeRate;
    }

    /// <summary>
    /// Counts down only while positive. IsMeleeReady is true once it reaches zero or below.
    /// </summary>
    void UpdateAttackRate() {
        if(_meleeRateTime > 0) {
            _meleeRateTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Reads clip lengths by name so that states can be timed to the animations. The PreJump length
    /// is also used to scale the animator speed.
    /// </summary>
    void InitClipLenght()
    {
        _jumpAnimLength = _animationCmp.Animator.GetLength("Jump");
        _preJumpAnimLenght = _animationCmp.Animator.GetLength("PreJump");
        _meleeUpAnimLength = _animationCmp.Animator.GetLength("StandAttackUp");
        _meleeAnimLength = _animationCmp.Animator.GetLength("StandAttack");
        _jokeAnimLength = _animationCmp.Animator.GetLength("Stand2");
        _catchAnimLength = _animationCmp.Animator.GetLength("GetBoomerang");
        _summonAnimLength = _animationCmp.Animator.GetLength("Summon");
    }

    protected override void OnTriggerEnterPlayer(Collider2D col)
    {
        // No contact effects while dying, or while the player is stunned, falling or not
        // damageable.
        if (CurrentState(_dieState) || _player.Stunning || _player.FallingDown || !_player.Damageable || _player.Falling)
        {
            return;
        }
        // A player touching the top of the boss is made to slip off.
        if(_currentState != _dieState && _player.IsCollideBottom(this))
        {
            _player.OnSlip(_collider);
        }

        if(CurrentState(_jokeState))
            _player.OnDamaged(this, _config.BodyDamage, _config.BodyForce, Direction);

        // During a jump, Fall and Recovery push the player opposite to the facing direction,
        // PreJump and Landing do nothing, and the remaining steps (Jump, OnAir) push along the
        // facing direction.
        if(CurrentState(_jumpState))
        {
            if (_jumpProgress == JumpState.Fall || _jumpProgress == JumpState.Recovery)
            {
                _player.OnDamaged(this, _config.BodyDamage, _config.BodyForce, Direction.Reverse());
            }
            else if (_jumpProgress == JumpState.PreJump || _jumpProgress == JumpState.Landing)
            {
            }
            else
            {
                _player.OnDamaged(this, _config.BodyDamage, _config.BodyForce, Direction);
            }
        }
    }

    /// <summary>
    /// Spawns the configured push-out bullet at the boss's position, aimed along Direction, or
    /// against it when reserve is true.
    /// </summary>
    void PushOut(bool reserve = false)
    {
        if(reserve)
            BulletManager.CreateEnemyBullet(_config.PushOutBullet, transform.position, this, Direction.Reverse(), true);
        else
            BulletManager.CreateEnemyBullet(_config.PushOutBullet, transform.position, this, Direction, true);
    }

    public void OnEnterTop(Collider2D col) { }
    public void OnEnterBottom(Collider2D col) { }
    public void OnEnterRight(Collider2D col) { }
    public void OnEnterLeft(Collider2D col) { }
    public void OnExitBottom(Collider2D col) { }
    public void OnExitTop(Collider2D col) { }
    public void OnExitRight(Collider2D col) { }
    public void OnExitLeft(Collider2D col) { }
    /// <summary>
    /// A point 60% of the way from the left spot to the right spot, raised 3.5 and moved 10 back.
    /// For example, left x = -20 and right x = 0 give x = -8, y + 3.5 and z - 10.
    /// </summary>
    public Vector3 CenterArenaPos { get {
            return Vector3.Lerp(_leftSidePos, _rightSidePos, 0.6f) + Vector3.up * 3.5f + Vector3.back * 10;
        }
    }

    public override EnemyType EnemyType => EnemyType.Gorilla;

    /// <summary>
    /// Clearing _appearActing enables the phase cycle in stand and the curve-driven jumps.
    /// </summary>
    void StartFight()
    {
        MainGame.MainPlayer.Resume();
        _appearActing = false;
    }

    protected override void OnStart()
    {
        base.OnStart();
       
        // Added first because InitRangedAttack passes it to the boomerang.
        _ghostEffect = gameObject.AddComponent<GhostingEffect>();
        InitArena();
        InitJump();
        InitStoned();
        InitClipLenght();
        InitRangedAttack();
        InitState();
        InitPhase();
        // Needs the boomerang created by InitRangedAttack above.
        _ghostEffect.Init(_config, _boomerang.transform);
        SimpleSingleton<MainGameUI>.Instance.DelayWinUI = _config.DieDuration;
        Messenger.AddListener(EventID.LoseGame, OnLoseGame);

        // Must run after InitArena, which reads the spawn position that this moves away from.
        HideGorilla();
    }

    void HideGorilla()
    {
        // Parks the boss 3 units right of and 14 units above the right-side spot; the entrance
        // jump starts from here.
        transform.position = _rightSidePos + new Vector3(3, 14, 0);

        gameObject.SetActive(false);
    }

    void InitArena()
    {
        _rightSidePos = transform.position;
        _leftSidePos = transform.position + Vector3.left * _config.ArenaWidth;
    }

    /// <summary>
    /// On a lost game the boss stands still and stops updating; OnPlayerRevived turns updates back
    /// on.
    /// </summary>
    void OnLoseGame() {
        ChangeState(_standState);
        enabled = false;
    }

    public override void OnPlayerRevived()
    {
        enabled = true;
        base.OnPlayerRevived();
    }

    protected override int ConfigHp {
        get {
            return _config.TotalHp;
        }
    }

    /// <summary>
    /// States update first, then the melee cooldown ticks.
    /// </summary>
    public override void OnFixedUpdate() {
        base.OnFixedUpdate();
        UpdateState();
        UpdateAttackRate();
    }

    public override bool EnableToOverlap(Player player) {
        if(player.FallingDown)    // if player in repeating of death
            return true;
        // Apart from a player in FallingDown, overlap is allowed only once the boss is in its die
        // state.
        return _currentState == _dieState;
    }

    protected override bool HasShadow {
        get
        {
            return true;
        }
    }
    protected override Vector3 ShadowScale {
        get
        {
            return new Vector3(5, 1, 1);
        }
    }

    protected override void OnDie(HDirection direction = HDirection.None) {
        base.OnDie(direction);
        // The collider is re-enabled so that the die state still has one.
        _collider.enabled = true;
        ChangeState(_dieState);
    }

    void Move(Vector3 moveDelta) {
        transform.Translate(moveDelta);
    }

    /// <summary>
    /// Phase1Action needs at least one entry, or indexing it throws. The first action waits for its
    /// own delay.
    /// </summary>
    void InitPhase() {
        _currentPhaseActions = _config.Phase1Action;
        _currentPhaseIndex = 0;
        _phaseCD = _currentPhaseActions[_currentPhaseIndex].delay;
    }

    /// <summary>
    /// Called only from stand, and only on updates where no melee starts, so the cooldown is paused
    /// in every other state.
    /// </summary>
    void UpdatePhase() {
        if(_phaseCD >= 0)
            _phaseCD -= Time.deltaTime;
    }

    /// <summary>
    /// Runs the current action, then moves on. With three actions, after index 2 the index becomes
    /// 3 and wraps to 0, and the cooldown reloads with entry 0's delay. So each entry's delay is
    /// the wait before that entry runs.
    /// </summary>
    void PlayNextPhase() {
        if(_phaseCD > 0) {
            return;
        }

        ExecutePhaseAction();

        if(_currentPhaseIndex >= _currentPhaseActions.Length)
            _currentPhaseIndex = 0;

        _phaseCD = _currentPhaseActions[_currentPhaseIndex].delay;
    }

    /// <summary>
    /// An action outside the four cases changes no state but still advances the index.
    /// </summary>
    void ExecutePhaseAction() {
        switch(_currentPhaseActions[_currentPhaseIndex].action) {
            case GorillaAction.SummonMinion:
                ChangeState(_summonState);
                break;
            case GorillaAction.ThrowBoomerang:
                ChangeState(_rangedAttackState);
                break;
            case GorillaAction.SummonRock:
                ChangeState(_callStoneState);
                break;
            case GorillaAction.ChangePosition:
                ChangeState(_jumpState);
                break;
        }
        _currentPhaseIndex++;
    }

    /// <summary>
    /// Call-stone uses the Stand2 clip and arms the push-out timer.
    /// </summary>
    void OnEnterCallStone() {
        AnimationTrigger = HashDictionary.Stand2;
        _pushOutRate = _config.PushOutRate;
        _calledStone = false;
    }

    void OnUpdateCallStone() {
        // After CallStoneDelay, stones rain on the side the boss stands on. _stateTime is reset so
        // that CallStoneDuration is measured from the rain.
        if(!_calledStone && _stateTime > _config.CallStoneDelay) {
            BossStone.Instance.MakeItRain(_leftSide);
            _calledStone = true;
            _stateTime = 0;
        }
        // Ends in the stoned state, where a stone drops on the boss itself.
        if(_calledStone && _stateTime > _config.CallStoneDuration) {
            ChangeState(_stonedState);
        }

        // Fires a push-out bullet and effect every PushOutRate seconds for the whole state.
        _pushOutRate -= Time.deltaTime;
        if(_pushOutRate < 0)
        {
            PushOut(false);
            EffectFactory.Instance.CallStone.Create(transform.position, Direction);
            _pushOutRate = _config.PushOutRate;
        }
    }

    void OnExitCallStone() {

    }

    void InitState() {
        _standState = new BaseState(OnEnterStand, OnUpdateStand, OnExitStand);
        _meleeAttackState = new BaseState(OnEnterMeleeAttack, OnUpdateMeleeAttack, OnExitMeleeAttack);
        _rangedAttackState = new BaseState(OnEnterRangedAttack, OnUpdateRangedAttack, OnExitRangedAttack);
        _dieState = new BaseState(OnEnterDie, OnUpdateDie, OnExitDie);
        _summonState = new BaseState(OnEnterSummon, OnUpdateSummon, OnExitSummon);
        _preAttackState = new BaseState(OnEnterPreAttack, OnUpdatePreAttack, OnExitPreAttack);
        _jokeState = new BaseState(OnEnterJoke, OnUpdateJoke, OnExitJoke);
        _callStoneState = new BaseState(OnEnterCallStone, OnUpdateCallStone, OnExitCallStone);
        _stonedState = new BaseState(OnEnterStoned, OnUpdateStoned, OnExitStoned);
        _jumpState = new BaseState(OnEnterJump, OnUpdateJump, OnExitJump);
        // Entering stand can immediately switch to joke through OnEnterStand.
        _currentState = _standState;
        _currentState.Enter();
    }

    void UpdateState() {
        _stateTime += Time.deltaTime;
        _currentState.Update();
    }

    /// <summary>
    /// _stateTime is cleared before Exit and Enter, so an Enter that itself calls ChangeState
    /// (stand into joke) still starts from zero.
    /// </summary>
    void ChangeState(BaseState newState) {
        _stateTime = 0;
        _currentState.Exit();
        _currentState = newState;
        _currentState.Enter();
    }

    bool CurrentState(BaseState state) {
        return _currentState == state;
    }

    bool CurrentState(params BaseState[] states) {
        for(int i = 0; i < states.Length; ++i) {
            if(states[i] == _currentState)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Clears stones, the boomerang and summoned minions, then plays the die clip facing the
    /// player.
    /// </summary>
    void OnEnterDie() {
        BossStone.Instance.ClearStone();
        _boomerang.Disappear();
        BossSummon.Instance.KillAll();
        AnimationTrigger = HashDictionary.Die;
        SetDirectionToPlayer();
    }

    static TweenCallback aus;

    void OnUpdateDie() {
        if(_stateTime > DieDisappearTime) {
            Destroy(gameObject);
        }
    }

    void OnExitDie() {

    }

    /// <summary>
    /// In the entrance the summon clip's length is used, so this ends together with StartFight.
    /// </summary>
    void OnEnterJoke() {
        if (_appearActing)
        {
            _jokeTime = _summonAnimLength;
            AnimationTrigger = HashDictionary.Summon;
        }
        else
        {
            AnimationTrigger = HashDictionary.Stand2;
            _jokeTime = _jokeAnimLength;
        }
    }

    void OnUpdateJoke() {
        if(_stateTime > _jokeTime) {
            ChangeState(_standState);
        }
    }

    void OnExitJoke() {
    }

    void InitJump() {
        _cachePlatform = Platform;
    }

    void OnEnterJump() {
        _jumpProgress = JumpState.PreJump;
        Collider.enabled = true;
        // Faces the side it currently stands on, which is opposite to the landing spot chosen
        // after the flip below.
        Direction = _leftSide ? HDirection.Left : HDirection.Right;
        if (_appearActing)
            Direction = HDirection.Left;
        AnimationTrigger = HashDictionary.PreJump;
        // Stretches the pre-jump clip to fill PreJumpDuration. A 1.0 s clip with a 0.5 s duration
        // gives speed 2; it is set back to 1 when the Jump step starts.
        Animator.speed = _preJumpAnimLenght / _config.PreJumpDuration;
        // After the flip, _leftSide names the destination, and so the side the boss stands on
        // after landing.
        _leftSide = !_leftSide;
    }

    /// <summary>
    /// A full jump lasts PreJumpDuration, then the jump clip length, then JumpDuration (split
    /// evenly between OnAir and Fall), then LandingDuration, before returning to stand.
    /// </summary>
    void OnUpdateJump() {
        switch(_jumpProgress) {
            case JumpState.PreJump:
                if(_stateTime > _config.PreJumpDuration) {
                    AnimationSpeed = 1;
                    AnimationTrigger = HashDictionary.Jump;
                    // The effect prefab's own position acts as an offset from the boss.
                    EffectFactory.Instance.JumpEffect.Create(transform.position + EffectFactory.Instance.JumpEffect.transform.position);
                    _jumpProgress = JumpState.Jump;
                    _stateTime = 0;
                }
                break;
            case JumpState.Jump:
                if(_stateTime > _jumpAnimLength) {
                    PushOut();
                    DetachPlatform();
                    var pos = _leftSide ? _leftSidePos : _rightSidePos;
                    // The entrance uses a single arc of height 15 onto the spot. Otherwise X and Y
                    // are tweened separately, with the configured ease curves shaping the path.
                    if (_appearActing)
                        transform.DOJump(pos, 15, 1, _config.JumpDuration).SetEase(Ease.InQuad);
                    else
                    {
                        transform.DOMoveX(pos.x, _config.JumpDuration).SetEase(_config.JumpCurveX);
                        // The Y target is JumpHeight above the take-off height, so the vertical
                        // path depends on the shape of JumpCurveY.
                        transform.DOMoveY(transform.position.y + _config.JumpHeight, _config.JumpDuration).SetEase(_config.JumpCurveY);
                    }
                    _jumpProgress = JumpState.OnAir;
                    _stateTime = 0;
                }
                break;
            case JumpState.OnAir:
                // OnAir and Fall each last half of JumpDuration, so landing coincides with the end
                // of the tweens.
                if(_stateTime > _config.JumpDuration * 0.5f) {
                    AnimationTrigger = HashDictionary.Fall;
                    _jumpProgress = JumpState.Fall;
                    _stateTime = 0;
                }
                break;
            case JumpState.Fall:
                if(_stateTime > _config.JumpDuration * 0.5f) {
                    AnimationTrigger = HashDictionary.Recovery;
                    EffectFactory.Instance.LandingEffect.Create(transform.position + EffectFactory.Instance.LandingEffect.transform.position);
                    // On landing the camera shakes and the push-out goes against the facing
                    // direction, before the cached platform is reattached.
                    CameraManager.Instance.Shake(0.1f, 10, 0.5f);
                    PushOut(true);
                    AttachPlatform(_cachePlatform);
                    _jumpProgress = JumpState.Landing;
                    _stateTime = 0;
                }
                break;
            case JumpState.Landing:
                if(_stateTime > _config.LandingDuration) {
                    ChangeState(_standState);
                }
                break;
        }
    }

    void OnExitJump() {
        Collider.enabled = true;
    }

    /// <summary>
    /// CheckAttack has already chosen between the upward and forward attack through
    /// _isMeleeAttackUp.
    /// </summary>
    void OnEnterMeleeAttack() {
        SetDirectionToPlayer();
        if(_isMeleeAttackUp) {
            _meleeBulletTime = _config.MeleeUpBulletTime;
            _meleeLifeTime = _meleeUpAnimLength;
            AnimationTrigger = HashDictionary.AttackUp;
        } else {
            _meleeBulletTime = _config.MeleeBulletTime;
            _meleeLifeTime = _meleeAnimLength;
            AnimationTrigger = HashDictionary.Attack;
        }
        _isMeleeAttacked = false;
    }

    void OnUpdateMeleeAttack() {
        // The bullet and effect spawn once per attack; _isMeleeAttacked blocks repeats.
        if(!_isMeleeAttacked && _stateTime > _meleeBulletTime) {
            var effect = _isMeleeAttackUp ? EffectFactory.Instance.StandAttackUp : EffectFactory.Instance.StandAttack;
            effect.Create(transform.TransformPoint(effect.transform.position), Direction);

            var bullet = _isMeleeAttackUp ? _config.MeleeUpBullet : _config.MeleeBullet;
            BulletManager.CreateEnemyBullet(bullet, transform.position, this, Direction);
            _isMeleeAttacked = true;
        }
        if(_stateTime > _meleeLifeTime + _config.MeleeHoldTime) {
            ChangeState(_standState);
        }
    }

    void OnExitMeleeAttack() {
        ResetMeleeAttackRate();
    }

    /// <summary>
    /// The chain runs stand, then pre-attack, then melee, then stand, with MeleeDelayTime as the
    /// wind-up.
    /// </summary>
    void OnEnterPreAttack() {
        AnimationTrigger = HashDictionary.PreAttack;
    }

    void OnUpdatePreAttack() {
        if(_stateTime > _config.MeleeDelayTime) {
            ChangeState(_meleeAttackState);
        }
    }

    void OnExitPreAttack() {

    }

    /// <summary>
    /// One boomerang instance is created here and reused for every throw.
    /// </summary>
    void InitRangedAttack() {
        _boomerang = _config.BoomerangPrefab.Create().GetComponent<Boomerang>();
        _boomerang.Init(_config, this, _ghostEffect);
    }

    void OnEnterRangedAttack() {
        _isThrowedBoomerang = false;
        _isCatchedBoomerang = false;
        _isReady = false;
        AnimationTrigger = HashDictionary.PreBoomerang;
    }

    /// <summary>
    /// Sequence: after RangedReadyTime the throw clip starts; after RangedBulletTime it throws;
    /// when the boomerang's progress passes BoomerangCatchMoment it catches; after the catch clip
    /// it returns to stand. _stateTime is reset at each of the first three steps.
    /// </summary>
    void OnUpdateRangedAttack() {
        if(!_isThrowedBoomerang) {
            if(!_isReady && _stateTime >= _config.RangedReadyTime) {
                _isReady = true;
                AnimationTrigger = HashDictionary.Boomerang;
                _stateTime = 0;
            } else if(_isReady && _stateTime >= _config.RangedBulletTime) {
                ThrowBoomerang();
                PushOut();
            }
        }
        if (_isThrowedBoomerang && !_isCatchedBoomerang && _boomerang.OverallProgress > _config.BoomerangCatchMoment) {
            CatchBoomerang();
            PushOut();
        }
        if (_isCatchedBoomerang && _stateTime >= _catchAnimLength) {
            ChangeState(_standState);
        }
    }

    void OnExitRangedAttack() {

    }

    void ThrowBoomerang() {
        // The X offset is mirrored by facing. An offset of (2, 1, 0) while facing left gives x -
        // 2, y + 1.
        var throwPos = transform.position + new Vector3(_config.BoomerangOffset.x * Direction.Sign(), _config.BoomerangOffset.y, _config.BoomerangOffset.z);
        _boomerang.Throw(throwPos, Direction);
        _isThrowedBoomerang = true;
        _stateTime = 0;
    }

    void CatchBoomerang() {
        AnimationTrigger = HashDictionary.GetBoomerang;
        _isCatchedBoomerang = true;
        _stateTime = 0;
    }

    void OnEnterStand() {
        SetDirectionToPlayer();

        // Random.Range with ints excludes the upper bound, so this yields 0 to 100. A JokeChance
        // of 0.3 passes for 0 to 29, which is 30 out of 101 values.
        int jokeLucky = UnityEngine.Random.Range(0, 100 + 1);
        if(jokeLucky < _config.JokeChance * 100 && !_joked) {
            // _joked is cleared on the other branch, so a joke never follows a joke.
            _joked = true;
            ChangeState(_jokeState);
        } else {
            _joked = false;
            if(AnimationTrigger != HashDictionary.Stand) {
                AnimationTrigger = HashDictionary.Stand;
            }
        }
    }

    /// <summary>
    /// A melee check takes priority over the phase cycle. Phase actions also need the entrance to
    /// be over and StandTime of total standing.
    /// </summary>
    void OnUpdateStand() {
        _totalStandTime += Time.deltaTime;
        if(CheckAttack()) {
            return;
        }
        UpdatePhase();
        if (!_appearActing && _totalStandTime >= _config.StandTime) {
            PlayNextPhase();
        }
    }

    void OnExitStand() {

    }

    /// <summary>
    /// The stone and the stun effect are children of the boss and stay hidden until needed. The
    /// stun offset uses the facing at start.
    /// </summary>
    void InitStoned() {
        _stoneFallDuration = _stoneHeight / _config.StoneFallSpeed;
        _stone = _config.StonePrefab.Create(transform).transform;
        _stone.SetShow(false);
        _stunEffect = EffectFactory.Instance.EnemyStun.Create(transform);
        _stunEffect.transform.localPosition = new Vector3(0.8f * Direction.Sign(), 3, 0);
        _stunEffect.SetShow(false);
    }

    void OnEnterStoned() {
        _hitStone = false;
        _stone.SetShow(true);
        // Positions are in the boss's local space: the stone starts _stoneHeight above StoneHitPos
        // and falls linearly onto it.
        _stone.position = transform.TransformPoint(_config.StoneHitPos + Vector3.up * _stoneHeight);
        // When the stone lands it is hidden, the stun effect is shown, and a hit effect spawns if
        // one is configured.
        _stone.DOMove(transform.TransformPoint(_config.StoneHitPos), _stoneFallDuration).SetEase(Ease.Linear).OnComplete(() => {
            _stone.SetShow(false);
            _stunEffect.SetActive(true);
            if(SingletonScriptableObject<EffectFactory>.Instance.StoneHitEffect != null) {
                SingletonScriptableObject<EffectFactory>.Instance.StoneHitEffect.Create().transform.position = _stone.position + SingletonScriptableObject<EffectFactory>.Instance.StoneHitEffect.transform.position;
            }
        });
        AnimationTrigger = HashDictionary.Stand;
    }

    void OnUpdateStoned() {
        // The hit clip starts 0.2 s before the stone lands. StunTime is then counted from that
        // moment.
        if(!_hitStone && _stateTime > _stoneFallDuration - 0.2f) {
            AnimationTrigger = HashDictionary.Hit;
            _hitStone = true;
            _stateTime = 0;
        }
        if(_hitStone && _stateTime > _config.StunTime) {
            ChangeState(_standState);
        }
    }

    void OnExitStoned() {
        _stunEffect.SetActive(false);
    }

    /// <summary>
    /// False when no BossSummon instance exists; otherwise BossSummon decides.
    /// </summary>
    bool CanSummon {
        get {
            if(BossSummon.Instance == null)
                return false;
            return BossSummon.Instance.CanSummon;
        }
    }

    void OnEnterSummon() {
        AnimationTrigger = HashDictionary.Summon;
        _summoned = false;
    }

    void OnUpdateSummon() {
        // Summons at 80% of the clip, for example at 1.6 s of a 2 s clip, and returns to stand at
        // 2 s.
        if(_stateTime >= _summonAnimLength * 0.8f && !_summoned) {
            _summoned = true;
            BossSummon.Instance.Summon(false);
        }
        if(_stateTime >= _summonAnimLength) {
            ChangeState(_standState);
        }
    }

    void OnExitSummon() {

    }

    void OnEnterWalk() {
    }

    /// <summary>
    /// Turns toward the player every update, attacks if CheckAttack starts one, and otherwise
    /// approaches or backs off.
    /// </summary>
    void OnUpdateWalk() {
        SetDirectionToPlayer();
        if(CheckAttack()) {
            return;
        }
        ChasePlayer();
    }

    void OnExitWalk() {

    }

    /// <summary>
    /// Only when the cooldown is over; the forward range is tested before the upward range.
    /// </summary>
    bool CheckAttack() {
        if(IsMeleeReady) {
            if(_player.IsOverlap(transform, _config.MeleeRange)) {
                _isMeleeAttackUp = false;
                ChangeState(_preAttackState);
                return true;
            }else if(_player.IsOverlap(transform, _config.MeleeUpRange)) {
                _isMeleeAttackUp = true;
                ChangeState(_preAttackState);
                return true;
            }
        }
        return false;
    }

    void ChasePlayer() {
        float sign = Mathf.Sign(_player.transform.position.x - transform.position.x);
        // The gap between the facing collider edges. With the player to the right, a player left
        // edge of 5 and a boss right edge of 3 give 2.
        float playerDist = Mathf.Abs(sign > 0 ? _player.ColliderLeft - ColliderHelper.Right(Collider) : _player.ColliderRight - ColliderHelper.Left(Collider));

        bool back = false;
        // Inside StandRange it switches to stand. Closer than the minimum it backs off with Move2,
        // and farther than the maximum it approaches. For example, a gap of 2 against a range of
        // [3, 6] backs off.
        if(_config.StandRange.IsInRange(playerDist)) {
            ChangeState(_standState);
            return;
        } else if(playerDist < _config.StandRange.Min) {
            back = true;
        }

        if(back) {
            if(AnimationTrigger != HashDictionary.Move2) {
                AnimationTrigger = HashDictionary.Move2;
            }
            Move(new Vector3(_config.WalkSpeed * Time.deltaTime * -sign, 0, 0));
            
        } else {
            if(AnimationTrigger != HashDictionary.Move) {
                AnimationTrigger = HashDictionary.Move;
            }
            Move(new Vector3(_config.WalkSpeed * Time.deltaTime * sign, 0, 0));
        }
    }
}
