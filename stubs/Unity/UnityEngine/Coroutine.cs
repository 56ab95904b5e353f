// Stand-in for UnityEngine's Coroutine and WaitForSeconds (Unity cannot be had here).
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal long steppedFrame;
        internal bool done;

        internal bool Ready
        {
            get
            {
                if (waitFor is Coroutine c)
                {
                    return c.done;
                }
                if (waitFor is WWW w)
                {
                    return w.isDone;
                }
                return Time.time >= resumeAt;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
