using System;
using System.Text;
using UnityEngine;

/// <summary>
/// A saved int that is not stored as plain text (coin, gem). It is kept under two keys, locally in
/// PlayerPrefs as strings and in the cloud copy: the first holds the decimal digits in order, each
/// digit d written as charMap1[d]; the second holds the digits in reverse order, each written as
/// charMap2[d]; a negative value starts with '-'. The two entries must decode to the same number;
/// when they disagree (edited) the smaller one is taken, and when neither decodes the value is
/// the default. Without a merge function the larger value wins.
/// </summary>
public class ProtectedIntController : ValueController<int>
{
    private readonly string _key2;
    private readonly char[] _charMap1;
    private readonly char[] _charMap2;

    public ProtectedIntController(string key1, string key2, char[] charMap1, char[] charMap2, int defaultValue)
        : base(key1, defaultValue, null)
    {
        _key2 = key2;
        _charMap1 = charMap1;
        _charMap2 = charMap2;
    }

    protected override int Merge(int localValue, int cloudValue)
    {
        return Math.Max(localValue, cloudValue);
    }

    protected override int Load()
    {
        string text1 = PlayerPrefs.HasKey(_key) ? PlayerPrefs.GetString(_key) : null;
        string text2 = PlayerPrefs.HasKey(_key2) ? PlayerPrefs.GetString(_key2) : null;
        return Decode(text1, text2);
    }

    protected override void Store(int value)
    {
        PlayerPrefs.SetString(_key, Encode(value, _charMap1, false));
        PlayerPrefs.SetString(_key2, Encode(value, _charMap2, true));
    }

    protected override int ReadFrom(KeyValueList keyValues)
    {
        return Decode(keyValues.GetString(_key, null), keyValues.GetString(_key2, null));
    }

    protected override void WriteTo(KeyValueList keyValues, int value)
    {
        keyValues.SetString(_key, Encode(value, _charMap1, false));
        keyValues.SetString(_key2, Encode(value, _charMap2, true));
    }

    private int Decode(string text1, string text2)
    {
        int value1;
        int value2;
        bool valid1 = TryDecode(text1, _charMap1, false, out value1);
        bool valid2 = TryDecode(text2, _charMap2, true, out value2);

        if (valid1 && valid2)
            return Math.Min(value1, value2);
        if (valid1)
            return value1;
        if (valid2)
            return value2;
        return _defaultValue;
    }

    private static string Encode(int value, char[] charMap, bool reversed)
    {
        string digits = Math.Abs((long)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
        var builder = new StringBuilder(digits.Length + 1);
        if (value < 0)
            builder.Append('-');

        for (int i = 0; i < digits.Length; i++)
        {
            char digit = reversed ? digits[digits.Length - 1 - i] : digits[i];
            builder.Append(charMap[digit - '0']);
        }
        return builder.ToString();
    }

    private static bool TryDecode(string text, char[] charMap, bool reversed, out int value)
    {
        value = 0;
        if (string.IsNullOrEmpty(text))
            return false;

        bool negative = text[0] == '-';
        int start = negative ? 1 : 0;
        int count = text.Length - start;
        if (count == 0)
            return false;

        long number = 0;
        for (int i = 0; i < count; i++)
        {
            char c = reversed ? text[text.Length - 1 - i] : text[start + i];
            int digit = Array.IndexOf(charMap, c);
            if (digit < 0)
                return false;

            number = number * 10 + digit;
            if (number > (long)int.MaxValue + 1)
                return false;
        }

        if (negative)
            number = -number;
        if (number < int.MinValue || number > int.MaxValue)
            return false;

        value = (int)number;
        return true;
    }
}
