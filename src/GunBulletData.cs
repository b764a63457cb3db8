/*
 * Serializable settings for one kind of bullet fired by a gun, exposed to the bullet classes as
 * read-only properties.
 */
using UnityEngine;
using System;

[Serializable]
public class GunBulletData {
    [SerializeField]
    private GameObject _bulletPrefab;
    [SerializeField]
    private GameObject _bulletPreview;
    /// <summary>
    /// Above zero, contact damage is replaced by an area hit of this radius when the bullet
    /// finishes.
    /// </summary>
    [SerializeField]
    private float _damageRadius;
    [SerializeField]
    private bool _forceDamage;
    /// <summary>
    /// Keeps the bullet alive after it damages an enemy or a chest.
    /// </summary>
    [SerializeField]
    private bool _passThrough;

    [SerializeField]
    private bool _ignoreOneWay;

    [SerializeField]
    private bool _ignorePlatform;
    [SerializeField]
    private GameObject _shootEffect;
    [SerializeField]
    private GameObject _hitEffect;
    [SerializeField]
    private GameObject _passThroughEffect;
    [SerializeField]
    private int _damage = 5;
    [SerializeField]
    private int _force = 1;
    /// <summary>
    /// Range is compared against the bullet's traveled distance; speed is in units per second.
    /// </summary>
    [SerializeField]
    private float _range = 10;
    [SerializeField]
    private float _speed = 15;
    [SerializeField]
    private SoundID _shootSound = SoundID.None;
    [SerializeField]
    private SoundID _hitSound = SoundID.None;

    /// <summary>
    /// Any value of 0 or more makes hits burn for that long; -1 gives knockback instead.
    /// </summary>
    [Range(-1, 3),SerializeField]
    private float _burnTime = -1;

    [SerializeField]
    private float _lifeTime = 5;
    [SerializeField]
    private float _turnSpeed = 60;

    [SerializeField]
    private float _startAngle = 45;

    public GameObject ShootEffect => _shootEffect;

    public float StartAngle => _startAngle;

    public bool IgnorePlatform => _ignorePlatform;

    public GameObject BulletPrefab => _bulletPrefab;

    public GameObject BulletPreview => _bulletPreview;

    public bool ForceDamage => _forceDamage;

    public float Range => _range;

    public float BurnTime => _burnTime;

    public GameObject HitEffect => _hitEffect;

    public GameObject PassThroughEffect => _passThroughEffect;

    public float Speed => _speed;

    public bool PassThrough => _passThrough;

    public int Damage => _damage;

    public int Force => _force;

    public float LifeTime => _lifeTime;

    public float TurnSpeed => _turnSpeed;

    public bool IgnoreOneWay => _ignoreOneWay;

    public float DamageRadius => _damageRadius;

    public SoundID ShootSound => _shootSound;

    public SoundID HitSound => _hitSound;
}
