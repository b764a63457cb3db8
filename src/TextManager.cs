/*
 * Spawns text prefabs chosen by enum value. Highlights are created relative to the main camera.
 * Notifications are placed above a world position with their sprite swapped in, and an optional
 * callback is handed to the notification's AutoDestroyAnimation.
 */
using UnityEngine;
using System;

public static class TextManager
{
    public static void ShowHighlight(HighlightText text)
    {
        GameObject highlightPrefab = PrefabFactory.Instance.GetHighlightText(text);

        if (highlightPrefab != null)
        {
            highlightPrefab.Create(Camera.main);
        }
    }

    public static void ShowNotification(NotificationText text, Vector3 position, Action<GameObject> callback = null)
    {
        // Saved notifications sit 1.5 units above the given point; all others sit 0.45 units
        // above.
        if (text == NotificationText.Saved)
        {
            position.y += 1.5f;
        }
        else
        {
            position.y += 0.45f;
        }
        
        GameObject notificationPrefab = PrefabFactory.Instance.NotificationText.Create(position);

        SpriteRenderer textRender = notificationPrefab.GetComponentInChildren<SpriteRenderer>();

        textRender.sprite = SpriteFactory.Instance.GetNotificationText(text);

        if (callback != null)
        {
            AutoDestroyAnimation animation = notificationPrefab.GetComponent<AutoDestroyAnimation>();
            animation.Callback = callback;
        }
    }
}
