using System;
using UnityEngine;

/// <summary>
/// Inclusive range of whole numbers, edited in the inspector as a min and max pair.
/// </summary>
[Serializable]
public struct RangedInt
{
    [SerializeField] private int _minValue;
    [SerializeField] private int _maxValue;

    public RangedInt(int value)
    {
        _minValue = value;
        _maxValue = value;
    }

    public RangedInt(int min, int max)
    {
        _minValue = min;
        _maxValue = max;
    }

    public int Min => _minValue;

    public int Max => _maxValue;

    /// <summary>
    /// Draws a new value on each read; both ends can come out, so (1, 3) gives 1, 2 or 3.
    /// </summary>
    public int Random => UnityEngine.Random.Range(_minValue, _maxValue + 1);
}
