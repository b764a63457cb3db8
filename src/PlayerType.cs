/// <summary>
/// Stored as an int (GamePrefs.PlayerType) and used as an index into per-character arrays, so the
/// values are 0, 1 and 2. Clex and Dlex are the heroes.
/// </summary>
public enum PlayerType
{
    Alex,
    Clex,
    Dlex
}
