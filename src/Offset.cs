/*
 * Fixed distances for platform border and ground offsets.
 */
using UnityEngine;

public static class Offset
{
    public static readonly float PlatformBorder = 0.4f;
    public static readonly float PlatformGround = 0.55f;
}
