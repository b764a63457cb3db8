/// <summary>
/// Weighted random choice with UnityEngine.Random.
/// </summary>
public static class WeightedRandomHelper
{
    /// <summary>
    /// An index picked with probability weight / total weight; weights of 0 or less are never
    /// picked. Returns -1 when no weight is positive.
    /// </summary>
    public static int RandomChoice(int[] weights)
    {
        var total = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] > 0)
            {
                total += weights[i];
            }
        }
        if (total <= 0)
        {
            return -1;
        }
        var roll = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0)
            {
                continue;
            }
            if (roll < weights[i])
            {
                return i;
            }
            roll -= weights[i];
        }
        return -1;
    }
}
