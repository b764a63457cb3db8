/*
 * Base for map items that also runs in edit mode, storing group and item indices tagged with
 * RuntimeEnum attributes; SetSprite does nothing unless a subclass overrides it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BaseMapItem : MonoBehaviour
{
    [RuntimeEnum("GetGroupNames"), SerializeField]
    protected int _groupType;
    [SerializeField, RuntimeEnum("GetItemNames")]
    protected int _itemType;
    [SerializeField] protected int _selectedGroupType;
    [SerializeField] protected int _selectedItemType;

    protected virtual void SetSprite(Sprite sprite)
    {
    }
}
