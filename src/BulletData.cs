/*
 * Serialized per-bullet damage multiplier and knockback force.
 */
using UnityEngine;

[System.Serializable]
public class BulletData
{
    [SerializeField]
    private float _damageFactor = 1;
    [SerializeField]
    private int _force = 1;

    public float DamageFactor
    {
        get { return _damageFactor; }
    }

    public int Force
    {
        get { return _force; }
    }

    /// <summary>
    /// The product is truncated toward zero: base 7 with factor 1.5 gives 10.
    /// </summary>
    public int GetDamage(int baseDamage)
    {
        return (int)(baseDamage * _damageFactor);
    }
}
