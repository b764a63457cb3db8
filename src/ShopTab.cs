/*
 * Base for a shop tab page: it shows or hides a root object holding a ScrollRectMultiTouchFix and
 * can tween that scroll view to a content offset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class ShopTab : MonoBehaviour
{
    [SerializeField]
    protected GameObject _root = null;
    public ScrollRectMultiTouchFix ScrollRect
    {
        get
        {
            return _scrollRect;
        }
    }
    protected Transform _rootContent;
    protected ScrollRectMultiTouchFix _scrollRect;
    private void Awake()
    {
        _rootContent = _root.transform.GetChild(0);
        _scrollRect = _root.GetComponent<ScrollRectMultiTouchFix>();
    }

    public virtual void Init()
    {
        SetEnabled(false);
    }

    public virtual void Focus()
    {
        SetEnabled(true);
    }

    public virtual void Unfocus()
    {
        SetEnabled(false);
    }

    protected virtual void SetEnabled(bool enabled)
    {
        _root.SetActive(enabled);
        if (enabled)
        {
            // Zeroing velocity on show stops inertia left over from an earlier drag.
            _scrollRect.velocity = Vector2.zero;
        }
    }

    protected virtual Tween ScrollTo(float posY)
    {
        // Maps an offset to a normalized position between viewport and content height, clamped to
        // 0–1: viewport 500, content 1500 and posY -500 give InverseLerp(500, 1500, 1000) = 0.5,
        // while posY 0 gives 1.
        float normalizedPosY = Mathf.InverseLerp(_scrollRect.GetComponent<RectTransform>().rect.height, _scrollRect.content.rect.height, _scrollRect.content.rect.height + posY);
        float currPosY = _scrollRect.normalizedPosition.y;

        return DOVirtual.Float(currPosY, normalizedPosY, 0.4f, (float y) =>
        {
            _scrollRect.verticalNormalizedPosition = y;
        }).OnComplete(() =>
        {
            _scrollRect.verticalNormalizedPosition = normalizedPosY;
        });
    }
}
