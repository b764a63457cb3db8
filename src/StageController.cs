/*
 * Keeps a zone/stage pair as one text entry "[zone,stage]" under a key, both locally in
 * PlayerPrefs and in the cloud copy. Nothing is cached: Zone and Stage each parse the stored text
 * again on every read. Local writes go through SetStage, which sets Dirty only when the pair
 * actually changes. The cloud methods parse both copies and report whether they held different
 * pairs.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A saved (zone, stage) pair, kept in PlayerPrefs and in the cloud copy as "[zone,stage]". The
/// default value is used for both parts. The cloud merge keeps the pair of the copy with the newer
/// data version (GameData.LocalLatest).
/// </summary>
public class StageController : PropertyController
{
    private readonly string _key;
    private readonly int _defaultValue;

    public StageController(string key, int defaultValue)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public int Zone
    {
        get { return Load()[0]; }
    }

    public int Stage
    {
        get { return Load()[1]; }
    }

    public void SetStage(int zone, int stage)
    {
        int[] pair = Load();
        // Skipping an unchanged pair keeps Dirty from being set when nothing changed.
        if (pair[0] == zone && pair[1] == stage)
            return;

        PlayerPrefs.SetString(_key, ToText(zone, stage));
        Dirty = true;
    }

    public override string Serialize()
    {
        return _key + ":" + ToText(Zone, Stage);
    }

    public override void Deserialize(KeyValueList keyValues)
    {
        // A missing key reads as empty text and so restores the default pair.
        int[] pair = Parse(keyValues.GetString(_key, string.Empty));
        SetStage(pair[0], pair[1]);
    }

    public override void SetDefault()
    {
        SetStage(_defaultValue, _defaultValue);
    }

    public override void ReadCloud()
    {
        int[] pair = ReadCloudPair();
        SetStage(pair[0], pair[1]);
    }

    public override void WriteCloud()
    {
        CloudData.SetString(_key, ToText(Zone, Stage));
    }

    public override bool WriteCloud2()
    {
        int[] cloud = ReadCloudPair();
        int[] local = Load();
        CloudData.SetString(_key, ToText(local[0], local[1]));
        // True when the cloud held a different pair before the local one overwrote it.
        return cloud[0] != local[0] || cloud[1] != local[1];
    }

    public override bool SyncCloud()
    {
        if (GameData.LocalLatest)
        {
            WriteCloud();
            return false;
        }

        // Both pairs are read before ReadCloud overwrites the local one, so the result tells
        // whether the pull changed it.
        int[] local = Load();
        int[] cloud = ReadCloudPair();
        ReadCloud();
        return cloud[0] != local[0] || cloud[1] != local[1];
    }

    private int[] ReadCloudPair()
    {
        return Parse(CloudData.GetString(_key, string.Empty));
    }

    private int[] Load()
    {
        return Parse(PlayerPrefs.GetString(_key, string.Empty));
    }

    private int[] Parse(string text)
    {
        int[] pair = new[] { _defaultValue, _defaultValue };
        if (string.IsNullOrEmpty(text))
            return pair;

        // For example, " [2, 5] " trims to "2, 5" and gives [2,5]. "[3]" gives [3, default]. A
        // part that does not parse keeps the default, and items past the second are ignored.
        string[] items = text.Trim('[', ']', ' ').Split(',');
        for (int i = 0; i < 2 && i < items.Length; i++)
        {
            int value;
            if (int.TryParse(items[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                pair[i] = value;
        }
        return pair;
    }

    private static string ToText(int zone, int stage)
    {
        return string.Format(CultureInfo.InvariantCulture, "[{0},{1}]", zone, stage);
    }
}
