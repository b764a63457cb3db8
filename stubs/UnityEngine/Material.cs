// Stands in for Unity's UnityEngine.Material: keeps its colour, main texture and named float properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Color _color = Color.white;
        private Texture _mainTexture;
        private Dictionary<string, float> _floats = new Dictionary<string, float>();

        /// <summary>
        /// A blank white material, as Resources makes for a material named in a data asset.
        /// </summary>
        public Material()
        {
        }

        /// <summary>
        /// A copy of another material's values.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            _color = source._color;
            _mainTexture = source._mainTexture;
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Color color
        {
            get => _color;
            set => _color = value;
        }

        public Texture mainTexture
        {
            get => _mainTexture;
            set => _mainTexture = value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        /// <summary>
        /// A property never set reads as 0.
        /// </summary>
        public float GetFloat(string name)
        {
            return _floats.TryGetValue(name, out var value) ? value : 0f;
        }
    }
}
