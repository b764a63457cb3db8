/*
 * Shows one text message and exposes the transform under which the popup adds its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewerText : MonoBehaviour
{
    [SerializeField] private Text _text;
    [SerializeField] private Transform _buttonRoot;

    public Transform ButtonRoot
    {
        get { return this._buttonRoot; }
    }

    public void Construct(string content)
    {
        this._text.text = content;
    }
}
