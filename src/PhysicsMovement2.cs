/*
 * 2D velocity integrator that also acts as a collision listener. OnUpdate applies drag to VelX and
 * gravity to VelY, and the OnEnter callbacks reflect the approaching component using the bounce
 * factor. A bottom bounce that is too weak sets the grounded flag, which stops gravity; leaving
 * the bottom clears it.
 */
using UnityEngine;

public class PhysicsMovement2 : ICollisionListener
{
    private float _airDrag, _groundDrag;
    private float _bounceMagnitude = 0.5f;
    private float _gravityScale = 1;
    private bool _enabled = true;
    private bool _isGrounded = false;
    public bool IsGrounded => _isGrounded;

    public float VelX, VelY;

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

    public void SetVelocity(float velX, float velY)
    {
        VelX = velX;
        VelY = velY;
    }

    public void Reset()
    {
        _enabled = true;
        _isGrounded = false;
        VelX = 0;
        VelY = 0;
    }

    public void OnUpdate()
    {
        if (!_enabled)
        {
            VelX = 0;
            VelY = 0;
            return;
        }
        // Air drag applies whenever VelY is nonzero and ground drag only at exactly zero. Drag
        // shrinks |VelX| without crossing zero, e.g. 3 with drag 10 over 0.5 s becomes 0.
        var currentDrag = VelY != 0 ? _airDrag : _groundDrag;
        VelX = Mathf.Clamp(Mathf.Abs(VelX) - ( currentDrag * Time.deltaTime ), 0, Mathf.Infinity) * Mathf.Sign(VelX);
        if (!_isGrounded)
        {
            // Gravity is scaled by _gravityScale and the result is clamped to ±20.
            VelY = Mathf.Clamp(VelY + ( Physics2D.gravity.y * _gravityScale * Time.deltaTime ), -20, 20);
        }
    }

    public void OnEnterTop(Collider2D col)
    {
        // Ignores top contacts while already moving down.
        if (VelY < 0)
            return;
        VelY = -VelY * _bounceMagnitude;
    }

    public void OnEnterBottom(Collider2D col)
    {
        if (VelY > 0)
            return;

        // The rebound is also divided by _gravityScale, e.g. VelY -6 with bounce 0.5 and scale 2
        // gives 1.5; a landing at -1.5 would give 0.375 and ground the body.
        VelY = -VelY * _bounceMagnitude / _gravityScale;

        // If we're going too slow - stop completely
        if (Mathf.Abs(VelY) < 1f)
        {
            VelY = 0;
            _isGrounded = true;
        }
    }

    public void OnEnterRight(Collider2D col)
    {
        // Side bounces reverse only velocity that moves into the wall.
        if (VelX < 0)
            return;
        VelX = -VelX * _bounceMagnitude;
    }

    public void OnEnterLeft(Collider2D col)
    {
        if (VelX > 0)
            return;

        VelX = -VelX * _bounceMagnitude;
    }

    public void OnExitBottom(Collider2D col)
    {
        // Leaving the floor lets gravity act again.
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
