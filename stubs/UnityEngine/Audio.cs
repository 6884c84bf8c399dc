// Stand-in for the Unity engine's audio: AudioSource keeps what it is asked to play (nothing is heard) and
// AudioListener.volume is the global volume (1 by default).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
