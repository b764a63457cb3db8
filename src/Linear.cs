/*
 * Base for straight-line movers: Start calls OnStart, which calls Move, and Update calls OnUpdate
 * each frame. Subclasses override these empty hooks and shift the object with Translate.
 */
using UnityEngine;

public class Linear : MonoBehaviour
{
    [SerializeField]
    protected float _speed;

    protected float _distanceTotal;
    protected float _distanceCurrent;

    private void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
        Move();
    }

    protected virtual void ChangeDirection()
    {
        Move();
    }

    protected virtual void Move()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    private void Update()
    {
        OnUpdate();
    }

    protected virtual void Translate(float deltaX, float deltaY)
    {
        // A zero delta on both axes leaves the transform untouched.
        if (deltaX != 0 || deltaY != 0)
        {
            Vector3 pos = transform.position;
            pos.x += deltaX;
            pos.y += deltaY;
            transform.position = pos;
        }
    }
}
