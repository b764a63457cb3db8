/*
 * Serializable offset and length pair. The parameterless constructor starts with offset 0 and
 * length -1, and the other constructor stores both values exactly as given.
 */
using System;
using UnityEngine;

[Serializable]
public class TiledSegment
{
    [SerializeField]
    private int _offset;

    [SerializeField]
    private int _length;

    public TiledSegment()
    {
        _offset = 0;
        _length = -1;
    }

    public TiledSegment(int offset, int length)
    {
        _offset = offset;
        _length = length;
    }

    public int Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    public int Length
    {
        get { return _length; }
        set { _length = value; }
    }
}
