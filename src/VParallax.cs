/*
 * Moves this object vertically by _factor times the target's vertical travel since OnInit. The
 * caller sets Target, then calls OnInit once and OnUpdate each frame.
 */
using UnityEngine;

public class VParallax : MonoBehaviour
{
    private Transform _target;

    [SerializeField]
    private float _factor = 1;

    private float _targetStartY;

    private float _startY;

    public Transform Target
    {
        get { return _target; }
        set { _target = value; }
    }

    public void OnInit()
    {
        _targetStartY = _target.position.y;
        _startY = transform.position.y;
    }

    public void OnUpdate()
    {
        var pos = transform.position;
        // For example, with factor 0.5 a target 4 units above its start puts this object 2 above
        // its own start; x and z are kept.
        pos.y = _startY + (_target.position.y - _targetStartY) * _factor;

        transform.position = pos;
    }
}
