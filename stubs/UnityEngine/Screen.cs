// Stand-in for the Unity engine (UnityEngine.Screen): not the engine; enough for the game's scripts to run.
namespace UnityEngine
{
    // A fixed portrait phone screen, changed only through SetResolution.
    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
