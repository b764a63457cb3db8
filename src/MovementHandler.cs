/*
 * Computes movement deltas for a transform without moving it; results are exposed through DeltaX
 * and DeltaY. MoveTo sets a linear step toward a target on each call. MoveParabolic sets a launch
 * velocity that OnUpdate bends with gravity. SlideHorizontal grows X on each OnUpdate until the
 * transform passes a stop point, then invokes the callback and stops.
 */
using System;
using UnityEngine;

public class MovementHandler
{
    enum MovementState
    {
        Stop,
        Linear,
        Parabola,
        SlideHorizontal,
    }

    private MovementState _movementState;
    private Transform _transform;

    private float _deltaX, _deltaY;
    public float DeltaX => _deltaX;
    public float DeltaY => _deltaY;

    // Slide horizontal informations
    private float _slidePosX;
    private float _slideSpeed;
    private HDirection _slideDirection;
    private Action _slideCompleteCB;

    public MovementHandler(Transform transform)
    {
        _transform = transform;
    }

    public void Stop()
    {
        _movementState = MovementState.Stop;
        _deltaX = 0f;
        _deltaY = 0f;
    }

    public void OnUpdate()
    {
        switch (_movementState)
        {
            case MovementState.Parabola:
                UpdateParabolic();
                break;

            case MovementState.SlideHorizontal:
                UpdateSlideHorizontal();
                break;
        }
    }

    /// <summary>
    /// Sets a step of speed × deltaTime toward the target and reports arrival when closer than
    /// minDistance; the step is still set on the arriving call. OnUpdate ignores Linear, so this
    /// must be called every frame.
    /// </summary>
    public bool MoveTo(Vector3 targetPoint, float speed, float minDistance = 0.1f)
    {
        _movementState = MovementState.Linear;
        // Only the target's z is zeroed; the transform's own z still affects direction and
        // distance.
        targetPoint.Set(targetPoint.x, targetPoint.y, 0);
        var direction = (targetPoint - _transform.position).normalized;
        var delta = direction * speed * Time.deltaTime;
        _deltaX = delta.x;
        _deltaY = delta.y;
        if (Vector3.Distance(targetPoint, _transform.position) < minDistance)
            return true;

        return false;
    }

    public void MoveParabolic(float angle, float forceMagnitude, HDirection direction)
    {
        if (direction == HDirection.Left)
        {
            angle = -angle;
        }

        // The angle is measured from straight up (0 is vertical, 90 is rightward), and Left
        // mirrors it; 30° with force 10 gives about (5, 8.66).
        var forceDirection = new Vector3(Mathf.Sin(Mathf.Deg2Rad * angle), Mathf.Cos(Mathf.Deg2Rad * angle), 0f).normalized;

        var velocity = forceDirection * forceMagnitude;
        _deltaX = velocity.x;
        _deltaY = velocity.y;
        _movementState = MovementState.Parabola;
    }

    void UpdateParabolic()
    {
        // Uses 3D Physics.gravity, not Physics2D; X is left unchanged.
        _deltaY += Physics.gravity.y * Time.deltaTime;
    }

    public void SlideHorizontal(float slideDistance, float slideSpeed, HDirection direction,
        Action slideCompleteCB)
    {
        _movementState = MovementState.SlideHorizontal;
        // The stop point is fixed from the current position, e.g. x 2 sliding 3 to the left stops
        // once x drops below -1.
        _slidePosX = _transform.position.x + ((direction == HDirection.Left) ? -slideDistance : slideDistance);
        _slideSpeed = slideSpeed;
        _slideDirection = direction;
        _slideCompleteCB = slideCompleteCB;
    }

    void UpdateSlideHorizontal()
    {
        if (_slideDirection == HDirection.Right)
        {
            // The check uses the position before this frame's delta; no speed is added on the
            // frame that stops.
            if (_transform.position.x > _slidePosX)
            {
                _slideCompleteCB?.Invoke();
                Stop();
                return;
            }

            // Adds slideSpeed × deltaTime to the existing _deltaX on each frame, so the slide
            // speeds up instead of holding a constant rate.
            _deltaX += _slideSpeed * Time.deltaTime;
        }
        else if (_slideDirection == HDirection.Left)
        {
            if (_transform.position.x < _slidePosX)
            {
                _slideCompleteCB?.Invoke();
                Stop();
                return;
            }

            _deltaX -= _slideSpeed * Time.deltaTime;
        }
    }
}
