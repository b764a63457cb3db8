using System;
using UnityEngine;

/// <summary>
/// Trigger box shape: size and offset from the owner's pivot, copied into a BoxCollider2D.
/// </summary>
[Serializable]
public class Box
{
    [SerializeField] private Vector2 _offset = Vector2.zero;
    [SerializeField] private Vector2 _size = Vector2.one;

    public Box()
    {
    }

    public Box(float width, float height)
    {
        _size = new Vector2(width, height);
    }

    public Vector2 Offset { get { return _offset; } }

    public Vector2 Size { get { return _size; } }
}
