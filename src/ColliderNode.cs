using UnityEngine;

/// <summary>
/// A platform that can be jumped to, with the take-off x positions found for jumping left and
/// right (null when there are none that way).
/// </summary>
public class ColliderNode
{
    public ColliderNode(Collider2D collider, float[] leftSpots, float[] rightSpots)
    {
        Collider = collider;
        LeftSpots = leftSpots;
        RightSpots = rightSpots;
    }

    public Collider2D Collider { get; private set; }

    public float[] LeftSpots { get; private set; }

    public float[] RightSpots { get; private set; }
}
