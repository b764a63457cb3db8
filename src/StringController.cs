using System;
using UnityEngine;

/// <summary>
/// A saved string, kept in PlayerPrefs as a string. Without a merge function the copy with the
/// newer data version wins (GameData.SyncLatest). In the cloud copy the value is written as it is,
/// so it must not hold ',' or ']' unless it is itself a bracketed list.
/// </summary>
public class StringController : ValueController<string>
{
    public StringController(string key, string defaultValue, Func<string, string, string> syncFunc = null)
        : base(key, defaultValue, syncFunc)
    {
    }

    protected override string Merge(string localValue, string cloudValue)
    {
        return GameData.SyncLatest(localValue, cloudValue);
    }

    protected override string Load()
    {
        return PlayerPrefs.GetString(_key, _defaultValue);
    }

    protected override void Store(string value)
    {
        PlayerPrefs.SetString(_key, value ?? string.Empty);
    }

    protected override string ReadFrom(KeyValueList keyValues)
    {
        return keyValues.GetString(_key, _defaultValue);
    }

    protected override void WriteTo(KeyValueList keyValues, string value)
    {
        keyValues.SetString(_key, value ?? string.Empty);
    }

    protected override bool AreEqual(string a, string b)
    {
        return (a ?? string.Empty) == (b ?? string.Empty);
    }
}
