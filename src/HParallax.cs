/*
 * Moves this object along x in step with a target's horizontal travel, scaled by a factor. OnInit
 * records both starting x values and must run before OnUpdate, and the target must be assigned
 * before either call.
 */
using UnityEngine;

public class HParallax : MonoBehaviour
{
    #region Fields

    private Transform _target;
    private float _targetStartX;

    private float _startX;

    [SerializeField]
    private float _factor = 1f;

    #endregion Fields

    #region Properties

    public Transform Target
    {
        get { return _target; }
        set { _target = value; }
    }

    #endregion Properties

    #region API

    public void OnInit()
    {
        _targetStartX = _target.position.x;
        _startX = transform.position.x;
    }

    public void OnUpdate()
    {
        var position = transform.position;
        // Example: start x 10, target moved from 0 to 4, factor 0.5 gives x = 12. A factor of 1
        // follows the target exactly, and 0 keeps the object fixed.
        position.x = _startX + (_target.position.x - _targetStartX) * _factor;
        transform.position = position;
    }

    #endregion API
}
