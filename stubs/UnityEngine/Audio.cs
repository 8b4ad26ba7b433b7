// Stand-in for UnityEngine's audio: AudioSource keeps its clip, volume and whether it plays;
// nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float time { get; set; }
        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy;
        public void Play() { playing = clip != null; time = 0; }
        public void Stop() { playing = false; }
    }
}
