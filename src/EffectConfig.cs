/*
 * Holds inspector-set tuning for damage feedback: the colour and duration of the flash on a
 * damaged target, and the placement and motion of floating damage numbers. Each field has a
 * default and is exposed through a read-only property, and nothing here computes or changes the
 * values.
 */
using UnityEngine;

/// <summary>
/// Damage flash and floating damage number tuning.
/// </summary>
public class EffectConfig : SingletonScriptableObject<EffectConfig>
{
    /// <summary>
    /// The default colour (1, 0.4, 0.4, 1) is a reddish tint at full alpha.
    /// </summary>
    [Header("Damaged")]
    [SerializeField] private Color _damagedColor = new Color(1f, 0.4f, 0.4f, 1f);
    [SerializeField, Tooltip("Seconds the damaged colour stays")]
    private float _damagedTime = 0.1f;

    /// <summary>
    /// Separate X and Y ranges, 0.3 and 0.2 by default, let the two axes be tuned apart.
    /// </summary>
    [Header("Float Text")]
    [SerializeField] private float _randomRangeX = 0.3f;
    [SerializeField] private float _randomRangeY = 0.2f;
    [SerializeField, Tooltip("A number spawned closer than this to the last one is pushed away")]
    private float _evadeLastPosRange = 0.5f;
    /// <summary>
    /// Rise duration and height are RangedFloat values built from two numbers each, while the idle
    /// and fade stages use single floats.
    /// </summary>
    [SerializeField] private RangedFloat _floatUpDuration = new RangedFloat(0.3f, 0.4f);
    [SerializeField] private RangedFloat _floatUpHeight = new RangedFloat(0.8f, 1.2f);
    [SerializeField] private float _floatIdleDuration = 0.3f;
    [SerializeField] private float _floatFadeHeight = 0.5f;
    [SerializeField] private float _floatFadeDuration = 0.3f;

    public Color DamagedColor { get { return _damagedColor; } }

    public float DamagedTime { get { return _damagedTime; } }

    public float RandomRangeX { get { return _randomRangeX; } }

    public float RandomRangeY { get { return _randomRangeY; } }

    public float EvadeLastPosRange { get { return _evadeLastPosRange; } }

    public RangedFloat FloatUpDuration { get { return _floatUpDuration; } }

    public RangedFloat FloatUpHeight { get { return _floatUpHeight; } }

    public float FloatIdleDuration { get { return _floatIdleDuration; } }

    public float FloatFadeHeight { get { return _floatFadeHeight; } }

    public float FloatFadeDuration { get { return _floatFadeDuration; } }
}
