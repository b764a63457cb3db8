/*
 * Decides which axis a drag belongs to and rebroadcasts it. Deltas are summed until one axis
 * exceeds 50 units, and the drag then stays locked to that axis for the rest of the gesture. Once
 * locked, each drag and end event is raised on the axis-specific event and on the shared XY event.
 * A drag that never passes the threshold raises nothing, not even an end event. PassMode limits
 * which axis may lock.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PassDragUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum Mode
    {
        OnlyHorizontal,
        OnlyVertical,
        Both
    }

    private static readonly float MinDragThreshold = 50;

    private bool _passingDragX;
    private bool _passingDragY;

    private Vector2 _dragDelta = Vector2.zero;

    private Mode _mode = Mode.Both;

    public Mode PassMode
    {
        set { _mode = value; }
    }

    public bool PassingDrag
    {
        // True only after a drag has locked to an axis, until that drag ends.
        get { return _passingDragX || _passingDragY; }
    }

    public event Callback<PointerEventData> OnPassDragBeginX;
    public event Callback<PointerEventData> OnPassDragX;
    public event Callback<PointerEventData> OnPassDragEndX;

    public event Callback<PointerEventData> OnPassDragBeginY;
    public event Callback<PointerEventData> OnPassDragY;
    public event Callback<PointerEventData> OnPassDragEndY;

    public event Callback<PointerEventData> OnPassDragBeginXY;
    public event Callback<PointerEventData> OnPassDragXY;
    public event Callback<PointerEventData> OnPassDragEndXY;

    public void OnBeginDrag(PointerEventData eventData)
    {
        _passingDragX = false;
        _passingDragY = false;
        // Every gesture starts unlocked with a fresh sum, so no earlier drag affects the
        // threshold.
        _dragDelta = Vector2.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_passingDragX)
        {
            OnPassDragX.SafeInvoke(eventData);
            OnPassDragXY.SafeInvoke(eventData);
        }
        else if (_passingDragY)
        {
            OnPassDragY.SafeInvoke(eventData);
            OnPassDragXY.SafeInvoke(eventData);
        }
        else
        {
            _dragDelta += eventData.delta;

            // X is tested first, so if both axes cross the threshold on the same event the drag
            // locks horizontally.
            if (_mode != Mode.OnlyVertical && Mathf.Abs(_dragDelta.x) > MinDragThreshold)
            {
                _passingDragX = true;
                OnPassDragBeginX.SafeInvoke(eventData);
                OnPassDragBeginXY.SafeInvoke(eventData);
            }
            else if (_mode != Mode.OnlyHorizontal && Mathf.Abs(_dragDelta.y) > MinDragThreshold)
            {
                _passingDragY = true;
                OnPassDragBeginY.SafeInvoke(eventData);
                OnPassDragBeginXY.SafeInvoke(eventData);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_passingDragX)
        {
            OnPassDragEndX.SafeInvoke(eventData);
            OnPassDragEndXY.SafeInvoke(eventData);
        }
        else if (_passingDragY)
        {
            OnPassDragEndY.SafeInvoke(eventData);
            OnPassDragEndXY.SafeInvoke(eventData);
        }

        // Cleared after the end events so PassingDrag reads false between gestures.
        _passingDragX = false;
        _passingDragY = false;
    }
}
