/*
 * Gives a tile behaviour a collider based on its PlatformType. None gets no collider, Platform
 * gets a full-height box that collides on all sides, and OnewayPlatform gets a box 0.1 tall that
 * collides on top only. OnAwake builds each as a trigger BoxCollider2D with a matching
 * CollidableObject.
 */
using UnityEngine;

public class PlatformBehaviour : TileBehaviour2
{
    public enum PlatformType
    {
        None,
        Platform,
        OnewayPlatform,
    }

    [SerializeField]
    [Header("Sprite")]
    protected int _mapLayer;
    [SerializeField]
    protected int _sortingOrder;

    [SerializeField]
    [InspectorName("Type")]
    protected PlatformType _platformType = PlatformType.Platform;

    protected override float Height
    {
        get
        {
            if (_platformType == PlatformType.None)
            {
                return 0;
            }
            if (_platformType == PlatformType.OnewayPlatform)
            {
                return 0.1f;
            }
            return base.Height;
        }
    }

    protected override void OnAwake()
    {
        if (_platformType == PlatformType.None)
        {
            return;
        }

        float width = Width;
        float height = Height;
        BoxCollider2D collider = gameObject.GetOrAddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(width, height);
        // The box hangs down from the top-left pivot: width 4 and height 2 give size (4, 2) and
        // offset (2, -1), covering x 0..4 and y -2..0.
        collider.offset = new Vector2(width * 0.5f, -height * 0.5f);//Pivot topleft

        CollidableObject behaviour = gameObject.GetOrAddComponent<CollidableObject>();
        if (_platformType == PlatformType.Platform)
        {
            behaviour.CollisionSide = CollisionSide.All;
        }
        else if (_platformType == PlatformType.OnewayPlatform)
        {
            behaviour.CollisionSide = CollisionSide.Top;
        }
        else
        {
            //nothing
        }
    }
}
