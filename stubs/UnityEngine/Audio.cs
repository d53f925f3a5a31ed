// Stand-in for the Unity engine: AudioSource, which plays nothing but keeps its settings and counts a clip's length as playing time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float time { get { return playing ? Time.unscaledTime - startTime : 0f; } }

        public bool isPlaying
        {
            get { return playing && (object)clip != null && (loop || Time.unscaledTime - startTime < clip.length); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.unscaledTime + delay;
        }

        public void Stop() { playing = false; }

        public void Pause() { playing = false; }
    }
}
