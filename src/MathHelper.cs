/// <summary>
/// Integer helper; GetMinValue returns the smaller of its two arguments, or b when they are equal.
/// </summary>
public static class MathHelper
{
    public static int GetMinValue(int a, int b)
    {
        return a < b ? a : b;
    }
}
