using UnityEngine;

/// <summary>
/// World-space extents of an orthographic camera: the view is 2 * orthographicSize high and
/// aspect times that wide, centred on the camera's position.
/// </summary>
public static class CameraHelper
{
    public static float GetHeight(this Camera camera)
    {
        return camera.orthographicSize * 2f;
    }

    public static float GetWidth(this Camera camera)
    {
        return camera.orthographicSize * 2f * camera.aspect;
    }

    public static float GetLeft(this Camera camera)
    {
        return camera.transform.position.x - GetWidth(camera) * 0.5f;
    }

    public static float GetRight(this Camera camera)
    {
        return camera.transform.position.x + GetWidth(camera) * 0.5f;
    }

    public static float GetTop(this Camera camera)
    {
        return camera.transform.position.y + camera.orthographicSize;
    }

    public static float GetBottom(this Camera camera)
    {
        return camera.transform.position.y - camera.orthographicSize;
    }

    /// <summary>
    /// The out order is left, bottom, right, top (lower corner first), as the callers read it.
    /// </summary>
    public static void GetAABB(this Camera camera, out float left, out float bottom, out float right, out float top)
    {
        var position = camera.transform.position;
        var halfHeight = camera.orthographicSize;
        var halfWidth = halfHeight * camera.aspect;
        left = position.x - halfWidth;
        right = position.x + halfWidth;
        bottom = position.y - halfHeight;
        top = position.y + halfHeight;
    }
}
