using UnityEngine;

/// <summary>
/// Sprite measurements in world units (pixels / pixelsPerUnit) and texture coordinates. Extents
/// are distances from the sprite's pivot to its edges; borders are the 9-slice borders. UVs are
/// 0..1 over the texture with v growing upwards.
/// </summary>
public static class SpriteHelper
{
    #region Size

    public static float GetWidth(this Sprite sprite)
    {
        return sprite.rect.width / sprite.pixelsPerUnit;
    }

    public static float GetHeight(this Sprite sprite)
    {
        return sprite.rect.height / sprite.pixelsPerUnit;
    }

    public static void GetSize(this Sprite sprite, out float width, out float height)
    {
        width = sprite.GetWidth();
        height = sprite.GetHeight();
    }

    /// <summary>
    /// Width between the left and right borders.
    /// </summary>
    public static float GetInnerWidth(this Sprite sprite)
    {
        var border = sprite.border;
        return (sprite.rect.width - border.x - border.z) / sprite.pixelsPerUnit;
    }

    /// <summary>
    /// Height between the bottom and top borders.
    /// </summary>
    public static float GetInnerHeight(this Sprite sprite)
    {
        var border = sprite.border;
        return (sprite.rect.height - border.y - border.w) / sprite.pixelsPerUnit;
    }

    public static void GetInnerSize(this Sprite sprite, out float width, out float height)
    {
        width = sprite.GetInnerWidth();
        height = sprite.GetInnerHeight();
    }

    public static float GetBorderLeft(this Sprite sprite)
    {
        return sprite.border.x / sprite.pixelsPerUnit;
    }

    public static float GetBorderRight(this Sprite sprite)
    {
        return sprite.border.z / sprite.pixelsPerUnit;
    }

    public static float GetBorderBottom(this Sprite sprite)
    {
        return sprite.border.y / sprite.pixelsPerUnit;
    }

    #endregion

    #region Extents

    public static float GetLeftExtent(this Sprite sprite)
    {
        return 0f - sprite.bounds.min.x;
    }

    public static float GetRightExtent(this Sprite sprite)
    {
        return sprite.bounds.max.x;
    }

    public static float GetBottomExtent(this Sprite sprite)
    {
        return 0f - sprite.bounds.min.y;
    }

    public static float GetTopExtent(this Sprite sprite)
    {
        return sprite.bounds.max.y;
    }

    #endregion

    #region UVs

    /// <summary>
    /// u0/u1 are the left/right edges and v0/v1 the bottom/top edges of the sprite in its texture.
    /// </summary>
    public static void GetUVs(this Sprite sprite, out float u0, out float v0, out float u1, out float v1)
    {
        var rect = sprite.rect;
        float textureWidth, textureHeight;
        GetTextureSize(sprite, out textureWidth, out textureHeight);
        u0 = rect.xMin / textureWidth;
        u1 = rect.xMax / textureWidth;
        v0 = rect.yMin / textureHeight;
        v1 = rect.yMax / textureHeight;
    }

    /// <summary>
    /// Corner UVs in the quad vertex order of MeshBehaviour2: bottom-left, top-left, bottom-right,
    /// top-right.
    /// </summary>
    public static void GetUVs(this Sprite sprite, out Vector2 uv0, out Vector2 uv1, out Vector2 uv2, out Vector2 uv3)
    {
        float u0, v0, u1, v1;
        sprite.GetUVs(out u0, out v0, out u1, out v1);
        uv0 = new Vector2(u0, v0);
        uv1 = new Vector2(u0, v1);
        uv2 = new Vector2(u1, v0);
        uv3 = new Vector2(u1, v1);
    }

    /// <summary>
    /// Outer edges and the edges of the inner (9-slice) rectangle; top is the larger v.
    /// </summary>
    public static void GetUVs(this Sprite sprite, out float left, out float top, out float right, out float bottom,
        out float innerLeft, out float innerTop, out float innerRight, out float innerBottom)
    {
        var rect = sprite.rect;
        var border = sprite.border;
        float textureWidth, textureHeight;
        GetTextureSize(sprite, out textureWidth, out textureHeight);
        left = rect.xMin / textureWidth;
        right = rect.xMax / textureWidth;
        bottom = rect.yMin / textureHeight;
        top = rect.yMax / textureHeight;
        innerLeft = (rect.xMin + border.x) / textureWidth;
        innerRight = (rect.xMax - border.z) / textureWidth;
        innerBottom = (rect.yMin + border.y) / textureHeight;
        innerTop = (rect.yMax - border.w) / textureHeight;
    }

    /// <summary>
    /// The texture's size in pixels; a sprite without a usable texture counts as its own texture.
    /// </summary>
    private static void GetTextureSize(Sprite sprite, out float width, out float height)
    {
        var texture = sprite.texture;
        if (texture != null && texture.width > 0 && texture.height > 0)
        {
            width = texture.width;
            height = texture.height;
        }
        else
        {
            width = Mathf.Max(sprite.rect.xMax, 1f);
            height = Mathf.Max(sprite.rect.yMax, 1f);
        }
    }

    #endregion
}
