using UnityEngine;

/// <summary>
/// A DLoopMover along the x axis; isLeft starts toward the left.
/// </summary>
public class HLoopMover : DLoopMover
{
    public void Construct(Transform transform, float speed, float distance1, float distance2, bool isLeft, bool snap,
        int count)
    {
        Construct(transform, speed, 0f, distance1, distance2, isLeft, snap, count);
    }
}
