// Stand-in for UnityEngine's Camera: an identity projection (Unity cannot be had here).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
