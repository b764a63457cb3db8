using UnityEngine;

public static class VectorHelper
{
    /// <summary>
    /// The unit vector at the given angle in degrees, counterclockwise from +x: 90 gives (0, 1).
    /// </summary>
    public static Vector2 DegreeToVector2(float degree)
    {
        float radian = degree * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
    }
}
