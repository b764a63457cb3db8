/*
 * Drops a transform with steadily growing speed. Update returns true once the transform is more
 * than the extra margin below the camera's bottom edge.
 */
using UnityEngine;

public class FallHelper
{
    private Transform _target;
    private float _speed;
    private float _acc;
    private float _extra;

    /// <summary>
    /// Leaves everything unset; Construct must be called before Update.
    /// </summary>
    public FallHelper()
    {

    }

    /// <summary>
    /// Defaults: speed 10, acceleration 0.1, margin 1.5.
    /// </summary>
    public FallHelper(Transform target)
    {
        Construct(target, 10, 0.1f, 1.5f);
    }

    public void Construct(Transform target, float speed, float acc, float extra)
    {
        _target = target;
        _speed = speed;
        _acc = acc;
        _extra = extra;
    }

    public bool Update(float deltaTime)
    {
        _speed += _acc * deltaTime;

        Vector3 position = _target.position;
        position.y -= _speed * deltaTime;
        _target.position = position;

        return position.y < CameraManager.CameraBottom - _extra;
    }
}
