/*
 * Plays a looping sprite-frame animation for a collectable item, with an optional blink that
 * switches the renderer on and off. Construct picks the frame set and start frame from the config,
 * and Start calls it with the serialized type and level only if nothing called it first. Blink
 * switches to the blink frame timing and starts the visibility toggle. Update advances both timers
 * on real time, so a slowed or paused game does not stop the animation.
 */
using UnityEngine;

public class AnimationItem : MonoBehaviour
{
    [SerializeField] private AnimationItemConfig _config;

    private SpriteRenderer _spriteRenderer;
    private Sprite[] _sprites;
    private int _frameCount;

    private int _currentFrame;
    private float _frameDuration;
    private float _frameTime;

    private float _blinkDuration;
    private bool _isVisible;
    /// <summary>
    /// A value of -1 means not blinking; Update only runs the visibility toggle while this is zero
    /// or more.
    /// </summary>
    private float _blinkTime = -1;

    [SerializeField] private ItemType _type = ItemType.Coin;
    [SerializeField] private int _level = 1;

    public int SortingLayerID
    {
        set { _spriteRenderer.sortingLayerID = value; }
    }

    public string SortingLayerName
    {
        set { _spriteRenderer.sortingLayerName = value; }
    }

    public int CurrentFrame
    {
        set
        {
            // Wraps the index, e.g. 7 with 6 frames shows frame 1; an empty frame set makes the
            // modulo throw.
            _currentFrame = value % _frameCount;
            _spriteRenderer.sprite = _sprites[_currentFrame];
        }
    }

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        if (_sprites == null)
        {
            // Skipped when Construct already ran from outside, so a frame set chosen by the caller
            // is not replaced by the serialized defaults.
            Construct(_type, _level, 0);
        }
    }

    public void Construct(ItemType type, int level, int startFrameIndex)
    {
        _sprites = _config.GetSprites(type, level);
        _frameCount = _sprites.Length;
        _frameDuration = GetDuration(_config.Samples, _config.KeyframeStep);
        // A negative start index picks a random frame, so neighbouring items do not animate in
        // step.
        _currentFrame = startFrameIndex < 0 ? Random.Range(0, _frameCount) : (startFrameIndex % _frameCount);
        _spriteRenderer.sprite = _sprites[_currentFrame];

        if (!_isVisible)
        {
            _isVisible = true;
            _spriteRenderer.enabled = _isVisible;
        }

        _frameTime = 0;
        // Setting -1 also stops any running blink, and the frame duration set by Blink is replaced
        // above.
        _blinkTime = -1;
    }

    public void Blink()
    {
        _frameDuration = GetDuration(_config.BlinkSamples, _config.BlinkSpriteKeyframeStep);
        _blinkDuration = GetDuration(_config.BlinkSamples, _config.BlinkAlphaKeyframeStep);
        _blinkTime = 0;
        // The blink starts from whatever visibility the renderer has now.
        _isVisible = _spriteRenderer.enabled;
    }

    private float GetDuration(int samples, int keyframeStep)
    {
        return (float)keyframeStep / samples;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        float timeScale = Time.timeScale;
        // Dividing the scaled delta by the time scale recovers real elapsed time; at zero scale
        // the unscaled delta is used instead.
        if (timeScale > 0)
            deltaTime /= timeScale;
        else
        {
            deltaTime = Time.unscaledDeltaTime;
        }

        // Adjust sprite animation
        _frameTime += deltaTime;
        if (_frameTime >= _frameDuration)
        {
            // Several frames can be consumed at once after a long frame, e.g. 0.083 s per frame
            // and 0.2 s elapsed advances 2 frames and leaves about 0.033 s.
            do
            {
                _currentFrame++;
                if (_currentFrame >= _frameCount)
                    _currentFrame = 0;

                _frameTime -= _frameDuration;
            } while (_frameTime >= _frameDuration);

            _spriteRenderer.sprite = _sprites[_currentFrame];
        }

        // Adjust alpha animation
        if (_blinkTime >= 0)
        {
            _blinkTime += deltaTime;
            if (_blinkTime >= _blinkDuration)
            {
                do
                {
                    // Each elapsed blink period flips visibility once, so an even number of
                    // periods in one update leaves it unchanged.
                    _isVisible = !_isVisible;
                    _blinkTime -= _blinkDuration;
                } while (_blinkTime >= _blinkDuration);

                _spriteRenderer.enabled = _isVisible;
            }
        }
    }
}
