/*
 * Holds per-state behaviour for a Soldier. Construct binds the owner, its config and its player,
 * then calls OnStart, and it must run before any member that reads those fields. Subclasses
 * override the hooks; the base hooks are empty except OnEnter, OnExit and OnLostPlatform. OnEnter
 * clears _isExited and OnExit sets it, and HMoveBy uses that flag to drop movement callbacks that
 * complete after the state has exited. The property helpers pass the animation trigger and move
 * direction straight to the owner.
 */
using System;
using UnityEngine;

public class Agent
{
    protected Soldier _owner;
    protected SoldierConfig _config;
    protected Player _player;
    protected bool _isExited;

    /// <summary>
    /// Shared instance built without Construct, so its owner, config and player stay null unless
    /// Construct is called on it.
    /// </summary>
    public readonly static Agent Null = new Agent();

    /// <summary>
    /// The owner is stored first because config and player are read from it; OnStart runs last so
    /// overrides see all three fields.
    /// </summary>
    public void Construct(Soldier owner)
    {
        _owner = owner;
        _config = _owner.Config;
        _player = owner.Player;
        OnStart();
    }

    public virtual bool Damageable { get { return true; } }
    public virtual bool CanBeOverlaped { get { return false; } }
    /// <summary>
    /// By default the owner can be grabbed only while it stands on ground.
    /// </summary>
    public virtual bool CanBeGrabbed { get { return _owner.IsGround; } }

    /// <summary>準備好進入攻擊</summary>
    public virtual bool IsReady { get { return true; } }

    protected bool CanChase()
    {
        return _player.IsGround;
    }

    /// <summary>脫離平台時是否從平台邊緣掉落</summary>
    protected virtual bool FallWhenLostPlatform()
    {
        return true;
    }

    /// <summary>前方是否有平台可以行進</summary>
    public virtual bool CheckForwardPlatform()
    {
        return true;
    }

    #region methods to override

    public virtual void OnStart()
    {
    }

    public virtual void OnEnter()
    {
        _isExited = false;
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnOwnerUpdate()
    {
    }

    public virtual void OnExit()
    {
        _isExited = true;
    }

    public virtual void OnLanding()
    {
    }

    /// <summary>與 OnLostPlatform 差別在於，速度有即將出界而非真的踩空後呼叫</summary>
    public virtual void OnOutOfPlatform()
    {
    }

    public virtual void OnLostPlatform()
    {
        // A subclass returning false keeps the owner in this state without calling OnFall.
        if (FallWhenLostPlatform())
        {
            _owner.OnFall();
        }
    }

    public virtual void OnHitBlock()
    {
    }

    /// <summary>範圍 condition 於 Soldier 中，能被觸發的 command 需為 switchable command</summary>
    public virtual void OnEnterEnemy(Collider2D col)
    {
    }

    /// <summary>範圍 condition 於 Soldier 中，能被觸發的 command 需為 switchable command</summary>
    public virtual void OnEnterObstacle(Collider2D col)
    {
    }
    #endregion

    # region Property and method Readability

    protected int AnimationTrigger
    {
        get
        {
            return _owner.AnimationTrigger;
        }
        set
        {
            _owner.AnimationTrigger = value;
        }
    }
    protected HDirection MoveDirection
    {
        get
        {
            return _owner.MoveDirection;
        }
        set
        {
            _owner.MoveDirection = value;
        }
    }

    # endregion

    # region command helper

    protected void CreateBullet(GameObject bulletPrefab)
    {
        BulletManager.CreateEnemyBullet(bulletPrefab, _owner.transform.position, _owner, _owner.Direction);
    }

    protected void CreateThrowBullet(GameObject bulletPrefab, Vector3 throwDestination)
    {
        BulletManager.CreateThrowBombBullet(bulletPrefab, _owner.transform.position, _owner, _owner.Direction, throwDestination);
    }

    protected void HMoveBy(float delta, float speed, Action callback)
    {
        HMoveBy(delta, speed, _owner.Direction, callback);
    }

    protected void HMoveBy(float delta, float speed, HDirection direction, Action callback)
    {
        _owner.HMoveBy(delta, speed, direction, () =>
        {
            // The flag is read when the move completes. The callback is skipped if the state
            // exited meanwhile, but it runs again if OnEnter was called after that exit.
            if (!_isExited) callback.Invoke();
        });
    }

    /// <summary>若已啟用追逐且已離開活動視窗，則切換至追逐狀態</summary>
    protected bool CheckChaseToActiveWindow()
    {
        // Returns true once it has switched the owner to chase, which tells the caller the state
        // has changed.
        if (_owner.ChaseActivated && _owner.IsOutOfActiveWindow())
        {
            _owner.OnChase();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Calls are stripped unless DEBUG_CYDAVIA is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_CYDAVIA")]
    protected void SetText(String text)
    {
    }

    # endregion
}
