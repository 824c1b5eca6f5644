// Stand-in for Unity's Renderer and SpriteRenderer (UnityEngine): hold a sprite and a material; nothing draws.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_SharedMaterial = new Material { m_Name = "Sprites-Default" };

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_SharedMaterial;
            set => m_SharedMaterial = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
