/*
 * Computes a horizontal attack reach beside an owner transform, mirrored by owner.LeftDir(): the
 * reach starts _offset from the owner's x and runs _radius further, while _down and _up give its
 * height. Every method reads the owner's current position, so nothing is cached.
 */
using UnityEngine;


[System.Serializable]
public class AttackRange {

    [SerializeField]
    float _offset;

    [SerializeField]
    float _radius = 1;

    [SerializeField]
    float _up = 1;

    [SerializeField]
    float _down = 1;

    /// <summary>
    /// With x = 5, _offset = 0.5 and _radius = 1 this returns 3.5 when LeftDir() is true and 5.5
    /// otherwise.
    /// </summary>
    public float GetLeft(Transform owner)
    {
        var lhs = owner.LeftDir();
        var position = owner.position;
        var currentX = position.x;
        return lhs ? currentX - _offset - _radius : currentX + _offset;
    }

    /// <summary>
    /// The same example gives 4.5 and 6.5, so GetRight minus GetLeft always equals _radius.
    /// </summary>
    public float GetRight(Transform owner)
    {
        var lhs = owner.LeftDir();
        var position = owner.position;
        var currentX = position.x;
        return lhs ? currentX - _offset : currentX + _offset + _radius;
    }

    /// <summary>
    /// x1 is the edge nearest the owner and x2 the far edge, so x2 is below x1 when LeftDir() is
    /// true.
    /// </summary>
    public void GetAABB(Transform transform, out float x1, out float y1, out float x2, out float y2)
    {
        var position = transform.position;
        var currentX = position.x;
        var currentY = position.y;
        var lhs = transform.LeftDir();
        if (lhs)
        {
            x1 = currentX - _offset;
            x2 = x1 - _radius;
        }
        else
        {
            x1 = currentX + _offset;
            x2 = x1 + _radius;
        }

        y1 = currentY - _down;
        y2 = currentY + _up;
    }

    /// <summary>
    /// Gap between the far edge of the reach and the collider's near side. A positive result means
    /// the collider is still out of reach: facing right at x = 5 with col.Left() = 7 gives 7 - 6.5
    /// = 0.5.
    /// </summary>
    public float GetDistance(Transform ownerTransform, Collider2D col)
    {
        var ownerPosition = ownerTransform.position;
        if (ownerTransform.LeftDir())
        {
            var x = ownerPosition.x - _offset;
            var right = x - _radius;
            return right - col.Right();
        }

        var x2 = ownerPosition.x + _offset;
        var right2 = x2 + _radius;
        return col.Left() - right2;
    }
}
