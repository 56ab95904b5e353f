// Stand-in for UnityEngine's Behaviour (Unity cannot be had here).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour b && awoken && !destroyed && go.InScene && go.activeInHierarchy)
                {
                    World.Call(b, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }
}
