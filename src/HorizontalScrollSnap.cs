/*
 * Snaps a horizontally laid-out content root to whole pages. Drags move the root's anchored x
 * directly, with resistance past either end. On release a DOTween tween eases the root to the
 * nearest page or, after a fast flick, to the adjacent page. Construct must run before any drag or
 * ScrollTo, because page width and count stay zero until it measures them. OnScroll reports every
 * position change as a fractional page position, and the tween's completion reports the settled
 * page index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler
{
    private static readonly float ScrollDuration = 0.3f;
    private static readonly float MinScrollSpeed = 2000f;

    private static readonly float DragFactor = 1.0f;

    [SerializeField] private RectTransform _scrollRoot;

    private Tween _scrollTween;

    private float _pageWidth;
    private float _totalPageWidth;

    private float _scrollDeltaX;
    private float _scrollTime;

    // pageCount: number of pages.
    private int _pageCount;

    // pageIndex: [0 -> pageCount-1]. Position of scrolling content, in number of pages.
    private int _pageIndex;

    // pageLerp: Position of scrolling content, in number of pages.
    private float _pageLerp;
    private float _dragMultiple = 1.0f;

    public event Callback<float> OnScrollCallback;
    public event Callback<int> OnScrollFinishCallback;
    public event Callback OnPointerDownCallback;

    public RectTransform ScrollRoot
    {
        get { return _scrollRoot; }
    }

    public int PageIndex
    {
        get { return _pageIndex; }
    }

    public void Construct()
    {
        // Page width is spacing plus the width of the first page, so pages must share one width.
        _pageWidth = _scrollRoot.GetComponent<HorizontalLayoutGroup>().spacing + ((RectTransform)_scrollRoot.GetChild(0)).rect.width;
        _pageCount = _scrollRoot.childCount;
        // Offset of the last page, which sits at x = -_totalPageWidth; 5 pages of width 1000 give
        // 4000.
        _totalPageWidth = _pageWidth * (_pageCount - 1);

        // Pointer deltas are multiplied by 1920 / Screen.width, so on a 960-pixel-wide screen each
        // pixel of drag moves content 2 units.
        _dragMultiple = 1920f * DragFactor / Screen.width;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stops a running snap tween so it doesn't fight the finger, and restarts the flick
        // measurement that OnEndDrag reads.
        _scrollTween.SafeKill();

        _scrollDeltaX = 0;
        _scrollTime = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        var deltaX = eventData.delta.x * _dragMultiple;
        _scrollDeltaX += deltaX;

        if (_scrollRoot.anchoredPosition.x > 0)
        {
            // Past the first page (x > 0) the delta is damped linearly: full at x = 0 and zero at
            // half a page. With _pageWidth 1000 and x = 250 the factor is 0.5, so overscroll can't
            // pass about 500.
            OnScroll(_scrollRoot.anchoredPosition.x + deltaX * Mathf.InverseLerp(_pageWidth * 0.5f, 0, _scrollRoot.anchoredPosition.x));
        }
        else if (_scrollRoot.anchoredPosition.x < -_totalPageWidth)
        {
            // Same damping mirrored past the last page, measured from -_totalPageWidth.
            OnScroll(_scrollRoot.anchoredPosition.x + deltaX * Mathf.InverseLerp(-_pageWidth * 0.5f, 0, _scrollRoot.anchoredPosition.x + _totalPageWidth));
        }
        else
        {
            OnScroll(_scrollRoot.anchoredPosition.x + deltaX);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        var nearestPage = NearestPage();

        if (nearestPage == _pageIndex)
        {
            var dragDirection = 0;
            // Average speed since drag start: 600 units in 0.2 s gives 3000, above MinScrollSpeed.
            // A drag to the right (positive delta) then goes to the previous page even without
            // crossing halfway.
            var speed = _scrollDeltaX / _scrollTime;
            if (Mathf.Abs(speed) > MinScrollSpeed)
            {
                dragDirection = _scrollDeltaX > 0 ? -1 : 1;
            }
            ScrollTo(_pageIndex + dragDirection);
        }
        else
        {
            ScrollTo(nearestPage);
        }
    }

    private void Update()
    {
        // Caps the timer near 10 s so it stops growing while idle.
        if (_scrollTime < 10)
        {
            _scrollTime += Time.deltaTime;
        }
    }

    private int NearestPage()
    {
        // x = -1600 with width 1000 gives 1.6, which rounds to page 2 and is then clamped to the
        // valid range.
        var page = Mathf.RoundToInt(-_scrollRoot.anchoredPosition.x / _pageWidth);

        return Mathf.Clamp(page, 0, _pageCount - 1);
    }

    private void OnScroll(float x)
    {
        _scrollRoot.anchoredPosition = new Vector2(x, 0);

        _pageLerp = -_scrollRoot.anchoredPosition.x / _pageWidth;

        // Drags, tweens and immediate jumps all report the fractional page position through this
        // one call.
        OnScrollCallback.SafeInvoke(_pageLerp);
    }

    private void OnScrollFinish()
    {
        OnScrollFinishCallback.SafeInvoke(_pageIndex);
    }

    public void ScrollTo(int page)
    {
        page = Mathf.Clamp(page, 0, _pageCount - 1);
        // _pageIndex changes at once, before the tween ends, so a drag that interrupts the tween
        // compares against the destination page.
        _pageIndex = page;
        _scrollTween.SafeKill();

        _scrollTween = DOVirtual.Float(_scrollRoot.anchoredPosition.x, page * -_pageWidth, ScrollDuration, OnScroll)
            .OnComplete(OnScrollFinish);
    }

    public void ScrollImmediatly(int page)
    {
        page = Mathf.Clamp(page, 0, _pageCount - 1);
        _pageIndex = page;

        // Jumps without a tween and reports the finished page synchronously.
        OnScroll(page * -_pageWidth);

        OnScrollFinish();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDownCallback.SafeInvoke();
    }

    private void OnDestroy()
    {
        _scrollTween.SafeKill();
    }
}
