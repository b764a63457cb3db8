// Stands in for Unity's UnityEngine.Physics (3D), as far as its gravity setting.
namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }
}
