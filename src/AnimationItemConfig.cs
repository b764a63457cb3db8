/*
 * Holds the sprite sets for coin levels 1 to 3 and for gems, plus timing values that AnimationItem
 * turns into seconds by dividing a keyframe step by its samples.
 */
using UnityEngine;

public class AnimationItemConfig : ScriptableObject
{
    [Element("Coin"), SerializeField]
    private Sprite[] _coinLv1s, _coinLv2s, _coinLv3s;
    [Element("Gem"), SerializeField]
    private Sprite[] _gems;

    [Header("Normal"), SerializeField]
    private int _samples = 120;
    [SerializeField]
    private int _keyframeStep = 10;

    [Header("Blink"), InspectorName("Samples"), SerializeField]
    private int _blinkSamples = 90;
    [InspectorName("Sprite Keyframe Step"), SerializeField]
    private int _blinkSpriteKeyframeStep = 10;
    [InspectorName("Alpha Keyframe Step"), SerializeField]
    private int _blinkAlphaKeyframeStep = 5;

    /// <summary>
    /// Returns null for a coin level outside 1 to 3 and for any type other than Coin or Gem;
    /// AnimationItem.Construct reads Length of the result, so callers must pass a supported pair.
    /// </summary>
    public Sprite[] GetSprites(ItemType type, int level)
    {
        if (type == ItemType.Coin)
        {
            if (level == 1)
                return _coinLv1s;
            else if (level == 2)
                return _coinLv2s;
            else if (level == 3)
                return _coinLv3s;
        }
        else if (type == ItemType.Gem)
            return _gems;
        else
            return null;

        return null;
    }


    public int Samples { get { return _samples; } }
    public int KeyframeStep { get { return _keyframeStep; } }

    public int BlinkSamples { get { return _blinkSamples; } }
    public int BlinkSpriteKeyframeStep { get { return _blinkSpriteKeyframeStep; } }
    public int BlinkAlphaKeyframeStep { get { return _blinkAlphaKeyframeStep; } }
}
