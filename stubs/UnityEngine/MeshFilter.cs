// Stands in for Unity's UnityEngine.MeshFilter: the mesh a MeshRenderer draws.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh _sharedMesh;
        private bool _meshIsOwn;

        public Mesh sharedMesh
        {
            get => _sharedMesh;
            set
            {
                _sharedMesh = value;
                _meshIsOwn = false;
            }
        }

        /// <summary>
        /// This filter's own mesh: the first read replaces a shared mesh with a copy of it (or with a new
        /// empty mesh when there is none). A mesh assigned here is used as it is.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (_sharedMesh == null)
                {
                    _sharedMesh = new Mesh();
                    _meshIsOwn = true;
                }
                else if (!_meshIsOwn)
                {
                    _sharedMesh = _sharedMesh.Copy();
                    _meshIsOwn = true;
                }

                return _sharedMesh;
            }
            set
            {
                _sharedMesh = value;
                _meshIsOwn = value != null;
            }
        }
    }
}
