// Stand-in for UnityEngine's Event (IMGUI input); there is no keyboard here (Unity cannot be had here).
namespace UnityEngine
{
    public class Event
    {
        public static Event current = new Event();

        public bool isKey;
    }
}
