// Stand-in for UnityEngine's Time: simulated, a fixed step per frame (Unity cannot be had here).
namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime = World.FrameStep;
        public static int frameCount;
    }
}
