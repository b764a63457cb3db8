// Stands in for Unity's UnityEngine.Texture: an image's size (nothing is drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int _width;
        protected int _height;

        public int width => _width;

        public int height => _height;
    }
}
