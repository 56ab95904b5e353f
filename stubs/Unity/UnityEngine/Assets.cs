// Stand-in for UnityEngine's TextAsset, Font and AudioClip (Unity cannot be had here).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }
}
