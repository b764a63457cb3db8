/*
 * Item velocity integrator that keeps a Vector3 and advances by an explicit deltaTime, which
 * ItemObject supplies as fixed steps together with its collision callbacks. Drag slows X, gravity
 * pulls Y until grounded, and contacts reflect the approaching component scaled by the bounce
 * factor. While disabled, each Update zeroes the velocity, so the item stays still.
 */
using UnityEngine;

public class PhysicsMovement3 : ICollisionListener
{
    private float _airDrag, _groundDrag;
    private float _bounceMagnitude = 0.5f;
    private float _gravityScale = 1;
    private bool _enabled = true;
    private bool _isGrounded = false;
    /// <summary>
    /// Rebounds slower than this ground the body.
    /// </summary>
    private static readonly float MinVelY = 1f;

    public bool IsGrounded => _isGrounded;
    /// <summary>
    /// A public struct field, so CurrentVelocity.Set changes it in place; as a property, Set would
    /// only change a copy.
    /// </summary>
    public Vector3 CurrentVelocity = Vector3.zero;

    public float BounceMagnitude
    {
        set { _bounceMagnitude = value; }
    }

    public float GravityScale
    {
        set { _gravityScale = value; }
    }

    public float AirDrag
    {
        set { _airDrag = value; }
    }

    public float GroundDrag
    {
        set { _groundDrag = value; }
    }

    public bool Enabled
    {
        set { _enabled = value; }
    }

    /// <summary>
    /// Clears grounding so a new launch falls under gravity again.
    /// </summary>
    public void InitVelocity(Vector3 velocity)
    {
        CurrentVelocity = velocity;
        _isGrounded = false;
    }

    public void Reset()
    {
        _enabled = true;
        _isGrounded = false;
        CurrentVelocity = Vector3.zero;
    }

    public void Update(float deltaTime)
    {
        if (!_enabled)
        {
            CurrentVelocity = Vector3.zero;
            return;
        }

        // Ground drag applies only while Y velocity is exactly zero, which a grounding bottom
        // contact produces.
        var currentDrag = CurrentVelocity.y != 0 ? _airDrag : _groundDrag;
        // Drag reduces |x| and stops at zero without reversing, e.g. x -3 with drag 4 over 0.5 s
        // becomes -1.
        var velX = Mathf.Clamp(Mathf.Abs(CurrentVelocity.x) - (currentDrag * deltaTime), 0, Mathf.Infinity) *
                   Mathf.Sign(CurrentVelocity.x);
        var velY = CurrentVelocity.y;
        if (!_isGrounded)
        {
            // Clamped to ±20; while grounded, Y is left as it is.
            velY = Mathf.Clamp(CurrentVelocity.y + (Physics2D.gravity.y * _gravityScale * deltaTime), -20, 20);
        }

        // z is kept at 0.
        CurrentVelocity.Set(velX, velY, 0);
    }

    public void OnEnterTop(Collider2D col)
    {
        // Ignores top contacts while already moving down.
        if (CurrentVelocity.y < 0)
            return;

        CurrentVelocity.Set(CurrentVelocity.x, -CurrentVelocity.y * _bounceMagnitude, 0);
    }

    public void OnEnterBottom(Collider2D col)
    {
        if (CurrentVelocity.y > 0)
            return;
        
        // Falling at -4 with bounce 0.5 and scale 1 rebounds at 2; a later landing at -1.6 gives
        // 0.8, below MinVelY, and grounds the item.
        var velY = -CurrentVelocity.y * _bounceMagnitude / _gravityScale;

        // If we're going too slow - stop completely
        if (Mathf.Abs(velY) < MinVelY)
        {
            velY = 0;
            _isGrounded = true;
        }

        CurrentVelocity.Set(CurrentVelocity.x, velY, 0);
    }

    public void OnEnterRight(Collider2D col)
    {
        // Only velocity moving into the wall is reflected.
        if (CurrentVelocity.x < 0)
            return;
        CurrentVelocity.Set(-CurrentVelocity.x * _bounceMagnitude, CurrentVelocity.y, 0);
    }

    public void OnEnterLeft(Collider2D col)
    {
        if (CurrentVelocity.x > 0)
            return;
        CurrentVelocity.Set(-CurrentVelocity.x * _bounceMagnitude, CurrentVelocity.y, 0);
    }

    public void OnExitBottom(Collider2D col)
    {
        // Gravity resumes; the body can only be grounded again by a later weak bottom contact.
        _isGrounded = false;
    }

    public void OnExitTop(Collider2D col)
    {
    }

    public void OnExitRight(Collider2D col)
    {
    }

    public void OnExitLeft(Collider2D col)
    {
    }
}
