/*
 * Counts a time value down each frame, clamping it at zero, shows it in a text label whenever it
 * changes, and calls a callback when it runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeCountdown : MonoBehaviour
{
    [SerializeField]
    private Text _txtTime;

    private Action _onTimeOut;

    private float _remainingTime;

    public Action OnTimeOut
    {
        get => _onTimeOut;
        set => _onTimeOut = value;
    }

    public float RemainingTime
    {
        get => _remainingTime;
        set
        {
            var time = Mathf.Max(value, 0);
            // Skips the label update when the clamped value is unchanged.
            if (_remainingTime != time)
            {
                _remainingTime = time;
                _txtTime.text = _remainingTime.ToShortTimeString();
            }
        }
    }

    public void Construct(float time)
    {
        RemainingTime = time;
    }

    private void Update()
    {
        if (_remainingTime > 0)
        {
            RemainingTime -= Time.deltaTime;
            // Fires once, on the frame the time reaches zero; the outer check stops later frames.
            if (_remainingTime <= 0 && _onTimeOut != null)
                _onTimeOut();
        }
    }
}
