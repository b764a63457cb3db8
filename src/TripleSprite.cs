/*
 * Serializable holder of three sprites; code can only read them, so they are set through
 * serialized data.
 */
using System;
using UnityEngine;

[Serializable]
public class TripleSprite
{
    [SerializeField]
    private Sprite _sprite1;

    [SerializeField]
    private Sprite _sprite2;

    [SerializeField]
    private Sprite _sprite3;

    public Sprite Sprite1
    {
        get { return _sprite1; }
    }

    public Sprite Sprite2
    {
        get { return _sprite2; }
    }

    public Sprite Sprite3
    {
        get { return _sprite3; }
    }
}
