/// <summary>
/// A list that holds at most its capacity; Add drops items once it is full. Items come out in the
/// order they were added.
/// </summary>
public class FixedList<T>
{
    private readonly T[] _items;
    private int _first;
    private int _count;

    public FixedList(int capacity)
    {
        _items = new T[capacity];
    }

    public void Add(T item)
    {
        if (_count >= _items.Length)
        {
            return;
        }
        _items[(_first + _count) % _items.Length] = item;
        _count++;
    }

    public void Clear()
    {
        _first = 0;
        _count = 0;
    }

    /// <summary>
    /// Takes out and returns the oldest item; default when empty.
    /// </summary>
    public T RemoveFirst()
    {
        if (_count == 0)
        {
            return default(T);
        }
        T item = _items[_first];
        _items[_first] = default(T);
        _first = (_first + 1) % _items.Length;
        _count--;
        return item;
    }

    public T[] ToArray()
    {
        T[] result = new T[_count];
        for (int i = 0; i < _count; i++)
        {
            result[i] = _items[(_first + i) % _items.Length];
        }
        return result;
    }

    public bool IsNullOrEmpty()
    {
        return _count == 0;
    }
}
