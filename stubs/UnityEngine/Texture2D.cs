// Stands in for Unity's UnityEngine.Texture2D: a width x height grid of colours kept in memory.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] _pixels;

        /// <summary>
        /// A blank placeholder of 100 x 100 pixels, as Resources makes for a texture named in a data asset.
        /// </summary>
        public Texture2D()
            : this(Sprite.PlaceholderPixels, Sprite.PlaceholderPixels)
        {
        }

        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Out-of-range coordinates are clamped to the edge, as with a clamped texture.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (_width <= 0 || _height <= 0)
            {
                return;
            }

            if (_pixels == null)
            {
                _pixels = new Color[_width * _height];
            }

            _pixels[Index(x, y)] = color;
        }

        public Color GetPixel(int x, int y)
        {
            if (_pixels == null || _width <= 0 || _height <= 0)
            {
                return new Color(0f, 0f, 0f, 0f);
            }

            return _pixels[Index(x, y)];
        }

        /// <summary>
        /// Uploads the pixels to the graphics card in the engine; here the pixels are already where they are read.
        /// </summary>
        public void Apply()
        {
        }

        private int Index(int x, int y)
        {
            x = Mathf.Clamp(x, 0, _width - 1);
            y = Mathf.Clamp(y, 0, _height - 1);
            return y * _width + x;
        }
    }
}
