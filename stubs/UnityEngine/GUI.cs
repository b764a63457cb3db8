// Stands in for Unity's immediate-mode UnityEngine.GUI and GUILayout: nothing is drawn and no control is ever pressed.
namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin _skin;

        public static bool enabled { get; set; } = true;

        public static GUISkin skin
        {
            get => _skin ?? (_skin = new GUISkin());
            set => _skin = value;
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
        }

        /// <summary>
        /// There is no pointer on the screen, so a button is never clicked.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return false;
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        /// <summary>
        /// There is no pointer on the screen, so a button is never clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        /// <summary>
        /// Never clicked, so the value comes back unchanged.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return value;
        }

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption();

        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
    }

    /// <summary>
    /// A size option of a layout control; there is no layout to apply it to.
    /// </summary>
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}
