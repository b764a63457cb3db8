using System;

/// <summary>
/// Calls a callback for the indexes 0..count-1 one after another: the first at once, then with
/// gaps of delay, delay * factor, delay * factor^2... If the calls would take longer than maxTime,
/// all the gaps are shrunk in proportion so the last call comes at maxTime. Time goes on through
/// Update.
/// </summary>
public class DelayCallHelper
{
    private Action<int> _callback;
    private float[] _times = new float[0];
    private int _count;
    private int _index;
    private float _time;

    public void Play(int count, float delay, float factor, float maxTime, Action<int> callback)
    {
        _callback = callback;
        _count = Math.Max(0, count);
        _index = 0;
        _time = 0;

        if (_times.Length < _count)
        {
            _times = new float[_count];
        }

        float time = 0;
        float gap = delay;
        for (int i = 0; i < _count; i++)
        {
            _times[i] = time;
            time += gap;
            gap *= factor;
        }

        float last = _count > 0 ? _times[_count - 1] : 0;
        if (last > maxTime && last > 0)
        {
            float scale = maxTime / last;
            for (int i = 0; i < _count; i++)
            {
                _times[i] *= scale;
            }
        }

        Process();
    }

    public void Update(float deltaTime)
    {
        if (_index >= _count)
        {
            return;
        }
        _time += deltaTime;
        Process();
    }

    /// <summary>
    /// Makes the next call due now, taking its wait off every later call too.
    /// </summary>
    public void Next()
    {
        if (_index >= _count)
        {
            return;
        }
        float skip = _times[_index] - _time;
        if (skip > 0)
        {
            for (int i = _index; i < _count; i++)
            {
                _times[i] -= skip;
            }
        }
    }

    private void Process()
    {
        while (_index < _count && _times[_index] <= _time)
        {
            int index = _index;
            _index++;
            if (_callback != null)
            {
                _callback(index);
            }
        }
    }
}
