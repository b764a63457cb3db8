// Stands in for Unity's UnityEngine.MeshRenderer: the renderer of the mesh on the same object's MeshFilter.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
        }
    }
}
