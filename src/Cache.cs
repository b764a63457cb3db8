/*
 * Holds shared, preallocated static buffers of colliders, raycast hits, enemies, damageables and
 * floats, plus a reusable pool of enemy lists. Any caller gets the same arrays, so their contents
 * stay valid only until the next user writes into them.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Cache
{
    private static readonly int MaxCapacity = 50;

    /// <summary>
    /// Holds 100 entries; every other buffer here holds MaxCapacity, which is 50.
    /// </summary>
    private static Collider2D[] _colliders = new Collider2D[100];
    public static Collider2D[] Colliders {
        get { return _colliders; }
    }
    
    private static Collider2D[] _colliders2 = new Collider2D[MaxCapacity];
    public static Collider2D[] Colliders2 {
        get { return _colliders2; }
    }
    
    private static ICollidable[] _collidables = new ICollidable[MaxCapacity];
    public static ICollidable[] Collidables {
        get { return _collidables; }
    }
    
    private static RaycastHit2D[] _raycastHits = new RaycastHit2D[MaxCapacity];
    public static RaycastHit2D[] RaycastHits {
        get { return _raycastHits; }
    }
    
    private static Enemy[] _enemies = new Enemy[MaxCapacity];
    public static Enemy[] Enemies {
        get { return _enemies; }
    }
    
    private static IDamageable[] _damageables = new IDamageable[MaxCapacity];
    public static IDamageable[] Damageables {
        get { return _damageables; }
    }
    
    private static float[] _floats = new float[MaxCapacity];
    public static float[] Floats {
        get { return _floats; }
    }
    
    private static float[] _floats2 = new float[MaxCapacity];
    public static float[] Floats2 {
        get { return _floats2; }
    }

    private static Stack<List<Enemy>> _stackEnemies = new Stack<List<Enemy>>(10);
    /// <summary>
    /// Pops a pooled list when one is available and otherwise allocates a new one. Give the list
    /// back with ReturnEnemyList so it can be reused.
    /// </summary>
    public static List<Enemy> GetEnemyList()
    {
        if (_stackEnemies.Count > 0) return _stackEnemies.Pop();

        return new List<Enemy>();
    }
    
    public static void ReturnEnemyList(List<Enemy> enemies)
    {
        // Cleared before pooling, so GetEnemyList always hands out an empty list.
        enemies.Clear();
        _stackEnemies.Push(enemies);
    }
    
    public static void Clear()
    {
        // Drops every pooled list. Later calls to GetEnemyList allocate fresh ones.
        _stackEnemies.Clear();
    }
}
