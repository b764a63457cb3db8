/// <summary>
/// Counts the stars set in a StarFlag mask.
/// </summary>
public static class StarFlagHelper
{
    public static int Count(StarFlag flags)
    {
        var bits = (int)flags;
        var count = 0;
        while (bits != 0)
        {
            count += bits & 1;
            bits >>= 1;
        }
        return count;
    }
}
