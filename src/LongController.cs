using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A saved long, kept in PlayerPrefs as its decimal string (PlayerPrefs has no long). Without a
/// merge function the larger value wins.
/// </summary>
public class LongController : ValueController<long>
{
    public LongController(string key, long defaultValue)
        : base(key, defaultValue, null)
    {
    }

    protected override long Merge(long localValue, long cloudValue)
    {
        return Math.Max(localValue, cloudValue);
    }

    protected override long Load()
    {
        long value;
        if (PlayerPrefs.HasKey(_key) &&
            long.TryParse(PlayerPrefs.GetString(_key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return _defaultValue;
    }

    protected override void Store(long value)
    {
        PlayerPrefs.SetString(_key, value.ToString(CultureInfo.InvariantCulture));
    }

    protected override long ReadFrom(KeyValueList keyValues)
    {
        return keyValues.GetLong(_key, _defaultValue);
    }

    protected override void WriteTo(KeyValueList keyValues, long value)
    {
        keyValues.SetLong(_key, value);
    }
}
