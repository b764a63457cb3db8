/*
 * Base collectable with an integer value: on Start it loads its value from ItemConfig for its Type
 * unless IsChangeLevel was turned off, and OnCollected destroys it.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    protected int _value;
    /// <summary>
    /// Must be set to false before Start to keep a value assigned from outside.
    /// </summary>
    protected bool _isChangeLevel = true;

    public virtual ItemType Type
    {
        get { return ItemType.None; }
    }

    public virtual int Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public bool IsChangeLevel
    {
        get { return _isChangeLevel; }
        set { _isChangeLevel = value; }
    }

    private void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
        if (_isChangeLevel)
            OnUpdateItemData();
    }

    public virtual void OnCollected()
    {
        Destroy(gameObject);
    }

    protected void OnUpdateItemData()
    {
        ItemData itemData = ItemConfig.Instance.GetItemData(Type, -1);
        // Keeps the current value when no data is found.
        if (itemData != null)
        {
            Value = itemData.Value;
        }
    }
}
