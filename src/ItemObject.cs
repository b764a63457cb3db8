/*
 * Collectible item that is launched with physics, becomes collectable after a ready time, blinks
 * near the end of its life and is then handed back to ItemManager. Awake builds the collision
 * handler, physics movement, config-derived lifetime and value, and shadow. Init (for a launch) or
 * PutItemInScene (for a fixed placement) then arms it. FixedUpdate integrates PhysicsMovement3,
 * lets CollisionHandler3 adjust the velocity and translates the transform, while collision
 * callbacks pass through this object to the movement and shadow. Update moves it from Idle to
 * Blink to Disappeared from _timeCount and _lifeTime; collecting, the end-game flight and
 * disappearing all finish with ItemManager.ReturnItem.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class ItemObject : MonoBehaviour, ICollectable, IPoolListener, ICollisionListener
{
    /// <summary>
    /// Seconds before the end of life at which blinking starts, used only for types with an
    /// animation.
    /// </summary>
    private static readonly float BlinkTime = 0.7777778f;
    
    /// <summary>
    /// Init adds a random extra lifetime between these bounds to the configured lifetime.
    /// </summary>
    private static readonly float MinExtraLifeTime = 0f;
    private static readonly float MaxExtraLifeTime = 1f;

    /// <summary>
    /// World units per second for flights to the coin bar; duration is distance / 20.
    /// </summary>
    private static readonly float MoveSpeed = 20f;

    enum ItemState
    {
        Idle,
        Blink,
        Disappeared,
        Collected
    }

    [SerializeField, HideInInspector] private ItemType _itemType = ItemType.Coin;

    /// <summary>
    /// Defaults to -1 and is passed to ItemConfig as is.
    /// </summary>
    [SerializeField, HideInInspector] private int _level = -1;

    /// <summary>
    /// -1 means "not set": Value and InitItem fall back to ItemConfig while _value is negative, and
    /// Update skips Idle timing while _timeCount or _lifeTime is negative.
    /// </summary>
    protected int _value = -1;
    protected float _timeCount = -1;
    protected float _configLifeTime = -1;
    protected float _lifeTime = -1;
    /// <summary>
    /// Starts true, so an item placed with PutItemInScene and never Init'd counts as ready; Init
    /// clears it.
    /// </summary>
    private bool _isReady = true;
    protected float _blinkTime = -1;

    /// <summary>
    /// Returning -1 disables blinking, because Update requires _blinkTime &gt; 0.
    /// </summary>
    private static float GetBlinkTime(ItemType type) => type.HasAnimation() ? BlinkTime : -1;

    private CollisionHandler3 _collisionHandler;
    private PhysicsMovement3 _physicsMovement;
    private ShadowComponent2 _shadowComponent;

    protected Animator _animator;
    protected Collider2D _collider;
    public Collider2D Collider => _collider;

    private ItemState _itemState;

    /// <summary>
    /// Invoked when the ready time elapses after Init, before IsReady turns true.
    /// </summary>
    public Callback OnReady;

    public bool IsReady => _isReady;

    private bool _showingNotification;

    public int Value
    {
        get => _value < 0 ? ItemConfig.Instance.GetItemData(_itemType, _level).Value : _value;
    }

    public ItemType ItemType
    {
        get { return _itemType; }
        set { _itemType = value; }
    }

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    /// <summary>
    /// Places a static item: physics off, collisions on but not allowed to move it, and _timeCount
    /// set to -1 so Update never ages it.
    /// </summary>
    public void PutItemInScene(Vector3 pos)
    {
        transform.position = pos;
        // Only items without an Animator are built through AnimationItem.
        if (_animator == null)
        {
            var animationItem = GetComponentInChildren<AnimationItem>();
            if (animationItem != null)
            {
                animationItem.Construct(_itemType, _level, 0);
            }
        }

        // Both Init calls return early when their objects already exist, so repeated placement
        // reuses them.
        InitMovement();

        InitCollision();
        _physicsMovement.Enabled = false;
        _collisionHandler.Enabled = true;
        _collisionHandler.CanMove = false;

        _timeCount = -1;
        _itemState = ItemState.Idle;
    }

    private void Awake()
    {
        _animator = GetComponentInChildren<Animator>();
        // _collider must be fetched before InitCollision, which passes it to CollisionHandler3.
        _collider = GetComponent<Collider2D>();

        InitCollision();
        InitMovement();
        InitItem();
        InitShadow();

        OnAwake();
    }

    void InitShadow()
    {
        _shadowComponent = new ShadowComponent2(transform, 1);
    }

    void InitItem()
    {
        // Lifetime and value are read once while still negative; changing ItemType or Level
        // afterwards does not refresh them.
        if (_configLifeTime < 0)
        {
            _configLifeTime = ItemConfig.Instance.GetItemData(_itemType, _level).LifeTime;
        }

        if (_value < 0)
        {
            _value = ItemConfig.Instance.GetItemData(_itemType, _level).Value;
        }

        _blinkTime = GetBlinkTime(_itemType);
    }

    private void InitCollision()
    {
        if (_collisionHandler != null)
            return;
        _collisionHandler = new CollisionHandler3(_collider);
        _collisionHandler.CollisionListener = this;
    }

    private void InitMovement()
    {
        if (_physicsMovement != null)
            return;
        _physicsMovement = new PhysicsMovement3();
        _physicsMovement.BounceMagnitude = ItemConfig.Instance.BounceMagnitude;
        _physicsMovement.AirDrag = ItemConfig.Instance.AirDrag;
        _physicsMovement.GroundDrag = ItemConfig.Instance.GroundDrag;
        _physicsMovement.GravityScale = ItemConfig.Instance.GravityScale;
    }

    /// <summary>
    /// Arms a launched item. The lifetime is the configured lifetime plus 0–1 s, e.g. a config
    /// value of 5 gives 5–6 s. The item is not ready until ReadyTime passes, and startForce becomes
    /// the initial velocity.
    /// </summary>
    public void Init(Vector3 spawnPos, Vector3 startForce)
    {
        _itemState = ItemState.Idle;
        _timeCount = 0;
        _lifeTime = _configLifeTime + Random.Range(MinExtraLifeTime, MaxExtraLifeTime);
        
        _isReady = false;

        transform.position = spawnPos;
        _collisionHandler.Reset();
        if (_animator == null)
        {
            var animationItem = GetComponentInChildren<AnimationItem>();
            if (animationItem != null)
            {
                animationItem.Construct(_itemType, _level, -1);
            }
        }

        _collisionHandler.Enabled = true;
        _collisionHandler.CanMove = true;

        _physicsMovement.Enabled = true;
        _physicsMovement.Reset();
        // Reset zeroes the velocity, so InitVelocity has to come after it.
        _physicsMovement.InitVelocity(startForce);

        OnInitialize();
        _shadowComponent.InitShadow();
    }

    /// <summary>
    /// Idle counts time, raises readiness once, then enters Blink or disappears at end of life.
    /// Blink only waits for end of life. Disappeared and Collected do nothing here.
    /// </summary>
    private void Update()
    {
        switch (_itemState)
        {
            case ItemState.Idle:
                // Placed or held items (_timeCount -1) never age.
                if (_timeCount < 0 || _lifeTime < 0)
                    return;
                _timeCount += Time.deltaTime;
                if (!_isReady && _timeCount >= ItemConfig.Instance.ReadyTime)
                {
                    if (!_isReady && OnReady != null)
                    {
                        OnReady();
                    }

                    _isReady = true;
                    var mainPlayer = MainGame.MainPlayer;
                    if (mainPlayer != null)
                        mainPlayer.OnItemReady(this);
                }

                // Checked before the end-of-life test, so an animated item enters Blink before
                // disappearing. For example, a lifetime of 5.5 s with a blink time of about 0.78 s
                // switches at about 4.72 s and disappears at 5.5 s.
                if (_lifeTime - _timeCount <= _blinkTime && _blinkTime > 0)
                {
                    OnBlink();
                }
                else if (_timeCount >= _lifeTime)
                {
                    OnDisappear();
                }

                break;

            case ItemState.Blink:
                _timeCount += Time.deltaTime;

                if (_timeCount >= _lifeTime)
                {
                    OnDisappear();
                }

                break;
        }
    }

    private void FixedUpdate()
    {
        // Velocity is integrated first; CollisionHandler3 may then change it in place, so the
        // transform moves only by the corrected step.
        _physicsMovement.Update(Time.fixedDeltaTime);
        var movement = _physicsMovement.CurrentVelocity;

        _collisionHandler.FixMovement(ref movement);

        transform.Translate(movement * Time.fixedDeltaTime);
    }

    private void LateUpdate()
    {
        _collisionHandler.LateUpdate();
        _shadowComponent.LateUpdate();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        _collisionHandler.OnTriggerEnter(col);
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        _collisionHandler.OnTriggerExit(col);
    }

    /// <summary>
    /// Refused when already collected or while 0 &lt; _timeCount &lt; ReadyTime; a _timeCount of 0
    /// or -1 (just initialised, placed or held) is accepted.
    /// </summary>
    public bool Collect()
    {
        if (_itemState == ItemState.Collected)
            return false;
        if (_timeCount > 0 && _timeCount < ItemConfig.Instance.ReadyTime)
            return false;
        _collisionHandler.Enabled = false;
        _physicsMovement.Enabled = false;
        OnCollected();
        return true;
    }

    public virtual void OnAwake()
    {
    }

    public virtual void OnInitialize()
    {
    }

    public virtual void OnIdle()
    {
        _itemState = ItemState.Idle;
    }

    public virtual void OnBlink()
    {
        _itemState = ItemState.Blink;
        BlinkItem();
    }

    public virtual void OnDisappear()
    {
        _itemState = ItemState.Disappeared;
        DisappearItem();
    }

    /// <summary>
    /// The state is set to Collected before CollectItem returns the item; ItemCollected is
    /// broadcast afterwards with this item.
    /// </summary>
    public virtual void OnCollected()
    {
        if (_itemType == ItemType.Coin)
        {
            // Pops up text when collected
            FloatSprite.Create(SpriteFactory.Instance.CoinFloatNumber(_level), transform.position);
        }
        else if (_itemType == ItemType.Gem)
        {
            FloatSprite.Create(SpriteFactory.Instance.GemNumberSprite, transform.position);
        }


        _itemState = ItemState.Collected;
        CollectItem();

        Messenger.Broadcast(EventID.ItemCollected, this);
    }

    private void CollectItem()
    {
        SoundManager.PlaySound(SoundID.CoinCollect);

        // Random vertical nudge of -0.1 to 0.2 units before the effect is positioned.
        transform.TranslateY(Random.Range(-0.1f, 0.2f));
        var prefab = EffectFactory.Instance.GetItemEffect(_itemType);
        var effect = prefab.Create();
        // The effect lands at the item position plus the effect prefab's local position.
        effect.transform.position = transform.position + EffectFactory.Instance.GetItemEffect(_itemType).transform.localPosition;

        var child = EffectFactory.Instance.GetItemEffectChild(_itemType);
        if (child != null)
        {
            // The child effect is attached to the main player rather than to the item.
            child.Create(MainGame.MainPlayer.transform, MainGame.MainPlayer.transform.position);
        }


        ItemManager.ReturnItem(this);
    }

    private void BlinkItem()
    {
        var animationItem = GetComponentInChildren<AnimationItem>();
        if (animationItem != null)
        {
            animationItem.Blink();
        }
    }

    private void DisappearItem()
    {
        ItemManager.ReturnItem(this);
    }

    public void OnReset()
    {
    }

    /// <summary>
    /// Stops lifetime counting by setting _timeCount to -1, which also lets Collect accept the
    /// item.
    /// </summary>
    public void HoldItemEndGame()
    {
        _timeCount = -1;
        _itemState = ItemState.Idle;
    }
    
    /// <summary>
    /// Disables physics and collisions, moves the renderers to the UI sorting layer and flies the
    /// item to the coin bar; 10 units of distance take 0.5 s. On arrival the item is returned and
    /// _value is added to the coin bar.
    /// </summary>
    public void CollectEndGame()
    {
        _collisionHandler.Enabled = false;
        _physicsMovement.Enabled = false;
        if (_animator != null)
        {
            // Each child of the Animator's transform is expected to carry a SpriteRenderer.
            for (int i = 0; i < _animator.transform.childCount; i++)
            {
                var sr = _animator.transform.GetChild(i).GetComponent<SpriteRenderer>();
                sr.sortingLayerID = Constants.SortingLayerUIID;
            }
        }
        else
        {
            var animationItem = GetComponentInChildren<AnimationItem>();
            if (animationItem != null)
            {
                animationItem.SortingLayerID = Constants.SortingLayerUIID;
            }
        }

        var targetPos = (Vector2) SimpleSingleton<MainGameUI>.Instance.CoinBar.AddResourcePos;
        var duration = Vector2.Distance(transform.position, targetPos) / MoveSpeed;
        PlusEffectUI.FlyWorldObjToUI(transform, targetPos, duration, () =>
        {
            ItemManager.ReturnItem(this);
            SimpleSingleton<MainGameUI>.Instance.CoinBar.AddDirect(_value);
        });
    }

    /// <summary>
    /// Tweens t from 0 to 1 along the straight line to the target's starting position, plus the
    /// target's later displacement, so the item ends on the target even if the target moves.
    /// Duration comes from the initial distance only.
    /// </summary>
    private void MoveToBar(Transform targetTransform, Action callback)
    {
        _collisionHandler.Enabled = false;
        _physicsMovement.Enabled = false;
        var animationItem = GetComponentInChildren<AnimationItem>();
        animationItem.SortingLayerID = Constants.SortingLayerUIID;
        var startPos = transform.position;
        var endPos = targetTransform.position;
        float deltaX = endPos.x - startPos.x;
        float deltaY = endPos.y - startPos.y;
        var duration = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY) / MoveSpeed;
        _shadowComponent.SetShow(false);
        DOTween.To(t =>
                {
                    var targetPos = targetTransform.position;
                    var dx = targetPos.x - endPos.x;
                    var dy = targetPos.y - endPos.y;
                    transform.position = new Vector3(startPos.x + deltaX * t + dx, startPos.y + deltaY * t + dy, 0);
                }, 0, 1,
                duration)
            .OnComplete(
                () =>
                {
                    _shadowComponent.SetShow(true);
                    animationItem.SortingLayerID = Constants.SortingLayerCharacterID;
                    callback();
                });
    }

    /// <summary>
    /// Makes the box collider a square whose side is the sprite's bounds height, e.g. 0.6 gives a
    /// 0.6×0.6 box offset by (0,0.3), so its bottom edge sits on the pivot.
    /// </summary>
    public void FixItem()
    {
        var boxCollider = GetComponent<BoxCollider2D>();
        var spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        boxCollider.size = new Vector2(spriteRenderer.bounds.size.y, spriteRenderer.bounds.size.y);
        boxCollider.offset = new Vector2(0, boxCollider.size.y / 2);
    }

    private void OnDestroy()
    {
    }

    #region Movement

    /// <summary>
    /// This object is the collision handler's listener; it forwards every contact to the physics,
    /// and bottom contacts also go to the shadow.
    /// </summary>
    public void OnEnterTop(Collider2D col)
    {
        _physicsMovement.OnEnterTop(col);
    }

    public void OnEnterBottom(Collider2D col)
    {
        _physicsMovement.OnEnterBottom(col);
        _shadowComponent.OnEnterBottom(col);
    }

    public void OnEnterRight(Collider2D col)
    {
        _physicsMovement.OnEnterRight(col);
    }

    public void OnEnterLeft(Collider2D col)
    {
        _physicsMovement.OnEnterLeft(col);
    }

    public void OnExitBottom(Collider2D col)
    {
        _physicsMovement.OnExitBottom(col);
        _shadowComponent.OnExitBottom(col);
    }

    public void OnExitTop(Collider2D col)
    {
        _physicsMovement.OnExitTop(col);
    }

    public void OnExitRight(Collider2D col)
    {
        _physicsMovement.OnExitRight(col);
    }

    public void OnExitLeft(Collider2D col)
    {
        _physicsMovement.OnExitLeft(col);
    }

    #endregion

    public void ShowNotification(NotificationText text)
    {
        // Only one notification at a time; the flag clears in the callback given to TextManager.
        if (_showingNotification) return;

        _showingNotification = true;
        TextManager.ShowNotification(text, transform.position, (go) => { _showingNotification = false; });
    }
}
