using UnityEngine;

/// <summary>
/// The snail. A walking snail crawls along its platform and turns back at edges and obstacles; an
/// idle one stays where it is. A hit that does not kill it sends it into its shell for HideTime:
/// no hit lands while it hides, then it comes out and crawls on. It never blocks or hurts the
/// player, and the body goes DieDuration after death.
/// </summary>
public class Shield : Enemy
{
    [SerializeField]
    private int _totalHp = 2;

    [SerializeField]
    private float _walkSpeed = 0.8f;

    [SerializeField]
    private float _hideTime = 2f;

    [SerializeField]
    private float _dieDuration = 1f;

    [SerializeField]
    private bool _initRight;

    [SerializeField]
    private bool _initWalk = true;

    private bool _isWalking;
    private bool _isHiding;
    private bool _isDead;
    private float _stateTime;

    public bool InitRight
    {
        set { _initRight = value; }
    }

    public bool InitWalk
    {
        set { _initWalk = value; }
    }

    public override EnemyType EnemyType
    {
        get { return EnemyType.Snail; }
    }

    protected override int ConfigHp
    {
        get { return _totalHp; }
    }

    public override bool Fallable
    {
        get { return false; }
    }

    public override bool Damageable
    {
        get { return !_isHiding && base.Damageable; }
    }

    public override bool EnableToOverlap(Player player)
    {
        return true;
    }

    protected override void OnStart()
    {
        base.OnStart();
        Direction = _initRight ? HDirection.Right : HDirection.Left;
        _isWalking = _initWalk;
        AnimationTrigger = _isWalking ? TriggerHelper.Walk : TriggerHelper.Idle;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        var deltaTime = Time.deltaTime;
        if (_isDead)
        {
            _stateTime -= deltaTime;
            if (_stateTime <= 0f)
            {
                Destroy(gameObject);
            }
            return;
        }

        if (!IsValidPosition())
        {
            OnDie(Direction);
            return;
        }

        if (_isHiding)
        {
            _stateTime -= deltaTime;
            if (_stateTime <= 0f)
            {
                _isHiding = false;
                _isWalking = true;
                AnimationTrigger = TriggerHelper.Walk;
            }
            return;
        }

        if (_isWalking && Platform != null)
        {
            var distance = GetMaxDistance(Direction, _walkSpeed * deltaTime);
            if (distance <= 0f)
            {
                TurnAbout();
            }
            else
            {
                Translate(distance * Direction.Sign(), 0f);
            }
        }
    }

    /// <summary>
    /// Called for a hit that did not kill: the snail pulls into its shell.
    /// </summary>
    protected override void OnStun(HDirection direction)
    {
        Hide();
    }

    private void Hide()
    {
        if (_isDead)
        {
            return;
        }
        _isHiding = true;
        _stateTime = _hideTime;
        AnimationTrigger = TriggerHelper.Defense;
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        if (_isDead)
        {
            return;
        }
        _isDead = true;
        _isHiding = false;
        base.OnDie(direction);
        _stateTime = _dieDuration;
        AnimationTrigger = TriggerHelper.Die;
    }
}
