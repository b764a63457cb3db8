/// <summary>
/// A result with two values, None first and then UnknownVersion, so None is the default.
/// </summary>
public enum SyncResult
{
    None,
    UnknownVersion
}
