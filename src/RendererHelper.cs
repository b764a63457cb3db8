/*
 * Extension methods that set a renderer's material color, alpha or main texture. Each gets its
 * material through Material() and does nothing when that is null.
 */
using UnityEngine;

public static class RendererHelper
{
    public static Material Material(this Renderer renderer)
    {
        // In play mode, reading material gives this renderer its own copy, so changes stay local.
        // Outside play mode the shared asset is edited, and every renderer using it shows the
        // change.
        return Application.isPlaying ? renderer.material : renderer.sharedMaterial;
    }

    public static void SetRGB(this Renderer renderer, Vector3 rgb)
    {
        var material = renderer.Material();
        if (material != null)
        {
            var color = material.color;
            color.r = rgb.x;
            color.g = rgb.y;
            color.b = rgb.z;
            material.color = color;
        }
    }

    public static void SetAlpha(this Renderer renderer, float a)
    {
        var material = renderer.Material();
        if (material != null)
        {
            var color = material.color;
            color.a = a;
            material.color = color;
        }
    }

    public static void SetColor(this Renderer renderer, Color color)
    {
        var material = renderer.Material();
        if (material != null)
        {
            material.color = color;
        }
    }

    public static void SetTexture(this Renderer renderer, Sprite sprite)
    {
        var material = renderer.Material();
        if (material != null)
        {
            material.mainTexture = sprite != null ? sprite.texture : null;
        }
    }
}
