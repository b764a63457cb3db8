/*
 * Displays count out of total as both a bar width and a text label. Construct must be called
 * first, because it caches the bar's size and sprite measurements that UpdateProgress relies on.
 * The Count setter and Construct jump straight to a value, while NextCount only sets a target that
 * OnUpdate eases toward. The owner has to call OnUpdate every frame. When the eased value reaches
 * total, OnUpdate plays the finish sound and effect and invokes OnComplete.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {
    [SerializeField] private Image _bar;
    [SerializeField] private Text _progress;
    [SerializeField] private Transform _end;

    RectTransform _barRectTransform;
    /// <summary>
    /// _minWidth is the width below which the sliced sprite is swapped for a horizontally filled
    /// one.
    /// </summary>
    float _barWidth, _imageWidth, _minWidth;

    private int _total;
    private int _count;
    /// <summary>
    /// _uiCount is the fractional value currently drawn; _count is the target it eases toward.
    /// </summary>
    private float _uiCount;
    private bool _isFilled;

    private const float TimeSmooth=10;
    private bool _showCompleted = true;
    private bool _isFinished = true;

    System.Action _onComplete;
    SoundID _changeSoundId = SoundID.None;
    SoundID _finishSoundId = SoundID.None;

    public System.Action OnComplete {
        set { _onComplete = value; }
        get { return _onComplete; }
    }

    public int Count {
        get { return _count; }

        set {
            // The value is applied with no animation, no sound and no completion callback.
            _uiCount = _count = Mathf.Clamp(value, 0, _total);

            UpdateProgress();
            _isFinished = true;
        }
    }

    public int NextCount { set {
            // Only the target changes here; _uiCount keeps its old value so OnUpdate can animate
            // the gap.
            _count = Mathf.Clamp(value, 0, _total);
            _isFinished = false;
            if (_changeSoundId != SoundID.None) {
                SoundManager.PlaySound(_changeSoundId, SoundType.Only);
            }
        } }

    public bool IsFinished {
        get { return _isFinished; }
    }

    public SoundID ChangeSoundId { set { _changeSoundId = value; } }
    public SoundID FinishSoundId { set { _finishSoundId = value; } }

    void SetFilled(bool isFilled) {
        if (_isFilled != isFilled) {
            _isFilled = isFilled;
            if (isFilled) {
                _bar.type = Image.Type.Filled;
                _bar.fillMethod = Image.FillMethod.Horizontal;
            } else {
                _bar.type = Image.Type.Sliced;
            }
        }
    }

    public void Construct (int total, int count = 0, bool showCompleted = true)
    {
        _total = total;
        _uiCount = _count = Mathf.Clamp (count, 0, _total);
        _showCompleted = showCompleted;

        // Measurements are cached only on the first Construct; later calls reuse them.
        if (_barRectTransform == null) {
            _barRectTransform = _bar.GetComponent<RectTransform> ();
            _barWidth = _barRectTransform.GetUIWidth (false);

            var sprite = _bar.sprite;
            _imageWidth = sprite.bounds.size.x * 100;
            var left = sprite.border.x;
            var right = sprite.border.z;
            // With left and right borders of 20 and an image width of 100, this gives min(40,
            // 86.8) = 40.
            _minWidth = Mathf.Min(left + right, _imageWidth - right * 0.66f);
        }
        UpdateProgress ();
        _isFinished = true;
    }

    void UpdateProgress ()
    {
        var clampCount = Mathf.Clamp(_uiCount, 0, _total);
        // With a full width of 400, a value of 3 and a total of 10, this gives 120.
        var barWidth = _barWidth * clampCount / _total;

        var size = _barRectTransform.sizeDelta;
        // Above _minWidth the sliced image is stretched; below it the image stays at its natural
        // width and is cropped by fillAmount, so a width of 30 on a 100-wide image gives a fill of
        // 0.3.
        if (barWidth > _minWidth) {
            SetFilled(false);
            size.x = barWidth;
        } else {
            SetFilled(true);
            size.x = _imageWidth;
            _bar.fillAmount = barWidth / _imageWidth;
        }
        _barRectTransform.sizeDelta = size;

        var roundCount = Mathf.RoundToInt(clampCount);
        // The label reads "n/total" until the rounded value reaches total; then it reads
        // "Completed", unless showCompleted was false.
        _progress.text = !_showCompleted || roundCount < _total ? string.Format("{0}/{1}", roundCount, _total) : "Completed";
    }

    public void ForceComplete() {
        NextCount = _total;
    }

    public void OnUpdate() {
        if (_isFinished == false) {
            if (Mathf.Abs(_count - _uiCount) >= 0.01f) {
                // Each frame covers deltaTime * 10 of the remaining gap, about 16% at 60 fps, so
                // the bar slows as it nears the target and snaps to it once within 0.01.
                _uiCount = Mathf.Lerp(_uiCount, _count, Time.deltaTime * TimeSmooth);
                UpdateProgress();
                
            } else {
                _uiCount = _count;
                UpdateProgress();
                _isFinished = true;
                // Completion is handled only here, so reaching total through Count or Construct
                // fires no sound, effect or callback.
                if (_count >= _total) {
                    if (_changeSoundId != SoundID.None) {
                        SoundManager.StopSound(_changeSoundId);
                    }
                    if (_finishSoundId != SoundID.None) {
                        SoundManager.PlaySound(_finishSoundId);
                    }

                    // Effect
                    if (_end != null) {
                        var effect = SingletonScriptableObject<EffectFactory>.Instance.FinishProgress;
                        if (effect != null) {
                            // The effect is created on the nearest parent canvas and placed at the
                            // _end marker.
                            var finalEffect = effect.CreateUI(GetComponentInParent<Canvas>());
                            finalEffect.transform.position = _end.position;
                        }
                    }

                    
                    if (_onComplete != null) _onComplete();
                }
            }
        }
    }
}
