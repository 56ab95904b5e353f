// Stand-in for NGUI's UIDragScrollView (NGUI cannot be had here).
public class UIDragScrollView : UnityEngine.MonoBehaviour
{
    public UIScrollView scrollView;
}
