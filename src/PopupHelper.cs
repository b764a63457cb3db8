using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

// ReSharper disable once CheckNamespace

public static class PopupHelper
{
    //Return active GameObject, but attach to Prefab Script
    public static T Open<T>(GameObject popupPrefab, Transform parent = null) where T : PopupBehaviour
    {
        // With no parent given, the popup goes under the main canvas; worldPositionStays false
        // keeps the prefab's local layout.
        T popup =
            Object.Instantiate(popupPrefab, parent == null ? GameManager.MainCanvas.transform : parent, false)
                .GetComponent<T>();

        return popup;
    }

    // for view.
    public static void Open(GameObject popupPrefab, Transform parent)
    {
        var popup =
            Object.Instantiate(popupPrefab, parent, false).GetComponent<PopupBehaviour>();
    }
}
