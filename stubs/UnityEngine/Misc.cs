// Stand-in for the Unity engine's text assets and legacy particle emitters (no particles exist headless).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public void Emit() { }
        public void ClearParticles() { }
    }
}
