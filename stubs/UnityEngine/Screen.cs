// Stand-in for Unity's Screen (see README): a 1920x1080 display; SetResolution changes the window size it reports.
namespace UnityEngine
{
    public static class Screen
    {
        private static readonly Resolution _display = new Resolution { width = 1920, height = 1080 };

        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; private set; } = true;

        /// <summary>
        /// This is always 96 here, whereas Unity reports the dpi of the actual display.
        /// </summary>
        public static float dpi => 96f;

        public static Resolution currentResolution => _display;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString() => width + " x " + height;
    }
}
