/*
 * Bobs its object up 20 units from its starting local height and back, 0.3 seconds each way, until
 * destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class ShopUpgradableObj : MonoBehaviour
{
    private static readonly float MoveHeight = 20f;
    private static readonly float MoveDuration = 0.3f;

    private Tween _tween;

    private void Start()
    {
        _tween = transform.DOLocalMoveY(transform.localPosition.y + MoveHeight, MoveDuration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    private void OnDestroy()
    {
        _tween.SafeKill();
    }
}
