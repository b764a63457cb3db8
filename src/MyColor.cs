/*
 * Holds a palette of named colors, each built from 0–255 channel values, plus role-named entries
 * that reuse either that palette or Unity's built-in colors. Every member is a static readonly
 * field set once when the class is first used, so callers share the same values and cannot
 * reassign them.
 */
using UnityEngine;

public static class MyColor
{
    /// <summary>
    /// Divides each channel by 255 to reach Unity's 0–1 range, so 138 becomes about 0.541, and the
    /// three-argument Color constructor leaves alpha at 1. Nothing clamps the input, so a value
    /// such as 300 yields a component above 1.
    /// </summary>
    public static Color RGB(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    /// <summary>
    /// Static field initializers run in declaration order, so every role entry further down that
    /// names one of these colors must stay below it.
    /// </summary>
    public static readonly Color Aqua = RGB(0, 255, 255);
    public static readonly Color Azure = RGB(240, 255, 255);
    public static readonly Color Black = RGB(0, 0, 0);
    public static readonly Color Blue = RGB(0, 0, 255);
    public static readonly Color BlueViolet = RGB(138, 43, 226);
    public static readonly Color Brown = RGB(165, 42, 42);
    public static readonly Color BurlyWood = RGB(222, 184, 135);
    public static readonly Color Chocolate = RGB(210, 105, 30);
    public static readonly Color Coral = RGB(255, 127, 80);
    /// <summary>
    /// Cyan has the same channels as Aqua, so the two compare equal.
    /// </summary>
    public static readonly Color Cyan = RGB(0, 255, 255);
    public static readonly Color DarkBlue = RGB(0, 0, 139);
    public static readonly Color DarkCyan = RGB(0, 139, 139);
    public static readonly Color DarkGray = RGB(169, 169, 169);
    public static readonly Color DarkGreen = RGB(0, 100, 0);
    public static readonly Color DarkMagenta = RGB(139, 0, 139);
    public static readonly Color DarkOrange = RGB(255, 140, 0);
    public static readonly Color DarkRed = RGB(139, 0, 0);
    public static readonly Color DarkViolet = RGB(148, 0, 211);
    public static readonly Color ForestGreen = RGB(34, 139, 34);
    public static readonly Color Gold = RGB(255, 215, 0);
    public static readonly Color Gray = RGB(128, 128, 128);
    public static readonly Color Green = RGB(0, 128, 0);
    public static readonly Color GreenYellow = RGB(173, 255, 47);
    public static readonly Color HotPink = RGB(255, 105, 180);
    public static readonly Color Lime = RGB(0, 255, 0);
    public static readonly Color LimeGreen = RGB(50, 205, 50);
    public static readonly Color Magenta = RGB(255, 0, 255);
    public static readonly Color Maroon = RGB(128, 0, 0);
    public static readonly Color Navy = RGB(0, 0, 128);
    public static readonly Color Olive = RGB(128, 128, 0);
    public static readonly Color Orange = RGB(255, 165, 0);
    public static readonly Color Pink = RGB(255, 192, 203);
    public static readonly Color Purple = RGB(128, 0, 128);
    public static readonly Color Red = RGB(255, 0, 0);
    public static readonly Color Silver = RGB(192, 192, 192);
    public static readonly Color Teal = RGB(0, 128, 128);
    public static readonly Color Tomato = RGB(255, 99, 71);
    public static readonly Color Violet = RGB(238, 130, 238);
    public static readonly Color White = RGB(255, 255, 255);
    public static readonly Color Yellow = RGB(255, 255, 0);

    /// <summary>
    /// These use Unity's built-in colors rather than the palette, so Collider and Chase are full
    /// green (0, 1, 0), not the darker Green above with 128/255.
    /// </summary>
    public static readonly Color Collider = Color.green;
    public static readonly Color Boundary = Color.yellow;
    public static readonly Color Patrol = Color.blue;
    public static readonly Color Chase = Color.green;
    /// <summary>
    /// Reads Magenta, which is declared earlier in the class and is therefore already set when this
    /// line runs.
    /// </summary>
    public static readonly Color Detect = Magenta;
    public static readonly Color Attack = Red;

    /// <summary>
    /// Min and Max are aliases that share the values of Blue and Green.
    /// </summary>
    public static readonly Color Min = Blue;
    public static readonly Color Max = Green;

    public static readonly Color IdleDetect = Yellow;
    public static readonly Color PatrolDetect = Purple;
    public static readonly Color ChaseDetect = Cyan;
    public static readonly Color SearchDetect = Silver;
    public static readonly Color ChaseAttack = Magenta;

    /// <summary>
    /// Depends on Red having been initialized first, since it is read while this class's static
    /// fields are being set.
    /// </summary>
    public static readonly Color Bullet = Red.Semitransparent();

    /// <summary>
    /// The four-argument constructors give explicit alpha, so these colors are drawn at one quarter
    /// or one tenth opacity.
    /// </summary>
    public static readonly Color Trigger = new Color(0f, 0f, 0f, 0.25f);

    public static readonly Color SecretArea = new Color(1f, 0f, 1f, 0.1f);
    public static readonly Color SecretItem = new Color(0f, 0f, 1f, 0.1f);

    /// <summary>
    /// Start uses the three-argument constructor and is therefore fully opaque, while Fight keeps
    /// an alpha of 0.1.
    /// </summary>
    public static readonly Color Start = new Color(0f, 1f, 0f);
    public static readonly Color Fight = new Color(1f, 0f, 0f, 0.1f);

    /// <summary>
    /// Eight built-in colors in a fixed order, so valid indices are 0 through 7.
    /// </summary>
    public static readonly Color[] Colors = new[]
    {
        Color.red, Color.green, Color.blue, Color.yellow, Color.magenta, Color.cyan, Color.gray, Color.black,
    };
}
