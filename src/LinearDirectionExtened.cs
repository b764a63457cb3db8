/*
 * Flips a LinearDirection: Left becomes Right, and any other value becomes Left.
 */
using UnityEngine;

public static class LinearDirectionExtened
{
	public static LinearDirection Revense(this LinearDirection direction)
    {
        return direction == LinearDirection.Left ? LinearDirection.Right : LinearDirection.Left;
    }
}
