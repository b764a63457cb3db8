using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One on-screen control (Left, Right, Jump, Attack, Skill). It only reports its pointer events to
/// the callback given in Construct; PlayerController turns them into the ControlButtonPressed,
/// ControlButtonReleased and ControlButtonCanceled broadcasts. The touch area is the child named
/// "Touch" (RectTransform.SetTouch); its events reach this component through the parent chain.
/// </summary>
public class ControlButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ICancelHandler
{
    [SerializeField] private Image _icon;
    [SerializeField] private Image _background;
    [SerializeField] private Color _normalColor = Color.white;
    [SerializeField] private Color _selectedColor = new Color(0.7f, 0.7f, 0.7f, 1f);
    [SerializeField, Range(0, 1)] private float _inactiveAlpha = 0.5f;

    private ControlButtonType _buttonType;
    private Action<PointerType> _onPointer;
    private bool _active = true;
    private bool _selected;

    public ControlButtonType ButtonType
    {
        get { return _buttonType; }
    }

    /// <summary>
    /// An inactive button still reports its pointer events, but is drawn faded and PlayerController
    /// sends no broadcast for it.
    /// </summary>
    public bool Active
    {
        get { return _active; }
        set
        {
            _active = value;
            UpdateColor();
        }
    }

    /// <summary>
    /// Held down; set by PlayerController.
    /// </summary>
    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            UpdateColor();
        }
    }

    /// <summary>
    /// The icon starts as the type's sprite from SpriteFactory.GetControlButton.
    /// </summary>
    public void Construct(ControlButtonType type, Action<PointerType> onPointer)
    {
        _buttonType = type;
        _onPointer = onPointer;
        _selected = false;
        SetSprite(SingletonScriptableObject<SpriteFactory>.Instance.GetControlButton(type));
        UpdateColor();
    }

    public void SetSprite(Sprite sprite)
    {
        if (_icon != null)
        {
            _icon.sprite = sprite;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Report(PointerType.Down);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Report(PointerType.Up);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Report(PointerType.Enter);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Report(PointerType.Exit);
    }

    /// <summary>
    /// Sent by Manager.CancelTouches (before an ad) to the handlers under each touch.
    /// </summary>
    public void OnCancel(BaseEventData eventData)
    {
        Report(PointerType.Cancel);
    }

    private void Report(PointerType type)
    {
        if (_onPointer != null)
        {
            _onPointer(type);
        }
    }

    private void UpdateColor()
    {
        var color = _selected ? _selectedColor : _normalColor;
        if (!_active)
        {
            color.a *= _inactiveAlpha;
        }
        if (_background != null)
        {
            _background.color = color;
        }
        if (_icon != null)
        {
            _icon.color = color;
        }
    }
}
