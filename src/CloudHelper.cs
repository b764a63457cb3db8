/// <summary>
/// The game's cloud save: sign-in, and the cloud copy of the saved data (Cloud) read from and
/// written to the save named "gamedata" as one KeyValueList string.
/// </summary>
public static class CloudHelper
{
    private const string SaveName = "gamedata";

    private static CloudData _cloud;

    public static void Init()
    {
        SavedGameHelper.Initialize();
        if (_cloud == null)
            _cloud = new CloudData();
    }

    public static bool Authenticated()
    {
        return SavedGameHelper.Authenticated;
    }

    public static void Authenticate(Callback<bool> callback)
    {
        SavedGameHelper.Authenticate(callback);
    }

    /// <summary>
    /// The cloud copy as last loaded (empty until Load succeeds), changed in place by the fields'
    /// cloud passes and uploaded by Save.
    /// </summary>
    public static ICloud Cloud
    {
        get
        {
            if (_cloud == null)
                _cloud = new CloudData();
            return _cloud;
        }
    }

    /// <summary>
    /// Reads the cloud save into Cloud; false when it could not be read (not signed in), in which
    /// case Cloud keeps what it held.
    /// </summary>
    public static void Load(Callback<bool> callback)
    {
        SavedGameHelper.Read(SaveName, (success, data) =>
        {
            if (success)
            {
                var cloud = (CloudData)Cloud;
                cloud.Data = string.IsNullOrEmpty(data) ? new KeyValueList() : JsonHelper.GetKeyValues(data);
            }
            callback.SafeInvoke(success);
        });
    }

    /// <summary>
    /// Uploads Cloud. The callback runs whether or not the upload succeeded.
    /// </summary>
    public static void Save(Callback callback)
    {
        SavedGameHelper.Write(SaveName, Cloud.Data.Serialize(), success =>
        {
            if (!success)
                UnityEngine.Debug.LogWarning("Cloud save was not written");
            callback.SafeInvoke();
        });
    }

    private class CloudData : ICloud
    {
        public KeyValueList Data { get; set; } = new KeyValueList();
    }
}
