using DG.Tweening;
using UnityEngine;

/// <summary>
/// The project's general extension methods: prefab instantiation, collider geometry used by the
/// enemy attacks, GameObject and Component helpers, and the few enum helpers that are also called
/// statically (IsLeft, Sign, IsMaxLevel, SetPurchased). Facing follows the entities' rule: an
/// object faces left when its localScale.x is negative.
/// </summary>
public static class ExtensionMethods
{
    #region Create

    public static GameObject Create(this GameObject prefab)
    {
        return Object.Instantiate(prefab);
    }

    /// <summary>
    /// Places the copy at the given world position with the prefab's own rotation.
    /// </summary>
    public static GameObject Create(this GameObject prefab, Vector3 position)
    {
        return Object.Instantiate(prefab, position, prefab.transform.rotation);
    }

    /// <summary>
    /// Places the copy at the given world position, mirrored on x when the direction is left.
    /// </summary>
    public static GameObject Create(this GameObject prefab, Vector3 position, HDirection direction)
    {
        var obj = Object.Instantiate(prefab, position, prefab.transform.rotation);
        Face(obj.transform, prefab.transform.localScale, direction);
        return obj;
    }

    /// <summary>
    /// Child of parent at the given world position. Callers also use the named form
    /// Create(position: p, parent: t).
    /// </summary>
    public static GameObject Create(this GameObject prefab, Transform parent, Vector3 position)
    {
        return Object.Instantiate(prefab, position, prefab.transform.rotation, parent);
    }

    /// <summary>
    /// Child of parent keeping the prefab's local position, rotation and scale.
    /// </summary>
    public static GameObject Create(this GameObject prefab, Transform parent)
    {
        return Object.Instantiate(prefab, parent, false);
    }

    public static GameObject Create(this GameObject prefab, Transform parent, bool worldPositionStays)
    {
        return Object.Instantiate(prefab, parent, worldPositionStays);
    }

    public static GameObject Create(this GameObject prefab, Canvas canvas)
    {
        return Object.Instantiate(prefab, canvas.transform, false);
    }

    /// <summary>
    /// Child of the camera at the prefab's local position, so it stays in view as the camera
    /// moves.
    /// </summary>
    public static GameObject Create(this GameObject prefab, Camera camera)
    {
        return Object.Instantiate(prefab, camera.transform, false);
    }

    /// <summary>
    /// Child of parent with the prefab's local position, rotation and scale copied over, so the
    /// authored offset is kept relative to the parent.
    /// </summary>
    public static GameObject CreateLocal(this GameObject prefab, Transform parent)
    {
        var obj = Object.Instantiate(prefab, parent, false);
        var prefabTransform = prefab.transform;
        var transform = obj.transform;
        transform.localPosition = prefabTransform.localPosition;
        transform.localRotation = prefabTransform.localRotation;
        transform.localScale = prefabTransform.localScale;
        return obj;
    }

    public static GameObject CreateLocal(this Transform parent, GameObject prefab)
    {
        return prefab.CreateLocal(parent);
    }

    /// <summary>
    /// UI element under parent: the RectTransform keeps its authored anchors, size and local
    /// position.
    /// </summary>
    public static GameObject CreateUI(this GameObject prefab, Transform parent)
    {
        var obj = Object.Instantiate(prefab, parent, false);
        var prefabTransform = prefab.transform;
        var transform = obj.transform;
        transform.localPosition = prefabTransform.localPosition;
        transform.localScale = prefabTransform.localScale;
        return obj;
    }

    public static GameObject CreateUI(this GameObject prefab, Canvas canvas)
    {
        return prefab.CreateUI(canvas.transform);
    }

    /// <summary>
    /// The prefab's local position is an offset from the given point for an object facing right;
    /// facing left mirrors the offset and the scale on x. The copy has no parent.
    /// </summary>
    public static GameObject CreateWithLocal(this GameObject prefab, Vector3 position, HDirection direction)
    {
        var prefabTransform = prefab.transform;
        var offset = prefabTransform.localPosition;
        offset.x *= direction.IsLeft() ? -1f : 1f;
        var obj = Object.Instantiate(prefab, position + offset, prefabTransform.rotation);
        Face(obj.transform, prefabTransform.localScale, direction);
        return obj;
    }

    /// <summary>
    /// Child of target at the prefab's local position, so it follows the target.
    /// </summary>
    public static GameObject CreateWithLocalPosition(this GameObject prefab, Transform target)
    {
        var obj = Object.Instantiate(prefab, target, false);
        obj.transform.localPosition = prefab.transform.localPosition;
        return obj;
    }

    /// <summary>
    /// Sibling of the given transform (same parent), placed at its world position plus offset; a
    /// null offset uses the prefab's local position. With flipX the offset and the scale are
    /// mirrored on x.
    /// </summary>
    public static GameObject CreateSibling(this GameObject prefab, Transform sibling, Vector3? offset, bool flipX)
    {
        var prefabTransform = prefab.transform;
        var delta = offset ?? prefabTransform.localPosition;
        if (flipX)
        {
            delta.x = -delta.x;
        }
        var obj = Object.Instantiate(prefab, sibling.position + delta, prefabTransform.rotation, sibling.parent);
        Face(obj.transform, prefabTransform.localScale, flipX ? HDirection.Left : HDirection.Right);
        return obj;
    }

    private static void Face(Transform transform, Vector3 prefabScale, HDirection direction)
    {
        if (direction.IsLeft())
        {
            prefabScale.x = -prefabScale.x;
        }
        transform.localScale = prefabScale;
    }

    #endregion

    #region Geometry

    /// <summary>
    /// The box of the prefab's BoxCollider2D relative to the prefab's pivot point (its local
    /// position, offset and scale applied); all zero when it has no box collider.
    /// </summary>
    public static void GetLocalAABB(this GameObject prefab, out float left, out float top, out float right, out float bottom)
    {
        var box = prefab.GetComponent<BoxCollider2D>();
        if (box == null)
        {
            left = top = right = bottom = 0f;
            return;
        }
        var transform = prefab.transform;
        var position = transform.localPosition;
        var scale = transform.localScale;
        var centerX = position.x + box.offset.x * scale.x;
        var centerY = position.y + box.offset.y * scale.y;
        var halfWidth = Mathf.Abs(box.size.x * scale.x) * 0.5f;
        var halfHeight = Mathf.Abs(box.size.y * scale.y) * 0.5f;
        left = centerX - halfWidth;
        right = centerX + halfWidth;
        bottom = centerY - halfHeight;
        top = centerY + halfHeight;
    }

    /// <summary>
    /// Moves a box given relative to an owner (as from GetLocalAABB) to the owner's world
    /// position; an owner facing left mirrors it on x.
    /// </summary>
    public static void GetAABB(this Transform owner, float localLeft, float localTop, float localRight, float localBottom,
        out float left, out float top, out float right, out float bottom)
    {
        var position = owner.position;
        if (owner.localScale.x < 0f)
        {
            left = position.x - localRight;
            right = position.x - localLeft;
        }
        else
        {
            left = position.x + localLeft;
            right = position.x + localRight;
        }
        top = position.y + localTop;
        bottom = position.y + localBottom;
    }

    /// <summary>
    /// Centre of the overlap between the collider and the box x1..x2, y1..y2 (either order). When
    /// they do not overlap on an axis, the middle of the gap on that axis is used.
    /// </summary>
    public static Vector3 GetIntersectionCenter(this Collider2D col, float x1, float y1, float x2, float y2)
    {
        float left, top, right, bottom;
        col.GetAABB(out left, out top, out right, out bottom);
        var minX = Mathf.Max(left, Mathf.Min(x1, x2));
        var maxX = Mathf.Min(right, Mathf.Max(x1, x2));
        var minY = Mathf.Max(bottom, Mathf.Min(y1, y2));
        var maxY = Mathf.Min(top, Mathf.Max(y1, y2));
        return new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0f);
    }

    public static Vector3 GetIntersectionCenter(this Collider2D col, Collider2D other)
    {
        float left, top, right, bottom;
        other.GetAABB(out left, out top, out right, out bottom);
        return col.GetIntersectionCenter(left, top, right, bottom);
    }

    /// <summary>
    /// The x that lies distance beyond the collider's left edge (a negative distance goes inside).
    /// </summary>
    public static float GetLeft(this Collider2D col, float distance)
    {
        return col.Left() - distance;
    }

    public static float GetRight(this Collider2D col, float distance)
    {
        return col.Right() + distance;
    }

    /// <summary>
    /// Whether x lies within the collider's horizontal span, edges included.
    /// </summary>
    public static bool IsHInside(float x, Collider2D col)
    {
        return x >= col.Left() && x <= col.Right();
    }

    #endregion

    #region Direction, player and skills

    public static bool IsLeft(this HDirection direction)
    {
        return direction == HDirection.Left;
    }

    /// <summary>
    /// Multiplier for x: -1 left, 1 right, 0 for None.
    /// </summary>
    public static int Sign(this HDirection direction)
    {
        switch (direction)
        {
            case HDirection.Left:
                return -1;
            case HDirection.Right:
                return 1;
            default:
                return 0;
        }
    }

    public static bool IsMaxLevel(this SkillType skill)
    {
        return skill.GetLevel() >= skill.GetMaxLevel();
    }

    /// <summary>
    /// Sets or clears the character's bit (1 &lt;&lt; (int)type) in GamePrefs.CharacterTypeFlags.
    /// </summary>
    public static void SetPurchased(this PlayerType type, bool purchased)
    {
        var flag = (PlayerTypeFlag)(1 << (int)type);
        if (purchased)
        {
            GamePrefs.CharacterTypeFlags |= flag;
        }
        else
        {
            GamePrefs.CharacterTypeFlags &= ~flag;
        }
    }

    #endregion

    #region GameObject and Component

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        var component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    /// <summary>Whether other is this object or one of the objects under it.</summary>
    public static bool Contains(this GameObject go, GameObject other)
    {
        for (Transform t = other != null ? other.transform : null; t != null; t = t.parent)
        {
            if (t == go.transform)
            {
                return true;
            }
        }
        return false;
    }

    public static bool HasComponent<T>(this GameObject go) where T : class
    {
        return go.GetComponent<T>() != null;
    }

    public static bool HasComponent<T>(this Component component) where T : class
    {
        return component.GetComponent<T>() != null;
    }

    /// <summary>
    /// Destroys the object's first component of type T, if any (at the end of the frame).
    /// </summary>
    public static void RemoveComponent<T>(this GameObject go) where T : Component
    {
        var component = go.GetComponent<T>();
        if (component != null)
        {
            Object.Destroy(component);
        }
    }

    /// <summary>
    /// A prefab asset belongs to no loaded scene; scene objects (and copies made from prefabs)
    /// do.
    /// </summary>
    public static bool IsPrefab(this GameObject go)
    {
        return !go.scene.IsValid();
    }

    /// <summary>
    /// Null-safe SetActive.
    /// </summary>
    public static void SetShow(this GameObject go, bool show)
    {
        if (go != null)
        {
            go.SetActive(show);
        }
    }

    /// <summary>
    /// Null-safe SetActive on the component's GameObject (Wave relies on a null receiver doing
    /// nothing).
    /// </summary>
    public static void SetShow(this Component component, bool show)
    {
        if (component != null)
        {
            component.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Tints every Image under the object, itself included.
    /// </summary>
    public static void SetUIColor(this GameObject go, Color color)
    {
        var images = go.GetComponentsInChildren<UnityEngine.UI.Image>(true);
        for (int i = 0; i < images.Length; i++)
        {
            images[i].color = color;
        }
    }

    /// <summary>
    /// Kills the tweens whose target is the object, its transform or any of its components.
    /// </summary>
    public static void KillTweens(this GameObject go)
    {
        DOTween.Kill(go);
        DOTween.Kill(go.transform);
        var components = go.GetComponents<Component>();
        for (int i = 0; i < components.Length; i++)
        {
            DOTween.Kill(components[i]);
        }
    }

    #endregion
}
