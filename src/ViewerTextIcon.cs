/*
 * Shows a title, body text and icon, all set by Construct, and exposes the transform under which
 * the popup adds its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewerTextIcon : MonoBehaviour
{
    [SerializeField] private Text _txtTitle;
    [SerializeField] private Text _txtContent;
    [SerializeField] private Image _icon;
    [SerializeField] private Transform _buttonRoot;

    public Transform ButtonRoot
    {
        get { return this._buttonRoot; }
    }

    public void Construct(string title, string content, Sprite icon)
    {
        this._txtTitle.text = title;
        this._txtContent.text = content;
        this._icon.sprite = icon;
    }
}
