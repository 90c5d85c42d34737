// Stand-in for UnityEngine's ParticleSystem playback (Play, Stop): it holds whether the system plays; nothing is drawn.
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        private bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }

        public void Stop() { playing = false; }
    }
}
