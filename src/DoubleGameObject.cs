using System;
using UnityEngine;

/// <summary>
/// A pair of prefabs, such as the normal and the last-hit version of an effect.
/// </summary>
[Serializable]
public class DoubleGameObject
{
    [SerializeField] private GameObject _first;
    [SerializeField] private GameObject _last;

    public GameObject First { get { return _first; } }

    public GameObject Last { get { return _last; } }
}
