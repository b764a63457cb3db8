using UnityEngine;

/// <summary>
/// A DLoopMover along the y axis; isDown starts downward.
/// </summary>
public class VLoopMover : DLoopMover
{
    public void Construct(Transform transform, float speed, float distance1, float distance2, bool isDown, bool snap,
        int count)
    {
        Construct(transform, speed, 90f, distance1, distance2, isDown, snap, count);
    }
}
