// Stand-in for Unity's ParticleSystem: no particles, a playing flag and the main module's settings.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;
        bool playing;

        public bool isPlaying { get { return playing; } }
        public MainModule main { get { return new MainModule(this); } }

        /// <summary>
        /// Sets the flag only; Unity's Play also emits particles.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        // Like Unity's, a struct that reads and writes the system it wraps.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get { return system.m_StartColor; } set { system.m_StartColor = value; } }
        }
    }
}
