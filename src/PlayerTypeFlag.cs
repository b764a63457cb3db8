using System;

/// <summary>
/// One bit per PlayerType value, bit (int)type; saved as an int in GamePrefs.CharacterTypeFlags.
/// </summary>
[Flags]
public enum PlayerTypeFlag
{
    None = 0,
    Alex = 1 << (int)PlayerType.Alex,
    Clex = 1 << (int)PlayerType.Clex,
    Dlex = 1 << (int)PlayerType.Dlex
}
