/*
 * A block platform that stores four Inspector-chosen indices selecting its body, border, bottom
 * and top variants.
 */
using UnityEngine;

public class House2 : BlockPlatform
{
    [SerializeField]
    [RuntimeEnum("GetBodyNames")]
    [Header("Components")]
    private int _bodyType;
    [SerializeField]
    [RuntimeEnum("GetBorderNames")]
    private int _borderType;
    [SerializeField]
    [RuntimeEnum("GetBottomNames")]
    private int _bottomType;
    [SerializeField]
    [RuntimeEnum("GetTopNames")]
    private int _topType;

}
