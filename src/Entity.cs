/*
 * Base behaviour for the characters in a level. It records the movement made in the current
 * physics step, keeps the entity parented to the platform it stands on, holds hit points in an
 * HPComponent, and turns incoming hits into death, burning, falling or stun. Start runs in a fixed
 * order: optional shadow, snapping down onto a platform, building the HP component, the OnStart
 * hook, saving position and scale, then registering with EntityManager. EntityManager then calls
 * OnFixedUpdate, which clears the step deltas that Translate sets, and afterwards
 * OnLateFixedUpdate. Every OnDamaged overload packs its arguments into a DamageData3 and ends in
 * the virtual OnDamaged(DamageData3).
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

[SelectionBase]
public class Entity : ObjectBehaviour, IDamageable
{
    protected TransformComponent _transformCmp = new TransformComponent();
    protected AnimationComponent _animationCmp = new AnimationComponent();

    // Color Component
    private ColorComponent _colorCmp;
    /// <summary>
    /// True while the damage tint is showing; PlayDamagedEffect checks it so a hit during the tint
    /// does nothing more.
    /// </summary>
    private bool _isColorChanged;

    // components
    protected HPComponent _hpCmp;

    // colliders
    protected Collider2D _platform;

    protected EntityShadow _shadow;
    /// <summary>
    /// Parent captured in Awake; DetachPlatform restores it when platform parenting ends.
    /// </summary>
    private Transform _transformParent;
    /// <summary>
    /// Sender of the latest hit. OnDamaged overwrites it and the damaged direction before any
    /// check, so even a rejected hit updates both.
    /// </summary>
    private ObjectBehaviour _damageSender;
    /// <summary>
    /// Movement passed to the last Translate call. OnFixedUpdate zeroes both values each step, so
    /// they describe only the current step.
    /// </summary>
    private float _deltaX;
    private float _deltaY;
    /// <summary>
    /// Compared with a hit's force in OnDamaged: only a force strictly greater than this knocks a
    /// Fallable entity down.
    /// </summary>
    private int _weight = 1;

    /// <summary>
    /// Remembers the requested shadow visibility, so SetShow(true) does not reveal a shadow that
    /// SetShowShadow turned off.
    /// </summary>
    protected bool _showShadow = true;
    private HDirection _damagedDirection = HDirection.None;

    protected int _level = 1;

    /// <summary>
    /// Position at the end of the previous late fixed update. The next field holds the scale saved
    /// by SetShow(false) so it can be restored.
    /// </summary>
    private Vector3 _lastPosition;
    private Vector3 _lastScale;

    /// <summary>
    /// Margin below the camera's bottom edge used by IsValidPosition.
    /// </summary>
    private static readonly float MinOffsetY = 16.199999f;

    public virtual bool IsPlayer { get { return false; } }

    public virtual bool IsEnemy { get { return false; } }

    /// <summary>
    /// Starting hit points given to the HP component in OnStart; subclasses override it.
    /// </summary>
    protected virtual int ConfigHp
    {
        get
        {
            return 0;
        }
    }

    public virtual bool Fallable { get { return true; } }

    public virtual bool CanBeDamagedByObstacle(ObstacleBehaviour obstacle)
    {
        return true;
    }

    protected virtual bool CanBeDamagedBy(ObjectBehaviour damageSender, HDirection damagedDirection)
    {
        return true;
    }

    protected virtual bool CanBeBurned { get { return false; } }

    public virtual void SetPaused(bool paused)
    {
    }

    /// <summary>
    /// Runs the action immediately when the delay is zero or negative. Otherwise it runs the action
    /// after that many seconds in a coroutine, which stops if the GameObject is deactivated or
    /// destroyed.
    /// </summary>
    protected void DelayCallAction(float delayTime, System.Action action)
    {
        if (delayTime > 0)
        {
            StartCoroutine(CallActionCoroutine(delayTime, action));
        }
        else
        {
            action();
        }
    }

    private System.Collections.IEnumerator CallActionCoroutine(float delayTime, System.Action action)
    {
        yield return new UnityEngine.WaitForSeconds(delayTime);
        action();
    }

    /// <summary>
    /// Builds the color component once, on first use. It targets the child Animator's transform
    /// when there is one, else this entity's own transform.
    /// </summary>
    private void InitColorComponent()
    {
        if (_colorCmp == null)
        {
            Animator animator = GetComponentInChildren<Animator>();

            _colorCmp = new ColorComponent();
            _colorCmp.Construct(animator != null ? animator.transform : transform);
        }
    }

    /// <summary>
    /// Parents the new instance under this entity, then copies the prefab's local position and
    /// scale, so the instance sits at the prefab's offset relative to the entity. A null prefab
    /// returns null.
    /// </summary>
    public GameObject CreateChild(GameObject prefab)
    {
        if (prefab != null)
        {
            GameObject instance = Instantiate(prefab);
            Transform trans = instance.transform;
            trans.SetParent(transform);
            trans.localPosition = prefab.transform.localPosition;
            trans.localScale = prefab.transform.localScale;
            return instance;
        }

        return null;
    }

    public virtual void DestroyEffect(GameObject effect)
    {
        if (effect != null)
        {
            DestroyObject(effect);
        }
    }

    /// <summary>
    /// Spawns the effect at the entity's position, facing its direction, and attaches a Timer. If
    /// the prefab carries an AutoDestroyBehaviour, doneCallback is handed to it. Unlike the
    /// PlayEffect overloads, this method uses the prefab without a null check.
    /// </summary>
    public virtual GameObject PlayAttackEffect(GameObject prefab, System.Action<GameObject> doneCallback)
    {
        GameObject effect = prefab.CreateWithLocal(transform.position, this.Direction);
        effect.AddComponent<Timer>();

        AutoDestroyBehaviour destroyBehaviour = effect.GetComponent<AutoDestroyBehaviour>();
        if (destroyBehaviour != null)
        {
            destroyBehaviour.Callback = doneCallback;
        }

        return effect;
    }

    /// <summary>
    /// Tints with the configured damaged color and schedules the return to white after the
    /// configured time. While a tint is active, further calls do nothing, so rapid hits neither
    /// stack nor extend it.
    /// </summary>
    protected virtual void PlayDamagedEffect()
    {
        InitColorComponent();

        if (!_isColorChanged)
        {
            _isColorChanged = true;
            EffectConfig config = EffectConfig.Instance;
            _colorCmp.Color = config.DamagedColor;
            DelayCallAction(config.DamagedTime, () =>
            {
                _colorCmp.Color = Color.white;
                _isColorChanged = false;
            });
        }
    }

    /// <summary>
    /// Flips the sibling when the entity faces left, using the same negative x scale test as
    /// Direction.
    /// </summary>
    public GameObject PlaySiblingEffect(GameObject prefab, Vector3? offset = null)
    {
        if (prefab == null)
            return null;

        return prefab.CreateSibling(transform, offset, transform.localScale.x < 0);
    }

    public GameObject PlayEffect(GameObject prefab, Vector3 position, HDirection direction)
    {
        if (prefab != null)
        {
            return prefab.Create(position, direction);
        }

        return null;
    }

    public GameObject PlayEffect(GameObject prefab, HDirection direction)
    {
        if (prefab != null)
        {
            return prefab.CreateWithLocal(transform.position, direction);
        }

        return null;
    }

    /// <summary>
    /// Calls are compiled out unless the TEXT_ENABLED symbol is defined; the body is empty in both
    /// cases.
    /// </summary>
    [System.Diagnostics.Conditional("TEXT_ENABLED")]
    public void SetText(string text)
    {
    }

    public virtual MoveHelper MoveHelper
    {
        get { return null; }
    }

    public Animator Animator
    {
        get { return _animationCmp.Animator; }
    }

    public int AnimationTrigger
    {
        get
        {
            return _animationCmp.Trigger;
        }
        set
        {
            _animationCmp.Trigger = value;
        }
    }

    public float AnimationSpeed
    {
        set
        {
            _animationCmp.Speed = value;
        }
    }

    /// <summary>
    /// Reads and writes the SortingGroup on this object. Without one, the getter returns 0 and the
    /// setter does nothing.
    /// </summary>
    public int SortingOrder
    {
        get
        {
            SortingGroup group = GetComponent<SortingGroup>();
            return group != null ? group.sortingOrder : 0;
        }
        set
        {
            SortingGroup group = GetComponent<SortingGroup>();
            if (group != null)
            {
                group.sortingOrder = value;
            }
        }
    }

    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }

    /// <summary>
    /// Backed by the HP component, which is only created in Start, so the HP members cannot be used
    /// before Start has run.
    /// </summary>
    public virtual int Hp
    {
        get
        {
            return _hpCmp.Count;
        }
        set
        {
            _hpCmp.Count = value;
        }
    }

    public int TotalHp
    {
        get
        {
            return _hpCmp.Total;
        }
    }

    /// <summary>
    /// Hit points already lost: for example, 5 total with 3 left gives 2.
    /// </summary>
    public int LostHp
    {
        get
        {
            return _hpCmp.Total - _hpCmp.Count;
        }
    }

    public Collider2D Platform
    {
        get
        {
            return _platform;
        }
    }

    /// <summary>
    /// Facing is read from the sign of the x scale: negative means left, zero or positive means
    /// right. It is written through the transform component.
    /// </summary>
    public HDirection Direction
    {
        get
        {
            return transform.localScale.x < 0 ? HDirection.Left : HDirection.Right;
        }
        set
        {
            _transformCmp.Direction = value;
        }
    }

    public void SetDirection(bool right)
    {
        this.Direction = right ? HDirection.Right : HDirection.Left;
    }

    public HDirection OppositeDirection
    {
        get { return this.Direction.Reverse(); }
    }

    public ObjectBehaviour DamageSender
    {
        get
        {
            return _damageSender;
        }
        protected set
        {
            _damageSender = value;
        }
    }

    public HDirection DamagedDirection
    {
        get
        {
            return _damagedDirection;
        }
        protected set
        {
            _damagedDirection = value;
        }
    }

    /// <summary>
    /// Grounded means a platform collider is attached; only AttachPlatform and DetachPlatform
    /// change that field.
    /// </summary>
    public virtual bool IsGround
    {
        get
        {
            return _platform != null;
        }
    }

    public virtual bool IsAir
    {
        get
        {
            return !IsGround;
        }
    }

    /// <summary>
    /// Based on the deltas from the last Translate in the current step; OnFixedUpdate resets them.
    /// </summary>
    public bool IsMoved
    {
        get
        {
            return _deltaX != 0 || _deltaY != 0;
        }
    }

    public bool MovingDown
    {
        get { return _deltaY < 0; }
    }

    public float DeltaX
    {
        get
        {
            return _deltaX;
        }
    }

    public float DeltaY
    {
        get
        {
            return _deltaY;
        }
        protected set
        {
            _deltaY = value;
        }
    }

    public override Vector3 LastPosition
    {
        get
        {
            return _lastPosition;
        }
    }

    /// <summary>
    /// Transform position raised by half the collider height.
    /// </summary>
    public Vector3 CenterPosition
    {
        get
        {
            Vector3 position = transform.position;
            position.y += ColliderHelper.Height(_collider) * 0.5f;
            return position;
        }
    }

    public void TurnAbout()
    {
        this.Direction = this.Direction.Reverse();
    }

    public int Weight
    {
        get
        {
            return _weight;
        }
        protected set
        {
            _weight = value;
        }
    }

    protected virtual bool SnapGround
    {
        get
        {
            return true;
        }
    }

    protected virtual bool HasShadow
    {
        get
        {
            return false;
        }
    }

    protected virtual Vector3 ShadowScale
    {
        get
        {
            return Vector3.one;
        }
    }

    public virtual bool Died
    {
        get
        {
            return _hpCmp.IsEmpty;
        }
    }

    public virtual bool Damageable
    {
        get
        {
            return !_hpCmp.IsEmpty;
        }
    }

    public virtual bool Stunning { get { return false; } }

    public bool Removed { get; set; }

    /// <summary>
    /// Captures the scene parent before any platform parenting replaces it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _transformParent = transform.parent;
    }

    void Start()
    {
        // shadow
        if (HasShadow)
        {
            _shadow = EffectManager.AddShadow(this);
            _shadow.transform.localScale = ShadowScale;
            // A shadow hidden through SetShowShadow before Start stays hidden once it is created.
            if (!_showShadow)
            {
                _shadow.SetShow(false);
            }
        }

        // attach platform
        if (SnapGround)
        {
            // The search starts just under the collider's bottom, so the entity begins standing on
            // the first platform found below it.
            AttachPlatform(transform.position.x, ColliderHelper.Bottom(_collider) - 0.01f);
        }

        // Built before OnStart, because the base OnStart constructs it with ConfigHp.
        _hpCmp = BuildHPComponent();

        OnStart();

        _lastPosition = transform.position;
        _lastScale = transform.localScale;

        // Registration only queues the entity; it receives step callbacks after EntityManager's
        // next merge.
        EntityManager.AddEntity(this);
    }

    protected virtual HPComponent BuildHPComponent()
    {
        return new HPComponent();
    }

    /// <summary>
    /// Overrides should call this base version, or the transform, animation and HP components stay
    /// unconstructed.
    /// </summary>
    protected virtual void OnStart()
    {
        _transformCmp.Construct(transform);
        _transformCmp.DirectionChangedCallback = OnDirectionChanged;

        _animationCmp.Construct(GetComponentInChildren<Animator>());
        
        _hpCmp.Construct(ConfigHp);
    }

    protected virtual void OnDirectionChanged(HDirection direction)
    {
    }

    /// <summary>
    /// The shadow is a separate object, so it is destroyed here. Removal from EntityManager only
    /// sets the Removed flag, and the list entry disappears in the manager's next LateFixedUpdate.
    /// </summary>
    protected override void OnDestroy()
    {
        // shadow
        if (_shadow != null)
        {
            Destroy(_shadow.gameObject);
        }

        EntityManager.RemoveEntity(this);
        base.OnDestroy();
    }

    /// <summary>
    /// Called at the start of each step. Clearing the deltas makes IsMoved, MovingDown and
    /// IsCollideBottom reflect only movement made in this step.
    /// </summary>
    public virtual void OnFixedUpdate()
    {
        _deltaX = 0;
        _deltaY = 0;
    }

    /// <summary>
    /// Runs after the step's movement. It updates the animation component and stores the position
    /// that LastPosition reports until the next late step.
    /// </summary>
    public virtual void OnLateFixedUpdate()
    {
        _animationCmp.Update();

        _lastPosition = transform.position;
    }

    public virtual bool CanDamagedBy(BulletType type)
    {
        return false;
    }

    public void SetAnimationTrigger(int trigger)
    {
        _animationCmp.Trigger = trigger;
    }

    /// <summary>
    /// Hides by shrinking the x and y scale to 0.01 instead of deactivating, saving the scale
    /// first; showing restores the saved scale. While hidden, the x scale is positive, so Direction
    /// reads Right.
    /// </summary>
    public void SetShow(bool show)
    {
        if (show)
        {
            transform.localScale = _lastScale;
            if (_shadow != null && _showShadow)
            {
                _shadow.SetShow(true);
            }
        }
        else
        {
            _lastScale = transform.localScale;

            var scale = transform.localScale;
            scale.x = scale.y = 0.01f;
            transform.localScale = scale;

            if (_shadow != null)
            {
                _shadow.SetShow(false);
            }
        }
    }

    public void SetShowShadow(bool show)
    {
        _showShadow = show;
        if (_shadow != null)
        {
            _shadow.SetShow(show);
        }
    }

    /// <summary>
    /// Stores the deltas before moving, so the step's queries see this movement.
    /// </summary>
    public void Translate(float deltaX, float deltaY)
    {
        _deltaX = deltaX;
        _deltaY = deltaY;

        _transformCmp.Translate(deltaX, deltaY);
    }

    public virtual void OnGameFinished(bool win)
    {
    }

    public virtual void OnPlayerRevived()
    {
    }

    /// <summary>
    /// Casts a line maxDistance straight down from (x, y) into the shared Cache.RaycastHits buffer.
    /// It returns the first hit, in the order returned, that ColliderHelper accepts as a platform,
    /// or null when none qualifies.
    /// </summary>
    protected Collider2D GetBelowPlatform(float x, float y, float maxDistance = 10)
    {
        RaycastHit2D[] hits = Cache.RaycastHits;
        int count = Physics2D.LinecastNonAlloc(new Vector2(x, y), new Vector2(x, y - maxDistance), hits);
        for (int i = 0; i < count; ++i)
        {
            Collider2D platform = hits[i].collider;
            if (platform != null && ColliderHelper.IsPlatform(platform))
            {
                return platform;
            }
        }

        return null;
    }

    /// <summary>
    /// Clamps x so the collider stays inside the platform's edges inset by CollisionPadding, then
    /// moves the entity vertically so the collider bottom meets the platform top. Example: platform
    /// left 0, padding 0.1, collider width 1 and x 0.2 give left = 0 + 0.1 - (0.2 - 0.5) = 0.4, so
    /// x becomes 0.6 and the collider's left edge lands at 0.1.
    /// </summary>
    protected bool AttachPlatform(float x, float y)
    {
        Collider2D platform = GetBelowPlatform(x, y);
        if (platform != null)
        {
            float half = ColliderHelper.Width(_collider) * 0.5f;
            float left = ColliderHelper.Left(platform) + Configs.CollisionPadding - (x - half);
            if (left > 0)
            {
                x += left;
            }
            else
            {
                // Only checked when the left edge already fits, so a left shift is never followed
                // by a right one.
                float right = ColliderHelper.Right(platform) - Configs.CollisionPadding - (x + half);
                if (right < 0)
                {
                    x += right;
                }
            }

            Vector3 position = transform.position;
            position.x = x;
            position.y += ColliderHelper.Top(platform) - ColliderHelper.Bottom(_collider);
            transform.position = position;

            AttachPlatform(platform);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Parenting to the platform's transform makes the entity follow a moving platform; SetParent
    /// keeps the current world position.
    /// </summary>
    protected void AttachPlatform(Collider2D platform)
    {
        _platform = platform;
        transform.SetParent(platform.transform); // attach parent
    }

    public void DetachPlatform()
    {
        _platform = null;
        transform.SetParent(_transformParent); // deattach parent
    }

    /// <summary>
    /// Each convenience overload builds a DamageData3 and passes it to the virtual
    /// OnDamaged(DamageData3). A one-argument call binds to that overload because C# prefers a
    /// candidate that needs no default argument.
    /// </summary>
    public bool OnDamaged(MonoBehaviour sender, int damage, int force, HDirection direction)
    {
        return OnDamaged(DamageData3.Create(sender, damage, force, direction));
    }

    public bool OnDamaged(MonoBehaviour sender, int damage, int force, float downSlideDistance, HDirection direction)
    {
        DamageData3 data = DamageData3.Create(sender, damage, force, direction);
        data.SetDownSlideDistance(downSlideDistance);

        return OnDamaged(data);
    }

    public bool OnDamaged(MonoBehaviour sender, int damage, int force, HDirection direction, Collider2D collider,
        GameObject effectPrefab)
    {
        DamageData3 data = DamageData3.Create(sender, damage, force, direction);
        data.SetAABB(collider);
        data.SetEffectPrefab(effectPrefab);

        return OnDamaged(data);
    }

    public bool OnDamaged(MonoBehaviour sender, int damage, int force, Direction direction)
    {
        return OnDamaged(DamageData3.Create(sender, damage, force, direction));
    }

    public bool OnDamaged(int damage, int force, HDirection direction)
    {
        return OnDamaged(DamageData3.Create(null, damage, force, direction));
    }

    public bool OnDamaged(int damage, int force, Direction direction)
    {
        return OnDamaged(DamageData3.Create(null, damage, force, direction));
    }

    /// <summary>
    /// Same as the virtual overload, but by default it hands the data back to its pool afterwards,
    /// so the caller must not reuse the data unless returnToPool is false.
    /// </summary>
    public bool OnDamaged(DamageData3 data, bool returnToPool = true)
    {
        bool beSucceed = OnDamaged(data);
        if (returnToPool)
        {
            data.ReturnToPool();
        }

        return beSucceed;
    }

    protected virtual void OnStun(HDirection direction)
    {
    }

    protected virtual void OnFall(HDirection direction, float downSlideDistance)
    {
    }

    protected virtual void OnBurned(float burnTime)
    {
    }

    /// <summary>
    /// Disabling the collider takes it out of physics queries and contacts.
    /// </summary>
    protected virtual void OnBurnedDie()
    {
        _collider.enabled = false;
    }

    /// <summary>
    /// Forcing hit points to zero makes Died true and Damageable false; the collider is also
    /// disabled.
    /// </summary>
    protected virtual void OnDie(HDirection direction = HDirection.None)
    {
        Hp = 0;
        _collider.enabled = false;
    }

    public float ColliderLeft
    {
        get { return ColliderHelper.Left(_collider); }
    }

    public float ColliderRight
    {
        get { return ColliderHelper.Right(_collider); }
    }

    public bool IsOverlap(float x1, float y1, float x2, float y2)
    {
        return ColliderHelper.IsOverlap(_collider, x1, y1, x2, y2);
    }

    public bool IsOverlap(Collider2D collider)
    {
        return ColliderHelper.IsOverlap(_collider, collider);
    }

    public bool IsOverlap(Entity entity)
    {
        return ColliderHelper.IsOverlap(_collider, entity.Collider);
    }

    /// <summary>
    /// True only when this entity moved down in the current step. Straight-down movement counts
    /// without any geometry test, while diagonal downward movement is tested against the other
    /// collider by ColliderHelper. For example, deltaX 0 and deltaY -0.2 return true wherever the
    /// other entity is.
    /// </summary>
    public bool IsCollideBottom(Entity other)
    {
        if (!IsMoved)
            return false;

        if (_deltaY == 0)
            return false;

        if (_deltaX == 0)
        {
            return _deltaY < 0;
        }

        if (_deltaY < 0)
        {
            return ColliderHelper.IsCollideBottom(_collider, other._collider, _deltaX, _deltaY);
        }

        return false;
    }

    /// <summary>
    /// False only for a living entity without a platform that sits more than MinOffsetY below the
    /// camera's bottom edge; dead or grounded entities always pass.
    /// </summary>
    protected bool IsValidPosition()
    {
        if (!this.Died)
        {
            if (this.Platform == null)
            {
                if (transform.position.y < CameraManager.CameraBottom - MinOffsetY)
                {
                    return false;
                }
            }
        }
        
        return true;
    }

    /// <summary>
    /// Editor-only gizmo whose calls are compiled out of player builds. The rectangle spans from
    /// the entity's x to range units left or right, and from offsetY up to offsetY plus height
    /// above its position.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
	protected void DrawRange(float range, float offsetY, float height, bool isLeft, Color color)
    {
        Vector3 position = transform.position;
        float x1 = position.x;
        float y1 = position.y + offsetY;
        float x2 = isLeft ? (x1 - range) : (x1 + range);
        float y2 = y1 + height;

        GizmosHelper.FillRect(x1, y1, x2, y2, color);
	}

    public virtual bool CanDamagedBy(ObjectType type)
    {
        return false;
    }

    /// <summary>
    /// Resolves one hit, in this order: record the sender and direction, reject the hit if already
    /// dead, handle obstacle hits, then, unless the damage is forced, let Damageable and
    /// CanBeDamagedBy reject it.
    /// </summary>
    public virtual bool OnDamaged(DamageData3 data)
    {
        int damage = data.Damage;
        int force = data.Force;
        HDirection direction = data.HDirection;

        _damageSender = data.CastSender<ObjectBehaviour>();
        _damagedDirection = direction;

        if (_hpCmp.IsEmpty)
        {
            return false;
        }

        // check sender is obstacle
        if (data.IsSenderObstacle())
        {
            // An enemy hit by an obstacle always dies. It is thrown toward the hit's left or right
            // side, opposite its facing when hit from below, or with no direction when hit from
            // above. The hit counts as handled even when no direction matches.
            Direction damageDirection = data.Direction;
            if (this.IsEnemy)
            {
                if (DirectionHelper.IsLeft(damageDirection))
                {
                    OnDie(HDirection.Left);
                }
                else if (DirectionHelper.IsRight(damageDirection))
                {
                    OnDie(HDirection.Right);
                }
                else if (DirectionHelper.IsDown(damageDirection))
                {
                    OnDie(this.Direction.Reverse());
                }
                else if (DirectionHelper.IsUp(damageDirection))
                {
                    OnDie();
                }
                return true;
            }
            else if (this.IsPlayer)
            {
                // A player hit from above goes to OnHitSpike and stops here. When hit from below,
                // its damaged direction becomes opposite its facing and it continues through the
                // normal damage path.
                Player player = (Player)(object)this;
                if (DirectionHelper.IsUp(damageDirection))
                {
                    player.OnHitSpike(data);
                    return true;
                }
                else if (DirectionHelper.IsDown(damageDirection))
                {
                    _damagedDirection = this.Direction.Reverse();
                }
            }
        }

        // Forced damage skips both the Damageable and CanBeDamagedBy checks.
        if (!data.IsForceDamage)
        {
            if (!this.Damageable)
            {
                return false;
            }

            if (!CanBeDamagedBy(_damageSender, _damagedDirection))
            {
                return false;
            }
        }

        // Burning applies only to entities that allow it and to hits with a positive burn time. It
        // replaces the color flash, the usual death and the fall or stun reaction.
        bool isBurningDamaged = this.CanBeBurned && data.BurnTime > 0;

        // playe damaged effect
        if (damage > 0)
        {
            if (!isBurningDamaged)
            {
                PlayDamagedEffect();
            }

            GameObject effectPrefab = data.EffectPrefab;
            if (effectPrefab != null)
            {
                // The effect appears at the centre of the hit area's overlap with this collider,
                // facing the damaged direction.
                PlayEffect(effectPrefab, data.GetIntersectionCenter(_collider), _damagedDirection);
            }

            // Zero or negative damage skips this block entirely, with no HP change and no effects.
            // If hit points reach zero, the hit ends in a burned or normal death and skips the
            // reaction below; for example, 3 HP and 3 damage call OnDie with the damaged
            // direction.
            this.Hp -= damage;
            if (_hpCmp.IsEmpty)
            {
                if (isBurningDamaged)
                {
                    OnBurnedDie();
                }
                else
                {
                    OnDie(_damagedDirection);
                }
                return true;
            }
        }

        // burned
        if (isBurningDamaged)
        {
            // Reaction for a surviving entity: burning comes first, then a fall when the entity is
            // Fallable and the force exceeds Weight, otherwise a stun. With Weight 1, force 2
            // makes it fall and force 1 only stuns.
            OnBurned(data.BurnTime);
        }
        else if (this.Fallable && force > this.Weight)
        {
            OnFall(_damagedDirection, data.DownSlideDistance);
        }
        else
        {
            OnStun(_damagedDirection);
        }

        return true;
    }

    /// <summary>
    /// These movement hooks are empty here. FallDownHelper calls them, and its HMoveBy completion
    /// callback only runs if an override invokes it.
    /// </summary>
    public virtual void HMoveBy(float delta, float speed, HDirection direction, System.Action callback)
    {
    }

    public virtual void JumpUp(Parabola2 parabola, HDirection direction)
    {
    }

    public virtual void JumpUp(Parabola2 parabola, float top, HDirection direction)
    {
    }

    public virtual void JumpDown(Parabola2 parabola, HDirection direction)
    {
    }

    public virtual void StopMove()
    {
    }
}
