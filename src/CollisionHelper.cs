using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ground and wall state of a walking entity (Player, Soldier). The owner runs each physics step as
/// Fix (clips the step it is about to make), then OnUpdate (raises what Fix found), and forwards
/// its trigger messages. Rules:
/// - A falling entity lands on a platform top it crosses from above (one-way platforms are only
///   ever met this way); its feet are put just inside the top and OnLandingPlatform is raised.
/// - A grounded entity does not sink. Walking off the platform's edge moves it onto a level
///   platform there (OnForwardPlatform, if CheckForwardPlatform allows); otherwise the step that
///   takes it clear of the platform raises OnOutOfPlatform and then OnLostPlatform. Moving up
///   takes it off the ground without a callback.
/// - The platform going away under a standing entity (trigger exit, disabled or destroyed)
///   raises OnLostPlatform, or OnForwardPlatform for a level platform still under it.
/// - Solid sides and bottoms stop the entity and raise OnHitPlatform; a block raises OnHitBlock.
///   While a rising entity is held under a ceiling OnStickPlatform is raised every step.
/// - For the player, an enemy that refuses to be overlapped stops walking into it.
/// Callbacks from Fix are raised in OnUpdate; callbacks from triggers are raised at once.
/// </summary>
public class CollisionHelper
{
    private static readonly float Eps = 0.01f;

    /// <summary>
    /// A landed entity's feet are put this far below the platform top, so the two colliders
    /// overlap and float rounding cannot part them.
    /// </summary>
    private static readonly float Sink = 0.001f;

    private static readonly Collider2D[] Hits = new Collider2D[64];

    private static readonly Predicate<Collider2D> IsUnusable = col => !IsUsable(col);

    public Callback<Collider2D> OnLandingPlatform;
    public Callback<Collider2D> OnForwardPlatform;
    public Callback<Collider2D> OnStickPlatform;
    public Callback<Collider2D> OnHitPlatform;
    public Callback<Collider2D> OnOutOfPlatform;
    public Callback<Collider2D> OnLostPlatform;
    public Callback<Collider2D> OnHitBlock;

    /// <summary>
    /// Asked before the entity walks onto another platform; false makes it go out of the platform
    /// instead. Unset means always allowed.
    /// </summary>
    public Func<bool> CheckForwardPlatform;

    private Entity _entity;
    private Transform _transform;
    private Collider2D _collider;

    private Collider2D _platform;
    private Collider2D _leftBlocker;
    private Collider2D _rightBlocker;
    private Collider2D _topBlocker;
    private readonly List<Collider2D> _enemies = new List<Collider2D>();

    private Collider2D _pendingLanding;
    private Collider2D _pendingForward;
    private Collider2D _pendingOut;
    private Collider2D _leavingPlatform;

    public void Construct(Entity entity)
    {
        _entity = entity;
        _transform = entity.transform;
        _collider = entity.Collider;

        _platform = null;
        _leftBlocker = null;
        _rightBlocker = null;
        _topBlocker = null;
        _enemies.Clear();
        _pendingLanding = null;
        _pendingForward = null;
        _pendingOut = null;
        _leavingPlatform = null;

        AdoptEntityPlatform();
    }

    /// <summary>
    /// The entity is (again) on the platform it is attached to.
    /// </summary>
    public void OnStart(Collider2D platform)
    {
        _platform = platform;
        _topBlocker = null;
        _pendingOut = null;
        if (_leavingPlatform == platform)
        {
            _leavingPlatform = null;
        }
    }

    public void OnUpdate()
    {
        if ((object)_platform != null && !IsUsable(_platform))
        {
            Collider2D lost = _platform;
            _platform = null;
            _pendingLanding = null;
            _pendingForward = null;
            OnLostPlatform.SafeInvoke(lost);
        }

        if ((object)_pendingForward != null)
        {
            Collider2D platform = _pendingForward;
            _pendingForward = null;
            OnForwardPlatform.SafeInvoke(platform);
        }

        if ((object)_pendingOut != null)
        {
            Collider2D platform = _pendingOut;
            _pendingOut = null;
            OnOutOfPlatform.SafeInvoke(platform);
        }

        if ((object)_leavingPlatform != null && (!IsUsable(_leavingPlatform) || !IsHOverlap(_leavingPlatform, 0)))
        {
            RaiseLeft();
        }

        if ((object)_pendingLanding != null)
        {
            Collider2D platform = _pendingLanding;
            _pendingLanding = null;
            OnLandingPlatform.SafeInvoke(platform);
        }

        if ((object)_topBlocker != null)
        {
            if (!IsUsable(_topBlocker) || HasPlatform)
            {
                _topBlocker = null;
            }
            else
            {
                OnStickPlatform.SafeInvoke(_topBlocker);
            }
        }

        _enemies.RemoveAll(IsUnusable);
    }

    /// <summary>
    /// Clips the step the entity is about to make and records the landing, edge or take-off it
    /// leads to.
    /// </summary>
    public void Fix(ref float deltaX, ref float deltaY)
    {
        if (!HasPlatform && deltaY <= 0)
        {
            AdoptEntityPlatform();
        }

        if (deltaX > 0)
        {
            deltaX = LimitRight(deltaX);
        }
        else if (deltaX < 0)
        {
            deltaX = LimitLeft(deltaX);
        }

        if ((object)_topBlocker != null)
        {
            if (deltaY < 0 || !IsUsable(_topBlocker) || !IsHOverlap(_topBlocker, 0))
            {
                _topBlocker = null;
            }
            else if (deltaY > 0)
            {
                deltaY = Mathf.Min(deltaY, Mathf.Max(0, _topBlocker.Bottom() - _collider.Top()));
            }
        }

        if (HasPlatform && deltaY < 0 && _entity.Platform == null)
        {
            // The owner let go of the ground without this helper: fall, and land again at once
            // if the feet are still on it.
            _platform = null;
        }

        if (HasPlatform)
        {
            if (deltaY > 0)
            {
                // Taking off.
                _platform = null;
            }
            else
            {
                deltaY = 0;
                if (deltaX != 0)
                {
                    CheckPlatformEdge(deltaX);
                }
            }
        }
        else if (deltaY < 0)
        {
            float top;
            Collider2D ground = FindGround(deltaX, deltaY, out top);
            if (ground != null)
            {
                deltaY = top - Sink - _collider.Bottom();
                _platform = ground;
                _pendingLanding = ground;
                _pendingOut = null;
                _topBlocker = null;
            }
        }
    }

    public void OnTriggerEnterPlatform(Collider2D col)
    {
        if (col == _platform || !IsUsable(col))
        {
            return;
        }
        HandleEnter(col, col.GetComponent<ICollidable>());
    }

    /// <summary>
    /// Any other collider: only collidable ones take part.
    /// </summary>
    public void OnTriggerEnter(Collider2D col)
    {
        if (col == _platform || !IsUsable(col))
        {
            return;
        }
        ICollidable collidable = col.GetComponent<ICollidable>();
        if (collidable != null)
        {
            HandleEnter(col, collidable);
        }
    }

    /// <summary>
    /// A block stops the entity on the side it is moving to (by where the block lies when the
    /// entity is not moving) and raises OnHitBlock.
    /// </summary>
    public void OnTriggerEnterBlock(Collider2D col)
    {
        float deltaX = _entity.DeltaX;
        bool isRight = deltaX != 0 ? deltaX > 0 : col.Center() > _collider.Center();
        if (isRight)
        {
            TranslateX(Mathf.Min(0, col.Left() - _collider.Right()));
            _rightBlocker = col;
        }
        else
        {
            TranslateX(Mathf.Max(0, col.Right() - _collider.Left()));
            _leftBlocker = col;
        }
        OnHitBlock.SafeInvoke(col);
    }

    /// <summary>
    /// Remembers the enemy while it overlaps; see IsBlockedByEnemy.
    /// </summary>
    public void OnTriggerEnterEnemy(Collider2D col)
    {
        if (!_enemies.Contains(col))
        {
            _enemies.Add(col);
        }
    }

    public void OnTriggerExit(Collider2D col)
    {
        _enemies.Remove(col);

        if (col == _leftBlocker && !IsTouchingSide(col, false))
        {
            _leftBlocker = null;
        }
        if (col == _rightBlocker && !IsTouchingSide(col, true))
        {
            _rightBlocker = null;
        }
        if (col == _topBlocker && !(IsUsable(col) && IsHOverlap(col, 0) && col.Bottom() <= _collider.Top() + Eps))
        {
            _topBlocker = null;
        }

        if ((object)_platform != null && col == _platform)
        {
            OnExitPlatform(col);
        }
        else if ((object)_leavingPlatform != null && col == _leavingPlatform)
        {
            RaiseLeft();
        }
    }

    private bool HasPlatform
    {
        get { return (object)_platform != null; }
    }

    private void OnExitPlatform(Collider2D col)
    {
        float bottom = _collider.Bottom();
        if (IsUsable(col) && IsHOverlap(col, 0) && Mathf.Abs(col.Top() - Sink - bottom) <= Eps)
        {
            // Still standing on it: make sure the owner is attached again.
            if (_entity.Platform != col)
            {
                OnForwardPlatform.SafeInvoke(col);
            }
            return;
        }

        float level = IsUsable(col) ? col.Top() : bottom + Sink;
        Collider2D next = FindLevelPlatform(_collider.Left(), _collider.Right(), level, col);
        if (next != null)
        {
            _platform = next;
            OnForwardPlatform.SafeInvoke(next);
        }
        else
        {
            _platform = null;
            _pendingForward = null;
            _pendingOut = null;
            OnLostPlatform.SafeInvoke(col);
        }
    }

    /// <summary>
    /// Decides from the step just made (the owner's DeltaX and DeltaY) which side of col the
    /// entity met, and lands, forwards or stops it there.
    /// </summary>
    private void HandleEnter(Collider2D col, ICollidable collidable)
    {
        float deltaX = _entity.DeltaX;
        float deltaY = _entity.DeltaY;

        float left = _collider.Left();
        float right = _collider.Right();
        float bottom = _collider.Bottom();
        float top = _collider.Top();

        float colLeft = col.Left();
        float colRight = col.Right();
        float colBottom = col.Bottom();
        float colTop = col.Top();

        bool solidTop = IsGround(col);
        bool solidBottom = collidable == null || collidable.IsCollidableBottom();
        bool solidLeft = collidable == null || collidable.IsCollidableLeft();
        bool solidRight = collidable == null || collidable.IsCollidableRight();

        if (solidTop && deltaY <= 0 && bottom - deltaY >= colTop - Eps)
        {
            MeetTop(col, bottom, colTop);
            return;
        }

        if (solidBottom && deltaY > 0 && top - deltaY <= colBottom + Eps)
        {
            MeetBottom(col, top, colBottom);
            return;
        }

        if (solidLeft && deltaX > 0 && right - deltaX <= colLeft + Eps)
        {
            MeetSide(col, true);
            return;
        }

        if (solidRight && deltaX < 0 && left - deltaX >= colRight - Eps)
        {
            MeetSide(col, false);
            return;
        }

        if (deltaX != 0 || deltaY != 0)
        {
            return;
        }

        // The entity did not move: col came to it, or it was carried into col. Push it out the
        // way that needs the least travel among the solid sides.
        float best = float.MaxValue;
        int side = -1;
        if (solidTop && colTop - bottom < best)
        {
            best = colTop - bottom;
            side = 0;
        }
        if (solidBottom && top - colBottom < best)
        {
            best = top - colBottom;
            side = 1;
        }
        if (solidLeft && right - colLeft < best)
        {
            best = right - colLeft;
            side = 2;
        }
        if (solidRight && colRight - left < best)
        {
            side = 3;
        }

        switch (side)
        {
            case 0:
                MeetTop(col, bottom, colTop);
                break;
            case 1:
                MeetBottom(col, top, colBottom);
                break;
            case 2:
                MeetSide(col, true);
                break;
            case 3:
                MeetSide(col, false);
                break;
        }
    }

    private void MeetTop(Collider2D col, float bottom, float colTop)
    {
        if (HasPlatform)
        {
            // Walking onto a platform level with the ground continues the ground.
            if (Mathf.Abs(colTop - Sink - bottom) <= Eps && CanForward())
            {
                _platform = col;
                _pendingForward = null;
                OnForwardPlatform.SafeInvoke(col);
            }
            return;
        }

        TranslateY(colTop - Sink - bottom);
        _platform = col;
        _pendingLanding = null;
        _pendingOut = null;
        _topBlocker = null;
        OnLandingPlatform.SafeInvoke(col);
    }

    private void MeetBottom(Collider2D col, float top, float colBottom)
    {
        TranslateY(Mathf.Min(0, colBottom - top));
        _topBlocker = col;
        OnHitPlatform.SafeInvoke(col);
    }

    private void MeetSide(Collider2D col, bool isRight)
    {
        if (isRight)
        {
            TranslateX(Mathf.Min(0, col.Left() - _collider.Right()));
            _rightBlocker = col;
        }
        else
        {
            TranslateX(Mathf.Max(0, col.Right() - _collider.Left()));
            _leftBlocker = col;
        }
        OnHitPlatform.SafeInvoke(col);
    }

    private float LimitRight(float deltaX)
    {
        if ((object)_rightBlocker != null)
        {
            if (IsBeside(_rightBlocker, true))
            {
                deltaX = Mathf.Min(deltaX, Mathf.Max(0, _rightBlocker.Left() - _collider.Right()));
            }
            else
            {
                _rightBlocker = null;
            }
        }
        return IsBlockedByEnemy(true) ? 0 : deltaX;
    }

    private float LimitLeft(float deltaX)
    {
        if ((object)_leftBlocker != null)
        {
            if (IsBeside(_leftBlocker, false))
            {
                deltaX = Mathf.Max(deltaX, Mathf.Min(0, _leftBlocker.Right() - _collider.Left()));
            }
            else
            {
                _leftBlocker = null;
            }
        }
        return IsBlockedByEnemy(false) ? 0 : deltaX;
    }

    /// <summary>
    /// Only for the player: an overlapping enemy on the side it walks to stops it unless the enemy
    /// allows overlapping (Enemy.EnableToOverlap).
    /// </summary>
    private bool IsBlockedByEnemy(bool isRight)
    {
        Player player = _entity as Player;
        if (player == null)
        {
            return false;
        }

        float center = _collider.Center();
        for (int i = 0; i < _enemies.Count; i++)
        {
            Collider2D col = _enemies[i];
            if (!IsUsable(col))
            {
                continue;
            }
            if (isRight ? col.Center() <= center : col.Center() >= center)
            {
                continue;
            }
            Enemy enemy = col.GetComponent<Enemy>();
            if (enemy != null && !enemy.EnableToOverlap(player))
            {
                return true;
            }
        }
        return false;
    }

    private void CheckPlatformEdge(float deltaX)
    {
        float left = _collider.Left() + deltaX;
        float right = _collider.Right() + deltaX;
        if (IsUsable(_platform) && right > _platform.Left() && left < _platform.Right())
        {
            return;
        }

        float level = IsUsable(_platform) ? _platform.Top() : _collider.Bottom() + Sink;
        Collider2D next = FindLevelPlatform(left, right, level, _platform);
        if (next != null && CanForward())
        {
            _platform = next;
            _pendingForward = next;
        }
        else
        {
            _pendingOut = _platform;
            _leavingPlatform = _platform;
            _platform = null;
        }
    }

    /// <summary>
    /// The entity walked off _leavingPlatform (OnOutOfPlatform was raised for it) and is now clear of
    /// it.
    /// </summary>
    private void RaiseLeft()
    {
        Collider2D platform = _leavingPlatform;
        _leavingPlatform = null;
        OnLostPlatform.SafeInvoke(platform);
    }

    private bool CanForward()
    {
        return CheckForwardPlatform == null || CheckForwardPlatform();
    }

    /// <summary>
    /// The highest ground whose top the feet cross during the step, checked at the moment they
    /// reach it.
    /// </summary>
    private Collider2D FindGround(float deltaX, float deltaY, out float groundTop)
    {
        groundTop = 0;

        float left = _collider.Left();
        float right = _collider.Right();
        float bottom = _collider.Bottom();
        float newBottom = bottom + deltaY;

        Vector2 pointA = new Vector2(Mathf.Min(left, left + deltaX), newBottom);
        Vector2 pointB = new Vector2(Mathf.Max(right, right + deltaX), bottom + Eps);
        int count = Physics2D.OverlapAreaNonAlloc(pointA, pointB, Hits);

        Collider2D result = null;
        for (int i = 0; i < count; i++)
        {
            Collider2D col = Hits[i];
            if (col == _collider || !IsGround(col) || IsIgnored(col))
            {
                continue;
            }

            float top = col.Top();
            if (top > bottom + Eps || top < newBottom)
            {
                continue;
            }

            float t = Mathf.Clamp((bottom - top) / -deltaY, 0f, 1f);
            float l = left + deltaX * t;
            float r = right + deltaX * t;
            if (r <= col.Left() || l >= col.Right())
            {
                continue;
            }

            if (result == null || top > groundTop)
            {
                result = col;
                groundTop = top;
            }
        }
        return result;
    }

    /// <summary>
    /// A ground collider other than exclude whose top is at level and which lies under left..right.
    /// </summary>
    private Collider2D FindLevelPlatform(float left, float right, float level, Collider2D exclude)
    {
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(left, level - Eps), new Vector2(right, level + Eps), Hits);
        for (int i = 0; i < count; i++)
        {
            Collider2D col = Hits[i];
            if (col == _collider || col == exclude || !IsGround(col) || IsIgnored(col))
            {
                continue;
            }
            if (Mathf.Abs(col.Top() - level) <= Eps && right > col.Left() && left < col.Right())
            {
                return col;
            }
        }
        return null;
    }

    /// <summary>
    /// Takes over the platform the owner was attached to without this helper, when the feet are on
    /// it.
    /// </summary>
    private void AdoptEntityPlatform()
    {
        Collider2D platform = _entity.Platform;
        if (platform != null && IsUsable(platform) && IsHOverlap(platform, 0)
            && Mathf.Abs(platform.Top() - _collider.Bottom()) <= Eps)
        {
            _platform = platform;
        }
    }

    private bool IsIgnored(Collider2D col)
    {
        Soldier soldier = _entity as Soldier;
        return soldier != null && soldier.IgnorePlatform == col;
    }

    private static bool IsGround(Collider2D col)
    {
        if (!IsUsable(col) || !col.IsPlatform())
        {
            return false;
        }
        ICollidable collidable = col.GetComponent<ICollidable>();
        return collidable == null || collidable.IsCollidableTop();
    }

    private static bool IsUsable(Collider2D col)
    {
        return col != null && col.enabled && col.gameObject.activeInHierarchy;
    }

    private bool IsHOverlap(Collider2D col, float deltaX)
    {
        return _collider.Right() + deltaX > col.Left() && _collider.Left() + deltaX < col.Right();
    }

    private bool IsVOverlap(Collider2D col)
    {
        return _collider.Top() > col.Bottom() + Eps && _collider.Bottom() < col.Top() - Eps;
    }

    /// <summary>
    /// col is level with the body and lies on the given side of it.
    /// </summary>
    private bool IsBeside(Collider2D col, bool isRight)
    {
        if (!IsUsable(col) || !IsVOverlap(col))
        {
            return false;
        }
        return isRight ? col.Center() > _collider.Center() : col.Center() < _collider.Center();
    }

    private bool IsTouchingSide(Collider2D col, bool isRight)
    {
        if (!IsBeside(col, isRight))
        {
            return false;
        }
        return isRight ? col.Left() <= _collider.Right() + Eps : col.Right() >= _collider.Left() - Eps;
    }

    private void TranslateX(float deltaX)
    {
        if (deltaX != 0)
        {
            Vector3 position = _transform.position;
            position.x += deltaX;
            _transform.position = position;
        }
    }

    private void TranslateY(float deltaY)
    {
        if (deltaY != 0)
        {
            Vector3 position = _transform.position;
            position.y += deltaY;
            _transform.position = position;
        }
    }
}
