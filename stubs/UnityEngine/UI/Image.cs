// Stands in for Unity's UnityEngine.UI.Image: holds the sprite and how it is filled (nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
        }

        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;

        /// <summary>
        /// Share of the image shown when filled, kept within 0..1.
        /// </summary>
        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }

        /// <summary>
        /// Makes the RectTransform the sprite's size in pixels (at the canvas' 100 pixels per unit): a
        /// 200 x 100 px sprite at 100 pixels per unit gives 200 x 100. The anchors are closed onto anchorMin.
        /// Only Simple and Filled images change, and only with a sprite.
        /// </summary>
        public void SetNativeSize()
        {
            if (sprite == null || (type != Type.Simple && type != Type.Filled))
            {
                return;
            }

            const float referencePixelsPerUnit = 100f;
            float scale = referencePixelsPerUnit / sprite.pixelsPerUnit;
            Rect rect = sprite.rect;
            RectTransform target = rectTransform;
            target.anchorMax = target.anchorMin;
            target.sizeDelta = new Vector2(rect.width * scale, rect.height * scale);
        }
    }
}
