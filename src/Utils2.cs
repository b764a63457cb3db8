public static class Utils2
{
    /// <summary>
    /// The vertical speed of a jump arc (the SpeedY that MoveHelper and Parabola2 use) that rises
    /// to height and comes back to the start height after covering distance at speedX. The arc
    /// takes height / speedY seconds and distance / speedX seconds, so speedY = height * speedX /
    /// distance; for example 1.5 across, 1 high at 3 gives 2.
    /// </summary>
    public static float GetParabolaSpeedY(float distance, float height, float speedX)
    {
        if (distance <= 0)
        {
            return 0;
        }
        return height * speedX / distance;
    }
}
