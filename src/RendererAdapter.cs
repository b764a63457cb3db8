/*
 * Wraps several kinds of renderable component behind one sorting layer and order interface. The
 * Get methods pick an adapter for a transform, its children, or a list of transforms, returning
 * null when nothing matches. When more than one match is found they wrap all of them in a
 * composite that moves the whole set together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public abstract class RendererAdapter
{
    /// <summary>
    /// A transform with children is searched through its children, and the transform's own
    /// components are not checked directly in this branch. A childless transform gets an adapter
    /// for its own components only.
    /// </summary>
    public static RendererAdapter Get(Transform transform)
    {
        if (transform.childCount > 0)
        {
            var rendererAdapters = new List<RendererAdapter>();

            transform.TraverseChildren(transform2 =>
            {
                // A SortingGroup is wrapped as a single adapter and the callback returns false
                // instead of examining the object's other components.
                var sortingGroup = transform2.GetComponent<SortingGroup>();

                if (sortingGroup != null)
                {
                    rendererAdapters.Add(new SortingGroupAdapter(sortingGroup));
                    return false;
                }

                var rendererAdapter = GetRendererAdapter(transform2);
                if (rendererAdapter != null)
                {
                    rendererAdapters.Add(rendererAdapter);
                }

                return true;
            });

            var count = rendererAdapters.Count;
            // Results collapse by count: none gives null, one is returned as is, and two or more
            // become a composite.
            if (count == 0)
            {
                return null;
            }

            if (count == 1)
            {
                return rendererAdapters[0];
            }

            return new CompositeRendererAdapter(rendererAdapters);
        }

        return GetRendererAdapter(transform);
    }

    public static RendererAdapter Get(List<Transform> transforms)
    {
        var count = transforms.Count;
        if (count == 0)
        {
            return null;
        }

        // A single transform is returned straight from the lookup, so this can be null just like
        // the empty case.
        if (count == 1)
        {
            return GetRendererAdapter(transforms[0]);
        }

        var rendererAdapters = new List<RendererAdapter>(count);

        for (var i = 0; i < count; i++)
        {
            var rendererAdapter = GetRendererAdapter(transforms[i]);
            if (rendererAdapter != null)
            {
                rendererAdapters.Add(rendererAdapter);
            }
        }

        count = rendererAdapters.Count;
        if (count == 0)
        {
            return null;
        }

        if (count == 1)
        {
            return rendererAdapters[0];
        }

        return new CompositeRendererAdapter(rendererAdapters);
    }

    /// <summary>
    /// Components are checked in a fixed priority, and the first match wins. An object carrying
    /// both a SortingGroup and a Renderer is therefore treated as a group, and a MeshBehaviour
    /// outranks both.
    /// </summary>
    private static RendererAdapter GetRendererAdapter(Transform transform)
    {
        var meshBehaviour = transform.GetComponent<MeshBehaviour>();
        if (meshBehaviour != null)
        {
            return new MeshBehaviourAdapter(meshBehaviour);
        }

        var meshBehaviour2 = transform.GetComponent<MeshBehaviour2>();
        if (meshBehaviour2 != null)
        {
            return new MeshBehaviour2Adapter(meshBehaviour2);
        }

        var sortingGroup = transform.GetComponent<SortingGroup>();
        if (sortingGroup != null)
        {
            return new SortingGroupAdapter(sortingGroup);
        }

        var renderer = transform.GetComponent<Renderer>();
        if (renderer != null)
        {
            return new RendererAdapter2(renderer);
        }

        return null;
    }

    /// <summary>
    /// SortingLayerIndex is a position in SortingLayer.layers, not a layer id. Adapters convert
    /// between the two as needed.
    /// </summary>
    public abstract int SortingLayerIndex { get; set; }
    public abstract int SortingOrder { get; set; }

    private class RendererAdapter2 : RendererAdapter
    {
        private Renderer _renderer;

        public RendererAdapter2(Renderer renderer)
        {
            _renderer = renderer;
        }

        /// <summary>
        /// Finds the renderer's layer id in SortingLayer.layers and returns its index. It falls
        /// back to 0 when the id is not in the list or the renderer has been destroyed, since
        /// Unity's == treats a destroyed object as null.
        /// </summary>
        public override int SortingLayerIndex
        {
            get
            {
                if (_renderer != null)
                {
                    var layers = SortingLayer.layers;
                    var id = _renderer.sortingLayerID;

                    for (var i = layers.Length - 1; i >= 0; i--)
                    {
                        if (layers[i].id == id)
                        {
                            return i;
                        }
                    }
                }

                return 0;
            }
            set
            {
                if (_renderer != null)
                {
                    // The value indexes SortingLayer.layers directly, so it must lie between 0 and
                    // the layer count minus 1.
                    _renderer.sortingLayerID = SortingLayer.layers[value].id;
                }
            }
        }

        public override int SortingOrder
        {
            get => _renderer != null ? _renderer.sortingOrder : 0;
            set
            {
                if (_renderer != null)
                {
                    _renderer.sortingOrder = value;
                }
            }
        }
    }

    private class SortingGroupAdapter : RendererAdapter
    {
        private SortingGroup _sortingGroup;

        public SortingGroupAdapter(SortingGroup sortingGroup)
        {
            _sortingGroup = sortingGroup;
        }

        /// <summary>
        /// Same id-to-index lookup and 0 fallback as the renderer adapter, applied to the group's
        /// own sorting layer.
        /// </summary>
        public override int SortingLayerIndex
        {
            get
            {
                if (_sortingGroup != null)
                {
                    var layers = SortingLayer.layers;
                    var id = _sortingGroup.sortingLayerID;

                    for (var i = layers.Length - 1; i >= 0; i--)
                    {
                        if (layers[i].id == id)
                        {
                            return i;
                        }
                    }
                }

                return 0;
            }
            set
            {
                if (_sortingGroup != null)
                {
                    _sortingGroup.sortingLayerID = SortingLayer.layers[value].id;
                }
            }
        }

        public override int SortingOrder
        {
            get => _sortingGroup != null ? _sortingGroup.sortingOrder : 0;
            set
            {
                if (_sortingGroup != null)
                {
                    _sortingGroup.sortingOrder = value;
                }
            }
        }
    }

    private class MeshBehaviourAdapter : RendererAdapter
    {
        private MeshBehaviour _meshBehaviour;

        public MeshBehaviourAdapter(MeshBehaviour meshBehaviour)
        {
            _meshBehaviour = meshBehaviour;
        }

        /// <summary>
        /// Forwards straight to the component, which must already expose its sorting values as a
        /// layer index and an order.
        /// </summary>
        public override int SortingLayerIndex
        {
            get => _meshBehaviour.SortingLayerIndex;
            set => _meshBehaviour.SortingLayerIndex = value;
        }

        public override int SortingOrder
        {
            get => _meshBehaviour.SortingOrder;
            set => _meshBehaviour.SortingOrder = value;
        }
    }

    private class MeshBehaviour2Adapter : RendererAdapter
    {
        private MeshBehaviour2 _meshBehaviour;

        public MeshBehaviour2Adapter(MeshBehaviour2 meshBehaviour)
        {
            _meshBehaviour = meshBehaviour;
        }

        public override int SortingLayerIndex
        {
            get => _meshBehaviour.SortingLayerIndex;
            set => _meshBehaviour.SortingLayerIndex = value;
        }

        public override int SortingOrder
        {
            get => _meshBehaviour.SortingOrder;
            set => _meshBehaviour.SortingOrder = value;
        }
    }

    /// <summary>
    /// Stands for several adapters at once, caching the highest layer index and the highest order
    /// found among them when it is built.
    /// </summary>
    private class CompositeRendererAdapter : RendererAdapter
    {
        private int _sortingLayerIndex;
        private int _sortingOrder;
        private List<RendererAdapter> _rendererAdapters = new List<RendererAdapter>();

        public CompositeRendererAdapter(List<RendererAdapter> rendererAdapters)
        {
            // Stores the caller's list itself, so the empty list from the initializer is
            // discarded. The list needs at least one element because index 0 is read next.
            _rendererAdapters = rendererAdapters;

            var rendererAdapter = rendererAdapters[0];
            _sortingLayerIndex = rendererAdapter.SortingLayerIndex;
            _sortingOrder = rendererAdapter.SortingOrder;

            var count = rendererAdapters.Count;
            for (var i = 1; i < count; i++)
            {
                rendererAdapter = rendererAdapters[i];

                var layerIndex = rendererAdapter.SortingLayerIndex;
                if (layerIndex > _sortingLayerIndex)
                {
                    _sortingLayerIndex = layerIndex;
                }

                var order = rendererAdapter.SortingOrder;
                if (order > _sortingOrder)
                {
                    _sortingOrder = order;
                }
            }
        }

        public override int SortingLayerIndex
        {
            get => _sortingLayerIndex;
            // Writes the same index to every child. The equality check compares against the cached
            // value, so if children were changed elsewhere, setting the cached value again does
            // nothing.
            set
            {
                if (_sortingLayerIndex != value)
                {
                    _sortingLayerIndex = value;

                    var count = _rendererAdapters.Count;
                    for (var i = 0; i < count; i++)
                    {
                        _rendererAdapters[i].SortingLayerIndex = value;
                    }
                }
            }
        }

        public override int SortingOrder
        {
            get => _sortingOrder;
            // Shifts each child by the difference from the cached order, which keeps their
            // relative spacing. For example, children at 3 and 5 cache 5; setting 10 gives a delta
            // of 5, moving them to 8 and 10.
            set
            {
                var delta = value - _sortingOrder;
                if (delta != 0)
                {
                    _sortingOrder = value;

                    var count = _rendererAdapters.Count;
                    for (var i = 0; i < count; i++)
                    {
                        _rendererAdapters[i].SortingOrder += delta;
                    }
                }
            }
        }

        public override string ToString()
        {
            return _rendererAdapters.ToString2();
        }
    }
}
