// Stands in for Unity's UnityEngine.Camera: an orthographic view whose conversions between screen and world are computed from its transform.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float _orthographicSize = 5f;

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera", else null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Only orthographic projection is computed; this flag is held.
        /// </summary>
        public bool orthographic { get; set; } = true;

        /// <summary>
        /// Half the height of the view in world units.
        /// </summary>
        public float orthographicSize
        {
            get => _orthographicSize;
            set => _orthographicSize = value;
        }

        /// <summary>
        /// Width over height of the screen.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Screen pixels (0,0 bottom-left) to world: the screen centre is the camera's position, the
        /// screen height spans 2 * orthographicSize, and z is the distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        /// <summary>
        /// Viewport (0..1 across the view, 0,0 bottom-left) to world.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x - 0.5f) * 2f * _orthographicSize * aspect, (position.y - 0.5f) * 2f * _orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
