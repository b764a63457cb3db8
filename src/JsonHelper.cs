/*
 * Reads and writes a loose bracketed text format of comma-separated items and key:value pairs,
 * such as [a:1,b:[2,3]], with no quoting or escaping. GetKeyValues scans a whole object into a
 * KeyValueList, and GetValue finds one key directly in the text for the typed getters. The
 * Serialize overloads, ToArray and Deserialize turn lists into and out of the same form.
 * KeyValueList keeps pairs in insertion order and is read back through GetKeyValues.
 */
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System;

public static class JsonHelper
{
    private static readonly char Open = '[';
    private static readonly char Close = ']';
    private static readonly char Join = ':';
    private static readonly char Separator = ',';
    private static readonly char Space = ' ';

    /// <summary>
    /// One left-to-right pass in two phases. While key is null it finds the key's start and ends
    /// the key at ':'. Then it finds the value's start and ends the value at ',' or ']', or at the
    /// matching ']' for a bracketed value, then adds the pair and resets. Example: "[a:1, b:[2,3]]"
    /// gives a=1 and b=[2,3].
    /// </summary>
    public static KeyValueList GetKeyValues(string json)
    {
        var list = new KeyValueList();

        var length = json.Length;
        string key = null;
        int keyStart = -1;
        string value = null;
        int valueStart = -1;
        int nest = 0;
        for (var i = 0; i < length; i++)
        {
            var c = json[i];

            if (key == null)
            {
                if (keyStart < 0)
                {
                    // Spaces, '[' and ',' before a key are skipped, so the opening bracket and
                    // separators never join a key.
                    if (c != Space && c != Open && c != Separator)
                    {
                        keyStart = i;
                    }
                }
                else if (c == Join)
                {
                    // Trailing spaces before ':' are trimmed from the key. Keys are never compared
                    // here, so a duplicate key is added a second time.
                    for (var n = i - 1; n >= keyStart; n--)
                    {
                        if (json[n] != Space)
                        {
                            key = json.Substring(keyStart, n - keyStart + 1);
                            break;
                        }
                    }
                }
            }
            else
            {
                if (valueStart < 0)
                {
                    if (c != Space)
                    {
                        // A value that ends at once, as in "a:,b:1", is stored as an empty string.
                        if (c == Separator || c == Close || i == length - 1)
                        {
                            value = string.Empty;
                        }
                        else
                        {
                            valueStart = i;
                            // A value starting with '[' is tracked by depth, so commas inside it
                            // don't end it, and it keeps its brackets.
                            nest = c == Open ? 1 : 0;
                        }
                    }
                }
                else if (nest > 0)
                {
                    if (c == Open)
                    {
                        nest++;
                    }
                    else if (c == Close)
                    {
                        nest--;
                        if (nest == 0)
                        {
                            value = json.Substring(valueStart, i - valueStart + 1);
                        }
                    }
                }
                else if (c == Separator || c == Close || i == length - 1)
                {
                    // Trims trailing spaces back to the value's start; the ending character itself
                    // is not included.
                    for (var n = i - 1; n >= valueStart; n--)
                    {
                        if (json[n] != Space)
                        {
                            value = json.Substring(valueStart, n - valueStart + 1);
                            break;
                        }
                    }
                }

                // value is set only once a value has ended, and that is when the pair is stored.
                if (value != null)
                {
                    list.Add(key, value);
                    key = null;
                    keyStart = -1;
                    value = null;
                    valueStart = -1;
                }
            }
        }
        return list;
    }

    public static string GetValue(string json, string key)
    {
        var length = json.Length;
        var keyStart = 0;
        while (true)
        {
            // IndexOf is a plain substring search, so each hit must stand at the start of the text
            // or after '[', ',' or a space; "ab" is thus not matched inside "cab:".
            keyStart = json.IndexOf(key, keyStart);
            if (keyStart < 0)
            {
                break;
            }

            if (keyStart > 0)
            {
                var prev = json[keyStart - 1];
                if (prev != Open && prev != Separator && prev != Space)
                {
                    keyStart += key.Length + 1;
                    continue;
                }
            }

            var j = keyStart + key.Length;
            for (; j < length; j++)
            {
                if (json[j] != Space)
                {
                    break;
                }
            }
            // A key at the very end of the text has no value, so the empty string is returned.
            if (j >= length)
            {
                return string.Empty;
            }

            // A match not followed by ':' after optional spaces is not this key, so the search
            // resumes after it.
            if (json[j] != Join)
            {
                keyStart = j + 1;
                continue;
            }
            j++;

            for (; j < length; j++)
            {
                if (json[j] != Space)
                {
                    break;
                }
            }
            if (j >= length)
            {
                return string.Empty;
            }

            var valueEnd = j + 1;

            char c;
            // For a bracketed value, j moves past '[' and the scan stops at the matching ']', so
            // the result is the inner text without the outer brackets: for "b:[2,[3]]" it is
            // "2,[3]". With no matching ']' it runs to the end of the text.
            if (json[j] == Open)
            {
                j++;
                var nest = 1;
                for (; valueEnd < length; valueEnd++)
                {
                    c = json[valueEnd];
                    if (c == Open)
                    {
                        nest++;
                    }
                    else if (c == Close)
                    {
                        nest--;
                        if (nest == 0)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                for (; valueEnd < length; valueEnd++)
                {
                    c = json[valueEnd];
                    if (c == Separator || c == Close)
                    {
                        break;
                    }
                }

                // A plain value ends before ',' or ']' or at the end of the text, with trailing
                // spaces trimmed.
                for (; json[valueEnd - 1] == Space; valueEnd--)
                {
                }
            }
            return json.Substring(j, valueEnd - j);
        }
        return string.Empty;
    }

    public static int GetInt(string json, string key, int defaultValue = 0)
    {
        var value = GetValue(json, key);
        // A missing key or empty value returns the default without parsing.
        return string.IsNullOrEmpty(value) ? defaultValue : value.ToInt(defaultValue);
    }

    public static float GetFloat(string json, string key, float defaultValue = 0)
    {
        var value = GetValue(json, key);
        return string.IsNullOrEmpty(value) ? defaultValue : value.ToFloat(defaultValue);
    }

    public static bool GetBool(string json, string key, bool defaultValue = false)
    {
        var value = GetValue(json, key);
        // The text is parsed as an integer with the default mapped to 1 or 0, and any result above
        // zero is true, matching SetBool's "1" and "0".
        return string.IsNullOrEmpty(value) ? defaultValue : value.ToInt(defaultValue ? 1 : 0) > 0;
    }

    public static string Serialize<T>(T[] array)
    {
        // Items use their default string form with no escaping: {1,2,3} gives "[1,2,3]". An empty
        // array gives an empty string, not "[]".
        var length = array.GetLength();
        if (length == 0)
        {
            return string.Empty;
        }
        if (length == 1)
        {
            return string.Format("[{0}]", array[0]);
        }
        var str = new StringBuilder(string.Format("[{0}", array[0]));
        for (var i = 1; i < length; i++)
        {
            if (i == length - 1)
            {
                str.AppendFormat(",{0}]", array[i]);
            }
            else
            {
                str.AppendFormat(",{0}",  array[i]);
            }
        }
        return str.ToString();
    }

    public static string Serialize<T>(List<T> list)
    {
        var length = list.Count;
        if (length == 0)
        {
            return string.Empty;
        }
        if (length == 1)
        {
            return string.Format("[{0}]", list[0]);
        }
        var str = new StringBuilder(string.Format("[{0}", list[0]));
        for (var i = 1; i < length; i++)
        {
            if (i == length - 1)
            {
                str.AppendFormat(",{0}]", list[i]);
            }
            else
            {
                str.AppendFormat(",{0}", list[i]);
            }
        }
        return str.ToString();
	}

    /// <summary>
    /// Same output as the plain list overload, except that func supplies each item's text.
    /// </summary>
    public static string Serialize<T>(List<T> list, Func<T, string> func)
    {
        var length = list.Count;
        if (length == 0)
        {
            return string.Empty;
        }
        if (length == 1)
        {
            return string.Format("[{0}]", func(list[0]));
        }
        var str = new StringBuilder(string.Format("[{0}", func(list[0])));
        for (var i = 1; i < length; i++)
        {
            if (i == length - 1)
            {
                str.AppendFormat(",{0}]", func(list[i]));
            }
            else
            {
                str.AppendFormat(",{0}", func(list[i]));
            }
        }
        return str.ToString();
    }

    /// <summary>
    /// Splits at every ',' and ']' without tracking nesting, so nested arrays are cut apart.
    /// Leading spaces and '[' are skipped, but spaces before a separator stay: "[1 ,2]" gives "1 "
    /// and "2".
    /// </summary>
    public static string[] ToArray(string json)
    {
        var list = new List<string>();

        var length = json.Length;
        var start = -1;
        char c;
        for (var i = 0; i < length; i++)
        {
            c = json[i];
            if (start < 0)
            {
                if (c != Open && c != Space)
                {
                    start = i;
                }
                continue;
            }

            if (c == Separator || c == Close || i == length - 1)
            {
                list.Add(json.Substring(start, i - start));
                start = -1;
            }
        }

        return list.ToArray();
    }

    public static void Deserialize(string json, List<int> list, int defaultValue = 0)
    {
        // The list is cleared first, so null or empty text leaves it empty. Items are split as in
        // ToArray and each is parsed with ToInt and the given default.
        list.Clear();
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        var length = json.Length;
        var start = -1;
        char c;
        for (var i = 0; i < length; i++)
        {
            c = json[i];
            if (start < 0)
            {
                if (c != Open && c != Space)
                {
                    start = i;
                }
                continue;
            }

            if (c == Separator || c == Close || i == length - 1)
            {
                list.Add(json.Substring(start, i - start).ToInt(defaultValue));
                start = -1;
            }
        }
    }
}

/// <summary>
/// Holds key/value strings in insertion order, with linear lookups by exact key.
/// </summary>
public class KeyValueList
{
    public KeyValueList()
    {
    }

    public int Count
    {
        get { return _keyValues.Count; }
    }

    public bool HasKey(string key)
    {
        var length = _keyValues.Count;
        for (var i = 0; i < length; i++)
        {
            if (_keyValues[i].Key == key)
            {
                return true;
            }
        }
        return false;
    }

    public void Add(string key, string value)
    {
        _keyValues.Add(new KeyValue(key, value));
    }

    /// <summary>
    /// Removes only the first pair with this key.
    /// </summary>
    public void Remove(string key)
    {
        var length = _keyValues.Count;
        for (var i = 0; i < length; i++)
        {
            if (_keyValues[i].Key == key)
            {
                _keyValues.RemoveAt(i);
                break;
            }
        }
    }

    public void Clear()
    {
        _keyValues.Clear();
    }

    /// <summary>
    /// Changes the first pair with this key in place, since KeyValue is a reference type, and
    /// appends a new pair when none matches.
    /// </summary>
    private void SetValue(string key, string value)
    {
        var length = _keyValues.Count;
        for (var i = 0; i < length; i++)
        {
            var kv = _keyValues[i];
            if (kv.Key == key)
            {
                kv.Value = value;
                return;
            }
        }
        Add(key, value);
    }

    /// <summary>
    /// Returns null for a missing key, which the typed getters treat like an empty value and answer
    /// with their default.
    /// </summary>
    private string GetValue(string key)
    {
        var length = _keyValues.Count;
        for (var i = 0; i < length; i++)
        {
            var kv = _keyValues[i];
            if (kv.Key == key)
            {
                return kv.Value;
            }
        }
        return null;
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        var value = GetValue(key);
        return string.IsNullOrEmpty(value) ? defaultValue : value.ToInt(defaultValue ? 1 : 0) > 0;
    }

    public void SetBool(string key, bool value)
    {
        SetValue(key, value ? "1" : "0");
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        var value = GetValue(key);
        return string.IsNullOrEmpty(value) ? defaultValue : value.ToInt(defaultValue);
    }

    public void SetInt(string key, int value)
    {
        SetValue(key, value.ToString());
    }

    public long GetLong(string key, long defaultValue = 0)
    {
        var value = GetValue(key);
        return string.IsNullOrEmpty(value) ? defaultValue : value.ToLong(defaultValue);
    }

    public void SetLong(string key, long value)
    {
        SetValue(key, value.ToString());
    }

    public float GetFloat(string key, float defaultValue = 0)
    {
        var value = GetValue(key);
        return string.IsNullOrEmpty(value) ? defaultValue : value.ToFloat(defaultValue);
    }

    public void SetFloat(string key, float value)
    {
        // Uses the invariant culture, so the decimal point never becomes a comma that would split
        // the value when the list is serialized.
        SetValue(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public string GetString(string key, string defaultValue = "")
    {
        var value = GetValue(key);
        return string.IsNullOrEmpty(value) ? defaultValue : value;
    }

    public void SetString(string key, string value)
    {
        SetValue(key, value);
    }

    public DateTime? GetDateTime(string key)
    {
        var value = GetValue(key);
        return string.IsNullOrEmpty(value) ? (DateTime?)null : value.ToDateTime();
    }

    public void SetDateTime(string key, DateTime? value)
    {
        // Storing null removes the key, so GetDateTime then returns null.
        if (value == null)
        {
            Remove(key);
        }
        else
        {
            SetValue(key, value.Value.ToSaveString());
        }
    }

    public void Traverse(Action<string, string> callback)
    {
        var length = _keyValues.Count;
        for (var i = 0; i < length; i++)
        {
            var kv = _keyValues[i];
            callback(kv.Key, kv.Value);
        }
    }

    /// <summary>
    /// Writes [k:v,...] with values as they stand, so a plain value containing ',' or ']' is split
    /// when GetKeyValues reads it back.
    /// </summary>
    public string Serialize()
    {
        var length = _keyValues.Count;
        if (length == 0)
        {
            return string.Empty;
        }
        var kv = _keyValues[0];
        if (length == 1)
        {
            return string.Format("[{0}:{1}]", kv.Key, kv.Value);
        }
        var str = new StringBuilder(string.Format("[{0}:{1}", kv.Key, kv.Value));
        for (var i = 1; i < length; i++)
        {
            kv = _keyValues[i];
            str.AppendFormat(",{0}:{1}", kv.Key, kv.Value);
        }
        str.Append("]");
        return str.ToString();
    }

    public static KeyValueList Deserialize(string json)
    {
        return JsonHelper.GetKeyValues(json);
    }

    public override string ToString()
    {
        return Serialize();
    }

    class KeyValue
    {
        private string _key;
        private string _value;

        public KeyValue(string key, string value)
        {
            _key = key;
            _value = value;
        }

        public string Key
        {
            get { return _key; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override string ToString()
        {
            // Quotes the key, unlike the list's Serialize.
            return string.Format("\"{0}\":{1}", _key, _value);
        }
    }

    private List<KeyValue> _keyValues = new List<KeyValue>();
}
