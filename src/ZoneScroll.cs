/*
 * Paging scroll like HorizontalScrollSnap, set up in Start instead of by an explicit call. Drags
 * move the content root, overscroll past either end is damped, and release eases to the nearest
 * page or, after a flick, to the adjacent one. Inside the page range drags move content at 0.9 of
 * the pointer delta with no screen-width scaling, and the snap tween lasts 0.2 s. ScrollTo is
 * private, so pages change only by dragging. Observers get the fractional position and the settled
 * page through the two events.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ZoneScroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private static readonly float DragFactor = 0.9f;
    private static readonly float ScrollDuration = 0.2f;
    private static readonly float MinScrollSpeed = 2000f;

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

    public event Callback<float> OnScrollCallback;
    public event Callback<int> OnScrollFinishCallback;

    private void Start()
    {
        _pageWidth = _scrollRoot.GetComponent<HorizontalLayoutGroup>().spacing + ((RectTransform)_scrollRoot.GetChild(0)).rect.width;
        _pageCount = _scrollRoot.childCount;
        // All pages are taken to share the first child's width. The last page sits at
        // -_totalPageWidth, so 4 pages of width 1000 end at -3000.
        _totalPageWidth = _pageWidth * (_pageCount - 1);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _scrollTween.SafeKill();
        _scrollDeltaX = 0;
        _scrollTime = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        _scrollDeltaX += eventData.delta.x;

        if (_scrollRoot.anchoredPosition.x > 0)
        {
            // Overscroll past the first page is damped by a factor falling from 1 at x = 0 to 0 at
            // half a page; DragFactor isn't applied here.
            OnScroll(_scrollRoot.anchoredPosition.x + eventData.delta.x * Mathf.InverseLerp(_pageWidth * 0.5f, 0, _scrollRoot.anchoredPosition.x));
        }
        else if (_scrollRoot.anchoredPosition.x < -_totalPageWidth)
        {
            OnScroll(_scrollRoot.anchoredPosition.x + eventData.delta.x * Mathf.InverseLerp(-_pageWidth * 0.5f, 0, _scrollRoot.anchoredPosition.x + _totalPageWidth));
        }
        else
        {
            OnScroll(_scrollRoot.anchoredPosition.x + eventData.delta.x * DragFactor);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        var nearestPage = NearestPage();

        if (nearestPage == _pageIndex)
        {
            var dragDirection = 0;
            // Flick test: total drag over the time since drag start must exceed 2000 per second to
            // move one page without crossing halfway.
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
        if (_scrollTime < 10)
        {
            _scrollTime += Time.deltaTime;
        }
    }

    private int NearestPage()
    {
        var page = Mathf.RoundToInt(-_scrollRoot.anchoredPosition.x / _pageWidth);

        return Mathf.Clamp(page, 0, _pageCount - 1);
    }

    private void ScrollTo(int page)
    {
        page = Mathf.Clamp(page, 0, _pageCount - 1);
        // Set before the tween runs, so a new drag compares against the destination page.
        _pageIndex = page;
        _scrollTween.SafeKill();

        _scrollTween = DOVirtual.Float(_scrollRoot.anchoredPosition.x, page * -_pageWidth, ScrollDuration, OnScroll)
            .OnComplete(OnScrollFinish);
    }

    private void OnScroll(float x)
    {
        // y is reset to 0 on each update, and pageLerp is the position in pages: x = -1500 with
        // width 1000 gives 1.5.
        _scrollRoot.anchoredPosition = new Vector2(x, 0);

        _pageLerp = -_scrollRoot.anchoredPosition.x / _pageWidth;

        OnScrollCallback.SafeInvoke(_pageLerp);
    }

    private void OnScrollFinish()
    {
        OnScrollFinishCallback.SafeInvoke(_pageIndex);
    }

    private void OnDestroy()
    {
        _scrollTween.SafeKill();
    }
}
