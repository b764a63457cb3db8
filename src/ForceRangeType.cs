/// <summary>
/// Three sizes in order Small, Normal and Large, valued 0, 1 and 2.
/// </summary>
public enum ForceRangeType
{
    Small,
    Normal,
    Large
}
