using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Transform helpers: single-axis position and scale, facing (a negative localScale.x faces left),
/// child lookup and removal, and traversal. Children are detached before they are destroyed, so
/// childCount and GetChild reflect the removal at once although the destroy happens at the end of
/// the frame.
/// </summary>
public static class TransformExtensions
{
    #region Position

    public static void SetPositionX(this Transform transform, float x)
    {
        var position = transform.position;
        position.x = x;
        transform.position = position;
    }

    public static void SetPositionY(this Transform transform, float y)
    {
        var position = transform.position;
        position.y = y;
        transform.position = position;
    }

    public static void SetPositionXY(this Transform transform, float x, float y)
    {
        var position = transform.position;
        position.x = x;
        position.y = y;
        transform.position = position;
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        var position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        var position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    public static void SetLocalPositionXY(this Transform transform, float x, float y)
    {
        var position = transform.localPosition;
        position.x = x;
        position.y = y;
        transform.localPosition = position;
    }

    public static void TranslateX(this Transform transform, float dx)
    {
        var position = transform.position;
        position.x += dx;
        transform.position = position;
    }

    public static void TranslateY(this Transform transform, float dy)
    {
        var position = transform.position;
        position.y += dy;
        transform.position = position;
    }

    public static void TranslateXY(this Transform transform, float dx, float dy)
    {
        var position = transform.position;
        position.x += dx;
        position.y += dy;
        transform.position = position;
    }

    public static void TranslateLocalX(this Transform transform, float dx)
    {
        var position = transform.localPosition;
        position.x += dx;
        transform.localPosition = position;
    }

    public static void TranslateLocalXY(this Transform transform, float dx, float dy)
    {
        var position = transform.localPosition;
        position.x += dx;
        position.y += dy;
        transform.localPosition = position;
    }

    /// <summary>
    /// Moves along a quadratic Bezier curve from the position at the tween's first update, through
    /// the world-space control point, to end.
    /// </summary>
    public static Tweener QuadBezierTo(this Transform transform, Vector3 end, Vector3 control, float duration)
    {
        var started = false;
        var start = Vector3.zero;
        var progress = 0f;
        return DOTween.To(() => progress, t =>
        {
            progress = t;
            if (!started)
            {
                started = true;
                start = transform.position;
            }
            var u = 1f - t;
            transform.position = start * (u * u) + control * (2f * u * t) + end * (t * t);
        }, 1f, duration);
    }

    #endregion

    #region Scale and facing

    public static void SetScaleX(this Transform transform, float x)
    {
        var scale = transform.localScale;
        scale.x = x;
        transform.localScale = scale;
    }

    public static void SetScaleXY(this Transform transform, float xy)
    {
        transform.SetScaleXY(xy, xy);
    }

    public static void SetScaleXY(this Transform transform, float x, float y)
    {
        var scale = transform.localScale;
        scale.x = x;
        scale.y = y;
        transform.localScale = scale;
    }

    /// <summary>
    /// Mirrors on x (negative scale.x) when flip is true, keeping the scale's size.
    /// </summary>
    public static void SetFlipX(this Transform transform, bool flip)
    {
        var scale = transform.localScale;
        scale.x = flip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        transform.localScale = scale;
    }

    public static void SetDirection(this Transform transform, HDirection direction)
    {
        transform.SetFlipX(direction == HDirection.Left);
    }

    /// <summary>
    /// Whether the transform faces left.
    /// </summary>
    public static bool LeftDir(this Transform transform)
    {
        return transform.localScale.x < 0f;
    }

    public static HDirection GetDirectionTo(this Transform transform, Transform target)
    {
        return target.position.x < transform.position.x ? HDirection.Left : HDirection.Right;
    }

    /// <summary>
    /// Moves to source's position and faces the same way as source.
    /// </summary>
    public static void CopyPositionFlipX(this Transform transform, Transform source)
    {
        transform.position = source.position;
        transform.SetFlipX(source.LeftDir());
    }

    #endregion

    #region Hierarchy

    /// <summary>
    /// The direct child with that name, or null.
    /// </summary>
    public static Transform GetChild(this Transform transform, string name)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// The child with that name; with recursive, the first match in a depth-first search of all
    /// descendants. Null when there is none.
    /// </summary>
    public static Transform GetChild(this Transform transform, string name, bool recursive)
    {
        if (!recursive)
        {
            return transform.GetChild(name);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            var found = child.GetChild(name, true);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Follows a path of direct child names, e.g. GetChild("Avatar", "Icon"); null when a step is
    /// missing.
    /// </summary>
    public static Transform GetChild(this Transform transform, params string[] path)
    {
        var current = transform;
        for (int i = 0; i < path.Length && current != null; i++)
        {
            current = current.GetChild(path[i]);
        }
        return current;
    }

    /// <summary>
    /// Component T on the direct child with that name, or null.
    /// </summary>
    public static T GetComponentInRootChild<T>(this Transform transform, string name) where T : class
    {
        var child = transform.GetChild(name);
        return child != null ? child.GetComponent<T>() : null;
    }

    /// <summary>
    /// Puts the transform just before other in the sibling order.
    /// </summary>
    public static void SetPrevious(this Transform transform, Transform other)
    {
        var index = other.GetSiblingIndex();
        if (transform.parent == other.parent && transform.GetSiblingIndex() < index)
        {
            index--;
        }
        transform.SetSiblingIndex(index);
    }

    public static void SetActiveChildren(this Transform transform, bool active)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Visits every descendant depth-first (not the transform itself); returning false from the
    /// callback skips that child's own descendants.
    /// </summary>
    public static void TraverseChildren(this Transform transform, Func<Transform, bool> callback)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (callback(child))
            {
                child.TraverseChildren(callback);
            }
        }
    }

    /// <summary>
    /// Calls the action for each component T on the transform and all its descendants, active or
    /// not.
    /// </summary>
    public static void TraverseComponentsInChildren<T>(this Transform transform, Action<T> action) where T : Component
    {
        var components = transform.GetComponentsInChildren<T>(true);
        for (int i = 0; i < components.Length; i++)
        {
            action(components[i]);
        }
    }

    #endregion

    #region Destroy

    /// <summary>
    /// Removes the object from its parent now and destroys it at the end of the frame.
    /// </summary>
    public static void SelfDestroy(this Transform transform)
    {
        transform.SetParent(null);
        UnityEngine.Object.Destroy(transform.gameObject);
    }

    /// <summary>
    /// Destroys the object when it has no children left.
    /// </summary>
    public static void SelfDestroyIfEmpty(this Transform transform)
    {
        if (transform.childCount == 0)
        {
            transform.SelfDestroy();
        }
    }

    public static void DestroyChild(this Transform transform, string name)
    {
        var child = transform.GetChild(name);
        if (child != null)
        {
            child.SelfDestroy();
        }
    }

    public static void DestroyChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            transform.GetChild(i).SelfDestroy();
        }
    }

    /// <summary>
    /// Destroys the children at once (used at edit time by the layout code).
    /// </summary>
    public static void DestroyImmediateChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    #endregion
}
