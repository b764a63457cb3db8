using System;
using System.Collections.Generic;

/// <summary>
/// A saved field holding one value of type T, merged with its cloud copy by SyncFunc (or by the
/// type's default rule when no function was given).
/// </summary>
public abstract class ValueController<T> : PropertyController
{
    protected readonly string _key;
    protected readonly T _defaultValue;

    protected ValueController(string key, T defaultValue, Func<T, T, T> syncFunc)
    {
        _key = key;
        _defaultValue = defaultValue;
        SyncFunc = syncFunc;
    }

    /// <summary>
    /// Merge rule (local, cloud) → merged value. Null means the type's default rule.
    /// </summary>
    public Func<T, T, T> SyncFunc { get; set; }

    public T Value
    {
        get { return Load(); }
        set
        {
            if (AreEqual(Load(), value))
                return;

            Store(value);
            Dirty = true;
        }
    }

    public T CloudValue
    {
        get { return ReadFrom(CloudData); }
    }

    public override string Serialize()
    {
        var keyValues = new KeyValueList();
        WriteTo(keyValues, Value);
        return ToEntries(keyValues, _key);
    }

    public override void Deserialize(KeyValueList keyValues)
    {
        Value = ReadFrom(keyValues);
    }

    public override void SetDefault()
    {
        Value = _defaultValue;
    }

    public override void ReadCloud()
    {
        Value = CloudValue;
    }

    public override void WriteCloud()
    {
        WriteTo(CloudData, Value);
    }

    public override bool WriteCloud2()
    {
        T cloudValue = CloudValue;
        T localValue = Value;
        WriteTo(CloudData, localValue);
        return !AreEqual(cloudValue, localValue);
    }

    public override bool SyncCloud()
    {
        T localValue = Value;
        T cloudValue = CloudValue;
        T merged = SyncFunc != null ? SyncFunc(localValue, cloudValue) : Merge(localValue, cloudValue);

        bool changed = !AreEqual(merged, localValue);
        if (changed)
            Value = merged;

        WriteTo(CloudData, merged);
        return changed;
    }

    /// <summary>
    /// The merge used when the field was given no SyncFunc.
    /// </summary>
    protected abstract T Merge(T localValue, T cloudValue);

    /// <summary>
    /// The local value from PlayerPrefs; the default when the key is absent.
    /// </summary>
    protected abstract T Load();

    protected abstract void Store(T value);

    /// <summary>
    /// The value from a key/value list; the default when the key is absent.
    /// </summary>
    protected abstract T ReadFrom(KeyValueList keyValues);

    protected abstract void WriteTo(KeyValueList keyValues, T value);

    protected virtual bool AreEqual(T a, T b)
    {
        return EqualityComparer<T>.Default.Equals(a, b);
    }
}
