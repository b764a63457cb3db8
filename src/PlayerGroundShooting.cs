/*
 * Ground shot from standing or walking. It fires from an offset mirrored by facing, plays the
 * shoot animation, and schedules a return to Stand or Walk after one attack clip. The clip lengths
 * are cached in static fields shared by every instance. The pending tween is killed when the state
 * is entered again or left.
 */
using DG.Tweening;
using Cydavia.Entity.PC;
using UnityEngine;

public class PlayerGroundShooting : PlayerAgent
{
    static readonly Vector3 StandShootPosition = new Vector3(0.6f, 0.6f, 0);
    static readonly Vector3 WalkShootPosition = new Vector3(0.6f, 0.7f, 0);

    public override PlayerState State
    {
        get { return PlayerState.GroundShooting; }
    }

    public override bool Shootable
    {
        get { return true; }
    }

    static readonly float walkHideDistance = 0.3f;
    static readonly float standHideDistance = 0.2f;

    /// <summary>
    /// Read from the animator whenever they are not positive, then reused by every instance.
    /// </summary>
    static float _standTime = -1;
    static float _walkTime = -1;
    Tween _restoreStateTween;

    public override void OnEnter()
    {
        base.OnEnter();
        var standing = _player.Animator.GetBool(TriggerHelper.Standing);

        // Returns without firing; a walking player stays in this state.
        if (!_player.ReadyToShoot)
        {
            // 쏠수 없을 때
            if (standing)
            {
                _player.OnStand();
            }
            return;
        }

        if (_restoreStateTween != null)
        {
            // Kill(false) stops the tween without completing it, so its callback does not run.
            _restoreStateTween.Kill(false);
        }

        var position = Vector3.zero;
        var distance = 0f;

        if (standing)
        {
            position = StandShootPosition;
            distance = standHideDistance;
        }
        else
        {
            distance = walkHideDistance;
            position = WalkShootPosition;
        }

        // Mirrors x by facing: a direction with sign -1 gives (-0.6, 0.6) when standing.
        position = new Vector3(_player.Direction.Sign() * position.x, position.y, position.z);
        _player.Shoot(position, distance);

        _player.AnimationTrigger = TriggerHelper.Shoot;

        if (_standTime <= 0)
        {
            _standTime = _player.Animator.GetLength("GunStandAttack");
        }

        if (_walkTime <= 0)
        {
            _walkTime = _player.Animator.GetLength("GunWalkAttack");
        }

        // Standing or no held direction: stop, and stand again after the stand clip.
        if (standing || _player.HoldingNavigationButtonType == ControlButtonType.Nothing)
        {
            _player.StopMove();
            _restoreStateTween = DOVirtual.DelayedCall(_standTime, _player.OnStand).SetUpdate(UpdateType.Normal);
        }
        else
        {
            // With no ammo, or right after Grab or Throw, walking resumes at once without waiting
            // for the clip.
            if (_player.Ammo <= 0 || _player.PrevState == PlayerState.Grab || _player.PrevState == PlayerState.Throw)
            {
                _player.OnWalk();
            }
            else
            {
                _restoreStateTween = DOVirtual.DelayedCall(_walkTime, delegate
                {
                    if (_player.HoldingNavigationButtonType == ControlButtonType.Nothing)
                    {
                        _player.OnStand();
                    }
                    else
                    {
                        _player.OnWalk();
                    }
                }).SetUpdate(UpdateType.Normal);
            }
        }
    }

    public override void OnUpdate()
    {
        _player.UpdateGun();
    }

    public override bool OnActionButtonPressed(ControlButtonType type)
    {
        return _player.ExecActionButton(type);
    }

    public override void OnNavigationButtonReleased(ControlButtonType type)
    {
        _player.OnStand();
    }

    public override void OnExit()
    {
        if (_restoreStateTween != null)
        {
            _restoreStateTween.Kill(false);
        }

        base.OnExit();
    }

    public override void OnNavigationButtonPressed(ControlButtonType type)
    {
        _player.OnWalk();
    }

    public override void OnOutOfPlatform()
    {
        _player.OnJumpDown();
    }

    /// <summary>
    /// Jumping down or falling depends on whether a direction is held.
    /// </summary>
    public override void OnLostPlatform()
    {
        if (_player.HoldingNavigationButtonType != ControlButtonType.Nothing)
        {
            _player.OnJumpDown();
        }
        else
        {
            _player.OnFall();
        }
    }
}
