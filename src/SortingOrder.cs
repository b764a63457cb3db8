/*
 * Computes sprite sorting orders by layer: each platform layer takes a block of PlatformLayerStep
 * values, with its parts at offsets 0, 2, 4 and 6 inside that block.
 */
using UnityEngine;

public static class SortingOrder
{
    public static readonly int Platform = 0;
    public static readonly int PlatformBorder = Platform + 2;
    public static readonly int PlatformBottom = PlatformBorder + 2;
    public static readonly int PlatformTop = PlatformBottom + 2;
    public static readonly int PlatformLayerStep = 10;
    public static readonly int SpecialSkillOverlay = -2;

    private static readonly int MapLayerStep = 10;

    public static void SetPlatformTop(SpriteRenderer spriteRenderer, int layer)
    {
        // Layer 3 gets 3 * 10 + 6 = 36, above that layer's border and bottom;
        // GetPlatformTopSortingOrder returns the same value.
        spriteRenderer.sortingOrder = layer * PlatformLayerStep + PlatformTop;
    }

    public static int GetPlatformTopSortingOrder(int layer)
    {
        return layer * PlatformLayerStep + PlatformTop;
    }

    public static int GetSortingOrder(int mapLayer)
    {
        return mapLayer * MapLayerStep;
    }
}
