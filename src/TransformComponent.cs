using UnityEngine;

/// <summary>
/// Moves and turns an entity. Facing is the sign of the x scale: negative faces left.
/// </summary>
public class TransformComponent
{
    private Transform _transform;

    /// <summary>
    /// Called with the new facing whenever it changes.
    /// </summary>
    public Callback<HDirection> DirectionChangedCallback;

    public void Construct(Transform transform)
    {
        _transform = transform;
    }

    public Vector3 Position
    {
        get { return _transform.position; }
    }

    /// <summary>
    /// Setting None keeps the current facing.
    /// </summary>
    public HDirection Direction
    {
        get { return _transform.localScale.x < 0 ? HDirection.Left : HDirection.Right; }
        set
        {
            if (value == HDirection.None || value == Direction)
            {
                return;
            }

            Vector3 scale = _transform.localScale;
            scale.x = value == HDirection.Left ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
            _transform.localScale = scale;

            DirectionChangedCallback.SafeInvoke(value);
        }
    }

    /// <summary>
    /// Faces toward target; a target straight above or below leaves the facing as it is.
    /// </summary>
    public void SetDir(Transform target)
    {
        float deltaX = target.position.x - _transform.position.x;
        if (deltaX < 0)
        {
            Direction = HDirection.Left;
        }
        else if (deltaX > 0)
        {
            Direction = HDirection.Right;
        }
    }

    public void Translate(float deltaX, float deltaY)
    {
        if (deltaX != 0 || deltaY != 0)
        {
            Vector3 position = _transform.position;
            position.x += deltaX;
            position.y += deltaY;
            _transform.position = position;
        }
    }
}
