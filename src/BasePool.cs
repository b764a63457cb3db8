/*
 * Pools instances of a single prefab. GetObject hands objects out, and ReturnObject only parents
 * them to nothing and deactivates them. A returned object stays in the active list until GetObject
 * finds no free object; Refresh then moves every deactivated entry back to the free list. Reuse
 * therefore depends on activeSelf rather than on explicit bookkeeping. When nothing can be reused,
 * a new instance is created.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasePool
{
    private GameObject _prefab;
    private List<GameObject> _activeObjs = new List<GameObject>();
    private List<GameObject> _deactiveObjs = new List<GameObject>();

    /// <summary>
    /// Creates spawnAtStart hidden instances up front; zero or a negative count creates none.
    /// </summary>
    public BasePool(GameObject prefab, int spawnAtStart = 0)
    {
        _prefab = prefab;
        if (spawnAtStart > 0)
        {
            for (int i = 0; i < spawnAtStart; i++)
            {
                var tmp = Object.Instantiate(_prefab);
                tmp.SetActive(false);
                _deactiveObjs.Add(tmp);
            }
        }
    }

    public GameObject GetObject()
    {
        if (_deactiveObjs.Count == 0)
        {
            Refresh();
        }

        GameObject go;
        if (_deactiveObjs.Count > 0)
        {
            go = _deactiveObjs[0];
            _deactiveObjs.RemoveAt(0);
            _activeObjs.Add(go);
            go.SetActive(true);
            // Only reused objects are activated and given OnReset; the new-instance branch below
            // does neither.
            var poolObject = go.GetComponent<IPoolListener>();
            if (poolObject != null)
                poolObject.OnReset();
        }
        else
        {
            // A new instance keeps the prefab's own active state.
            go = Object.Instantiate(_prefab);
            _activeObjs.Add(go);
        }

        return go;
    }

    public GameObject GetObjectRelative(Transform parent)
    {
        var go = GetObject();
        go.transform.SetParent(parent);
        // The prefab's position is used as an offset in the parent's local frame, e.g. a prefab at
        // (0,1,0) lands one unit along the parent's up axis, with the parent's rotation and scale
        // applied.
        go.transform.position = parent.TransformPoint(_prefab.transform.position);
        go.transform.localScale = _prefab.transform.localScale;
        return go;
    }

    /// <summary>
    /// The object is not moved between lists here; Refresh finds it later because it is inactive.
    /// </summary>
    public void ReturnObject(GameObject gameObject)
    {
        gameObject.transform.SetParent(null);
        gameObject.SetActive(false);
    }

    private void Refresh()
    {
        for (int i = 0; i < _activeObjs.Count; i++)
        {
            if (!_activeObjs[i].activeSelf)
            {
                _deactiveObjs.Add(_activeObjs[i]);
                _activeObjs.RemoveAt(i);
                // Steps back so the element that shifted into slot i is also checked.
                i--;
            }
        }
    }

    public void Clear()
    {
        // Forgets the objects without destroying them.
        _activeObjs.Clear();
        _deactiveObjs.Clear();
    }

    public void Destroy()
    {
        for (int i = 0; i < _activeObjs.Count; i++)
        {
            Object.Destroy(_activeObjs[i]);
        }

        for (int i = 0; i < _deactiveObjs.Count; i++)
        {
            Object.Destroy(_deactiveObjs[i]);
        }

        Clear();
    }
}
