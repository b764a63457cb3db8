/*
 * Shows a sprite that pops up, scales in, floats, then fades and returns itself to a shared pool.
 * Create builds the pool on first use from the prefab factory and starts a float on a pooled
 * instance. Every instance registers itself in a static list on Awake; the list sets the stacking
 * order and lets ClearPool complete running sequences.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class FloatSprite : MonoBehaviour
{
    private const int StartOrder = 10;

    private static BasePool _basePool;

    private SpriteRenderer _spriteRenderer;
    private Sequence _sequence;
    public Sequence Sequence
    {
        get { return _sequence; }
    }

    /// <summary>
    /// Entries are only removed all at once in ClearPool, so the list holds every instance created
    /// since the last clear.
    /// </summary>
    private static List<FloatSprite> _floatSprites = new List<FloatSprite>();


    public static void ClearPool()
    {
        if (_basePool == null)
            return;

        _basePool.Clear();
        for (int i = 0; i < _floatSprites.Count; i++)
        {
            // Completing a sequence jumps it to its end and runs its OnComplete.
            if (_floatSprites[i].Sequence != null)
                _floatSprites[i].Sequence.Complete();
        }
        _floatSprites.Clear();
    }


    private static void InitPool()
    {
        if (_basePool != null)
            return;

        _basePool = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.FloatSprite, 0);
    }


    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();

        _floatSprites.Add(this);
    }


    public void DoFloat(Sprite sprite, Vector3 spawnPos)
    {
        // Counts active instances, so newer floats draw above older ones, e.g. with three active
        // instances the order is 13.
        _spriteRenderer.sortingOrder = StartOrder + NumFloatSpriteActive();
        _spriteRenderer.sprite = sprite;
        _spriteRenderer.SetAlpha(1);
        transform.position = spawnPos;
        // Starts at zero scale so the first stage grows it to full size while it rises.
        transform.localScale = Vector3.zero;

        float upDuration = ItemConfig.Instance.FloatUpDuration.Random;
        float upHeight = ItemConfig.Instance.FloatUpHeight.Random;

        _sequence = DOTween.Sequence();
        // First stage: rise by a random height while scaling up with overshoot; second stage,
        // after an idle delay, rise further while fading out.
        _sequence.Append(transform.DOMoveY(transform.position.y + upHeight, upDuration));
        _sequence.Join(transform.DOScale(1, upDuration).SetEase(Ease.OutBack));
        // position.y is read while the sequence is built, when it still equals spawnPos.y, so the
        // target is spawn height plus upHeight plus the fade height.
        _sequence.Append(transform.DOMoveY(transform.position.y + upHeight + ItemConfig.Instance.FloatFadeHeight, ItemConfig.Instance.FloatFadeDuration).SetDelay(ItemConfig.Instance.FloatIdleDuration));
        _sequence.Join(_spriteRenderer.DOFade(0, ItemConfig.Instance.FloatFadeDuration));
        _sequence.OnComplete(() =>
        {
            _basePool.ReturnObject(gameObject);
        });
    }


    private int NumFloatSpriteActive()
    {
        int count = 0;
        for (int i = 0; i < _floatSprites.Count; i++)
        {
            if (_floatSprites[i].gameObject.activeInHierarchy)
                count++;
        }
        return count;
    }


    public static void Create(Sprite sprite, Vector3 spawnPos)
    {
        InitPool();
        _basePool.GetObject().GetComponent<FloatSprite>().DoFloat(sprite, spawnPos);
    }
}
