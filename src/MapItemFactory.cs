/*
 * MapItem2 is an edit-mode component that stores a group choice and an item choice as ints, shown
 * as drop-downs whose names come from the methods named in RuntimeEnum. MapItemFactory is a
 * singleton asset holding four serialized sprite arrays.
 */
using UnityEngine;
using Cydavia;

[RequireComponent(typeof(SpriteRenderer))]
[ExecuteInEditMode]
public class MapItem2 : MonoBehaviour
{
    [SerializeField]
    [RuntimeEnum("GetGroupNames")]
    private int _groupType;

    [SerializeField]
    [RuntimeEnum("GetItemNames")]
    private int _itemType;

    [SerializeField]
    private int _selectedGroupType, _selectedItemType;

    public int GroupType => _groupType;
    public int ItemType => _itemType;

}

public class MapItemFactory: SingletonScriptableObject<MapItemFactory>
{
    [SerializeField]
    private Sprite[] _group1;

    [SerializeField]
    private Sprite[] _group4;

    [SerializeField]
    private Sprite[] _group2;

    [SerializeField]
    private Sprite[] _group3;

}
