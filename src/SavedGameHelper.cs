using CloudSave;

/// <summary>
/// Thin wrapper over the cloud saved-games platform: sign-in and one string per save name.
/// </summary>
public static class SavedGameHelper
{
    public static void Initialize()
    {
        CloudSaveService.Initialize();
    }

    public static bool Authenticated
    {
        get { return CloudSaveService.IsSignedIn; }
    }

    public static void Authenticate(Callback<bool> callback)
    {
        CloudSaveService.SignIn(success => callback.SafeInvoke(success));
    }

    public static void SignOut()
    {
        CloudSaveService.SignOut();
    }

    /// <summary>
    /// Answers (true, data), with null data when there is no save of that name yet, or (false,
    /// null) when it can't be read (not signed in).
    /// </summary>
    public static void Read(string saveName, Callback<bool, string> callback)
    {
        CloudSaveService.Read(saveName, (success, data) => callback.SafeInvoke(success, data));
    }

    public static void Write(string saveName, string data, Callback<bool> callback)
    {
        CloudSaveService.Write(saveName, data, success => callback.SafeInvoke(success));
    }
}
