using System;
using UnityEngine;

/// <summary>
/// Owns the saved data: the local copy (PlayerPrefs, through GameData's fields) and its merge with
/// the cloud copy when the player is signed in.
/// </summary>
public static class GameDataManager
{
    public static GameData GameData { get; private set; }

    /// <summary>
    /// Loads the local data, then, when signed in, the cloud copy: an empty cloud copy gets the
    /// local data; otherwise both are merged by each field's rule. The callback gets
    /// SyncResult.UnknownVersion when the cloud copy was written by a newer game (local data is
    /// then left as it is), else SyncResult.None.
    /// </summary>
    public static void Init(Action<SyncResult> callback)
    {
        GameData = new GameData();

        if (!CloudHelper.Authenticated())
        {
            callback(SyncResult.None);
            return;
        }

        CloudHelper.Load(success =>
        {
            if (!success)
            {
                callback(SyncResult.None);
                return;
            }

            if (CloudHelper.Cloud.Data.Count == 0)
            {
                GameData.WriteCloud(result =>
                {
                    if (result == SyncResult.None)
                        GameData.Dirty = false;
                    callback(result);
                });
            }
            else
            {
                GameData.SyncCloud((result, changed) =>
                {
                    if (result == SyncResult.None)
                        GameData.Dirty = false;
                    SaveLocal();
                    callback(result);
                });
            }
        });
    }

    public static void SaveLocal()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves locally and, when signed in and something changed since the last cloud pass, uploads
    /// the changes (raising the data version when the cloud values changed).
    /// </summary>
    public static void OnApplicationPause()
    {
        SaveLocal();

        if (GameData == null || !GameData.Dirty || !CloudHelper.Authenticated())
            return;

        GameData.WriteCloud2(result =>
        {
            if (result == SyncResult.None)
                GameData.Dirty = false;
            SaveLocal();
        });
    }

    /// <summary>
    /// When signed in, reads the cloud copy again (another device may have played meanwhile) and
    /// merges it with the local data.
    /// </summary>
    public static void OnApplicationResume()
    {
        if (GameData == null || !CloudHelper.Authenticated())
            return;

        CloudHelper.Load(success =>
        {
            if (!success || CloudHelper.Cloud.Data.Count == 0)
                return;

            GameData.SyncCloud((result, changed) =>
            {
                if (result == SyncResult.None)
                    GameData.Dirty = false;
                SaveLocal();
            });
        });
    }
}
