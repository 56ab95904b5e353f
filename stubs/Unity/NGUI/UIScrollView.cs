// Stand-in for NGUI's UIScrollView: nothing scrolls here (NGUI cannot be had here).
public class UIScrollView : UnityEngine.MonoBehaviour
{
    public void ResetPosition()
    {
    }
}
