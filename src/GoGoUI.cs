using DG.Tweening;
using UnityEngine;

/// <summary>
/// The "GO GO" arrow shown when an area is cleared, pointing the way to the next area. It blinks a
/// few times and hides itself.
/// </summary>
public class GoGoUI : MonoBehaviour
{
    [SerializeField] private Transform _arrow;
    [SerializeField] private int _blinkCount = 3;
    [SerializeField] private float _blinkDuration = 0.5f;

    private CanvasGroup _canvasGroup;
    private Sequence _sequence;

    /// <summary>
    /// The arrow art points right and is mirrored for Left. A new call restarts the blinking.
    /// </summary>
    public void Play(HDirection direction)
    {
        _sequence.SafeKill();

        if (_canvasGroup == null)
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }

        gameObject.SetActive(true);
        (_arrow != null ? _arrow : transform).SetFlipX(direction.IsLeft());
        _canvasGroup.alpha = 0f;

        float half = _blinkDuration * 0.5f;
        _sequence = DOTween.Sequence();
        for (int i = 0; i < _blinkCount; i++)
        {
            _sequence.Append(_canvasGroup.DOFade(1f, half));
            _sequence.Append(_canvasGroup.DOFade(0f, half));
        }
        _sequence.OnComplete(() =>
        {
            _sequence = null;
            gameObject.SetActive(false);
        });
    }

    private void OnDestroy()
    {
        _sequence.SafeKill();
    }
}
