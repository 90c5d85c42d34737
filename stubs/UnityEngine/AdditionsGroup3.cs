// Stand-in additions for Unity's legacy ParticleEmitter (UnityEngine): the settings are held; no particle is emitted.
namespace UnityEngine
{
    public partial class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        /// <summary>Longest life of a particle in seconds; 3 as in Unity's default emitter.</summary>
        public float maxEnergy { get; set; } = 3f;

        /// <summary>Removes the particles alive; the stand-in has none.</summary>
        public void ClearParticles() { }
    }
}
