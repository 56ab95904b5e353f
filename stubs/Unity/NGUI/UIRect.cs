// Stand-in for NGUI's UIRect: anchors are kept, never laid out (NGUI cannot be had here).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.RoundToInt(absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public void ResetAndUpdateAnchors()
    {
    }
}
