/*
 * A platform behaviour that adds an Inspector-set sprite extra size and offset, both zero by
 * default.
 */
using UnityEngine;

public class NineSlicesPlatform : PlatformBehaviour
{
    [SerializeField]
    [InspectorName("Extra Size")]
    private Vector2 _spriteExtraSize = new Vector2(0, 0);
    [SerializeField]
    [InspectorName("Offset")]
    private Vector2 _spriteOffset = new Vector2(0, 0);
}
