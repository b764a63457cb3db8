using UnityEngine;

/// <summary>
/// A counter from 0 to Total (hit points, mana, shield). Every change of Count, including one made
/// by Construct, is reported through OnChangedCallback.
/// </summary>
public class HPComponent
{
    private int _total;
    private int _count;

    public event Callback<HPComponent> OnChangedCallback;

    /// <summary>
    /// A negative count starts full.
    /// </summary>
    public void Construct(int total, int count = -1)
    {
        _total = Mathf.Max(0, total);
        _count = count < 0 ? _total : Mathf.Min(count, _total);
        NotifyChanged();
    }

    public int Total
    {
        get { return _total; }
    }

    /// <summary>
    /// Kept within 0..Total.
    /// </summary>
    public virtual int Count
    {
        get { return _count; }
        set
        {
            int count = Mathf.Clamp(value, 0, _total);
            if (count != _count)
            {
                _count = count;
                NotifyChanged();
            }
        }
    }

    public bool IsEmpty
    {
        get { return _count <= 0; }
    }

    public bool IsFull
    {
        get { return _count >= _total; }
    }

    /// <summary>
    /// Count / Total, 0 when Total is 0.
    /// </summary>
    public float NormalizedCount
    {
        get { return _total > 0 ? (float)_count / _total : 0f; }
    }

    /// <summary>
    /// Count as a percentage of Total, 0..100.
    /// </summary>
    public float RemainingPercentage
    {
        get
        {
            if (_count <= 0)
            {
                return 0f;
            }
            return _count >= _total ? 100f : _count * 100f / _total;
        }
    }

    /// <summary>
    /// How much of damage would pass through this counter as it is now: with a shield of 5, 3
    /// passes nothing and 8 passes 3.
    /// </summary>
    public int PenetrateCount(int damage)
    {
        return Mathf.Max(0, damage - _count);
    }

    protected void NotifyChanged()
    {
        if (OnChangedCallback != null)
        {
            OnChangedCallback(this);
        }
    }
}
