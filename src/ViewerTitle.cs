/*
 * Shows a title and a message, both set by Construct, and exposes the transform under which the
 * popup places its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewerTitle : MonoBehaviour
{
    [SerializeField] private Text _txtTitle;
    [SerializeField] private Text _txtMsg;
    [SerializeField] private Transform _buttonRoot;

    public Transform ButtonRoot
    {
        get { return this._buttonRoot; }
    }

    public void Construct(string title, string message)
    {
        this._txtTitle.text = title;
        this._txtMsg.text = message;
    }
}
