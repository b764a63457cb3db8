/*
 * Pushes each direct child of the object by a fixed offset while a pointer is held on it, so the
 * contents look pressed in. Awake caches the children's RectTransforms and starting anchored
 * positions once. Every handler sets positions from those cached values, either plus the offset or
 * alone, never from the current position, so repeated events cannot drift. isDown is set on press
 * and cleared on release, and it decides whether sliding the pointer out and back in lifts and
 * re-presses the children.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonDeep : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    [SerializeField]
    Vector3 _deepVector = new Vector3(-11f, 0f, 0f);
    [SerializeField]
    protected Button _button = null;

    Vector3[] _originalPos = null;
    RectTransform[] _childRects;
    private bool isDown = false;

    private void Awake()
    {
        _childRects = new RectTransform[transform.childCount];
        _originalPos = new Vector3[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            _childRects[i] = transform.GetChild(i).GetComponent<RectTransform>();
            _originalPos[i] = _childRects[i].anchoredPosition;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isDown)
        {
            for (int i = 0; i < _childRects.Length; i++)
            {
                _childRects[i].anchoredPosition = _originalPos[i] + _deepVector;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isDown)
        {
            for (int i = 0; i < _childRects.Length; i++)
            {
                _childRects[i].anchoredPosition = _originalPos[i];
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;

        for (int i = 0; i < _childRects.Length; i++)
        {
            _childRects[i].anchoredPosition = _originalPos[i];
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press on a non-interactable Button is ignored and leaves isDown false; with no Button
        // assigned, every press counts.
        if (_button != null && !_button.interactable)
            return;

        isDown = true;
        for (int i = 0; i < _childRects.Length; i++)
        {
            _childRects[i].anchoredPosition = _originalPos[i] + _deepVector;
        }
    }
}
