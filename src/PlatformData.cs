/*
 * Serializable description of one platform style: a name, body and border sprites, and bottom and
 * top sprite pairs. Only the name can be set in code; the sprites are read-only outside
 * serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class PlatformData
{
    [SerializeField]
    private string _name;
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }
    [SerializeField]
    private Sprite _body;
    public Sprite Body
    {
        get
        {
            return _body;
        }
    }
    [SerializeField]
    private Sprite _border;
    public Sprite Border
    {
        get
        {
            return _border;
        }
    }
    [SerializeField]
    private SpritePair _bottom;
    public SpritePair Bottom
    {
        get
        {
            return _bottom;
        }
    }
    [SerializeField]
    private SpritePair _top;
    public SpritePair Top
    {
        get
        {
            return _top;
        }
    }
}
