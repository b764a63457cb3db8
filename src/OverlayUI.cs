/*
 * Fades an overlay image in to its show alpha, or out to zero, with DOTween, destroying the
 * overlay object once the fade-out ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OverlayUI : MonoBehaviour {
  [SerializeField] private Image _overlay;
  private readonly float AlphaShow = 0.80784315f; //206 / 255
  private readonly float AlphaHide = 0;

  public void OnShow(float duration) {
    SetAlpha(AlphaShow, duration);
  }

  public void OnHide(float duration) {
    SetAlpha(AlphaHide, duration, delegate {
      Destroy(gameObject);
    });
  }

  /// <summary>
  /// Color is a struct, so each step changes the copy's alpha and reassigns the whole color; the
  /// tween starts from the image's current alpha.
  /// </summary>
  private void SetAlpha(float end, float duration, System.Action callback = null) {
    Color color = _overlay.color;
    DOTween.To(delegate (float a) {
      color.a = a;
      _overlay.color = color;
    }, color.a, end, duration)
    .OnComplete(delegate {
      if (callback != null) {
        callback();
      }
    });
  }
}
