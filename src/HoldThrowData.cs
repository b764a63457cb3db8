/*
 * A serializable pair of slide distance and slide speed, set in the inspector and exposed
 * read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class HoldThrowData
{
    [SerializeField]
    private float _distanceSlide;

    [SerializeField]
    private float _speedSlide;

    public float DistanceSlide
    {
        get
        {
            return _distanceSlide;
        }
    }

    public float SpeedSlide
    {
        get
        {
            return _speedSlide;
        }
    }
}
