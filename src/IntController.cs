using System;
using UnityEngine;

/// <summary>
/// A saved int, kept in PlayerPrefs as an int. Without a merge function the larger value wins.
/// </summary>
public class IntController : ValueController<int>
{
    private int _maxValue = int.MaxValue;

    public IntController(string key, int defaultValue, Func<int, int, int> syncFunc = null)
        : base(key, defaultValue, syncFunc)
    {
    }

    /// <summary>
    /// Sets an upper bound: the value never reads or is stored above maxValue.
    /// </summary>
    public void Construct(int maxValue)
    {
        _maxValue = maxValue;
    }

    protected override int Merge(int localValue, int cloudValue)
    {
        return Math.Max(localValue, cloudValue);
    }

    protected override int Load()
    {
        return Math.Min(PlayerPrefs.GetInt(_key, _defaultValue), _maxValue);
    }

    protected override void Store(int value)
    {
        PlayerPrefs.SetInt(_key, Math.Min(value, _maxValue));
    }

    protected override int ReadFrom(KeyValueList keyValues)
    {
        return Math.Min(keyValues.GetInt(_key, _defaultValue), _maxValue);
    }

    protected override void WriteTo(KeyValueList keyValues, int value)
    {
        keyValues.SetInt(_key, Math.Min(value, _maxValue));
    }
}
