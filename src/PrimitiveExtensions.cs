using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Number, string and date helpers. Parsing and formatting use the invariant culture, so saved
/// values read back the same on every device.
/// </summary>
public static class PrimitiveExtensions
{
    /// <summary>
    /// Round-trip ("o") format: keeps every tick and the kind (local, UTC or unspecified).
    /// </summary>
    private const string SaveFormat = "o";

    /// <summary>
    /// Store prices in US dollars for the product IDs, shown when the store gives no localized
    /// price. Offers ("combo1", "combo2", ...) share one price.
    /// </summary>
    private static readonly Dictionary<string, float> DefaultPrices = new Dictionary<string, float>
    {
        { ProductID.GemPackage1, 0.99f },
        { ProductID.GemPackage2, 1.99f },
        { ProductID.GemPackage3, 4.99f },
        { ProductID.GemPackage4, 9.99f },
        { ProductID.GemPackage5, 19.99f },
        { ProductID.GemPackage6, 49.99f },
        { ProductID.GemPackage7, 99.99f },
        { ProductID.CoinPackage1, 0.99f },
        { ProductID.StarPackage1, 0.99f },
        { ProductID.RemoveAds, 2.99f },
        { ProductID.CharacterBuck, 1.99f },
        { ProductID.CharacterTony, 1.99f },
    };

    private const float DefaultOfferPrice = 4.99f;

    #region int and float

    /// <summary>
    /// Thousands grouped with commas, e.g. 12500 gives "12,500".
    /// </summary>
    public static string ToPriceString(this int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A chance roll: true with the given chance in percent (0 never, 100 always).
    /// </summary>
    public static bool Random(this float percent)
    {
        return UnityEngine.Random.Range(0f, 100f) < percent;
    }

    /// <summary>
    /// A random value between this value and max.
    /// </summary>
    public static float RandomTo(this float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Seconds as "mm:ss", or "h:mm:ss" from one hour up; negative values read as zero and the
    /// seconds are rounded up, so a countdown shows 00:00 only when it is over.
    /// </summary>
    public static string ToShortTimeString(this float seconds)
    {
        var total = seconds > 0f ? (long)Math.Ceiling(seconds) : 0L;
        var hours = total / 3600;
        var minutes = total / 60 % 60;
        var secs = total % 60;
        if (hours > 0)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", hours, minutes, secs);
        }
        return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", minutes, secs);
    }

    #endregion

    #region string

    public static int ToInt(this string value)
    {
        return value.ToInt(0);
    }

    public static int ToInt(this string value, int defaultValue)
    {
        int result;
        return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    public static float ToFloat(this string value, float defaultValue)
    {
        float result;
        return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    public static long ToLong(this string value, long defaultValue)
    {
        long result;
        return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    /// <summary>
    /// Reads a date written by ToSaveString; DateTime.MinValue when the text is not such a date.
    /// </summary>
    public static DateTime ToDateTime(this string value)
    {
        DateTime result;
        return DateTime.TryParseExact(value, SaveFormat, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result)
            ? result
            : DateTime.MinValue;
    }

    /// <summary>
    /// The default US-dollar price of an IAP product ID (see DefaultPrices); 0 for an unknown ID.
    /// </summary>
    public static float GetPrice(this string productID)
    {
        float price;
        if (productID != null && DefaultPrices.TryGetValue(productID, out price))
        {
            return price;
        }
        if (productID != null && productID.StartsWith(ProductID.Offer, StringComparison.Ordinal))
        {
            return DefaultOfferPrice;
        }
        return 0f;
    }

    #endregion

    #region DateTime

    /// <summary>
    /// Seconds from other to this time: positive when this time is later.
    /// </summary>
    public static float GetTotalSeconds(this DateTime time, DateTime other)
    {
        return (float)(time - other).TotalSeconds;
    }

    /// <summary>
    /// The text kept in PlayerPrefs and the cloud save; ToDateTime reads it back exactly.
    /// </summary>
    public static string ToSaveString(this DateTime time)
    {
        return time.ToString(SaveFormat, CultureInfo.InvariantCulture);
    }

    #endregion
}
