// Stands in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: the base of drawn UI elements, holding colour and material (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultGraphicMaterial;

        private Color _color = Color.white;
        private Material _material;

        public virtual Color color
        {
            get => _color;
            set => _color = value;
        }

        /// <summary>
        /// The material set on this graphic, else the default UI material shared by all graphics.
        /// </summary>
        public virtual Material material
        {
            get => _material != null ? _material : defaultGraphicMaterial;
            set => _material = value;
        }

        public static Material defaultGraphicMaterial => _defaultGraphicMaterial ?? (_defaultGraphicMaterial = new Material { name = "Default UI Material" });

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
