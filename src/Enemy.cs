/*
 * Base behaviour shared by enemies. It caches the main player in OnStart and answers range and
 * same-platform questions against that player. Horizontal movement queries clamp to the current
 * platform's edges, pulled inward by CollisionEps, and then cut back to the first blocking
 * collider that GetNearestObstacle finds. All of these Physics2D area queries write into the
 * shared Cache.Colliders buffer. Trigger callbacks are sorted by collider kind into empty virtual
 * hooks. It also tracks its wave, its drop item and an appearance flag shared with the wave,
 * broadcasts EnemyDied on death, and shows damage numbers for hits on non-boss enemies.
 */
using System;
using UnityEngine;
using Cydavia.Entity.PC;

/// <summary>敵人基類</summary>
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public class Enemy : Entity
{
    /// <summary>
    /// Set in OnStart; the range and same-platform checks dereference it, so they need OnStart to
    /// have run.
    /// </summary>
    protected Player _player;

    /// <summary>敵人所屬的波</summary>
    private Wave _wave;

    /// <summary>掉落獎勵，如果沒有配置單獨掉落，則返回默認掉落配置</summary>
    private EnemyItem _item;

    /// <summary>一波中的存在過的敵人數標記，由 _wave.IsAppeared 構成</summary>
    private Boolean _isAppeared;

    public override ObjectType Type { get { return ObjectType.Enemy; } }

    public override Boolean IsEnemy { get { return true; } }

    public virtual EnemyType EnemyType { get { return global::EnemyType.None; } }

    /// <summary>如果怪物沒有掉物品數據，需要設置默認掉落，否則會沒有物品掉落</summary>
    public virtual EnemyItem DefaultItem { get { return EnemyItem.Default; } }

    /// <summary>敵人能否與 player 重疊</summary>
    public virtual Boolean EnableToOverlap(Player player)
    {
        return false;
    }

    /// <summary>
    /// Edges are pulled inward by CollisionEps, so movement stops just inside the platform.
    /// </summary>
    private Single PlatformLeft { get { return ColliderHelper.Left(_platform) + Configs.CollisionEps; } }
    private Single PlatformRight { get { return ColliderHelper.Right(_platform) - Configs.CollisionEps; } }

    /// <summary>判斷 player 是否與自己處於同一個 platform</summary>
    public Boolean IsPlayerOnSamePlatform()
    {
        // False when this enemy has no platform; otherwise true only when the player reports the
        // same platform collider.
        return _platform != null && _player.Platform == _platform;
    }

    public Boolean IsPlayerInDetectRange(DetectRange detectRange)
    {
        return _player.Visible && _player.IsOverlap(transform, detectRange);
    }

    public Boolean IsPlayerInAttackRange(AttackRange attackRange)
    {
        return _player.Visible && _player.IsOverlap(transform, attackRange);
    }

    private Collider2D GetNearestObstacle(Single x1, Single x2)
    {
        // The band starts CollisionEps above the collider bottom, so the floor the enemy stands on
        // is not picked up.
        Single bottom = ColliderHelper.Bottom(_collider) + Configs.CollisionEps;
        Single top = ColliderHelper.Top(_collider);
        // Shared buffer: each query overwrites it, and overlaps beyond its length are not
        // reported.
        Collider2D[] results = Cache.Colliders;
        Int32 colliderCount = Physics2D.OverlapAreaNonAlloc(
            new Vector2(x1, bottom),
            new Vector2(x2, top),
            results,
            LayerMasks.DefaultOrPlatform
        );
        // Returns the first qualifying collider in result order; its own collider and its current
        // platform are skipped.
        for (Int32 i = 0; i < colliderCount; i++)
        {
            Collider2D col = results[i];
            if (col == _collider || col == _platform) continue;
            if (ColliderHelper.IsPlatform(col))
            {
                // Solid platforms block; one-way platforms are passed through.
                if (!ColliderHelper.IsOnewayPlatform(col))
                {
                    return col;
                }
            }
            else if (ColliderHelper.IsObstacle(col))
            {
                return col;
            }
            else if (ColliderHelper.IsBlock(col))
            {
                // A block stops one side only. Names starting with Min block a leftward scan (x1 >
                // x2), and all others block a rightward one.
                if (col.name.StartsWith("Min"))
                {
                    if (x1 > x2) return col;
                }
                else
                {
                    if (x1 < x2) return col;
                }
            }
        }
        return null;
    }

    /// <summary>給定方向和期望移動距離，返回在發生碰撞之前能移動的最大距離</summary>
    public Single GetMaxDistance(HDirection moveDirection, Single distance)
    {
        // Example moving left: collider left 5, inset platform left 2 and distance 4 give moveLeft
        // = max(1, 2) = 2. An obstacle whose adjacent-right x is 3 makes the result 2; with no
        // obstacle the result is 3.
        if (moveDirection.IsLeft())
        {
            Single left = ColliderHelper.Left(_collider);
            Single platformLeft = PlatformLeft;
            if (left >= platformLeft)
            {
                Single moveLeft = Mathf.Max(left - distance, platformLeft);
                Collider2D col = GetNearestObstacle(left - Configs.CollisionEps, moveLeft);
                if (col != null)
                {
                    moveLeft = ColliderHelper.AdjacentRight(col);
                }
                return left - moveLeft;
            }
        }
        else
        {
            Single right = ColliderHelper.Right(_collider);
            Single platformRight = PlatformRight;
            if (right <= platformRight)
            {
                Single moveRight = Mathf.Min(right + distance, platformRight);
                Collider2D col = GetNearestObstacle(right + Configs.CollisionEps, moveRight);
                if (col != null)
                {
                    moveRight = ColliderHelper.AdjacentLeft(col);
                }
                return moveRight - right;
            }
        }
        // -1 means the collider already lies outside the inset platform edge on the side of
        // movement.
        return -1f;
    }

    /// <summary>返回向左行走直到平台邊緣或障礙物所能到達的最小 x 座標</summary>
    public Single GetMinX()
    {
        Single left = ColliderHelper.Left(_collider);
        Single platformLeft = PlatformLeft;
        // Unlike GetMaxDistance there is no distance cap and no -1 case: the scan always runs to
        // the inset platform edge.
        Collider2D col = GetNearestObstacle(left - Configs.CollisionEps, platformLeft);
        if (col != null)
        {
            platformLeft = ColliderHelper.AdjacentRight(col);
        }
        // Turns the reachable collider edge into a transform x by keeping the offset between the
        // transform and that edge. Example: transform 4, left 3.5 and reachable 1 give 1.5.
        return platformLeft + transform.position.x - left;
    }

    /// <summary>返回向右行走直到平台邊緣或障礙物所能到達的最大 x 座標</summary>
    public Single GetMaxX()
    {
        Single right = ColliderHelper.Right(_collider);
        Single platformRight = PlatformRight;
        Collider2D col = GetNearestObstacle(right + Configs.CollisionEps, platformRight);
        if (col != null)
        {
            platformRight = ColliderHelper.AdjacentLeft(col);
        }
        // Same conversion on the right: transform 4, right 4.5 and reachable 9 give 9 - 0.5 = 8.5.
        return platformRight - (right - transform.position.x);
    }

    public EnemyItem Item
    {
        get { return _item != null ? _item : DefaultItem; }
        set
        {
            // Null or None-typed items are stored as null, so the getter falls back to
            // DefaultItem.
            if (value != null && value.Type != ItemType.None)
            {
                _item = value;
            }
            else
            {
                _item = null;
            }
        }
    }

    public virtual Boolean IsBoss
    {
        get { return false; }
    }

    public Player Player
    {
        get { return _player; }
    }

    public Wave Wave
    {
        get { return _wave; }
        set { _wave = value; }
    }

    public Boolean IsTarget { get; set; }

    /// <summary>是否已經出場，如果已經會同時設置 _wave.IsAppeared</summary>
    public Boolean IsAppeared
    {
        get
        {
            // The getter adopts a true wave flag and then keeps it; setting false clears only this
            // enemy's flag, never the wave's.
            if (!_isAppeared && _wave != null && _wave.IsAppeared)
            {
                _isAppeared = true;
            }
            return _isAppeared;
        }
        set
        {
            _isAppeared = value;
            if (_isAppeared && _wave != null)
            {
                _wave.IsAppeared = true;
            }
        }
    }

    /// <summary>是否可抓取</summary>
    public virtual Boolean CanBeGrabbed { get { return false; } }

    /// <summary>敵人是否允許被擊暈</summary>
    public virtual Boolean CanBeStunned { get { return true; } }

    public Boolean ChaseActivated { get; protected set; }

    protected override void OnStart()
    {
        // Cached before base.OnStart, so code reached from it can already use _player.
        _player = MainGame.MainPlayer;
        base.OnStart();
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);
        // Broadcast after the base death handling, with this enemy as the argument.
        Messenger.Broadcast(EventID.EnemyDied, this);
    }

    public override Boolean CanDamagedBy(BulletType type)
    {
        return type.IsPlayerBullet();
    }

    public override Boolean CanDamagedBy(ObjectType type)
    {
        return type == ObjectType.Player;
    }

    public Single DistanceToPlatformBorder
    {
        get { return GetDistanceToPlatformBorder(this.Direction); }
    }

    public Single GetDistanceToPlatformBorder(HDirection direction)
    {
        // Measured to the raw platform edge, without the CollisionEps inset; 0 when there is no
        // platform.
        if (_platform != null)
        {
            if (direction.IsLeft())
            {
                return ColliderHelper.Left(_collider) - ColliderHelper.Left(_platform);
            }
            else
            {
                return ColliderHelper.Right(_platform) - ColliderHelper.Right(_collider);
            }
        }
        return 0f;
    }

    /// <summary>面向 player</summary>
    public void SetDirectionToPlayer()
    {
        _transformCmp.SetDir(_player.transform);
    }

    /// <summary>
    /// Same vertical band as GetNearestObstacle, but only solid platforms count, and neither its
    /// own collider nor its current platform is skipped.
    /// </summary>
    public Collider2D GetNearestPlatform(Single x1, Single x2)
    {
        Single bottom = ColliderHelper.Bottom(_collider) + Configs.CollisionEps;
        Single top = ColliderHelper.Top(_collider);
        Collider2D[] results = Cache.Colliders;
        Int32 colliderCount = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, bottom), new Vector2(x2, top),
                              results, LayerMasks.DefaultOrPlatform);
        for (Int32 i = 0; i < colliderCount; i++)
        {
            Collider2D col = results[i];
            if (ColliderHelper.IsPlatform(col) && !ColliderHelper.IsOnewayPlatform(col))
            {
                return col;
            }
        }
        return null;
    }

    /// <summary>返回與自己重疊的 platform registor collider</summary>
    public Collider2D GetOverlapPlatform()
    {
        Single x1, y1, x2, y2;
        ColliderHelper.GetAABB(_collider, out x1, out y2, out x2, out y1);
        y1 += Configs.CollisionEps;
        Collider2D[] results = Cache.Colliders;
        var colliderCount = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), results, LayerMasks.DefaultOrPlatform);
        for (Int32 i = 0; i < colliderCount; i++)
        {
            Collider2D col = results[i];
            if (ColliderHelper.IsPlatform(col) && !ColliderHelper.IsOnewayPlatform(col))
            {
                return col;
            }
        }
        return null;
    }

    public Boolean IsOverlap(Transform transform, AttackRange attackRange)
    {
        Single x1, y1, x2, y2;
        attackRange.GetAABB(transform, out x1, out y1, out x2, out y2);
        // The attack range yields a box around the given transform, which is then tested with the
        // four-value IsOverlap.
        return IsOverlap(x1, y1, x2, y2);
    }

    public Boolean IsCollidePlatform(HDirection moveDir, Single distance)
    {
        Single x1, x2;
        if (moveDir.IsLeft())
        {
            x1 = ColliderHelper.Left(_collider);
            x2 = x1 - distance;
        }
        else
        {
            x1 = ColliderHelper.Right(_collider);
            x2 = x1 + distance;
        }

        // Uses the full collider height, with no CollisionEps lift unlike the other scans; true
        // for any solid platform other than the current one.
        Single y1 = ColliderHelper.Bottom(_collider);
        Single y2 = ColliderHelper.Top(_collider);
        Collider2D[] results = Cache.Colliders;
        Int32 colliderCount = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), results, LayerMasks.DefaultOrPlatform);
        for (int i = 0; i < colliderCount; i++)
        {
            Collider2D col = results[i];
            if (ColliderHelper.IsOnewayPlatform(col))
            {
                continue;
            }
            if (ColliderHelper.IsPlatform(col) && col != _platform)
            {
                return true;
            }
        }
        return false;
    }

    public virtual void OnGrabbed(HDirection direction)
    {

    }

    public virtual void OnReleased()
    {

    }

    public virtual void OnPreThrowed()
    {

    }

    public virtual void OnThrowed(ThrowDataAdapter data, HDirection direction)
    {

    }

    /// <summary>
    /// Only the first matching kind is handled, checked in the order player, platform, obstacle,
    /// enemy.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            OnTriggerEnterPlayer(col);
        }
        else if (ColliderHelper.IsPlatform(col))
        {
            OnTriggerEnterPlatform(col);
        }
        else if (ColliderHelper.IsObstacle(col))
        {
            OnTriggerEnterObstacle(col);
        }
        else if (ColliderHelper.IsEnemy(col))
        {
            OnTriggerEnterEnemy(col);
        }
    }

    /// <summary>
    /// There is no enemy branch here, so leaving another enemy's collider calls no hook.
    /// </summary>
    protected virtual void OnTriggerExit2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            OnTriggerExitPlayer(col);
        }
        else if (ColliderHelper.IsPlatform(col))
        {
            OnTriggerExitPlatform(col);
        }
        else if (ColliderHelper.IsObstacle(col))
        {
            OnTriggerExitObstacle(col);
        }
    }

    protected virtual void OnTriggerEnterPlayer(Collider2D col) { }
    protected virtual void OnTriggerExitPlayer(Collider2D col) { }
    protected virtual void OnTriggerEnterPlatform(Collider2D col) { }
    protected virtual void OnTriggerExitPlatform(Collider2D col) { }
    protected virtual void OnTriggerEnterObstacle(Collider2D col) { }
    protected virtual void OnTriggerExitObstacle(Collider2D col) { }
    protected virtual void OnTriggerEnterEnemy(Collider2D col) { }

    public Boolean IsOutOfActiveWindow()
    {
        return MainGame.IsOutOfEnemyActiveWindow(_collider);
    }

    public Boolean IsInNormalWindow()
    {
        return MainGame.IsInEnemyNormalWindow(_collider);
    }

    public override Boolean OnDamaged(DamageData3 data)
    {
        Boolean validDamage = base.OnDamaged(data);
        // Damage text appears only for accepted, positive damage on a non-boss enemy whose sender
        // is not an obstacle; critical hits use their own text. The base result is returned
        // unchanged.
        if (!IsBoss && validDamage && data.Damage > 0 && !data.IsSenderObstacle())
        {
            if (data.IsCritical)
            {
                MainGame.Instance.CreateCriticalDamageText(data.Damage, transform.position);
            }
            else
            {
                MainGame.Instance.CreateNormalDamageText(data.Damage, transform.position);
            }
        }
        return validDamage;
    }

    public override String ToString()
    {
        // Formats as wave:name when a wave is set, otherwise just the name.
        return _wave != null ? string.Format("{0}:{1}", _wave.ToString(), name) : name;
    }
}
