/*
 * Base for game objects: it caches the object's 2D collider and reports which side two objects
 * meet on, using each one's collider and last position.
 */
using UnityEngine;

public class ObjectBehaviour : MonoBehaviour
{
    protected Collider2D _collider;

    public virtual ObjectType Type { get { return ObjectType.None; } }
    public Collider2D Collider { get { return _collider; } }
    public virtual Vector3 LastPosition { get { return transform.position; } }

    /// <summary>
    /// Subclasses that override Awake must call base.Awake, as Door does, or _collider stays null
    /// and GetCollisionDirection passes null colliders.
    /// </summary>
    protected virtual void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }

    protected virtual void OnDestroy()
    {

    }

    public Direction GetCollisionDirection(ObjectBehaviour other)
    {
        return ColliderHelper.GetCollisionDirection(
            _collider, LastPosition,
            other._collider, other.LastPosition);
    }
}
