/*
 * Reads every value through Load, which parses the PlayerPrefs string again on each call, and
 * writes through Store, which also sets Dirty for the owner. Deserialize, SetDefault, ReadCloud
 * and SyncCloud all go through SetValues, which stores only when the list text differs, so
 * unchanged data leaves Dirty alone. WriteCloud2 reports whether the cloud text differed from
 * local, and SyncCloud reports whether local changed.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// A saved fixed-length array of ints, kept in PlayerPrefs and in the cloud copy as one list
/// string "[v0,v1,...]". Missing or unreadable entries read as the default. The cloud merge takes
/// the larger value of each entry.
/// </summary>
public class IntArrayController : PropertyController
{
    private readonly string _key;
    private readonly int _count;
    private readonly int _defaultValue;

    public IntArrayController(string key, int count, int defaultValue)
    {
        _key = key;
        _count = count;
        _defaultValue = defaultValue;
    }

    public int GetValue(int index)
    {
        CheckIndex(index);
        return Load()[index];
    }

    public void SetValue(int index, int value)
    {
        CheckIndex(index);
        int[] values = Load();
        // Returning here means writing an unchanged value neither rewrites PlayerPrefs nor sets
        // Dirty.
        if (values[index] == value)
            return;

        values[index] = value;
        Store(values);
    }

    public override string Serialize()
    {
        // Key and list are joined by a colon: key "stars" holding 0, 2 and 1 gives
        // "stars:[0,2,1]".
        return _key + ":" + ToText(Load());
    }

    public override void Deserialize(KeyValueList keyValues)
    {
        SetValues(Parse(keyValues.GetString(_key, string.Empty)));
    }

    public override void SetDefault()
    {
        SetValues(Parse(string.Empty));
    }

    public override void ReadCloud()
    {
        SetValues(ReadCloudValues());
    }

    public override void WriteCloud()
    {
        CloudData.SetString(_key, ToText(Load()));
    }

    public override bool WriteCloud2()
    {
        string cloudText = ToText(ReadCloudValues());
        string localText = ToText(Load());
        CloudData.SetString(_key, localText);
        return cloudText != localText;
    }

    public override bool SyncCloud()
    {
        int[] local = Load();
        int[] cloud = ReadCloudValues();
        int[] merged = new int[_count];
        // The merge takes the larger value of each pair: local [3,0,5] and cloud [1,4,5] merge to
        // [3,4,5].
        for (int i = 0; i < _count; i++)
            merged[i] = Math.Max(local[i], cloud[i]);

        string mergedText = ToText(merged);
        bool changed = mergedText != ToText(local);
        if (changed)
            SetValues(merged);

        // The cloud copy gets the merged list even when local did not change.
        CloudData.SetString(_key, mergedText);
        return changed;
    }

    private int[] ReadCloudValues()
    {
        return Parse(CloudData.GetString(_key, string.Empty));
    }

    private void SetValues(int[] values)
    {
        // Compares canonical texts, so an equal list does not rewrite PlayerPrefs or set Dirty.
        if (ToText(values) == ToText(Load()))
            return;

        Store(values);
    }

    private void Store(int[] values)
    {
        PlayerPrefs.SetString(_key, ToText(values));
        Dirty = true;
    }

    private int[] Load()
    {
        return Parse(PlayerPrefs.GetString(_key, string.Empty));
    }

    private int[] Parse(string text)
    {
        // Every slot starts at the default, so a missing entry needs no special case.
        int[] values = new int[_count];
        for (int i = 0; i < _count; i++)
            values[i] = _defaultValue;

        if (string.IsNullOrEmpty(text))
            return values;

        // Brackets and spaces are trimmed at the ends only. Items past count are dropped, and
        // unreadable ones keep the default: with count 3 and default 0, "[7,x]" gives [7,0,0].
        string[] items = text.Trim('[', ']', ' ').Split(',');
        int length = Math.Min(items.Length, _count);
        for (int i = 0; i < length; i++)
        {
            int value;
            // Invariant culture reads the text the same way under any device locale.
            if (int.TryParse(items[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                values[i] = value;
        }
        return values;
    }

    private static string ToText(int[] values)
    {
        var builder = new StringBuilder("[");
        for (int i = 0; i < values.Length; i++)
        {
            if (i > 0)
                builder.Append(',');
            builder.Append(values[i].ToString(CultureInfo.InvariantCulture));
        }
        builder.Append(']');
        return builder.ToString();
    }

    private void CheckIndex(int index)
    {
        // Valid indices are 0 to count minus 1.
        if (index < 0 || index >= _count)
            throw new ArgumentOutOfRangeException("index", index, "Index outside " + _key + " [0, " + _count + ")");
    }
}
