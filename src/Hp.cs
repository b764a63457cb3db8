/*
 * Health pickup whose value comes from the level data loaded by Item; collecting it destroys the
 * object and always reports success.
 */
using UnityEngine;

public class Hp : Item, ICollectable
{
    public override ItemType Type
    {
        get { return ItemType.Hp; }
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    public ItemType GetItemType()
    {
        return ItemType.Hp;
    }

    public int GetValue()
    {
        return Value;
    }

    public bool Collect()
    {
        Destroy(gameObject);

        return true;
    }
}
