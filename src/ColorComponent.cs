/*
 * Construct walks the transform tree, storing each SpriteRenderer and its current colour at the
 * same index in two parallel lists; setting Color then rewrites every stored renderer from its
 * stored colour.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tints every SpriteRenderer under a transform. The colour multiplies each renderer's colour as it
/// was at Construct, so white gives the original colours back.
/// </summary>
public class ColorComponent
{
    private readonly List<SpriteRenderer> _renderers = new List<SpriteRenderer>();
    private readonly List<Color> _colors = new List<Color>();
    private Color _color = Color.white;

    /// <summary>
    /// Calling again rescans, so colours already tinted become the new originals.
    /// </summary>
    public void Construct(Transform root)
    {
        _renderers.Clear();
        _colors.Clear();
        _color = Color.white;
        Collect(root);
    }

    public Color Color
    {
        get { return _color; }
        set
        {
            _color = value;
            for (int i = 0; i < _renderers.Count; i++)
            {
                SpriteRenderer renderer = _renderers[i];
                // Destroyed renderers compare equal to null and are skipped; their entries stay,
                // keeping indexes aligned.
                if (renderer == null)
                {
                    continue;
                }
                Color original = _colors[i];
                // Channel-wise product: original (1, 0.5, 0, 1) with (0.5, 0.5, 0.5, 1) gives
                // (0.5, 0.25, 0, 1).
                renderer.color = new Color(original.r * value.r, original.g * value.g, original.b * value.b,
                    original.a * value.a);
            }
        }
    }

    private void Collect(Transform transform)
    {
        SpriteRenderer renderer = transform.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            _renderers.Add(renderer);
            _colors.Add(renderer.color);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Collect(transform.GetChild(i));
        }
    }
}
