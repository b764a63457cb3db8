/// <summary>
/// The cloud copy of the saved data, as last read from or about to be written to the cloud save.
/// </summary>
public interface ICloud
{
    /// <summary>
    /// The cloud fields in the KeyValueList format of the local save; "a1" holds the game version
    /// that wrote them.
    /// </summary>
    KeyValueList Data { get; }
}
