/*
 * Plays a staggered pop-in scale tween for a shop item laid out in a four-column grid.
 * SetShowDelay must run before PlayShow, which reads the stored delay.
 */
using DG.Tweening;
using UnityEngine;

public class ShopBaseButton : MonoBehaviour
{
    private static readonly float ShowDelayBetweenColumn = 0.08f;
    private static readonly float ShowDelayBetweenRow = 0.05f;
    private static readonly float ShowDuration = 0.6F;
    private static readonly float ShowScaleSize = 0.7F;
    private float _showDelay;

    public void PlayShow()
    {
        if (!gameObject.activeInHierarchy) return;
        DOTween.Kill(transform);
        transform.SetScaleXY(ShowScaleSize);
        transform.DOScale(1, ShowDuration).SetDelay(_showDelay).SetEase(Ease.OutBack);
    }

    public void SetShowDelay(int index)
    {
        // Column times 0.08 s plus row times 0.05 s. For example, index 5 is column 1, row 1, so
        // the delay is 0.08 + 0.05 = 0.13 s.
        _showDelay = ShowDelayBetweenColumn * (index % 4) + (index / 4) * ShowDelayBetweenRow;
    }
}
