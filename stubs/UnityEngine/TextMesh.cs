// Stands in for Unity's UnityEngine.TextMesh: holds the text and colour of 3D text (nothing is drawn).
namespace UnityEngine
{
    public class TextMesh : Component
    {
        private string _text = "";
        private Color _color = Color.white;

        public string text
        {
            get => _text;
            set => _text = value;
        }

        public Color color
        {
            get => _color;
            set => _color = value;
        }
    }
}
