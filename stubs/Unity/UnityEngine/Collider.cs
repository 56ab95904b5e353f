// Stand-in for UnityEngine's Collider and BoxCollider (Unity cannot be had here).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }
}
