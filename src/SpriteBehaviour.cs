/*
 * Adds a pivot and a size taken from the sprite's bounds to MeshBehaviour, and can fit a
 * BoxCollider2D to that size and pivot.
 */
using UnityEngine;

public class SpriteBehaviour : MeshBehaviour
{
    [SerializeField]
    protected Pivot _pivot;

    public Pivot Pivot
    {
        get { return _pivot; }
        set
        {
            _pivot = value;
            _isDirty = true;
        }
    }

    public virtual Vector2 Size
    {
        get
        {
            if (_sprite != null)
                return _sprite.bounds.size;
            return Vector2.zero;
        }
    }

    public void SetCollider(BoxCollider2D collider)
    {
        // The size is zero when no sprite is set.
        collider.size = Size;
        PivotHelper.SetOffset(_pivot, collider);
    }
}
