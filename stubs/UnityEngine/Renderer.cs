// Stands in for Unity's UnityEngine.Renderer: holds the material and sorting values of something drawn (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _sharedMaterial;
        private bool _materialIsInstance;
        private int _sortingLayerID;
        private int _sortingOrder;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        /// <summary>
        /// The material this renderer was given, shared with any other renderer that uses it.
        /// </summary>
        public Material sharedMaterial
        {
            get => _sharedMaterial;
            set
            {
                _sharedMaterial = value;
                _materialIsInstance = false;
            }
        }

        /// <summary>
        /// The renderer's own material: the first read replaces the shared material with a copy of it
        /// (or with a new default material when there is none), so changing it touches no other renderer.
        /// </summary>
        public Material material
        {
            get
            {
                if (!_materialIsInstance || _sharedMaterial == null)
                {
                    _sharedMaterial = _sharedMaterial != null
                        ? new Material(_sharedMaterial) { name = _sharedMaterial.name + " (Instance)" }
                        : new Material { name = DefaultMaterialName };
                    _materialIsInstance = true;
                }

                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _materialIsInstance = value != null;
            }
        }

        public int sortingLayerID
        {
            get => _sortingLayerID;
            set => _sortingLayerID = value;
        }

        public string sortingLayerName
        {
            get => SortingLayer.IDToName(_sortingLayerID);
            set => _sortingLayerID = SortingLayer.NameToID(value);
        }

        public int sortingOrder
        {
            get => _sortingOrder;
            set => _sortingOrder = value;
        }

        /// <summary>
        /// World-space box around what is drawn; a renderer without a shape is a point at its position.
        /// </summary>
        public Bounds bounds => WorldBounds(LocalBounds);

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        internal virtual string DefaultMaterialName => "Default-Material";

        /// <summary>
        /// The axis-aligned world box around the eight corners of a local box moved by the transform.
        /// </summary>
        internal Bounds WorldBounds(Bounds local)
        {
            return TransformBounds(transform, local);
        }

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            var lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                Vector3 p = t.TransformPoint(corner);
                lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
                hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
            }

            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }
}
