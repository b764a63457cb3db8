// Stands in for Unity's UnityEngine.Gizmos: editor scene-view drawing, which draws nothing here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Gizmos are shown only in the editor's scene view, which does not exist here.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
