using System;
using UnityEngine;

/// <summary>
/// A saved time that may be unset. Kept in PlayerPrefs as in GamePrefs.SetDateTime: the save
/// string when set, no key when null. Without a merge function the copy with the newer data
/// version wins (GameData.SyncLatest).
/// </summary>
public class DateTimeController : ValueController<DateTime?>
{
    public DateTimeController(string key)
        : base(key, null, null)
    {
    }

    protected override DateTime? Merge(DateTime? localValue, DateTime? cloudValue)
    {
        return GameData.SyncLatest(localValue, cloudValue);
    }

    protected override DateTime? Load()
    {
        if (PlayerPrefs.HasKey(_key))
            return PlayerPrefs.GetString(_key).ToDateTime();

        return null;
    }

    protected override void Store(DateTime? value)
    {
        if (value != null)
            PlayerPrefs.SetString(_key, value.Value.ToSaveString());
        else
            PlayerPrefs.DeleteKey(_key);
    }

    protected override DateTime? ReadFrom(KeyValueList keyValues)
    {
        return keyValues.GetDateTime(_key);
    }

    protected override void WriteTo(KeyValueList keyValues, DateTime? value)
    {
        keyValues.SetDateTime(_key, value);
    }
}
