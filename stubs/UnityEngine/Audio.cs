// Stand-in for Unity's audio: AudioSource and AudioClip store their settings; a played clip runs for its
// length (no sound); UnityEngine.Audio is only named by a using line.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play() { isPlaying = true; time = 0; }
        public void Stop() { isPlaying = false; time = 0; }

        internal void Advance(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            time += dt * pitch;
            if (clip == null || time >= clip.length) { if (loop && clip != null && clip.length > 0) time %= clip.length; else Stop(); }
        }
    }
}

namespace UnityEngine.Audio { }
