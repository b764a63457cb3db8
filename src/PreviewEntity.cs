/*
 * Wraps a preview character's transform with an animation component, a color component and a UI
 * shadow that tracks its x position. Construct must run before any other call, because every other
 * member uses the components and shadow it creates. Update must be called every frame to count
 * down the red hit tint and to drive the animation while the object is active. SetActive hides the
 * preview by disabling its animator and shadow and moving it far off-screen.
 */
using System;
using UnityEngine;

public class PreviewEntity
{
    /// <summary>
    /// Time in seconds that the red hit tint lasts before Update restores white.
    /// </summary>
    private static readonly float HitDuration = 0.1f;
    
    private GameObject _gameObject;
    private Transform _transform;
    private AnimationComponent _animationCmp;
    private ColorComponent _colorCmp;
    private Transform _shadowTransform;
    private bool _isHit;
    private float _hitTime;
    /// <summary>
    /// Starts at 0, so SetTrigger ignores a trigger hash of 0 until another trigger has been set.
    /// </summary>
    private int _lastTrigger;
    
    public GameObject GameObject
    {
        get { return _gameObject; }
    }

    public Transform Transform
    {
        get { return _transform; }
    }

    public float AnimSpeed
    {
        set { _animationCmp.Speed = value; }
    }

    public Animator Animator
    {
        get { return _animationCmp.Animator; }
    }
    
    public void Construct(Transform target, Vector3 shadowScale)
    {
        // When Construct runs again, the previously wrapped object and its shadow are destroyed,
        // not just replaced.
        if (_gameObject != null)
        {
            //Destroy old preview entity before construct this.
            UnityEngine.Object.Destroy(_shadowTransform.gameObject);
            UnityEngine.Object.Destroy(_gameObject);
        }
        
        _transform = target;
        _gameObject = target.gameObject;
        EffectManager.ProsessMaskEffectSpriteRenderer(_gameObject);
        
        _animationCmp = new AnimationComponent();
        _animationCmp.Construct(_transform.GetComponentInChildren<Animator>());
        
        _colorCmp = new ColorComponent();
        _colorCmp.Construct(_transform);

        // The shadow is created under the target's parent, not under the target, so Update moves
        // it separately on x and keeps its y at 0.
        _shadowTransform = SingletonScriptableObject<PrefabFactory>.Instance.EntityShadowUI.Create(_transform.parent).transform;
        EffectManager.ProsessMaskEffectSpriteRenderer(_shadowTransform.gameObject);
        _shadowTransform.localScale = shadowScale * 100f;
    }

    public void PlayHitColorEffect()
    {
        _isHit = true;
        _colorCmp.Color = Color.red;
        _hitTime = HitDuration;
    }

    public void Update()
    {
        if (_hitTime > 0)
        {
            _hitTime -= Time.deltaTime;
        }
        
        // _isHit is never cleared, so after the first hit white is written again on every frame
        // once the timer has run out.
        if (_isHit && _hitTime <= 0)
        {
            _colorCmp.Color = Color.white;
        }
        
        if (this.GameObject.activeSelf)
        {
            //Update shadow position x.
            _shadowTransform.SetLocalPositionXY(_transform.localPosition.x, 0);
            _animationCmp.Update();
        }
    }

    public void Reset()
    {
        _transform.localRotation = Quaternion.identity;
        _animationCmp.Speed = 1f;
    }

    public void SetActive(bool active)
    {
        _animationCmp.Animator.enabled = active;
        _shadowTransform.gameObject.SetActive(active);
        if (!active)
        {
            // Hiding moves the preview to (1000, 1000) instead of deactivating it, so activeSelf
            // stays true.
            _transform.localPosition = new Vector3(1000, 1000);
        }
        else
        {
            Reset();
        }
    }

    public void SetTrigger(int triggerHash)
    {
        // Repeats of the last trigger are skipped, so calling this every frame with the same hash
        // fires the animation only once.
        if (_gameObject.activeSelf && triggerHash != _lastTrigger)
        {
            _lastTrigger = triggerHash;
            _animationCmp.Trigger = triggerHash;
        }
    }

    /// <summary>
    /// Bypasses both the active check and the repeat check, so the same trigger can be replayed.
    /// </summary>
    public void ForceSetTrigger(int triggerHash)
    {
        _lastTrigger = triggerHash;
        _animationCmp.Trigger = triggerHash;
    }
}
