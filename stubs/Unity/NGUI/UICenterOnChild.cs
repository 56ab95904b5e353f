// Stand-in for NGUI's UICenterOnChild: nothing moves here (NGUI cannot be had here).
public class UICenterOnChild : UnityEngine.MonoBehaviour
{
}
