/*
 * ScriptableObject asset holding the tuning for a falling bullet: hit and warning effects, damage,
 * force, fall speed and acceleration, hit sound, and a pool of sprites from which one is picked at
 * random.
 */
using UnityEngine;

public class FallBulletConfig : ScriptableObject
{
    [SerializeField] private GameObject _hitEffect;
    [SerializeField] private GameObject _fallSignalEffect;
    [SerializeField] private Sprite[] _sprites;

    [SerializeField] private int _damage = 1;
    [SerializeField] private int _force = 1;
    [SerializeField] private float _fallSpeed = 3f;
    [SerializeField] private float _accelerateSpeed = 1f;

    [SerializeField] private SoundID _hitSound = SoundID.None;

    public float AccelerateSpeed
    {
        get { return _accelerateSpeed; }
    }

    public GameObject FallSignalEffect
    {
        get { return _fallSignalEffect; }
    }

    public int Damage
    {
        get { return _damage; }
    }

    public int Force
    {
        get { return _force; }
    }

    public float FallSpeed
    {
        get { return _fallSpeed; }
    }

    public GameObject HitEffect
    {
        get { return _hitEffect; }
    }

    public SoundID HitSound
    {
        get { return _hitSound; }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so with three sprites the index is 0, 1 or
    /// 2. An empty array gives index 0 and throws IndexOutOfRangeException.
    /// </summary>
    public Sprite GetRandomSprite()
    {
        return _sprites[Random.Range(0, _sprites.Length)];
    }
}
