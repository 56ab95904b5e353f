// Stand-in for UnityEngine's MonoBehaviour (Unity cannot be had here).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine);
        }
    }
}
