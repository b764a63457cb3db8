/*
 * Stores one bird level's tuning as a Unity asset: each private serialized field is set in the
 * inspector and read back unchanged through a get-only property, and the class holds no logic and
 * no state of its own. Field initializers are only the values a new asset or a newly added field
 * starts with; saved assets keep their stored values, and renaming a field loses what was stored
 * under the old name.
 */
using UnityEngine;

/// <summary>
/// Tuning of the bird enemy at one level: wandering, chasing, engaging and shooting, carrying and
/// dropping bombs, and how it reacts to being grabbed, thrown and stunned.
/// </summary>
public class BirdConfig : ScriptableObject
{
    /// <summary>
    /// Header attributes only group fields in the inspector; they add no behaviour and change
    /// nothing that is stored.
    /// </summary>
    [Header("Stats")]
    [SerializeField] private int _totalHealth = 30;
    [SerializeField] private int _weight = 5;
    /// <summary>
    /// Initialized with new, so a freshly created asset starts with an EnemyItem instance holding
    /// that type's own defaults rather than an empty reference.
    /// </summary>
    [SerializeField] private EnemyItem _item = new EnemyItem();

    [Header("Fly")]
    [SerializeField, Tooltip("Radius of the idle hover around the body")]
    private float _flyRadius = 0.2f;
    [SerializeField] private float _flySpeed = 0.5f;

    [Header("Wander")]
    [SerializeField, Tooltip("Size of the box around the start it wanders in")]
    private Vector2 _wanderArea = new Vector2(6f, 2f);
    [SerializeField] private float _wanderSpeed = 2f;
    [SerializeField] private float _wanderIdleTime = 1f;
    /// <summary>
    /// Same type as the bombing range below but with a different four-value default; what each
    /// constructor argument means is decided by DetectRange.
    /// </summary>
    [SerializeField] private DetectRange _wanderDetectRange = new DetectRange(6f, 2f, 2f, 6f);

    [Header("Chase")]
    [SerializeField] private float _chaseSpeed = 3f;
    [SerializeField] private float _chasePadding = 0.5f;
    [SerializeField, Tooltip("Pause after reaching a chase point")]
    private float _chaseIdle = 0.5f;
    [SerializeField, Tooltip("Pause before giving up a chase")]
    private float _chaseGiveUpTime = 2f;

    [Header("Engage")]
    [SerializeField, Tooltip("Attack position beside and above the player")]
    private Vector2 _engagePadding = new Vector2(2f, 1f);
    [SerializeField] private float _engageSpeed = 3f;

    [Header("Attack")]
    [SerializeField] private AttackRange _attackRange = new AttackRange();
    [SerializeField, Tooltip("Cooldown between attacks")]
    private float _attackRate = 2f;
    [SerializeField, Tooltip("Time into the attack when the bullet fires")]
    private float _attackTime = 0.3f;
    [SerializeField] private GameObject _attackFx;
    [SerializeField] private GameObject _bulletPrefab;

    [Header("Bomb")]
    [SerializeField] private bool _carryBomb;
    [SerializeField] private Sprite _bombSprite;
    /// <summary>
    /// The default 2 is slower than the 3 used for chasing and engaging.
    /// </summary>
    [SerializeField] private float _carryBombSpeed = 2f;
    [SerializeField, Tooltip("A hit with more force knocks the bomb loose")]
    private int _carryWeight = 5;
    [SerializeField] private DetectRange _bombingDetectRange = new DetectRange(0.5f, 0.5f, 0f, 8f);
    [SerializeField, Tooltip("Height band above the player to bomb from")]
    private RangedFloat _bombingHeightRange = new RangedFloat(3f, 5f);
    [SerializeField, Tooltip("Lock-on time before the bomb drops")]
    private float _lockTime = 1f;

    [Header("Drop")]
    [SerializeField] private Vector3 _dropPadding = new Vector3(0f, -0.5f, 0f);
    [SerializeField] private float _dropIdle = 0.5f;
    [SerializeField] private GameObject _dropEffect;
    [SerializeField] private GameObject _dropBullet;
    [SerializeField] private GameObject _dropFakeBullet;

    [Header("Grabbed")]
    [SerializeField] private Vector2 _grabbedPadding = new Vector2(0.8f, 1f);
    [SerializeField] private float _grabbedSpeed = 5f;

    [Header("Thrown and Fall")]
    [SerializeField] private Parabola2 _fallParabola = new Parabola2(1.5f, 1f, 3f);
    [SerializeField] private float _slideDistance = 1f;

    [Header("Stun and Stand Up")]
    [SerializeField] private float _stunDuration = 2f;
    [SerializeField] private float _standUpDelay = 1f;
    [SerializeField, Tooltip("Time after landing before it can be hit again")]
    private float _standUpVulnerableDelay = 0.5f;

    [Header("Joke")]
    [SerializeField, Range(0, 1), Tooltip("Chance, 0 to 1, to joke instead of wandering")]
    private float _jokeChance = 0.3f;

    /// <summary>
    /// Each property returns its field as stored, with no clamping; the Vector2 and Vector3 ones
    /// return copies, since those types are structs.
    /// </summary>
    public int TotalHealth { get { return _totalHealth; } }

    public int Weight { get { return _weight; } }

    public EnemyItem Item { get { return _item; } }

    public float FlyRadius { get { return _flyRadius; } }

    public float FlySpeed { get { return _flySpeed; } }

    public Vector2 WanderArea { get { return _wanderArea; } }

    public float WanderSpeed { get { return _wanderSpeed; } }

    public float WanderIdleTime { get { return _wanderIdleTime; } }

    public DetectRange WanderDetectRange { get { return _wanderDetectRange; } }

    public float ChaseSpeed { get { return _chaseSpeed; } }

    public float ChasePadding { get { return _chasePadding; } }

    public float ChaseIdle { get { return _chaseIdle; } }

    public float ChaseGiveUpTime { get { return _chaseGiveUpTime; } }

    public Vector2 EngagePadding { get { return _engagePadding; } }

    public float EngageSpeed { get { return _engageSpeed; } }

    public AttackRange AttackRange { get { return _attackRange; } }

    public float AttackRate { get { return _attackRate; } }

    public float AttackTime { get { return _attackTime; } }

    public GameObject AttackFx { get { return _attackFx; } }

    public GameObject BulletPrefab { get { return _bulletPrefab; } }

    public bool CarryBomb { get { return _carryBomb; } }

    public Sprite BombSprite { get { return _bombSprite; } }

    public float CarryBombSpeed { get { return _carryBombSpeed; } }

    public int CarryWeight { get { return _carryWeight; } }

    public DetectRange BombingDetectRange { get { return _bombingDetectRange; } }

    public RangedFloat BombingHeightRange { get { return _bombingHeightRange; } }

    public float LockTime { get { return _lockTime; } }

    public Vector3 DropPadding { get { return _dropPadding; } }

    public float DropIdle { get { return _dropIdle; } }

    public GameObject DropEffect { get { return _dropEffect; } }

    public GameObject DropBullet { get { return _dropBullet; } }

    public GameObject DropFakeBullet { get { return _dropFakeBullet; } }

    public Vector2 GrabbedPadding { get { return _grabbedPadding; } }

    public float GrabbedSpeed { get { return _grabbedSpeed; } }

    public Parabola2 FallParabola { get { return _fallParabola; } }

    public float SlideDistance { get { return _slideDistance; } }

    public float StunDuration { get { return _stunDuration; } }

    public float StandUpDelay { get { return _standUpDelay; } }

    public float StandUpVulnerableDelay { get { return _standUpVulnerableDelay; } }

    public float JokeChance { get { return _jokeChance; } }
}
