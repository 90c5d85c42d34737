// Stand-in additions for Unity's ParticleSystem and ParticleSystemRenderer (UnityEngine): the settings are held;
// no particle is simulated or drawn.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;
        public bool enableEmission { get; set; } = true;

        /// <summary>Removes the particles alive; the stand-in has none.</summary>
        public void Clear() { }
    }

    public partial class ParticleSystemRenderer : Renderer { }
}
