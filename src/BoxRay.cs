/*
 * Carries one hit's damage settings from an attacker to whatever it hits, together with a 2D box
 * for the hit area. DamageData3 objects are recycled through a static queue. Callers get one from
 * a Create overload, which draws from GetFromPool, then fill it with the Set methods and hand it
 * back with ReturnToPool once the hit has been handled. The embedded AABB value lets a receiver
 * work out where the hit box overlaps its own collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Axis-aligned box stored as min and max corners; it is held by value inside DamageData3 and
/// rebuilt there in place.
/// </summary>
public struct AABB
{
    private float _x1;
    private float _y1;
    private float _x2;
    private float _y2;

    /// <summary>
    /// Sorts each pair so that _x1 &lt;= _x2 and _y1 &lt;= _y2, whatever corner order the caller
    /// passes. For example, (5, 0, 1, 2) stores x 1..5 and y 0..2. Equal values take the else
    /// branch and give a zero-width range.
    /// </summary>
    public void Construct(float x1, float y1, float x2, float y2)
    {
        if (x1 < x2)
        {
            _x1 = x1;
            _x2 = x2;
        }
        else
        {
            _x1 = x2;
            _x2 = x1;
        }
        if (y1 < y2)
        {
            _y1 = y1;
            _y2 = y2;
        }
        else
        {
            _y1 = y2;
            _y2 = y1;
        }
    }

    public void Construct(Collider2D col)
    {
        // The helper fills all four fields, but the y outputs go to _y2 first and then _y1, so
        // which field ends up as the minimum depends on the helper's parameter order rather than
        // on the sorting in the other overload.
        ColliderHelper.GetAABB(col, out _x1, out _y2, out _x2, out _y1);
    }

    public void Reset()
    {
        // Collapses the box to zero size at the origin; DamageData3 does this each time it reuses
        // a pooled instance.
        _x1 = _y1 = _x2 = _y2 = 0;
    }

    /// <summary>
    /// Returns the middle of the overlap between this box and the collider's world bounds, at z 0.
    /// With this box at x 0..4 and bounds at x 2..6, the overlap runs from max(0,2)=2 to
    /// min(4,6)=4, so x is 3. If the two do not overlap, the same formula gives the midpoint of the
    /// gap instead: 0..1 against 3..5 gives 2.
    /// </summary>
    public Vector3 GetIntersectionCenter(Collider2D col)
    {
        var colliderAABB = col.bounds;

        var x = (Mathf.Max(_x1, colliderAABB.min.x) + Mathf.Min(_x2, colliderAABB.max.x)) / 2;
        var y = (Mathf.Max(_y1, colliderAABB.min.y) + Mathf.Min(_y2, colliderAABB.max.y)) / 2;

        return new Vector3(x, y, 0);
    }
}

/// <summary>
/// Mutable damage record. The -1 defaults for slide distance and burn time apply both to new
/// instances and to each reuse from the pool.
/// </summary>
public class DamageData3
{
    private MonoBehaviour _sender;
    private int _damage;
    private int _force;                         // 震退力道
    private Direction _direction;               // 受到的擊飛方向

    private bool _isForceDamage;                // 是否為強制傷害

    // 影響特效與道具掉落機率
    private bool _isSpecialSkill;               // 是否為特殊技能
    private bool _isCritical;                   // 是否為致命一擊

    private float _downSlideDistance = -1;          // 往下滑
    private float _burnTime = -1;                   // 燒毀時間
    private GameObject _effectPrefab;

    /// <summary>
    /// This is a struct field, so the Construct and Reset calls on it change this instance's copy
    /// directly; reading it into a local first would change only the local.
    /// </summary>
    private AABB _aabb;                         // 碰撞區間

    // Getter & Setter
    public MonoBehaviour Sender { get { return _sender; } }
    public int Damage { get { return _damage; } }
    public int Force { get { return _force; } }
    public Direction Direction { get { return _direction; } }
    public HDirection HDirection { get { return DirectionHelper.ToHDirection(_direction); } }
    public bool IsForceDamage { get { return _isForceDamage; } }
    public bool IsSpecialSkill { get { return _isSpecialSkill; } }
    public bool IsCritical { get { return _isCritical; } }
    public float DownSlideDistance { get { return _downSlideDistance; } }
    public float BurnTime { get { return _burnTime; } }
    public GameObject EffectPrefab { get { return _effectPrefab; } }

    // Method
    public void SetSender(MonoBehaviour sender)
    {
        _sender = sender;
    }

    public void SetDamage(int damage)
    {
        _damage = damage;
    }

    public void SetForce(int force)
    {
        _force = force;
    }

    public void SetDirection(Direction direction)
    {
        _direction = direction;
    }

    public void SetDirection(HDirection direction)
    {
        _direction = direction.ToDirection();
    }

    public void SetDirection(bool left)
    {
        // true maps to LEFT and false to RIGHT, so this overload cannot set None.
        _direction = left ? Direction.LEFT : Direction.RIGHT;
    }

    public void SetForceDamage(bool isForceDamage)
    {
        _isForceDamage = isForceDamage;
    }

    public void SetSpecialSkill(bool isSpecialSkill)
    {
        _isSpecialSkill = isSpecialSkill;
    }

    public void SetCritical(bool isCritical)
    {
        _isCritical = isCritical;
    }

    public void SetDownSlideDistance(float downSlideDistance)
    {
        _downSlideDistance = downSlideDistance;
    }

    public void SetBurnTime(float time)
    {
        _burnTime = time;
    }

    public void SetEffectPrefab(GameObject prefab)
    {
        _effectPrefab = prefab;
    }

    public void SetAABB(float x1, float y1, float x2, float y2)
    {
        _aabb.Construct(x1, y1, x2, y2);
    }

    public void SetAABB(Collider2D col)
    {
        _aabb.Construct(col);
    }

    public Vector3 GetIntersectionCenter(Collider2D col)
    {
        return _aabb.GetIntersectionCenter(col);
    }

    public bool IsSenderPlayer()
    {
        if (_sender != null)
        {
            // The null check comes first because of Unity's overloaded null comparison: a
            // destroyed sender compares equal to null and yields false.
            return _sender as Player != null;
        }
        return false;
    }

    public bool IsSenderObstacle()
    {
        if (_sender != null)
        {
            var target = _sender as ObjectBehaviour;
            if (target != null)
            {
                // Only ObjectBehaviour senders whose Type is Obstacle count; every other sender
                // gives false.
                return target.Type == ObjectType.Obstacle;
            }
        }
        return false;
    }

    public bool IsSenderPlayerGun()
    {
        if (_sender != null)
        {
            return _sender as LinearGunBullet != null;
        }
        return false;
    }

    public T CastSender<T>() where T : MonoBehaviour
    {
        if (_sender != null)
        {
            // Gives null both when there is no sender and when the sender is not a T.
            return _sender as T;
        }
        return null;
    }

    /// <summary>
    /// Shared by every DamageData3. Instances wait here between ReturnToPool and the next
    /// GetFromPool, so an instance must not be used after it is returned, and returning the same
    /// one twice would hand it to two callers.
    /// </summary>
    private static Queue<DamageData3> _pool = new Queue<DamageData3>();

    public static DamageData3 GetFromPool()
    {
        // Recycled instances get every value field reset here. Sender and effect prefab are not
        // reset, because ReturnToPool already cleared them. An empty queue falls back to a fresh
        // instance.
        if (_pool.Count > 0)
        {
            var data = _pool.Dequeue();
            data._damage = 0;
            data._force = 0;
            data._direction = Direction.None;
            data._isForceDamage = false;
            data._isSpecialSkill = false;
            data._isCritical = false;
            data._downSlideDistance = -1;
            data._burnTime = -1;
            data._aabb.Reset();
            return data;
        }
        return new DamageData3();
    }

    // Method
    public void ReturnToPool()
    {
        // Object references are cleared so a pooled instance does not keep the sender or prefab
        // alive while it waits.
        _sender = null;
        _effectPrefab = null;
        _pool.Enqueue(this);
    }

    public static void ClearPool()
    {
        // Drops the recycled instances; any still held by callers stay usable and can be returned
        // later.
        _pool.Clear();
    }

    // Creator
    public static DamageData3 Create(MonoBehaviour sender)
    {
        var data = GetFromPool();
        // Only the sender is set; every other field keeps the values GetFromPool left.
        data._sender = sender;

        return data;
    }

    public static DamageData3 Create(MonoBehaviour sender, int damage, int force, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        // Direction, slide distance, burn time, effect prefab and box stay as GetFromPool left
        // them; set those afterwards with the Set methods.
        var data = GetFromPool();
        data._sender = sender;
        data._damage = damage;
        data._force = force;
        data._isForceDamage = isForceDamage;
        data._isSpecialSkill = isSpecialSkill;
        data._isCritical = isCritical;
        return data;
    }

    public static DamageData3 Create(MonoBehaviour sender, int damage, int force, HDirection direction, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        var data = GetFromPool();
        data._sender = sender;
        data._damage = damage;
        data._force = force;
        data._direction = direction.ToDirection();
        data._isForceDamage = isForceDamage;
        data._isSpecialSkill = isSpecialSkill;
        data._isCritical = isCritical;
        return data;
    }

    public static DamageData3 Create(MonoBehaviour sender, int damage, int force, Direction direction, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        var data = GetFromPool();
        data._sender = sender;
        data._damage = damage;
        data._force = force;
        data._direction = direction;
        data._isForceDamage = isForceDamage;
        data._isSpecialSkill = isSpecialSkill;
        data._isCritical = isCritical;
        return data;
    }
}
