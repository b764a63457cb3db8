/// <summary>
/// Four map trigger kinds, with implicit values 0 to 3 in order.
/// </summary>
public enum MapTriggerType
{
    AreaStarted,
    AreaFinished,
    WaveStarted,
    WaveFinished
}
