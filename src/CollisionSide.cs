/*
 * Distinct bits let sides combine bitwise; All sets all four.
 */
using System;

[Flags]
public enum CollisionSide
{
    Left = 1,
    Right = 2,
    Top = 4,
    Bottom = 8,
    All = Left | Right | Top | Bottom
}
