/*
 * Ping-pongs the object through three waypoints built in Awake from its start position: start plus
 * _delta1, the start itself, and start plus _delta2. Start picks the first target. OnUpdate moves
 * toward the current target at _speed and steps the index once within _reachDist. OnDrawGizmos
 * draws both offsets.
 */
using UnityEngine;

public class LinearPath : Linear
{
    int _index;

    [SerializeField]
    private Vector2 _delta1;

    [SerializeField]
    private Vector2 _delta2;
    
    private Vector3[] _listTarget = new Vector3[3];

    private int _delta = 1;

    private Vector3 _startPos;

    [SerializeField]
    private bool _moveToTarget1;

    [SerializeField]
    private float _reachDist;

    private void Awake()
    {
        _startPos = transform.position;

        _listTarget[0] = transform.position + (Vector3)_delta1;
        _listTarget[1] = transform.position;
        _listTarget[2] = transform.position + (Vector3)_delta2;
    }

    private void Start()
    {
        if (_moveToTarget1)
        {
            _index = 0;
        }
        else
        {
            _index = 2;
        }
    }

    protected override void OnUpdate()
    {
        // Distance is measured before this frame's move, so with _reachDist 0 the arrival is
        // detected on the frame after landing.
        var dist = Vector3.Distance(_listTarget[_index], transform.position);

        transform.position = Vector3.MoveTowards(transform.position, _listTarget[_index], Time.deltaTime * _speed);

        // _delta changes only at the ends, so at the middle waypoint the index keeps going the
        // same way: 0, 1, 2, 1, 0 and so on.
        if (dist <= _reachDist)
        {
            if (_index == 0)
            {
                _delta = 1;
            }
            else if (_index == 2)
            {
                _delta = -1;
            }

            _index += _delta;
        }
    }

    private void OnDrawGizmos()
    {
        float x0;
        float y0;

        // In play mode the start position recorded in Awake is used, because the transform itself
        // is moving.
        if (Application.isPlaying)
        {
            x0 = _startPos.x;
            y0 = _startPos.y;
        }
        else
        {
            x0 = transform.position.x;
            y0 = transform.position.y;
        }

        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(x0, y0, 0), new Vector3(x0 + _delta1.x, y0 + _delta1.y, 0));
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(new Vector3(x0, y0, 0), new Vector3(x0 + _delta2.x, y0 + _delta2.y, 0));
    }
}
