// Stands in for Unity's UnityEngine.SpriteRenderer: holds the sprite, tint and size; bounds come from the sprite and the transform.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        private Sprite _sprite;
        private Color _color = Color.white;
        private Vector2 _size;
        private bool _sizeSet;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        public Color color
        {
            get => _color;
            set => _color = value;
        }

        /// <summary>
        /// The drawn size in local units: the sprite's size until a size is set.
        /// </summary>
        public Vector2 size
        {
            get
            {
                if (_sizeSet)
                {
                    return _size;
                }

                if (_sprite == null)
                {
                    return Vector2.zero;
                }

                Vector3 spriteSize = _sprite.bounds.size;
                return new Vector2(spriteSize.x, spriteSize.y);
            }
            set
            {
                _size = value;
                _sizeSet = true;
            }
        }

        public SpriteMaskInteraction maskInteraction { get; set; }

        internal override Bounds LocalBounds
        {
            get
            {
                if (_sprite == null)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }

                return _sprite.bounds;
            }
        }

        internal override string DefaultMaterialName => "Sprites-Default";
    }
}
