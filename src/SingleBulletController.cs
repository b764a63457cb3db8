/*
 * Fires one instant hit. It stores the prefab's local position and BoxCollider2D when it is
 * created, passes them to the callback on each OnFire, and always reports itself as finished, so
 * it needs no per-frame updates.
 */
using System;
using UnityEngine;

public class SingleBulletController : IBulletController
{
    private Vector3 _startPos;
    private BoxCollider2D _collider;
    private Action<Vector3, BoxCollider2D> _fireCallback;

    public SingleBulletController(GameObject bulletPrefab, Action<Vector3, BoxCollider2D> fireCallback)
    {
        _startPos = bulletPrefab.transform.localPosition;
        _collider = bulletPrefab.GetComponent<BoxCollider2D>();
        _fireCallback = fireCallback;
    }
    
    public void OnFire(float time)
    {
        // The time argument is ignored, and every call fires the same stored position and
        // collider.
        _fireCallback(_startPos, _collider);
    }
    
    public bool Finished { get { return true; } }
    
    public void OnUpdate(float deltaTime)
    {
    }
}
