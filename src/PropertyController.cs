/// <summary>
/// One saved field of GameData. Its local value lives in PlayerPrefs under its key (read and
/// written through on every access); its cloud copy lives in CloudHelper.Cloud under the same key.
/// </summary>
public abstract class PropertyController
{
    /// <summary>
    /// Set whenever a local value changes, so the data has changes the cloud copy has not seen.
    /// Cleared by GameData (SetDefault, ReadCloud) and by GameDataManager after an upload or merge.
    /// </summary>
    public static bool Dirty { get; set; }

    /// <summary>
    /// A local-only field is skipped by every cloud pass of GameData.
    /// </summary>
    public bool LocalOnly { get; set; }

    /// <summary>
    /// The field as "key:value" entries of the KeyValueList format (JsonHelper), comma-separated.
    /// </summary>
    public abstract string Serialize();

    /// <summary>
    /// Sets the local value from the list; a key that is absent gives the default value.
    /// </summary>
    public abstract void Deserialize(KeyValueList keyValues);

    public abstract void SetDefault();

    /// <summary>
    /// Local value := cloud value.
    /// </summary>
    public abstract void ReadCloud();

    /// <summary>
    /// Cloud value := local value.
    /// </summary>
    public abstract void WriteCloud();

    /// <summary>
    /// Cloud value := local value; true when that changed the cloud value.
    /// </summary>
    public abstract bool WriteCloud2();

    /// <summary>
    /// Merges the two copies with the field's merge function and stores the result on both sides;
    /// true when the local value changed.
    /// </summary>
    public abstract bool SyncCloud();

    protected static KeyValueList CloudData
    {
        get { return CloudHelper.Cloud.Data; }
    }

    /// <summary>
    /// Strips the outer brackets of a serialized KeyValueList, leaving its "key:value" entries.
    /// </summary>
    protected static string ToEntries(KeyValueList keyValues, string emptyKey)
    {
        string text = keyValues.Serialize();
        return text.Length >= 2 ? text.Substring(1, text.Length - 2) : emptyKey + ":";
    }
}
