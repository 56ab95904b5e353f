// Stand-in for UnityEngine's Screen: a fixed portrait screen (Unity cannot be had here).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }
}
