using UnityEngine;

/// <summary>
/// Base of the zone bosses. A boss registers itself as MainGame.Boss when it is created, which is
/// how the boss triggers of the arena find it, and unregisters when destroyed.
/// </summary>
public abstract class Boss : Enemy
{
    public override bool IsBoss
    {
        get { return true; }
    }

    protected override void Awake()
    {
        base.Awake();
        MainGame.Boss = this;
    }

    protected override void OnDestroy()
    {
        if (MainGame.Boss == this)
        {
            MainGame.Boss = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Resizes the body box for a pose; size only applies to a box collider, the offset to any.
    /// </summary>
    protected virtual void SetCollider(Vector2 size, Vector2 offset)
    {
        var box = _collider as BoxCollider2D;
        if (box != null)
        {
            box.size = size;
        }
        _collider.offset = offset;
    }
}
