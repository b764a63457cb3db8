/*
 * Saves the sorting order of a transform's, or a transform list's, renderer adapter when
 * constructed. SetSortingOrder changes it and ResetSortingOrder puts the saved value back.
 */
using System.Collections.Generic;
using UnityEngine;

public class RendererAdapterReserver
{
    private RendererAdapter _rendererAdapter;
    /// <summary>
    /// For a composite this is its cached highest order, so resetting applies the reverse delta and
    /// the children regain their original spacing.
    /// </summary>
    private int _sortingOrder;

    public RendererAdapterReserver(Transform transform)
    {
        _rendererAdapter = RendererAdapter.Get(transform);
        if (_rendererAdapter != null)
        {
            _sortingOrder = _rendererAdapter.SortingOrder;
        }
    }

    public RendererAdapterReserver(List<Transform> transforms)
    {
        _rendererAdapter = RendererAdapter.Get(transforms);
        if (_rendererAdapter != null)
        {
            _sortingOrder = _rendererAdapter.SortingOrder;
        }
    }

    /// <summary>
    /// Every call does nothing when no adapter was found at construction.
    /// </summary>
    public void SetSortingOrder(int sortingOrder)
    {
        if (_rendererAdapter != null)
        {
            _rendererAdapter.SortingOrder = sortingOrder;
        }
    }

    public void ResetSortingOrder()
    {
        if (_rendererAdapter != null)
        {
            _rendererAdapter.SortingOrder = _sortingOrder;
        }
    }
}
