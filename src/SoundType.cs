/// <summary>
/// Picks whether a sound plays once or loops until StopSound.
/// </summary>
public enum SoundType
{
    Only,
    Loop
}
