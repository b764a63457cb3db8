/*
 * A block platform with an Inspector-chosen type index and a tint colour, white by default.
 */
using UnityEngine;

public class Platform2 : BlockPlatform
{
    [SerializeField]
    [RuntimeEnum("GetPlatformNames")]
    [Space(10)]
    private int _platformType;

    [SerializeField]
    private Color _color = Color.white;
}
