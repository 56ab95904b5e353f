// Stand-in for UnityEngine's Random; the scripts only alias the name (Unity cannot be had here).
namespace UnityEngine
{
    public static class Random
    {
    }
}
