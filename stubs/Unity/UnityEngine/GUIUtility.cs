// Stand-in for UnityEngine's GUIUtility: an in-memory clipboard (Unity cannot be had here).
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
