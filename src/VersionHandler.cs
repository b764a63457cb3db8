using System;

/// <summary>
/// Versions of the saved-data layout. The cloud copy records under "a1" the version that wrote it;
/// a version this game does not know was written by a newer game and must not be read or
/// overwritten.
/// </summary>
public static class VersionHandler
{
    private const string VersionKey = "a1";

    public static readonly string LatestVersion = "1";

    /// <summary>
    /// Every layout this game can read, oldest first. Each one after the first needs its step in
    /// UpdateCloudData.
    /// </summary>
    private static readonly string[] _knownVersions = { "1" };

    /// <summary>
    /// An empty cloud copy (no version yet) is not unknown.
    /// </summary>
    public static bool IsUnknownVersion(ICloud cloud)
    {
        string version = cloud.Data.GetString(VersionKey, string.Empty);
        return version.Length > 0 && Array.IndexOf(_knownVersions, version) < 0;
    }

    /// <summary>
    /// Brings the cloud copy to the latest layout. There is one layout so far, so this only stamps
    /// the latest version on it.
    /// </summary>
    public static void UpdateCloudData(ICloud cloud)
    {
        if (cloud.Data.GetString(VersionKey, string.Empty) != LatestVersion)
            cloud.Data.SetString(VersionKey, LatestVersion);
    }
}
