/*
 * Plays a sprite sequence on a child SpriteRenderer, one sprite per `_frameDuration` seconds,
 * after an optional start delay and for a set number of passes or forever. Update calls whichever
 * handler `_updateCallback` holds: OnPlay picks the delay handler, the animation handler or the
 * do-nothing handler, and the delay handler hands over to the animation handler once the delay
 * runs out. When the last pass ends, the code either calls OnFinish or destroys only this
 * component.
 */
using System;
using UnityEngine;

public class AnimationSprite : AutoDestroyBehaviour {
    [SerializeField]
    private float _frameDuration = 0.02f;
    [SerializeField]
    private int _loopCount = 1;
    [SerializeField]
    private bool _fixTime = true;
    [SerializeField]
    private bool _destroyObject = true;

    [SerializeField]
    [Element]
    private Sprite[] _sprites;

    [SerializeField]
    private float _delay = 0f;

    private SpriteRenderer _spriteRenderer;
    private int _frameCount;
    private int _currentFrame;
    private int _remainLoopCount;
    private float _time;

    /// <summary>
    /// The current per-frame handler. Start sets it before the first Update, so Update can call it
    /// without a null check.
    /// </summary>
    private Action _updateCallback;

    private void Start() {
        OnPlay();
    }

    private void OnPlay() {
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _frameCount = _sprites.Length;

        if (_frameCount > 0) {
            _currentFrame = 0;
            _remainLoopCount = _loopCount;
            if (_delay > 0) {
                // While the delay runs nothing is shown.
                _spriteRenderer.sprite = null;
                // During the delay `_time` counts down to zero. In UpdateAnimation it counts up
                // from zero.
                _time = _delay;
                _updateCallback = UpdateDelay;
            }
            else {
                SetFrame(_spriteRenderer, _currentFrame);
                _time = 0f;
                _updateCallback = UpdateAnimation;
            }
        }
        else {
            _updateCallback = UpdateNothing;
        }
    }

    private void SetFrame(SpriteRenderer spriteRenderer, int frameIndex) {
        spriteRenderer.sprite = _sprites[frameIndex];
    }

    private void UpdateDelay() {
        _time -= Time.deltaTime;
        if (_time <= 0) {
            SetFrame(_spriteRenderer, _currentFrame);
            // With `_fixTime` off, the overshoot is carried into the first frame. For example,
            // with a delay of 0.1, if `_time` ends at -0.013 the animation starts with 0.013
            // already elapsed.
            _time = _fixTime ? 0f : -_time;
            _updateCallback = UpdateAnimation;
        }
    }

    private void UpdateAnimation() {
        _time += Time.deltaTime;
        if (_time >= _frameDuration) {
            // The loop lets one slow Update skip several frames. With `_fixTime` off, a duration
            // of 0.02 and `_time` at 0.05, it advances two frames and leaves 0.01. With `_fixTime`
            // on, `_time` resets to 0, so only one frame advances per Update.
            do {
                _currentFrame++;

                if (_currentFrame >= _frameCount) {
                    // A negative `_loopCount` repeats forever. Otherwise `_remainLoopCount` drops
                    // once per completed pass: a value of 1 finishes after the first pass, and so
                    // does a value of 0, since it drops to -1.
                    if (_loopCount < 0) {
                        _currentFrame = 0;
                    }
                    else {
                        _remainLoopCount--;

                        if (_remainLoopCount > 0) {
                            _currentFrame = 0;
                        }
                        else {
                            if (_destroyObject) {
                                OnFinish();
                            }
                            else {
                                Destroy(this);
                            }
                            // The method returns before SetFrame because `_currentFrame` now
                            // equals `_frameCount` and would index past the array.
                            return;
                        }
                    }
                }
                _time = _fixTime ? 0f : _time - _frameDuration;
            }
            while (_time >= _frameDuration);

            SetFrame(_spriteRenderer, _currentFrame);
        }
    }

    private void UpdateNothing() {
    }

    private void Update() {
        _updateCallback();
    }

    private void OnValidate() {
        // This only runs for scene instances edited outside play mode. It previews the first
        // sprite on this object's own renderer.
        if (gameObject.IsPrefab()) return;
        if (Application.isPlaying) return;
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null) spriteRenderer.sprite = _sprites.First();
    }
}
