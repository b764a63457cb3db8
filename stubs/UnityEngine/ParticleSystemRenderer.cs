// Stands in for Unity's UnityEngine.ParticleSystemRenderer: the renderer of a particle system (nothing is drawn).
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
        public SpriteMaskInteraction maskInteraction { get; set; }
    }
}
