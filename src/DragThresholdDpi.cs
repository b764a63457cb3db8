/*
 * Once at start, scales the EventSystem drag threshold by Screen.dpi/_base, never below its
 * default (10 at 320 dpi gives 20), then removes this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdDpi : MonoBehaviour
{
    [SerializeField]
    private float _base = 160;

    void Start()
    {
        int defaultSize = EventSystem.current.pixelDragThreshold;
        EventSystem.current.pixelDragThreshold = Mathf.Max(defaultSize,
            (int)(defaultSize * Screen.dpi / _base));

        Destroy(this);
    }
}
