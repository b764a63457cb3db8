using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Input blocker laid over the whole UI. While interactable is false its Graphic catches every
/// raycast, so nothing beneath it can be pressed; while true, raycasts pass through to the UI.
/// </summary>
public class IgnoreRaycast : MonoBehaviour
{
    [SerializeField] private bool _interactable = true;

    private Graphic _graphic;

    public bool interactable
    {
        get { return _interactable; }
        set
        {
            _interactable = value;
            Apply();
        }
    }

    private void Awake()
    {
        Apply();
    }

    private void Apply()
    {
        // Looked up on first use, as TransitionManager may set the value before Awake has run.
        if (_graphic == null)
        {
            _graphic = GetComponent<Graphic>();
        }
        if (_graphic != null)
        {
            _graphic.raycastTarget = !_interactable;
        }
    }
}
