// Stand-in for the Unity engine's screen and system information: a headless 640x480 screen.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 480;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;

        // The screen's present mode (there is no desktop behind it).
        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName { get { return "headless"; } }
    }
}
