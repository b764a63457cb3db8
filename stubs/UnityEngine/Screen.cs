// Stands in for Unity's UnityEngine.Screen: the size and density of a screen that does not exist (1920 x 1080 at 320 dpi unless set).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static float dpi { get; private set; } = 320f;

        /// <summary>
        /// Stand-in only: sets the screen that the game sees (pixels and dots per inch).
        /// </summary>
        public static void Set(int width, int height, float dpi)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
        }
    }
}
