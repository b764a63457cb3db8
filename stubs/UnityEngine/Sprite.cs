// Stands in for Unity's UnityEngine.Sprite: a rectangle of a texture with its pivot, pixels per unit and border.
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal const int PlaceholderPixels = 100;

        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;
        private Vector4 _border;

        /// <summary>
        /// A blank placeholder of 100 x 100 pixels at 100 pixels per unit, pivot in the middle, as
        /// Resources makes for a sprite named in a data asset. Its texture is made on first use.
        /// </summary>
        public Sprite()
        {
            _rect = new Rect(0f, 0f, PlaceholderPixels, PlaceholderPixels);
            _pivot = new Vector2(PlaceholderPixels * 0.5f, PlaceholderPixels * 0.5f);
            _pixelsPerUnit = 100f;
            _border = Vector4.zero;
        }

        /// <summary>
        /// Pivot is given normalized (0..1 of the rectangle), as in the engine.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return new Sprite
            {
                _texture = texture,
                _rect = rect,
                _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                _pixelsPerUnit = pixelsPerUnit,
                _border = border
            };
        }

        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D((int)_rect.width, (int)_rect.height) { name = name };
                }

                return _texture;
            }
        }

        /// <summary>
        /// The rectangle in the texture, in pixels.
        /// </summary>
        public Rect rect => _rect;

        /// <summary>
        /// The pivot in pixels from the rectangle's bottom-left corner.
        /// </summary>
        public Vector2 pivot => _pivot;

        public float pixelsPerUnit => _pixelsPerUnit;

        public Vector4 border => _border;

        /// <summary>
        /// The box in local units around the pivot: 100 x 100 pixels at 100 per unit centred on the pivot
        /// give center (0, 0) and size (1, 1).
        /// </summary>
        public Bounds bounds
        {
            get
            {
                float width = _rect.width / _pixelsPerUnit;
                float height = _rect.height / _pixelsPerUnit;
                var center = new Vector3((_rect.width * 0.5f - _pivot.x) / _pixelsPerUnit, (_rect.height * 0.5f - _pivot.y) / _pixelsPerUnit, 0f);
                return new Bounds(center, new Vector3(width, height, 0.2f));
            }
        }
    }
}
