/*
 * Asset that holds a gun's settings: firing mode, ammo, fire rate, multishot layout, skins, and
 * separate data for normal and special bullets.
 */
using UnityEngine;
using System;

[Serializable]
public class GunData : ScriptableObject {
    [SerializeField]
    private bool _automatic;

    /// <summary>
    /// Integer range limited to 0..5 in the inspector.
    /// </summary>
    [MinMaxRangeInt(0, 5)]
    [SerializeField]
    private RangedInt _specialBulletRate;

    [SerializeField]
    private GameObject _outOfAmmoEffect;

    [Header("Normal Bullet")]
    [SerializeField]
    private GunBulletData _normalBullet;

    [Header("Special Bullet")]
    [SerializeField]
    private GunBulletData _specialBullet;

    [Header("Gun General")]
    [SerializeField]
    private int _ammo = 10;
    /// <summary>
    /// Limited to 0.2..3 in the inspector.
    /// </summary>
    [SerializeField, Range(0.2f, 3)]
    private float _shootRate = 0.3f;

    [Header("Multishot")]
    [SerializeField]
    private int _numBulletPerShot = 1;
    [SerializeField]
    private float _multiShotRate = 0.2f;
    [SerializeField]
    private float _multiShotRangeY = 0.3f;

    [Header("Gun Skin")]
    [SerializeField]
    private Sprite[] _skinSprites = new Sprite[4];

    public int NumBulletPerShot => _numBulletPerShot;

    public float MultiShotRate => _multiShotRate;

    public float MultiShotRangeY => _multiShotRangeY;

    public Sprite[] SkinSprites => _skinSprites;

    public bool Automatic => _automatic;

    public RangedInt SpecialBulletRate => _specialBulletRate;
    
    public int Ammo => _ammo;

    public float ShootRate => _shootRate;

    public GunBulletData NormalBullet => _normalBullet;

    public GunBulletData SpecialBullet => _specialBullet;

    public GameObject OutOfAmmoEffect => _outOfAmmoEffect;
}
