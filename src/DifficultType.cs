/// <summary>
/// Three difficulty levels, Easy to Hard, valued 0 to 2.
/// </summary>
public enum DifficultType
{
    Easy,
    Normal,
    Hard
}
