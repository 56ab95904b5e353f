// Stand-in for UnityEngine's AudioSource: remembers what it was told to play (Unity cannot be had here).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip shot)
        {
        }
    }
}
