/*
 * Resolves named layers once, when the class is first used: the first two fields are layer
 * indices, and the rest are bitmasks for physics queries.
 */
using UnityEngine;

public static class LayerMasks
{
    /// <summary>
    /// NameToLayer returns -1 when the layer name is not defined.
    /// </summary>
    public static readonly int LayerIgnoreItemAndBullet = LayerMask.NameToLayer("IgnoreItemAndBullet");
    public static readonly int LayerIgnoreAll = LayerMask.NameToLayer("TransparentFX");

    public static readonly int Enemy = LayerMask.GetMask("Enemy");
    public static readonly int EnemyBullet = LayerMask.GetMask("EnemyBullet");
    public static readonly int DefaultOrPlatform = LayerMask.GetMask("Default", "Platform");
    public static readonly int DefaultOrEnemy = LayerMask.GetMask("Default", "Enemy");
}
