/*
 * Drives a Text counter that eases toward a target integer instead of jumping. Count sets both
 * value and display at once, while NextCount and Add only move the target and start interpolation;
 * Construct must be called first and Update called every frame. The start and end callbacks fire
 * only when the interpolating state actually changes, so each animation gets one of each.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LerpController
{
    private static readonly float TimeSmooth = 20.0f;
    UnityEngine.UI.Text _text;
    Action _startCallback;
    Action _endCallback;

    int _count;
    float _uiCount;
    bool _isInterpolating;

    public int Count
    {
        set
        {
            _uiCount = _count = Mathf.Max(value, 0);
            _text.text = _count.ToString();
            SetInterpolating(false);
        }
    }
    public int NextCount
    {
        set
        {
            int count = Mathf.Max(value, 0);
            if (count != _count)
            {
                _count = count;
                SetInterpolating(true);
            }
        }
    }
    public bool Interpolating // 보간 중
    {
        get { return _isInterpolating; }
    }

    public void Construct(Text text, Action startCallback, Action endCallback)
    {
        _text = text;
        _startCallback = startCallback != null ? startCallback : NullCallback;
        _endCallback = endCallback != null ? endCallback : NullCallback;
    }

    public void Add(int count)
    {
        NextCount = _count + count;
    }

    void NullCallback() { }

    void SetInterpolating(bool isInterpolating)
    {
        if (_isInterpolating != isInterpolating)
        {
            _isInterpolating = isInterpolating;
            if (_isInterpolating)
                _startCallback();
            else
                _endCallback();
        }
    }

    public void Update()
    {
        if (_isInterpolating)
        {
            if (Mathf.Abs(_count - _uiCount) >= 0.01f)
            {
                // Each frame closes deltaTime*20 of the remaining gap. At 1/60 s that is a third
                // of the gap, so counting from 0 to 100 shows 33, 55, 70… until the gap falls
                // under 0.01 and the else branch snaps to the exact count.
                _uiCount = Mathf.Lerp(_uiCount, _count, Time.deltaTime * TimeSmooth);
                _text.text = Mathf.FloorToInt(_uiCount).ToString();
            }
            else
            {
                _uiCount = _count;
                _text.text = _count.ToString();
                SetInterpolating(false);
            }
        }
    }
}
