using UnityEngine;
using System;
using DG.Tweening;
using Ease = DG.Tweening.Ease;
using Sequence = DG.Tweening.Sequence;
using Tween = DG.Tweening.Tween;
using Random = UnityEngine.Random;


/// <summary>
/// Floats a number up from a spawn point: it scales in while rising, idles, then rises further
/// while fading out. Every instance shares the last spawn position so that numbers do not stack.
/// </summary>
public class FloatTextEffect : MonoBehaviour
{
    TextMesh _textMesh;
    /// <summary>
    /// Components are looked up on first use and then cached.
    /// </summary>
    TextMesh MyTextMesh
    {
        get
        {
            if (_textMesh == null)
                _textMesh = GetComponent<TextMesh>();
            return _textMesh;
        }
    }
    MeshRenderer _meshRenderer;
    MeshRenderer MyMeshRenderer
    {
        get
        {
            if (_meshRenderer == null)
                _meshRenderer = GetComponent<MeshRenderer>();
            return _meshRenderer;
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance and each spawn pushes the next one away.
    /// </summary>
    static Vector3 LastSpawnPos = Vector3.zero;

    Sequence _sequence;

    [SerializeField]
    int _sortingOrder;
    [SerializeField]
    string _sortingLayerName;


    public void PlayDamageText(Vector3 spawnPos, int number, int sortOrder, Action<GameObject> onFaded, float scale = 0.11f, float upHeightScale = 1f)
    {
        // Jitter comes from EffectConfig's ranges, and the number is negated, so damage 25 is
        // shown as -25.
        spawnPos += new Vector3(Random.Range(-SingletonScriptableObject<EffectConfig>.Instance.RandomRangeX, SingletonScriptableObject<EffectConfig>.Instance.RandomRangeX), Random.Range(-SingletonScriptableObject<EffectConfig>.Instance.RandomRangeY, SingletonScriptableObject<EffectConfig>.Instance.RandomRangeY), 0);
        number = -number;
        PlayFloat(spawnPos, number, sortOrder, onFaded, scale, upHeightScale);
    }

    public void PlayFloat(Vector3 spawnPos, int number, int sortOrder, Action<GameObject> onFaded, float scale = 0.11f, float upHeightScale = 1f)
    {
        MyMeshRenderer.sortingOrder = sortOrder;
        MyTextMesh.text = number.ToString();
        MyTextMesh.color = Color.white;

        var distance = 0f;
        // A spawn closer than EvadeLastPosRange to the last one is pushed away along the line
        // between them, out to exactly that range. For example, a range of 0.5 and a distance of
        // 0.2 add 0.3. At identical points the direction normalises to zero, so there is no push.
        if ((distance = Vector3.Distance(spawnPos, LastSpawnPos)) < SingletonScriptableObject<EffectConfig>.Instance.EvadeLastPosRange)
        {
            spawnPos += (spawnPos - LastSpawnPos).normalized * (SingletonScriptableObject<EffectConfig>.Instance.EvadeLastPosRange - distance);
        }

        LastSpawnPos = spawnPos;
        transform.position = spawnPos;
        // Starts at zero scale so the first step can grow it to scale with an OutBack overshoot.
        transform.localScale = Vector3.zero;

        // Duration and height are drawn at random from config on each call, and the height is
        // multiplied by upHeightScale.
        var floatUpDuration = SingletonScriptableObject<EffectConfig>.Instance.FloatUpDuration.Random;
        var floatUpHeight = SingletonScriptableObject<EffectConfig>.Instance.FloatUpHeight.Random * upHeightScale;

        _sequence = DOTween.Sequence();
        _sequence.Append(transform.DOMoveY(transform.position.y + floatUpHeight, floatUpDuration));
        _sequence.Join(transform.DOScale(scale, floatUpDuration).SetEase(Ease.OutBack));
        // Both targets use transform.position.y read at build time, so the second rise ends
        // FloatFadeHeight above the first rise's end. It is delayed by FloatIdleDuration.
        _sequence.Append(transform.DOMoveY(transform.position.y + floatUpHeight + SingletonScriptableObject<EffectConfig>.Instance.FloatFadeHeight, SingletonScriptableObject<EffectConfig>.Instance.FloatFadeDuration).SetDelay(SingletonScriptableObject<EffectConfig>.Instance.FloatIdleDuration));
        _sequence.Join(GetFadeTween());
        // The sequence updates independently of Time.timeScale.
        _sequence.SetUpdate(true);
        if (onFaded != null)
            _sequence.OnComplete(() => { onFaded(gameObject); });
    }

    Tween GetFadeTween()
    {
        // Fades text alpha from 1 to 0 while keeping it white, over FloatFadeDuration.
        return DOVirtual.Float(1f, 0f, SingletonScriptableObject<EffectConfig>.Instance.FloatFadeDuration, f => MyTextMesh.color = new Color(1, 1, 1, f));
    }

    /// <summary>
    /// Applies the serialized sorting layer and order in the editor; PlayFloat overrides the order
    /// at runtime.
    /// </summary>
    void OnValidate()
    {
        var meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = _sortingLayerName;
        meshRenderer.sortingOrder = _sortingOrder;
    }
}
