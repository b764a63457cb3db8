/*
 * Stops the owner and plays the search animation for SearchTime, then switches to patrol. If the
 * player is detected and CanChase allows it, the owner instead chases or starts a move joke,
 * depending on SearchRandomJoke.
 */
using UnityEngine;

public class Search : Agent
{
    /// <summary>
    /// 检测范围
    /// </summary>
    private DetectRange _detectRange;

    /// <summary>
    /// 剩余等待时间
    /// </summary>
    private float _remainTime;

    // ========================== 公开方法 ========================== //
    public Search()
    {
    }
    
    public override void OnStart()
    {
        _detectRange = _config.SearchDetectRange;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        _owner.StopMove();

        AnimationTrigger = TriggerHelper.Search;
        _remainTime = _config.SearchTime;
    }

    public override void OnUpdate()
    {
        if (_owner.IsPlayerInDetectRange(_detectRange))
        {
            // A detected player that CanChase refuses leaves the search timer running.
            if (CanChase())
            {
                if (_config.SearchRandomJoke)
                {
                    _owner.OnJoke(JokeType.Move);
                }
                else
                {
                    _owner.OnChase(false);
                }

                return;
            }
        }

        _remainTime -= Time.deltaTime;
        if (_remainTime <= 0f)
        {
            // This check runs every frame once the timer is used up, until the owner leaves this
            // state.
            _owner.OnPatrol();
        }
    }
}
