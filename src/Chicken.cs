using UnityEngine;

/// <summary>
/// A chicken wandering on its platform: it walks for a random WalkTime, turning back at the
/// platform's edge or an obstacle, then idles for a random IdleTime and sometimes turns round. It
/// never blocks or hurts the player; a hit that empties its HP kills it, and the body goes after
/// DieDuration.
/// </summary>
public class Chicken : Enemy
{
    [SerializeField]
    private int _totalHp = 1;

    [SerializeField]
    private float _walkSpeed = 1.5f;

    [SerializeField]
    private RangedFloat _walkTime = new RangedFloat(1.5f, 3f);

    [SerializeField]
    private RangedFloat _idleTime = new RangedFloat(1f, 2f);

    [SerializeField]
    private float _dieDuration = 1f;

    [SerializeField]
    private bool _initRight;

    private bool _isWalking;
    private bool _isDead;
    private float _stateTime;

    public bool InitRight
    {
        set { _initRight = value; }
    }

    public override EnemyType EnemyType
    {
        get { return EnemyType.Chicken; }
    }

    protected override int ConfigHp
    {
        get { return _totalHp; }
    }

    public override bool Fallable
    {
        get { return false; }
    }

    public override bool EnableToOverlap(Player player)
    {
        return true;
    }

    protected override void OnStart()
    {
        base.OnStart();
        Direction = _initRight ? HDirection.Right : HDirection.Left;
        StartWalk();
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

        _stateTime -= deltaTime;
        if (_isWalking)
        {
            Walk(deltaTime);
            if (_stateTime <= 0f)
            {
                StartIdle();
            }
        }
        else if (_stateTime <= 0f)
        {
            // Half of the time it sets off the other way.
            if (Random.value < 0.5f)
            {
                TurnAbout();
            }
            StartWalk();
        }
    }

    private void Walk(float deltaTime)
    {
        if (Platform == null)
        {
            return;
        }

        var distance = GetMaxDistance(Direction, _walkSpeed * deltaTime);
        if (distance <= 0f)
        {
            TurnAbout();
            return;
        }
        Translate(distance * Direction.Sign(), 0f);
    }

    private void StartWalk()
    {
        _isWalking = true;
        _stateTime = _walkTime.Random;
        AnimationTrigger = TriggerHelper.Walk;
    }

    private void StartIdle()
    {
        _isWalking = false;
        _stateTime = _idleTime.Random;
        AnimationTrigger = TriggerHelper.Idle;
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        if (_isDead)
        {
            return;
        }
        _isDead = true;
        base.OnDie(direction);
        _stateTime = _dieDuration;
        AnimationTrigger = TriggerHelper.Die;
    }
}
