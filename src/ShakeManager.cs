/*
 * Keeps the active shakers and sums their movement each frame. Shake adds a pooled Shaker, and
 * Update advances all of them and returns the combined change in offset since the last frame.
 * Finished shakers go back to the pool as they end.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ShakeManager
{
    private static List<Shaker> _shakers = new List<Shaker>();

    public static void Shake(float radius, float speed, float duration)
    {
        _shakers.Add(Shaker.Create(radius, speed, duration));
    }

    public static void Shake(Vector3 dir, float length, float speed)
    {
        _shakers.Add(Shaker.Create(dir, length, speed));
    }

    public static bool IsFinished()
    {
        var count = _shakers.Count;
        for (var i = 0; i < count; i++)
        {
            var shaker = _shakers[i];
            if (!shaker.IsFinished)
            {
                return false;
            }
        }

        return true;
    }

    public static void Stop()
    {
        var count = _shakers.Count;
        for (var i = 0; i < count; i++)
        {
            var shaker = _shakers[i];
            shaker.Stop();
        }
    }

    /// <summary>
    /// Drops active shakers without returning them to the pool, then empties the pool as well.
    /// </summary>
    public static void Clear()
    {
        _shakers.Clear();
        Shaker.ClearPool();
    }

    /// <summary>
    /// The outputs are movement since the previous call, not positions, so the caller adds them to
    /// its current offset. It returns false and leaves deltaX and deltaY untouched when there are
    /// no shakers, time is paused, or the summed movement is zero.
    /// </summary>
    public static bool Update(ref float deltaX, ref float deltaY)
    {
        var count = _shakers.Count;
        if (count > 0)
        {
            var timeScale = Time.timeScale;
            if (timeScale == 0)
            {
                return false;
            }

            // Dividing by the time scale turns the frame time back into real time, so slow motion
            // does not slow the shake. For example, 0.01 s at scale 0.5 becomes 0.02 s.
            var deltaTime = Time.deltaTime / timeScale;
            var totalDeltaX = 0f;
            var totalDeltaY = 0f;

            // Runs backward so that RemoveAt does not shift shakers that have not yet been
            // visited.
            for (var i = count - 1; i >= 0; i--)
            {
                var shaker = _shakers[i];
                if (!shaker.IsFinished)
                {
                    float deltaX2, deltaY2;
                    deltaX2 = deltaY2 = 0f;

                    shaker.Update(deltaTime, ref deltaX2, ref deltaY2);

                    totalDeltaX += deltaX2;
                    totalDeltaY += deltaY2;
                }

                // Checked again after Update because the shaker may have finished during this
                // call, and it is then removed in the same frame.
                if (shaker.IsFinished)
                {
                    shaker.ReturnToPool();
                    _shakers.RemoveAt(i);
                }
            }

            if (totalDeltaX != 0 || totalDeltaY != 0)
            {
                deltaX = totalDeltaX;
                deltaY = totalDeltaY;
                return true;
            }
        }

        return false;
    }
}
