using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Work done in the game's late update (MainGame pumps OnLateUpdate while not paused). Hiding or
/// destroying a map object through it takes its collider away at once and lets go of the entities
/// riding on it, so they fall instead of vanishing with it; the object itself goes at the next
/// OnLateUpdate.
/// </summary>
public static class Scheduler
{
    public static event Action onLateUpdate;

    private static readonly List<Collider2D> _toHide = new List<Collider2D>();
    private static readonly List<GameObject> _toDestroy = new List<GameObject>();

    public static void OnLateUpdate()
    {
        if (_toHide.Count > 0)
        {
            Collider2D[] colliders = _toHide.ToArray();
            _toHide.Clear();
            for (int i = 0; i < colliders.Length; i++)
            {
                Collider2D col = colliders[i];
                if (col != null)
                {
                    col.gameObject.SetActive(false);
                    // Turned back on while hidden, so showing the object again brings its collider.
                    col.enabled = true;
                }
            }
        }

        if (_toDestroy.Count > 0)
        {
            GameObject[] objects = _toDestroy.ToArray();
            _toDestroy.Clear();
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i] != null)
                {
                    UnityEngine.Object.Destroy(objects[i]);
                }
            }
        }

        Action handler = onLateUpdate;
        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Drops the listeners and the pending work, when the game scene ends.
    /// </summary>
    public static void Clear()
    {
        onLateUpdate = null;
        _toHide.Clear();
        _toDestroy.Clear();
    }

    public static void DestroyGameObject(GameObject go)
    {
        Collider2D col = go.GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = false;
        }
        ReleaseEntities(go.transform);
        if (!_toDestroy.Contains(go))
        {
            _toDestroy.Add(go);
        }
    }

    public static void HideGameObjectWithCollider(Collider2D col)
    {
        col.enabled = false;
        ReleaseEntities(col.transform);
        if (!_toHide.Contains(col))
        {
            _toHide.Add(col);
        }
    }

    /// <summary>
    /// Entities standing on a platform are its children (Entity.AttachPlatform); they are detached
    /// before it goes.
    /// </summary>
    private static void ReleaseEntities(Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Entity entity = transform.GetChild(i).GetComponent<Entity>();
            if (entity != null && entity.Platform != null && entity.Platform.transform == transform)
            {
                entity.DetachPlatform();
            }
        }
    }
}
