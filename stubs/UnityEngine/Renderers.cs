// Stand-in for the Unity engine: renderers and the legacy particle emitter; they draw nothing and keep what they are given.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material instance;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        // Reading material gives this renderer its own copy of the shared one, as Unity does.
        public Material material
        {
            get
            {
                if ((object)instance == null) { instance = new Material(sharedMaterial); sharedMaterial = instance; }
                return instance;
            }
            set { instance = value; sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public void Clear() { }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;

        public void Emit() { }
    }
}
