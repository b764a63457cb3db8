using System;
using UnityEngine;

/// <summary>
/// A saved bool, kept in PlayerPrefs as the int 1 or 0 (as GamePrefs.SetBool). Without a merge
/// function a value true on either side stays true.
/// </summary>
public class BoolController : ValueController<bool>
{
    public BoolController(string key, bool defaultValue, Func<bool, bool, bool> syncFunc = null)
        : base(key, defaultValue, syncFunc)
    {
    }

    protected override bool Merge(bool localValue, bool cloudValue)
    {
        return localValue || cloudValue;
    }

    protected override bool Load()
    {
        return PlayerPrefs.GetInt(_key, _defaultValue ? 1 : 0) > 0;
    }

    protected override void Store(bool value)
    {
        PlayerPrefs.SetInt(_key, value ? 1 : 0);
    }

    protected override bool ReadFrom(KeyValueList keyValues)
    {
        return keyValues.GetBool(_key, _defaultValue);
    }

    protected override void WriteTo(KeyValueList keyValues, bool value)
    {
        keyValues.SetBool(_key, value);
    }
}
