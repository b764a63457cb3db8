// Stands in for Unity's UnityEngine.Mesh: keeps vertices, triangles, uvs, colours and normals, and computes its bounds.
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];
        private Vector2[] _uv = new Vector2[0];
        private Color32[] _colors32 = new Color32[0];
        private Vector3[] _normals = new Vector3[0];
        private Bounds _bounds;

        public Mesh()
        {
        }

        /// <summary>
        /// Setting the vertices also recomputes the bounds, as the engine does.
        /// </summary>
        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set
            {
                _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public int vertexCount => _vertices.Length;

        public int[] triangles
        {
            get => (int[])_triangles.Clone();
            // No index is checked against the vertex count here, unlike Unity, which logs an error
            // and rejects triangles that point at missing vertices.
            set => _triangles = value != null ? (int[])value.Clone() : new int[0];
        }

        public Vector2[] uv
        {
            get => (Vector2[])_uv.Clone();
            // An array of any length is kept here, unlike Unity, which logs an error when the uv
            // array's length differs from the vertex count.
            set => _uv = value != null ? (Vector2[])value.Clone() : new Vector2[0];
        }

        public Color32[] colors32
        {
            get => (Color32[])_colors32.Clone();
            set => _colors32 = value != null ? (Color32[])value.Clone() : new Color32[0];
        }

        public Vector3[] normals
        {
            get => (Vector3[])_normals.Clone();
            set => _normals = value != null ? (Vector3[])value.Clone() : new Vector3[0];
        }

        public Bounds bounds
        {
            get => _bounds;
            set => _bounds = value;
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
            _uv = new Vector2[0];
            _colors32 = new Color32[0];
            _normals = new Vector3[0];
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                _bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }

            Vector3 min = _vertices[0];
            Vector3 max = _vertices[0];
            for (int i = 1; i < _vertices.Length; i++)
            {
                Vector3 v = _vertices[i];
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }

            _bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>
        /// Each vertex normal is the normalized sum of the face normals of the triangles that use it.
        /// </summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[_vertices.Length];
            for (int t = 0; t + 2 < _triangles.Length; t += 3)
            {
                int a = _triangles[t];
                int b = _triangles[t + 1];
                int c = _triangles[t + 2];
                if (a >= sums.Length || b >= sums.Length || c >= sums.Length)
                {
                    continue;
                }

                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }

            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }

            _normals = sums;
        }

        /// <summary>
        /// A copy of this mesh's data, for MeshFilter.mesh.
        /// </summary>
        internal Mesh Copy()
        {
            return new Mesh
            {
                name = name + " Instance",
                _vertices = _vertices,
                _triangles = _triangles,
                _uv = _uv,
                _colors32 = _colors32,
                _normals = _normals,
                _bounds = _bounds
            };
        }
    }
}
