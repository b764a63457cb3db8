using UnityEngine;

/// <summary>
/// A worm hanging on a thread. It goes up and down between Top (how far above its spawn point the
/// upper end of its path is) and Height below that, pausing WaitTime at each end; InitDown makes
/// it start downward. The thread runs from an anchor AnchorGap above the upper end down to the
/// worm (PrefabFactory's WormFilamentTop at the anchor and WormFilament stretched to the worm).
/// It never blocks or hurts the player. When killed the thread goes, the worm drops at FallSpeed,
/// and the body goes after DieDuration.
/// </summary>
public class Worm : Enemy
{
    /// <summary>
    /// Used when the spawner gives no path length.
    /// </summary>
    private static readonly float DefaultHeight = 3f;

    [SerializeField]
    private int _totalHp = 1;

    [SerializeField]
    private float _speed = 1.5f;

    [SerializeField]
    private float _waitTime = 1f;

    [SerializeField]
    private float _anchorGap = 1f;

    [SerializeField]
    private float _fallSpeed = 8f;

    [SerializeField]
    private float _dieDuration = 1f;

    [SerializeField]
    private float _top;

    [SerializeField]
    private float _height;

    [SerializeField]
    private bool _initDown;

    private float _upperY;
    private float _lowerY;
    private bool _isMovingDown;
    private float _waitRemain;
    private bool _isDead;
    private float _dieRemain;
    private Transform _filament;
    private Transform _filamentTop;

    public float Top
    {
        get { return _top; }
        set { _top = value; }
    }

    public float Height
    {
        get { return _height; }
        set { _height = value; }
    }

    public bool InitDown
    {
        set { _initDown = value; }
    }

    public override EnemyType EnemyType
    {
        get { return EnemyType.Worm; }
    }

    protected override int ConfigHp
    {
        get { return _totalHp; }
    }

    protected override bool SnapGround
    {
        get { return false; }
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

        var y = transform.position.y;
        _upperY = y + Mathf.Max(_top, 0f);
        _lowerY = _upperY - (_height > 0f ? _height : DefaultHeight);
        _isMovingDown = _initDown;
        _waitRemain = 0f;

        CreateThread();
        UpdateThread();
        AnimationTrigger = TriggerHelper.Walk;
    }

    private void CreateThread()
    {
        var factory = SingletonScriptableObject<PrefabFactory>.Instance;
        if (factory == null)
        {
            return;
        }
        // The thread pieces are not children, so they do not follow the worm's scale.
        if (factory.WormFilament != null)
        {
            _filament = factory.WormFilament.Create(transform.parent).transform;
        }
        if (factory.WormFilamentTop != null)
        {
            _filamentTop = factory.WormFilamentTop.Create(transform.parent).transform;
        }
    }

    /// <summary>
    /// The filament piece is one unit long at scale 1, hanging down from its pivot at the anchor.
    /// </summary>
    private void UpdateThread()
    {
        var position = transform.position;
        var anchorY = _upperY + _anchorGap;
        if (_filamentTop != null)
        {
            _filamentTop.position = new Vector3(position.x, anchorY, position.z);
        }
        if (_filament != null)
        {
            _filament.position = new Vector3(position.x, anchorY, position.z);
            var scale = _filament.localScale;
            scale.y = Mathf.Max(anchorY - position.y, 0f);
            _filament.localScale = scale;
        }
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        var deltaTime = Time.deltaTime;

        if (_isDead)
        {
            Translate(0f, -_fallSpeed * deltaTime);
            _dieRemain -= deltaTime;
            if (_dieRemain <= 0f)
            {
                Destroy(gameObject);
            }
            return;
        }

        if (_waitRemain > 0f)
        {
            _waitRemain -= deltaTime;
            return;
        }

        var y = transform.position.y;
        var step = _speed * deltaTime;
        float targetY;
        if (_isMovingDown)
        {
            targetY = Mathf.Max(y - step, _lowerY);
        }
        else
        {
            targetY = Mathf.Min(y + step, _upperY);
        }
        Translate(0f, targetY - y);

        if ((_isMovingDown && targetY <= _lowerY) || (!_isMovingDown && targetY >= _upperY))
        {
            _isMovingDown = !_isMovingDown;
            _waitRemain = _waitTime;
        }

        UpdateThread();
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        if (_isDead)
        {
            return;
        }
        _isDead = true;
        base.OnDie(direction);
        _dieRemain = _dieDuration;
        AnimationTrigger = TriggerHelper.Die;
        DestroyThread();
    }

    private void DestroyThread()
    {
        if (_filament != null)
        {
            Destroy(_filament.gameObject);
            _filament = null;
        }
        if (_filamentTop != null)
        {
            Destroy(_filamentTop.gameObject);
            _filamentTop = null;
        }
    }

    protected override void OnDestroy()
    {
        DestroyThread();
        base.OnDestroy();
    }
}
