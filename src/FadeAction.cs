/*
 * Fades sprite alpha over time as a BaseAction. OnPlay collects the target's SpriteRenderer, and
 * with includeChildren every renderer below it depth-first, recording each one's starting alpha in
 * a parallel list. Each Update turns the progress from Advance, shaped by Evaluate with the ease,
 * into t. It then lerps every collected renderer from its recorded alpha toward the end alpha. The
 * two lists stay index-aligned, so OnPlay has to run before Update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes the alpha of the target's SpriteRenderer (and of those under it with includeChildren)
/// over its duration.
/// </summary>
public class FadeAction : BaseAction
{
    private float _alpha;
    private bool _isRelative;
    private bool _includeChildren;
    private float _duration;
    private Ease2? _ease;
    private LerpDirection _direction;

    private readonly List<SpriteRenderer> _renderers = new List<SpriteRenderer>();
    private readonly List<float> _startAlphas = new List<float>();

    /// <summary>
    /// alpha is the end alpha, or the change from each renderer's alpha when isRelative.
    /// </summary>
    public static FadeAction Create(float alpha, bool isRelative, bool includeChildren, float duration, Ease2? ease,
        LerpDirection direction)
    {
        FadeAction action = new FadeAction();
        action._alpha = alpha;
        action._isRelative = isRelative;
        action._includeChildren = includeChildren;
        action._duration = duration;
        action._ease = ease;
        action._direction = direction;
        return action;
    }

    /// <summary>
    /// Fades the whole target out once.
    /// </summary>
    public static FadeAction FadeOut(float duration, Ease2? ease)
    {
        // Absolute end alpha 0, with children included, played forward.
        return Create(0, false, true, duration, ease, LerpDirection.Forward);
    }

    protected override void OnPlay()
    {
        // Cleared so that replaying the action reads the current alphas again instead of appending
        // a second set.
        _renderers.Clear();
        _startAlphas.Clear();
        Collect(Target.transform);
    }

    public override bool Update(float deltaTime)
    {
        bool finished;
        float t = Evaluate(_ease, Advance(deltaTime, _duration, _direction, out finished));
        for (int i = 0; i < _renderers.Count; i++)
        {
            SpriteRenderer renderer = _renderers[i];
            // A destroyed renderer compares equal to null in Unity; skipping it keeps index i
            // aligned with _startAlphas.
            if (renderer == null)
            {
                continue;
            }
            float start = _startAlphas[i];
            // A relative end is computed per renderer: a start of 0.8 with _alpha -0.5 ends at
            // 0.3, while absolute mode ends every renderer at _alpha.
            float end = _isRelative ? start + _alpha : _alpha;
            Color color = renderer.color;
            // Mathf.Lerp clamps t to 0..1, so an ease that overshoots 1 holds at the end alpha.
            color.a = Mathf.Lerp(start, end, t);
            renderer.color = color;
        }
        return finished;
    }

    private void Collect(Transform transform)
    {
        SpriteRenderer renderer = transform.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            _renderers.Add(renderer);
            _startAlphas.Add(renderer.color.a);
        }

        if (_includeChildren)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Collect(transform.GetChild(i));
            }
        }
    }
}
