/// <summary>
/// Two lerp modes; Forward is 0 and therefore the default value.
/// </summary>
public enum LerpDirection
{
    Forward,
    PingPongLoop
}
