// Stands in for Unity's UnityEngine.GUIStyle, GUIStyleState, RectOffset, GUIContent and GUISkin: the look of immediate-mode controls, held as values.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        /// <summary>
        /// A style named after a skin style ("box", "button", "label").
        /// </summary>
        public GUIStyle(string styleName)
        {
            name = styleName;
        }

        /// <summary>
        /// Copies only the name, font style, normal state and the three offsets, into new objects;
        /// Unity's copy also carries font, size, alignment and the other states.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fontStyle = other.fontStyle;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
        }

        public static GUIStyle none { get; } = new GUIStyle();

        public string name { get; set; } = "";

        public FontStyle fontStyle { get; set; }

        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public RectOffset border { get; set; } = new RectOffset();

        public RectOffset margin { get; set; } = new RectOffset();

        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }

        public Color textColor { get; set; } = Color.black;
    }

    public class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }

        public int right { get; set; }

        public int top { get; set; }

        public int bottom { get; set; }
    }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent();
    }

    public sealed class GUISkin : Object
    {
        /// <summary>
        /// These skin styles carry only a name, with zero offsets and no background, unlike Unity's
        /// built-in skin, which gives each of them a look.
        /// </summary>
        public GUIStyle box { get; set; } = new GUIStyle("box");

        public GUIStyle button { get; set; } = new GUIStyle("button");

        public GUIStyle label { get; set; } = new GUIStyle("label");
    }
}
