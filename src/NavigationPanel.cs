/*
 * Turns a fast horizontal swipe into a left or right navigation event. Begin-drag stores the start
 * position and time. On end, Helper.GetValueByDpi of the absolute x distance, divided by the
 * elapsed seconds, must exceed 110; a positive x distance then invokes _onNavigateRight, otherwise
 * _onNavigateLeft.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class NavigationPanel : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private UnityEvent _onNavigateLeft;
    [SerializeField]
    private UnityEvent _onNavigateRight;

    readonly float MinDragSpeed = 110.0f;
    Vector3 _beginDragPos;
    float _beginDragTime;

    public void OnBeginDrag(PointerEventData eventData)
    {
        _beginDragPos = eventData.position;
        _beginDragTime = Time.time;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float xPos = eventData.position.x - _beginDragPos.x;
        float dragSpeed = (Helper.GetValueByDpi(Mathf.Abs(xPos)) / (Time.time - _beginDragTime));
        if (dragSpeed > MinDragSpeed)
        {
            if (xPos > 0)
                _onNavigateRight.Invoke();
            else
                _onNavigateLeft.Invoke();
        }
    }
}
