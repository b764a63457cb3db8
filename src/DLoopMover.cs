using UnityEngine;

/// <summary>
/// Moves a transform back and forth along a line at angle degrees from the +x axis: each loop goes
/// distance1 one way (toward the negative end of the line, left or down, when isDown) and then
/// distance2 back. count loops are made, or endless ones when count is negative; Update returns
/// true once they are done. With snap every leg ends exactly at its end point, so no rounding
/// builds up over the loops.
/// </summary>
public class DLoopMover : Mover
{
    private Vector3 _axis;
    private float _speed;
    private float _distance1;
    private float _distance2;
    private bool _isSnap;
    private int _count;

    private float _sign;
    private int _leg;
    private int _loop;
    private float _remaining;
    private Vector3 _legStart;
    private bool _isFinished;

    public void Construct(Transform transform, float speed, float angle, float distance1, float distance2,
        bool isDown, bool snap, int count)
    {
        float radian = angle * Mathf.Deg2Rad;
        _transform = transform;
        _axis = new Vector3(Round(Mathf.Cos(radian)), Round(Mathf.Sin(radian)), 0f);
        _speed = speed;
        _distance1 = Mathf.Abs(distance1);
        _distance2 = Mathf.Abs(distance2);
        _isSnap = snap;
        _count = count;

        _sign = isDown ? -1f : 1f;
        _leg = 0;
        _loop = 0;
        _remaining = _distance1;
        _legStart = transform.position;
        _isFinished = count == 0;
    }

    /// <summary>
    /// Returns true when all the loops are done.
    /// </summary>
    public override bool Update(float deltaTime)
    {
        if (_isFinished)
        {
            return true;
        }
        if (_distance1 <= 0 && _distance2 <= 0)
        {
            return false;
        }

        float step = _speed * deltaTime;
        while (step > 0 && !_isFinished)
        {
            float move = Mathf.Min(step, _remaining);
            step -= move;
            _remaining -= move;
            _transform.position += _axis * (_sign * move);

            if (_remaining <= 0)
            {
                EndLeg();
            }
        }
        return _isFinished;
    }

    /// <summary>
    /// Drops the rounding left in the sine and cosine of right angles.
    /// </summary>
    private static float Round(float value)
    {
        return Mathf.Abs(value) < 1e-6f ? 0f : value;
    }

    private void EndLeg()
    {
        float length = _leg == 0 ? _distance1 : _distance2;
        if (_isSnap)
        {
            _transform.position = _legStart + _axis * (_sign * length);
        }

        _sign = -_sign;
        _legStart = _transform.position;
        if (_leg == 0)
        {
            _leg = 1;
            _remaining = _distance2;
        }
        else
        {
            _leg = 0;
            _remaining = _distance1;
            _loop++;
            if (_count >= 0 && _loop >= _count)
            {
                _isFinished = true;
            }
        }
    }
}
