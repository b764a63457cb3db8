/// <summary>
/// Two joke kinds; All is 0 and therefore the default value.
/// </summary>
public enum JokeType
{
    All,
    Move
}
