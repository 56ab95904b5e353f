// Stand-in for TextMesh Pro's TextMeshProUGUI: keeps its text (TextMesh Pro cannot be had here).
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
