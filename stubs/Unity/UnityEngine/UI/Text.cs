// Stand-in for UnityEngine.UI's Text; it exists so that `using UnityEngine.UI;` compiles (Unity cannot be had here).
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
    }
}
