/*
 * Stores tuning data for one boss as a ScriptableObject asset: bullet prefabs, hit points, force
 * and damage, movement and attack timings, two detect ranges, and the collider shapes for standing
 * and crawling. Every value is serialized from the inspector and exposed through a read-only
 * getter that returns it unchanged; nothing is computed here. The field initialisers are only
 * defaults for a new asset, and values saved in the asset replace them.
 */
using System;
using UnityEngine;

public class RhinoConfig : ScriptableObject
{
    [Header("Bullet Prefab")]
    [SerializeField]
    private GameObject _crawlPrepareBullet;

    [SerializeField]
    private GameObject _attackBullet;

    [SerializeField]
    private GameObject _attackUpBullet;

    [Header("General")]
    [SerializeField]
    private Int32 _totalHp = 1;

    [SerializeField]
    private Int32 _force = 1;

    [SerializeField]
    private Int32 _damage = 1;

    /// <summary>
    /// Exposed as is by OnlyDamagedWhenStun; this class does not apply it.
    /// </summary>
    [SerializeField]
    private bool _onlyDamagedWhenStun = true;

    [Space]
    [SerializeField]
    private float _distancePointRight = 10f;

    [SerializeField]
    private float _distancePointLeft = 10f;

    [Header("Summom")]
    [SerializeField]
    private float _summonRate = 5f;

    [Header("Move")]
    [SerializeField]
    private float _moveSpeed = 1.7f;

    [Header("Melee Attack")]
    [SerializeField]
    private float _attackDuration = 2f;

    [SerializeField]
    private float _attackBulletTime = 0.8f;

    /// <summary>
    /// Header may follow SerializeField; the attribute order does not change which field it labels.
    /// </summary>
    [SerializeField]
    [Header("Crawl Attack")]
    private float _crawlAttackStartSpeed = 2f;

    [SerializeField]
    private float _crawlAttackAccSpeed = 0.5f;

    [SerializeField]
    private float _crawlAttackMaxSpeed = 10f;

    [SerializeField]
    [Header("Detect Range")]
    private DetectRange _attackRange = new DetectRange(3f, 0f, 1.4f, 0f);

    [SerializeField]
    private DetectRange _attackRangeUp = new DetectRange(3f, 0f, 3.4f, -1.4f);

    [Header("Stun")]
    [SerializeField]
    private float _stunDuration = 4f;

    [SerializeField]
    [Header("Stand")]
    private float _standDuration = 1;

    [SerializeField]
    [Header("Collider Size")]
    private Vector2 _standColliderSize = new Vector2(0.9f, 2.7f);

    [SerializeField]
    private Vector2 _standColliderOffset = new Vector2(0.15f, 0);

    /// <summary>匍匐姿態</summary>
    [SerializeField]
    [Space]
    private Vector2 _crawlColliderSize = new Vector2(2.7f, 0.9f);

    /// <summary>
    /// The crawl collider is offset 1 on x, against 0.15 when standing.
    /// </summary>
    [SerializeField]
    private Vector2 _crawlColliderOffset = new Vector2(1, 0);


    public bool OnlyDamagedWhenStun
    {
        get { return _onlyDamagedWhenStun; }
    }

    /// <summary>
    /// Returns the prefab reference itself, not a copy; the same holds for the other prefab
    /// getters.
    /// </summary>
    public GameObject AttackBullet
    {
        get { return _attackBullet; }
    }

    public GameObject AttackUpBullet
    {
        get { return _attackUpBullet; }
    }

    public Single AttackBulletTime
    {
        get { return _attackBulletTime; }
    }

    public Single AttackDuration
    {
        get { return _attackDuration; }
    }

    public GameObject CrawlPrepareBullet
    {
        get { return _crawlPrepareBullet; }
    }

    public float StandDuration
    {
        get { return _standDuration; }
    }

    public Single StunDuration
    {
        get { return _stunDuration; }
    }

    public DetectRange AttackRange
    {
        get { return _attackRange; }
    }

    public DetectRange AttackRangeUp
    {
        get { return _attackRangeUp; }
    }

    public Single MoveSpeed
    {
        get { return _moveSpeed; }
    }

    public Int32 TotalHp
    {
        get { return _totalHp; }
    }

    public Int32 Damage
    {
        get { return _damage; }
    }

    public Int32 Force
    {
        get { return _force; }
    }

    public Single SummonRate
    {
        get { return _summonRate; }
    }

    public Single DistancePointLeft
    {
        get { return _distancePointLeft; }
    }

    public Single DistancePointRight
    {
        get { return _distancePointRight; }
    }

    public float CrawlAttackStartSpeed
    {
        get { return _crawlAttackStartSpeed; }
    }

    public float CrawlAttackAccSpeed
    {
        get { return _crawlAttackAccSpeed; }
    }

    public float CrawlAttackMaxSpeed
    {
        get { return _crawlAttackMaxSpeed; }
    }

    public Vector2 StandColliderSize
    {
        get { return _standColliderSize; }
    }

    public Vector2 StandColliderOffset
    {
        get { return _standColliderOffset; }
    }

    public Vector2 CrawlColliderSize
    {
        get { return _crawlColliderSize; }
    }

    public Vector2 CrawlColliderOffset
    {
        get { return _crawlColliderOffset; }
    }
}
