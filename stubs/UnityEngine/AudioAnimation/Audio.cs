// Stand-in for Unity's AudioClip and AudioSource: no sound, but playing lasts as long as the clip would.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        // Unity's factory for a clip made in code (here: a blank clip of the given length).
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [SerializeField] float m_Pitch = 1f;

        // Playback position (clip seconds) at Time.time == mark; one-shots end at Time.time == oneShotEnd.
        bool playing, paused;
        float position, mark, oneShotEnd, oneShotLeft;

        float Position { get { return playing && !paused ? position + (Time.time - mark) * m_Pitch : position; } }

        // A clip that has played to its end stops, as in Unity.
        void Sync()
        {
            if (playing && !loop && (clip == null || Position >= clip.length)) { playing = paused = false; position = 0f; }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { position = Position; mark = Time.time; m_Pitch = value; }
        }

        public float time
        {
            get { Sync(); return clip != null && loop && clip.length > 0f ? Position % clip.length : Position; }
            set { Sync(); position = value; mark = Time.time; }
        }

        public bool isPlaying { get { Sync(); return !paused && (playing || Time.time < oneShotEnd); } }

        // Starts from the position set through time when stopped, from the start otherwise.
        public void Play()
        {
            if (clip == null) return;
            Sync();
            if (playing) position = 0f;
            playing = true;
            paused = false;
            mark = Time.time;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) oneShotEnd = System.Math.Max(oneShotEnd, Time.time + clip.length / m_Pitch);
        }

        public void Stop() { playing = paused = false; position = oneShotEnd = 0f; }

        public void Pause()
        {
            if (paused) return;
            position = Position;
            oneShotLeft = oneShotEnd - Time.time;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            mark = Time.time;
            oneShotEnd = Time.time + oneShotLeft;
        }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }
    }
}
