/*
 * Walks the agent back and forth within a band of PatrolWidth centred on its position at OnEnter,
 * and hands over to chase when the player is detected and CanChase allows it. Each move is clamped
 * to the band edges and to the owner's free distance. When a move ends or is blocked, OnStand
 * either plays the search animation and waits, or turns and walks the full width. OnUpdate counts
 * that wait down, then turns and tries to move again.
 */
using System;
using UnityEngine;

public class Patrol : Agent
{
    /// <summary>
    /// 检测范围
    /// </summary>
    private DetectRange _detectRange;

    /// <summary>
    /// 搜索动作的时间
    /// </summary>
    private float _searchAnimLength;

    /// <summary>
    /// The band edges are fixed on entry. For example, entering at x 10 with width 6 gives 7 to 13,
    /// and the first move covers 3.
    /// </summary>
    private float _width;
    private float _minX;
    private float _maxX;
    /// <summary>
    /// Stays above zero while the agent is waiting between moves.
    /// </summary>
    private float _searchTime;

    // ========================== 公开方法 ========================== //
    public override void OnStart()
    {
        _detectRange = _config.PatrolDetectRange;
        _searchAnimLength = _owner.Animator.GetLength("Search");
    }

    public override void OnEnter()
    {
        base.OnEnter();

        var x = _owner.transform.position.x;
        _width = _config.PatrolWidth;
        var halfWidth = _width*0.5f;
        _minX = x - halfWidth;
        _maxX = x + halfWidth;

        _searchTime = 0f;
        HDirection direction = _owner.Direction;
        // The agent tries its facing direction first, then the reverse; it stands only if both
        // sides are closed.
        if (!TryMove(direction, halfWidth) && !TryMove(direction.Reverse(), halfWidth))
        {
            OnStand();
        }
    }

    private bool TryMove(HDirection direction, float distance)
    {
        // For example, at x 12 heading right with the band max at 13 and GetMaxDistance at 5, the
        // move is 1.
        float maxDistance = _owner.GetMaxDistance(direction, distance);
        if (maxDistance > 0f)
        {
            float x = _owner.transform.position.x;
            if (direction.IsLeft())
            {
                maxDistance = Mathf.Min(maxDistance, x - _minX);
            }
            else
            {
                maxDistance = Mathf.Min(maxDistance, _maxX - x);
            }

            if (maxDistance > 0f)
            {
                OnMove(direction, maxDistance);
                return true;
            }
        }

        return false;
    }

    public override void OnUpdate()
    {
        // The player check runs every frame before the wait countdown; a detected player that
        // CanChase refuses leaves the patrol running.
        if (_owner.IsPlayerInDetectRange(_detectRange))
        {
            if (CanChase())
            {
                _owner.OnChase(false);
                return;
            }
        }

        // 处理随机搜索
        if (_searchTime > 0f)
        {
            _searchTime -= Time.deltaTime;
            if (_searchTime <= 0f)
            {
                _owner.TurnAbout();
                // After the wait the agent walks a full width; the clamp stops it at the far band
                // edge.
                if (!TryMove(_owner.Direction, _width))
                {
                    OnStand();
                }
            }
        }
    }

    public override void OnHitBlock()
    {
        OnStand();
    }

    // ========================== 私有方法 ========================== //
    private void OnMove(HDirection direction, float distance)
    {
        AnimationTrigger = TriggerHelper.Walk;

        _owner.Direction = direction;

        HMoveBy(distance, _config.PatrolSpeed, () =>
        {
            // When the move ends, the agent stands unless CheckChaseToActiveWindow returns true.
            if (!CheckChaseToActiveWindow())
            {
                OnStand();
            }
        });
    }

    /// <summary>
    /// 站立一会
    /// </summary>
    private void OnStand()
    {
        if (_config.PatrolRandomSearch)
        {
            _owner.StopMove();
            AnimationTrigger = TriggerHelper.Search;
            _searchTime = _searchAnimLength;
        }
        else
        {
            _owner.TurnAbout();
            if (!TryMove(_owner.Direction, _width))
            {
                // If neither side of the band is free, wait for the search time and let OnUpdate
                // turn and try again.
                _owner.StopMove();
                _searchTime = _searchAnimLength;
            }
        }
    }
}
