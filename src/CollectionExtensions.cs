using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Array and list helpers. Random picks use UnityEngine.Random, so they follow its seed.
/// </summary>
public static class CollectionExtensions
{
    #region Arrays

    /// <summary>
    /// The element at index clamped into the array (callers read level 0 and the level past the
    /// last as the first and last entries); default only for a null or empty array.
    /// </summary>
    public static T Get<T>(this T[] array, int index)
    {
        return HardGet(array, index);
    }

    /// <summary>
    /// The element at index clamped into the array, so any index gives an element; default only
    /// for a null or empty array.
    /// </summary>
    public static T HardGet<T>(this T[] array, int index)
    {
        if (array == null || array.Length == 0)
        {
            return default(T);
        }
        if (index < 0)
        {
            index = 0;
        }
        else if (index >= array.Length)
        {
            index = array.Length - 1;
        }
        return array[index];
    }

    /// <summary>
    /// A random element, or default for a null or empty array.
    /// </summary>
    public static T GetRandom<T>(this T[] array)
    {
        if (array == null || array.Length == 0)
        {
            return default(T);
        }
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Length, with 0 for a null array.
    /// </summary>
    public static int GetLength<T>(this T[] array)
    {
        return array == null ? 0 : array.Length;
    }

    /// <summary>
    /// First element; throws InvalidOperationException when the array is empty.
    /// </summary>
    public static T First<T>(this T[] array)
    {
        if (array.Length == 0)
        {
            throw new InvalidOperationException("The array is empty.");
        }
        return array[0];
    }

    /// <summary>
    /// Last element; throws InvalidOperationException when the array is empty.
    /// </summary>
    public static T Last<T>(this T[] array)
    {
        if (array.Length == 0)
        {
            throw new InvalidOperationException("The array is empty.");
        }
        return array[array.Length - 1];
    }

    #endregion

    #region Arrays and lists

    /// <summary>
    /// Shuffles in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            var j = UnityEngine.Random.Range(0, i + 1);
            var temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    #endregion

    #region Lists

    public static void Add<T>(this List<T> list, params T[] items)
    {
        list.AddRange(items);
    }

    /// <summary>
    /// Adds the item unless the list already holds it; returns whether it was added.
    /// </summary>
    public static bool AddIfNotExist<T>(this List<T> list, T item)
    {
        if (list.Contains(item))
        {
            return false;
        }
        list.Add(item);
        return true;
    }

    /// <summary>
    /// Removes and returns the first item; throws InvalidOperationException when the list is
    /// empty.
    /// </summary>
    public static T RemoveFirst<T>(this List<T> list)
    {
        if (list.Count == 0)
        {
            throw new InvalidOperationException("The list is empty.");
        }
        var item = list[0];
        list.RemoveAt(0);
        return item;
    }

    /// <summary>
    /// The items' own strings, e.g. "[a, b]".
    /// </summary>
    public static string ToString2<T>(this List<T> list)
    {
        var builder = new StringBuilder("[");
        for (int i = 0; i < list.Count; i++)
        {
            if (i > 0)
            {
                builder.Append(", ");
            }
            builder.Append(list[i]);
        }
        return builder.Append(']').ToString();
    }

    #endregion
}
