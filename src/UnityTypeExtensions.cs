using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers on Unity value and component types: Image, SpriteRenderer, ParticleSystem,
/// Animator, BoxCollider2D, Vector3 and Color.
/// </summary>
public static class UnityTypeExtensions
{
    public static void SetAlpha(this Image image, float alpha)
    {
        var color = image.color;
        color.a = alpha;
        image.color = color;
    }

    /// <summary>
    /// The scale that stretches the renderer's sprite to width x height world units.
    /// </summary>
    public static Vector3 GetScale(this SpriteRenderer spriteRenderer, float width, float height)
    {
        var sprite = spriteRenderer.sprite;
        if (sprite == null)
        {
            return Vector3.one;
        }
        var size = sprite.bounds.size;
        return new Vector3(size.x > 0f ? width / size.x : 1f, size.y > 0f ? height / size.y : 1f, 1f);
    }

    public static void SetEmissionEnabled(this ParticleSystem particleSystem, bool enabled)
    {
        var emission = particleSystem.emission;
        emission.enabled = enabled;
    }

    /// <summary>
    /// Length in seconds of the animator's clip with that name; 0 when it has no such clip.
    /// </summary>
    public static float GetLength(this Animator animator, string clipName)
    {
        var controller = animator.runtimeAnimatorController;
        if (controller == null)
        {
            return 0f;
        }
        var clips = controller.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i] != null && clips[i].name == clipName)
            {
                return clips[i].length;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Sizes and centres the box on the renderer's sprite (local space).
    /// </summary>
    public static void Fit(this BoxCollider2D collider, SpriteRenderer spriteRenderer)
    {
        var sprite = spriteRenderer.sprite;
        if (sprite == null)
        {
            return;
        }
        var bounds = sprite.bounds;
        collider.size = new Vector2(bounds.size.x, bounds.size.y);
        collider.offset = new Vector2(bounds.center.x, bounds.center.y);
    }

    /// <summary>
    /// Cosine and sine of the vector's angle in the xy plane (1 and 0 for a zero vector).
    /// </summary>
    public static void GetCosSin(this Vector3 vector, out float cos, out float sin)
    {
        var angle = Mathf.Atan2(vector.y, vector.x);
        cos = Mathf.Cos(angle);
        sin = Mathf.Sin(angle);
    }

    public static float GetDistance(this Vector3 from, Vector3 to)
    {
        return Vector3.Distance(from, to);
    }

    /// <summary>
    /// Rotation about z that turns the x axis to point from this point at target.
    /// </summary>
    public static Quaternion GetRotation(this Vector3 from, Vector3 target)
    {
        var angle = Mathf.Atan2(target.y - from.y, target.x - from.x) * Mathf.Rad2Deg;
        return Quaternion.Euler(0f, 0f, angle);
    }

    /// <summary>
    /// The vector turned about z by the given degrees (counter-clockwise).
    /// </summary>
    public static Vector3 Rotate(this Vector3 vector, float degrees)
    {
        var radians = degrees * Mathf.Deg2Rad;
        var cos = Mathf.Cos(radians);
        var sin = Mathf.Sin(radians);
        return new Vector3(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos, vector.z);
    }

    public static Vector2 Rotate(this Vector2 vector, float degrees)
    {
        var radians = degrees * Mathf.Deg2Rad;
        var cos = Mathf.Cos(radians);
        var sin = Mathf.Sin(radians);
        return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
    }

    public static Color Transparent(this Color color)
    {
        color.a = 0f;
        return color;
    }

    public static Color Semitransparent(this Color color)
    {
        color.a = 0.5f;
        return color;
    }
}
