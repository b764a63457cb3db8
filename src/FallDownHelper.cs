/*
 * Sequences a knockdown for its owner entity as a small state machine. First comes an arc up or
 * down (Fall), then an optional slide at landing speed, a slide along the ground (Slide), and a
 * final stop that fires the done callback (Down). Leaving the platform during either slide starts
 * a jump down along the fall-down arc (FallDown), and the next landing resumes sliding. Owner must
 * be set before Play, and the owner reports landing and platform loss through OnLanding,
 * OnOutOfPlatform and OnLostPlatform.
 */
using UnityEngine;

public class FallDownHelper
{
    private enum State
    {
        Fall, // fall
        Slide,  // slide
        Down, // fall down
        FallDown, // fall
    }

    private Entity _owner;

    private Parabola2 _fallParabola;
    private float _fallTop;
    private float _fallSlideDistance;

    private Parabola2 _fallDownParabola;
    private float _slideDistance;
    private float _slideSpeed;
    private System.Action _doneCallback;
    private HDirection _direction;
    private State _currentState;

    public Entity Owner
    {
        set
        {
            _owner = value;
        }
    }

    /// <summary>
    /// True only during the first arc, not during a fall-down.
    /// </summary>
    public bool IsFalling { get { return _currentState == State.Fall; } }

    public string AgentName { get; set; }

    /// <summary>
    /// Short form: one arc serves for both the fall and the fall-down, with no fall top and no
    /// slide on landing.
    /// </summary>
    public void Play(Parabola2 parabola, float slideDistance, float slideSpeed, bool isDown, System.Action doneCallback)
    {
        Play(parabola, 0, 0, parabola, slideDistance, slideSpeed, isDown, doneCallback);
    }

    public void Play(Parabola2 fallParabola, float fallTop, float fallSlideDistance, Parabola2 fallDownParabola,
        float slideDistance, float slideSpeed, bool isDown, System.Action doneCallback)
    {
        _fallParabola = fallParabola;
        _fallTop = fallTop;
        _fallSlideDistance = fallSlideDistance;

        _fallDownParabola = fallDownParabola;
        _slideDistance = slideDistance;
        _slideSpeed = slideSpeed;
        _doneCallback = doneCallback;
        // Direction comes from the owner's last recorded hit, so Play belongs after OnDamaged has
        // set it.
        _direction = _owner.DamagedDirection;

        // A positive fall top forces the upward arc and ignores isDown.
        OnFall(_fallTop > 0 ? false : isDown);
    }

    private void OnFall(bool isDown)
     {
        _owner.AnimationTrigger = TriggerHelper.Fall;

        _currentState = State.Fall;
        if (isDown)
        {
            _owner.JumpDown(_fallParabola, _direction);
        }
        else if (_fallTop > 0)
        {
            _owner.JumpUp(_fallParabola, _fallTop, _direction);
        }
        else
        {
            _owner.JumpUp(_fallParabola, _direction);
        }
    }

    private void OnFallSlide(float distance, float speed)
    {
        _owner.AnimationTrigger = TriggerHelper.FallSlide;

        _currentState = State.Slide;

        // The animator is sped up so the clip spans the whole move: distance 2 at speed 4 lasts
        // 0.5 seconds, so animator speed becomes 2. Speed goes back to 1 when the move ends or the
        // platform is lost.
        float duration = distance / speed;

        var animator = _owner.Animator;
        animator.speed = 1f / duration;

        _owner.HMoveBy(distance, speed, _direction, delegate()
        {
            // fix animator speed
            animator.speed = 1;

            // Each phase advances only if the owner is still grounded when its move finishes;
            // otherwise the platform callbacks take over.
            if (_owner.IsGround)
            {
                OnSlide();
            }
        });
    }

    private void OnSlide()
    {
        _owner.AnimationTrigger = TriggerHelper.Down;
        _currentState = State.Slide;

        _owner.HMoveBy(_slideDistance, _slideSpeed, _direction, delegate()
        {
            if (_owner.IsGround)
            {
                OnDown();
            }
        });
    }

    private void OnDown()
    {
        _owner.StopMove();

        _currentState = State.Down;
        _doneCallback();
    }

    private void OnFallDown()
    {
        _currentState = State.FallDown;
        _owner.JumpDown(_fallDownParabola, _direction);
    }

    public void OnLanding()
    {
        if (_currentState == State.Fall || _currentState == State.FallDown)
        {
            if (_fallSlideDistance > 0)
            {
                float distance = _fallSlideDistance;
                // Cleared so that landing again after a fall-down goes straight to the plain
                // slide.
                _fallSlideDistance = 0;

                // The landing slide runs at the mean of the arc's horizontal speed and the slide
                // speed.
                float speed = (_fallParabola.SpeedX + _slideSpeed) * 0.5f;
                OnFallSlide(distance, speed);
            }
            else
            {
                OnSlide();
            }
        }
    }

    public void OnOutOfPlatform()
    {
        // Both slide phases use State.Slide, so losing the ground during either one starts the
        // fall-down.
        if (_currentState == State.Slide)
        {
            _owner.Animator.speed = 1;
            OnFallDown();
        }
    }

    public void OnLostPlatform()
    {
        if (_currentState == State.Slide)
        {
            _owner.Animator.speed = 1;
            OnFallDown();
        }
    }
}
