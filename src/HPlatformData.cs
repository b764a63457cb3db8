/*
 * Serializable values for a horizontal platform style: body and border sprites, a bottom padding
 * and an over-character flag. Each has only a getter, so the values come from serialized data.
 */
using System;
using UnityEngine;

[Serializable]
public class HPlatformData
{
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
    private float _bottomPadding;
    public float BottomPadding
    {
        get
        {
            return _bottomPadding;
        }
    }

    [SerializeField]
    private bool _overCharacter;
    public bool OverCharacter
    {
        get
        {
            return _overCharacter;
        }
    }
}
