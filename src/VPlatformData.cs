/*
 * Serializable set of three sprites for a vertical platform (body, top and bottom), exposed
 * read-only for platform lists configured in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class VPlatformData
{
    [SerializeField]
    private Sprite _body;

    [SerializeField]
    private Sprite _top;

    [SerializeField]
    private Sprite _bottom;

    public Sprite Body
    {
        get { return _body; }
    }

    public Sprite Top
    {
        get { return _top; }
    }

    public Sprite Bottom
    {
        get { return _bottom; }
    }
}
